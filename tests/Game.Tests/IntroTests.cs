// J1: the client starts, plays the intro, the player chooses a language on a flag; "presents"
// shows in that language and the main menu's scene loads.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class IntroTests
	{
		[Fact]
		public void ClickingAFlagAfterTheIntroSetsTheLanguageShowsPresentsAndLoadsTheMainMenu()
		{
			using (PlayerRun run = new PlayerRun(ApplicationType.GAME_CLIENT))
			{
				run.Do("wait 12.5");
				Assert.Contains("[GUITexture] flag_es (634,555,64,42) \"flag_es\" alpha 1.00", run.Screen());

				run.Do("click flag_es", "wait 3.5");
				Assert.Equal(AllTexts.Languages.ES, Config.LANGUAGE);
				Assert.Contains("[TextMesh] presentsText \"presenta\"", run.Screen());

				run.Do("wait 4");
				Assert.StartsWith("level 1 02_main_menu", run.Screen());
				Assert.Equal("", run.Output.ToString());
			}
		}
	}
}
