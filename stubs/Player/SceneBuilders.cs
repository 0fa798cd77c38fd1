// Part of the stand-in for the Unity player: the one place where the builder of each scene is
// registered with the engine stand-in, by the scene's name in build order. Each scene's builder
// is a file of its own under Scenes/.
using UnityEngine.StandIn;

namespace Player
{
	public static class SceneBuilders
	{
		/// <summary>Registers every scene's builder; the application type goes to the Main object of
		/// the first scene, as its inspector value.</summary>
		public static void RegisterAll(ApplicationType applicationType)
		{
			Engine.RegisterScene("01_presentation", () => Presentation.Build(applicationType));
			Engine.RegisterScene("02_main_menu", MainMenuScene.Build);
			Engine.RegisterScene("03_selection_screen", Selection.Build);
			Engine.RegisterScene("04_game", Match.Build);
		}
	}
}
