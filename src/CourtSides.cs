/*
 * Two court sides as enum values: positive and negative.
 */
using UnityEngine;

public enum CourtSides
{
	POSITIVE,
	NEGATIVE
}
