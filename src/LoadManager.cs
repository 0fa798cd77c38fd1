/*
 * Loads a scene by name or index after ClearStage cancels tweens and clears timers and event
 * registrations.
 */
using UnityEngine;

public class LoadManager : MonoBehaviour
{
	public static void LoadLevel(string p_nextScene)
	{
		ClearStage();
		Application.LoadLevel(p_nextScene);
	}

	public static void LoadLevel(int p_nextScene)
	{
		ClearStage();
		Application.LoadLevel(p_nextScene);
	}

	private static void ClearStage()
	{
		Tween.CancelAll();
		Timer.Clear();
		EventManager.ClearAll();
	}
}
