// The IMGUI rules the menus rest on, driven through the player's device: a form drawn like the
// login menu (named fields, the game's PasswordField, FocusControl, a button).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class ImGuiTests
	{
		private sealed class Form : MonoBehaviour
		{
			public static string email = "", password = "";
			public static readonly List<string> submitted = new List<string>();

			private void OnGUI()
			{
				GUI.Label(new Rect(10, 10, 80, 20), "E-mail");
				GUI.SetNextControlName("email");
				email = GUI.TextField(new Rect(10, 30, 200, 20), email, 10);
				GUI.Label(new Rect(10, 60, 80, 20), "Password");
				GUI.SetNextControlName("password");
				password = PasswordField.passwordField(new Rect(10, 80, 200, 20), password, '*', 16);
				if (GUI.GetNameOfFocusedControl() == "") GUI.FocusControl("email");
				if (GUI.Button(new Rect(10, 110, 60, 20), "OK")) submitted.Add(email + "/" + password);
			}
		}

		[Fact]
		public void FocusTypingAndAButtonClickWorkAsInTheLoginMenu()
		{
			using (PlayerRun run = new PlayerRun(ApplicationType.GAME_CLIENT))
			{
				Form.email = Form.password = "";
				Form.submitted.Clear();
				new GameObject("form").AddComponent<Form>();
				Engine.Step();

				run.Do("type someone@example.org", "click Password", "type secret", "key Backspace", "type T");
				Assert.Equal("someone@e", Form.email.Substring(0, 9));
				Assert.Equal(10, Form.email.Length);
				Assert.Equal("secreT", Form.password);
				string screen = run.Screen();
				Assert.Contains("[TextField] (10,80,200,20) \"******\" name=password focused", screen);

				run.Do("click OK", "click E-mail", "key Backspace", "click OK");
				Assert.Equal(new[] { "someone@ex/secreT", "someone@e/secreT" }, Form.submitted);
				Assert.Equal("", run.Output.ToString());
			}
		}
	}
}
