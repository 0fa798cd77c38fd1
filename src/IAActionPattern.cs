/*
 * Action kinds, with NONE first so it is the zero default value.
 */
using UnityEngine;

public enum IAActionPattern {NONE, PASS, ATTACK, BLOCK, SERVICE}
