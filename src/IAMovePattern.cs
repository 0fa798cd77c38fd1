/*
 * Movement kinds, where NONE is zero and is the value any unassigned field holds.
 */
using UnityEngine;

public enum IAMovePattern {NONE, BALL_TARGET, DEFENSE, BLOCK, SERVICE}
