/*
 * Intention states, with WAIT first so a default-initialized field holds WAIT.
 */
using UnityEngine;

public enum IAIntention { WAIT, DEFENSE, ATTACK, COOP, SERVICE}
