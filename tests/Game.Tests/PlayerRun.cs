// Test helper: starts the player the way stubs/Player's program does (the same scene builders
// and device), on a fresh engine and fresh game statics, with the preferences in a temporary file.
using System;
using System.IO;
using Player;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	internal sealed class PlayerRun : IDisposable
	{
		public readonly Device Device;
		public readonly StringWriter Output = new StringWriter();

		public PlayerRun(ApplicationType applicationType)
		{
			Environment.SetEnvironmentVariable("UNITY_PREFS", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".prefs"));
			SceneBuilders.RegisterAll(applicationType);
			Device = new Device(Output);
			Device.Attach();
			Restart();
		}

		/// <summary>Starts the player again as a new process would, with the preferences read back from their file.</summary>
		public void Restart()
		{
			PlayerPrefs.Reload();
			Engine.Reset();
			Tween.CancelAll();
			Timer.Clear();
			EventManager.ClearAll();
			Engine.LoadLevelNow(0);
		}

		/// <summary>Queues the commands and runs frames until they have all run.</summary>
		public void Do(params string[] commands)
		{
			foreach (string command in commands) Device.Enqueue(command);
			Assert.True(Engine.RunUntil(() => Device.Idle, 30f), "the device commands did not finish");
		}

		public string Screen()
		{
			return Device.Screen();
		}

		public void Dispose()
		{
			Device.Dispose();
			string prefs = Environment.GetEnvironmentVariable("UNITY_PREFS");
			if (File.Exists(prefs)) File.Delete(prefs);
			Environment.SetEnvironmentVariable("UNITY_PREFS", null);
			PlayerPrefs.Reload();
		}
	}
}
