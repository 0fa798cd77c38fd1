/*
 * Holds a single string constant and has no other members.
 */
using UnityEngine;

public class Partners {

	public const string OBVORIX = "obvorix";
}
