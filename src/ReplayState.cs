/*
 * Replay states, where PLAY is zero, so an unassigned field reads PLAY rather than IDLE.
 */
using UnityEngine;

public enum ReplayState {PLAY, PAUSE, REC, IDLE, PLAY_END, REVERSE, REVERSE_END}
