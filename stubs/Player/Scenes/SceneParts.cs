// Part of the stand-in for the Unity player: pieces the scene builders share (objects in the
// hierarchy, the cameras with SetResolution, the SoundManager, scripts with scene NetworkViews,
// 2D buttons and their drawings, texts). The art is blank placeholders.
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
	internal static class SceneParts
	{
		internal static GameObject Make(string name, Transform parent, Vector3 localPosition)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			go.transform.localPosition = localPosition;
			return go;
		}

		/// <summary>The main camera (tag MainCamera) with its background camera.</summary>
		internal static Camera MainCamera()
		{
			Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
			camera.tag = "MainCamera";
			BackCamera(camera.gameObject, "Back Camera");
			return camera;
		}

		/// <summary>The background camera is 16:10, so SetResolution keeps the camera on the whole
		/// screen and the pointer unshifted (the stand-in draws no GUI element through a camera).</summary>
		internal static void BackCamera(GameObject camera, string name)
		{
			Camera back = new GameObject(name).AddComponent<Camera>();
			back.rect = new Rect(0f, 0.1f, 1f, 0.8f);
			camera.AddComponent<SetResolution>().backCam = back;
		}

		/// <summary>The SoundManager with the clips the scene's sound events play, by name.</summary>
		internal static void Sounds(string[] names)
		{
			GameObject soundObject = new GameObject("SoundManager");
			soundObject.AddComponent<AudioSource>();
			soundObject.AddComponent<SoundManager>().allGameSounds = System.Array.ConvertAll(names, Engine.Asset<AudioClip>);
		}

		/// <summary>A script on its own object named after it, with its scene NetworkView.</summary>
		internal static T Networked<T>(string scene, int viewNumber) where T : MonoBehaviour
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.AddComponent<NetworkView>().SetSceneViewID(scene, viewNumber);
			return go.AddComponent<T>();
		}

		/// <summary>A 2D button on the texture, with its normal, over and clicked textures named after
		/// it (the separator between the name and "over" or "clicked" differs between the scenes).</summary>
		internal static T Button<T>(GUITexture texture, string separator) where T : Button2D
		{
			T button = texture.gameObject.AddComponent<T>();
			button.thisGUITexture = texture;
			button.normalTexture2D = Engine.Asset<Texture2D>(texture.name);
			button.mouseOverTexture2D = Engine.Asset<Texture2D>(texture.name + separator + "over");
			button.clickedTexture2D = Engine.Asset<Texture2D>(texture.name + separator + "clicked");
			return button;
		}

		/// <summary>A button's drawing: a child over the button's own texture, named after it.</summary>
		internal static GUITexture Drawing(Button2D button, string suffix)
		{
			GUITexture drawing = Make(button.name + suffix, button.transform, Vector3.zero).AddComponent<GUITexture>();
			drawing.pixelInset = button.thisGUITexture.pixelInset;
			drawing.texture = Engine.Asset<Texture2D>(drawing.name);
			return drawing;
		}

		/// <summary>A TextMesh with its MeshRenderer.</summary>
		internal static TextMesh MeshText(string name, Transform parent, Vector3 localPosition)
		{
			TextMesh text = Make(name, parent, localPosition).AddComponent<TextMesh>();
			text.gameObject.AddComponent<MeshRenderer>();
			return text;
		}
	}
}
