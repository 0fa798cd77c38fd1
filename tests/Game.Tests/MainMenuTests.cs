// J2-J9: the main menu (MenuManager, its 3D items and IMGUI screens) driven through the player's
// device, against the services stand-in (stubs/Services) on free loopback ports where a job needs it.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public partial class MainMenuTests : IDisposable
	{
		/// <summary>
		/// These are kept at construction so that Dispose restores them. xUnit builds a new
		/// instance for each test, so every test puts back the addresses it found.
		/// </summary>
		private readonly string web = Environment.GetEnvironmentVariable("UNITY_WEB");
		private readonly string master = Environment.GetEnvironmentVariable("UNITY_MASTER");
		private PeerProcess services;

		public void Dispose()
		{
			// services is null when the test never started them or StopServices already ran.
			services?.Dispose();
			Environment.SetEnvironmentVariable("UNITY_WEB", web);
			Environment.SetEnvironmentVariable("UNITY_MASTER", master);
		}

		[Fact]
		public void MenuItemsOpenTheirScreensBackReturnsAndSinglePlayerStarts()
		{
			using (PlayerRun run = MainMenu())
			{
				run.Do("click OPTIONS");
				See(run, "[TextMesh] MUSIC0");
				run.Do("click GoBackButton", "click MULTIPLAYER", "click MULTIPLAYER_LOGIN");
				See(run, "style=window");
				// The login window replaces the 3D menu items, so their labels are gone.
				Assert.DoesNotContain("MULTIPLAYER_LOGIN", run.Screen());
				run.Do("click GoBackButton");
				See(run, "[TextMesh] MULTIPLAYER_LOGIN");
				run.Do("click GoBackButton");
				See(run, "[TextMesh] SINGLE_PLAYER");
				Assert.DoesNotContain("MULTIPLAYER_LOGIN", run.Screen());

				run.Do("click SINGLE_PLAYER", "wait 0.5");
				Assert.Equal(GameType.SINGLEPLAYER, SelectionScreenManager.gameType);
				Assert.Equal("03_selection_screen", Application.loadedLevelName);
			}
		}

		[Fact]
		public void OptionsAreAppliedSavedAndReadBackAtTheNextStart()
		{
			using (PlayerRun run = MainMenu())
			{
				// MUSIC1 and EFFECTS3 are expected to give 0.4 and 0.8 below, and Sound_Button
				// mutes the listener.
				run.Do("click OPTIONS", "click MUSIC1", "click EFFECTS3", "click Sound_Button", "click FullScreen_Button");
				Assert.True(Screen.fullScreen);
				Screen.SetResolution(1024, 768, false);
				Assert.Equal(0f, AudioListener.volume);
				Assert.Equal(0.4f, Config.AUDIO_TRILHA, 3);
				Assert.Equal(0.8f, Config.AUDIO_EFEITOS, 3);

				// The in-memory values are overwritten so that the asserts after Restart can only
				// pass if the values are read back from saved preferences.
				Config.AUDIO_TRILHA = Config.AUDIO_EFEITOS = AudioListener.volume = 1f;
				run.Restart();
				run.Do("wait 0.1");
				Assert.Equal(0.4f, Config.AUDIO_TRILHA, 3);
				Assert.Equal(0.8f, Config.AUDIO_EFEITOS, 3);
				Assert.Equal(0f, AudioListener.volume);
			}
		}

		[Fact]
		public void HelpPagesShowTheirTextsAndOpenTheirLinks()
		{
			using (PlayerRun run = MainMenu())
			{
				HelpMenu.RANKING = null;//as when its file could not be read
				run.Do("click HELP");
				See(run, "[Label] (579,156,399,20) \"Goal\"");
				run.Do("click HELP_RANKING");
				// With no ranking help text, the page shows no labels at all.
				Assert.DoesNotContain("[Label]", run.Screen());
				run.Do("click HELP_MULTIPLAYER");
				See(run, "\"Logging in\"");
				run.Do("click HELP_COMUNIDADES", "click Forum");
				Assert.Equal(new[] { "https://forum.volei.example/" }, Engine.OpenedUrls);
			}
		}

		[Fact]
		public void RankingShowsTheServicesRowsByPagesAndAlertsWithoutConnection()
		{
			StartServices();
			using (PlayerRun run = MainMenu())
			{
				// Player id gets id*10 in the third SetPoints value, so P11 leads with "00110" and
				// P2 is 10th. With ten rows a page, P1 is alone on the second page.
				for (int id = 1; id <= 11; id++)
				{
					Call(h => DataManager.Register("p" + id + "@example.org", "p" + id, "pw", h));
					Call(h => DataManager.SetPoints(id, 0, id * 10, 0, 0, 0, h));
				}
				run.Do("click RANKING");
				See(run, "[TextMesh] ranking1 \"P11\"", "[TextMesh] medals \"00110\"", "[TextMesh] vitorias \"001\"", "[TextMesh] partidas \"/001\"");
				See(run, "[TextMesh] ranking10 \"P2\"");
				// Two right clicks still show P1 alone, so paging stops at the last page.
				run.Do("click RIGHT_RANKING", "click RIGHT_RANKING");
				See(run, "[TextMesh] ranking1 \"P1\"");
				Assert.DoesNotContain("ranking2", run.Screen());
				run.Do("click LEFT_RANKING");
				See(run, "[TextMesh] ranking1 \"P11\"");

				// With the services gone, opening the ranking again has to fail and show the
				// alert.
				StopServices();
				run.Do("click GoBackButton", "click RANKING");
				See(run, AllTexts.GetText("noConnectionRanking"));
				run.Do("click OK");
				See(run, "[TextMesh] SINGLE_PLAYER");
			}
		}

		[Fact]
		public void NewsShowTheChosenLanguagesItemsOrAnError()
		{
			StartServices();
			using (PlayerRun run = MainMenu())
			{
				run.Do("click NEWS");
				See(run, "\"04/03/13 - Test servers online\"");
				// Only items in the chosen language (English) are listed.
				Assert.DoesNotContain("Servidores", run.Screen());

				StopServices();
				run.Do("click GoBackButton", "click NEWS");
				See(run, AllTexts.GetText("newsError"));
			}
		}

		[Fact]
		public void LoginRefusesAShortEmailAndAWrongPasswordAndRemembersTheEmail()
		{
			StartServices();
			using (PlayerRun run = MainMenu())
			{
				Call(h => DataManager.Register("ana@example.org", "ana", "pw1", h));
				// "ana@e" is too short and is refused without reaching the services; the next step
				// appends "xample.org" to the same field, so the full address goes out with a
				// wrong password.
				run.Do("click MULTIPLAYER", "click MULTIPLAYER_LOGIN", "click E-mail", "type ana@e", "click Password", "type pw1", "click OK");
				See(run, AllTexts.GetText("invalidUsernamePass"));
				run.Do("click OK", "click E-mail", "type xample.org", "click Password", "type wrong", "key Return");
				services.Expect("login: email=ana@example.org -> -2");
				See(run, AllTexts.GetText("invalidUsernamePass"));
				run.Do("click OK", "click Password", "type pw1", "click checkboxUnchecked", "click OK");
				See(run, AllTexts.GetText("chooseYourRoom"));
				// The login succeeded, yet no password is stored, while the e-mail is stored and
				// shown after the restart.
				Assert.Equal("", PlayerPrefs.GetString("loginPassword"));

				run.Restart();
				// Restart goes back to the intro, so MainMenu's steps are repeated by hand.
				run.Do("wait 11.2", "click flag_en", "wait 7.2", "click MULTIPLAYER", "click MULTIPLAYER_LOGIN");
				See(run, "\"ana@example.org\" name=loginUsername");
			}
		}

		[Fact]
		public void RegistrationLogsInOnceAndRefusesATakenEmail()
		{
			StartServices();
			using (PlayerRun run = MainMenu())
			{
				// Both registrations use the same e-mail, so the second one, under another
				// nickname, must be refused.
				Func<string, string[]> register = nickname => new[] { "click MULTIPLAYER_REGISTRO", "click Nickname", "type " + nickname,
					"click E-mail", "type bia@example.org", "click Password", "type pw", "click OK" };
				run.Do("click MULTIPLAYER");
				run.Do(register("bia"));
				See(run, AllTexts.GetText("chooseYourRoom"));
				run.Do("click Cancel");
				run.Do(register("bib"));
				See(run, AllTexts.GetText("emailExists"));
			}
		}

		[Fact]
		public void PasswordRecoveryAnswersAKnownAndAnUnknownEmail()
		{
			StartServices();
			using (PlayerRun run = MainMenu())
			{
				Call(h => DataManager.Register("cai@example.org", "cai", "pw", h));
				string[] recover = { "click MULTIPLAYER_LOGIN", "click I forgot my password", "click E-mail" };
				run.Do("click MULTIPLAYER");
				run.Do(recover);
				run.Do("type cai@example.org", "click OK");
				See(run, AllTexts.GetText("passwordSended"));
				run.Do("click OK");
				// After recovery the login window opens with the e-mail already filled in.
				See(run, "\"cai@example.org\" name=loginUsername");
				run.Do("click Cancel");
				run.Do(recover);
				run.Do("type nobody@example.org", "click OK");
				See(run, AllTexts.GetText("invalidEmail"));
			}
		}

		[Fact]
		public void VersionCheckShowsAnOutdatedGameAndStoppedServices()
		{
			StartServices("--version", "12");
			using (PlayerRun run = MainMenu())
			{
				run.Do("click MULTIPLAYER", "click MULTIPLAYER_REGISTRO");
				See(run, AllTexts.GetText("wrongVersion"));
				StopServices();
				run.Do("click GoBackButton", "click MULTIPLAYER_LOGIN");
				See(run, AllTexts.GetText("notConnected"));
			}
		}

		/// <summary>The client after the intro, on the main menu in English; without the services, its
		/// web and master server addresses lead nowhere.</summary>
		private PlayerRun MainMenu()
		{
			// Without services, both addresses point at free ports where nothing listens, so the
			// client's web and master calls fail instead of reaching the stub's default address.
			if (services == null)
			{
				Environment.SetEnvironmentVariable("UNITY_WEB", "http://127.0.0.1:" + PeerProcess.FreePort());
				Environment.SetEnvironmentVariable("UNITY_MASTER", "127.0.0.1:" + PeerProcess.FreePort());
			}
			// The client reads the addresses set above or by StartServices, so StartServices must
			// run before MainMenu for the client to reach the services.
			PlayerRun run = new PlayerRun(ApplicationType.GAME_CLIENT);
			// The 11.2 s wait covers the intro and the flag screen, flag_en picks English, and the
			// 7.2 s wait ends on the main menu.
			run.Do("wait 11.2", "click flag_en", "wait 7.2");
			return run;
		}

		private void StartServices(params string[] settings)
		{
			int webPort = PeerProcess.FreePort(), masterPort = PeerProcess.FreePort();
			string[] args = { "--web", webPort.ToString(), "--master", masterPort.ToString() };
			// An extra setting pair, such as "--version 12", is appended after the port arguments.
			services = PeerProcess.Services(settings.Length == 0 ? args : new[] { args[0], args[1], args[2], args[3], settings[0], settings[1] });
			// The first line starting with "master server" marks the services as ready; only then
			// do the addresses point to them.
			services.Expect(l => l.StartsWith("master server"), "the services");
			Environment.SetEnvironmentVariable("UNITY_WEB", "http://127.0.0.1:" + webPort);
			Environment.SetEnvironmentVariable("UNITY_MASTER", "127.0.0.1:" + masterPort);
		}

		private void StopServices()
		{
			services.Dispose();
			// Clearing the field lets a later MainMenu point at dead ports and stops Dispose from
			// disposing twice.
			services = null;
		}

		/// <summary>A web call of DataManager, waited for (the menu's frames pump DataManager).</summary>
		private static void Call(Action<ConnectionHandler> call)
		{
			bool done = false;
			// The handler only flags completion; its error and data are not checked here.
			call((error, data) => done = true);
			// RunUntil runs frames for up to 10 s until the flag is set, and the test fails if it
			// never is.
			Assert.True(Engine.RunUntil(() => done, 10f), "no answer from the services");
		}

		/// <summary>Waits for these lines, one after the other, on the printed screen (where a newline is \n).</summary>
		private static void See(PlayerRun run, params string[] lines)
		{
			// Newlines inside a line are escaped to match the printed screen, and the lines are
			// joined with a real newline, so See(run, "a", "b") looks for "a\nb" as consecutive
			// lines.
			string text = string.Join("\n", Array.ConvertAll(lines, l => l.Replace("\n", "\\n")));
			Assert.True(Engine.RunUntil(() => run.Screen().Contains(text), 10f), "not on the screen: " + text + "\n" + run.Screen());
		}
	}
}
