// Part of the stand-in for the Unity player: the builder of scene 01_presentation, the intro.
// Only what its scripts look up: Main (with the application type and vinhetasRef) and Vinhetas
// with the intro movie's material, the dark and olk renderers, the "presents" text and the three
// language flags (GUITextures with a LanguageSelection each). The art is blank placeholders.
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
	public static class Presentation
	{
		public static void Build(ApplicationType applicationType)
		{
			GameObject vinhetasObject = new GameObject("Vinhetas");
			Vinhetas vinhetas = vinhetasObject.AddComponent<Vinhetas>();

			Material movieMaterial = Engine.Asset<Material>("intro movie");
			movieMaterial.mainTexture = Engine.Asset<MovieTexture>("intro movie");
			vinhetas.vinhetaBranevia = movieMaterial;
			vinhetas.dark = new GameObject("dark").AddComponent<MeshRenderer>();
			vinhetas.olk = new GameObject("olk").AddComponent<MeshRenderer>();
			vinhetas.presentsText = new GameObject("presentsText").AddComponent<TextMesh>();
			vinhetas.selectLanguage = new[]
			{
				Flag("flag_pt_br", AllTexts.Languages.PT_BR, 0.35f),
				Flag("flag_en", AllTexts.Languages.EN, 0.5f),
				Flag("flag_es", AllTexts.Languages.ES, 0.65f)
			};

			Main main = new GameObject("Main").AddComponent<Main>();
			main.applicationType = applicationType;
			main.vinhetasRef = vinhetas;
		}

		/// <summary>A flag of 64 x 42 pixels centred at (x, 0.25) of the screen.</summary>
		private static GUITexture Flag(string name, AllTexts.Languages language, float x)
		{
			GameObject flag = SceneParts.Make(name, null, new Vector3(x, 0.25f, 0f));
			GUITexture texture = flag.AddComponent<GUITexture>();
			texture.pixelInset = new Rect(-32f, -21f, 64f, 42f);
			LanguageSelection selection = flag.AddComponent<LanguageSelection>();
			selection.normal = Engine.Asset<Texture2D>(name);
			selection.over = Engine.Asset<Texture2D>(name + "_over");
			selection.languageToSet = language;
			return texture;
		}
	}
}
