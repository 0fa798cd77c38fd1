// Part of the stand-in for the Unity player: the device input and the screen. Commands (one a
// line, from standard input, a script or a test) are applied at the start of a frame:
//   click <text or name>   bring the pointer, then press and release it, on the IMGUI control with
//                          that text in the last repaint (a label names the text field drawn right
//                          after it, a named field its name, a control without text its style, or
//                          else its kind, e.g. TextField), else on the GUIText / GUITexture /
//                          TextMesh / collider object with that name or text
//   hover <text or name>   move the pointer there
//   type <text>            type the characters (they go to the focused text field)
//   key <KeyCode>          a key down and up
//   button <name> [s]      an input-manager button held that long (one frame by default)
//   axis <name> <value>    an input-manager axis held at that value
//   wait <seconds>         read no command for that long while the frames run
//   screen                 print the screen
//   quit                   stop the player
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
	public sealed class Device : IDisposable
	{
		/// <summary>How long a click or hover waits for its target to appear before giving up.</summary>
		private const float FindSeconds = 2f;

		private readonly ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
		private readonly TextWriter output;
		private readonly List<KeyValuePair<float, string>> buttonReleases = new List<KeyValuePair<float, string>>();
		private string current;
		private float currentSince;
		private float resumeAt;
		private bool releaseMouse;
		private bool attached;
		private volatile bool endOfInput;

		public Device(TextWriter output)
		{
			this.output = output;
		}

		/// <summary>True after quit, or when the input ended and every command ran.</summary>
		public bool QuitRequested { get; private set; }

		/// <summary>No command waiting, running or waited for.</summary>
		public bool Idle
		{
			get { return current == null && commands.IsEmpty && !releaseMouse && Time.time >= resumeAt; }
		}

		/// <summary>Applies the commands at the start of each frame of the engine.</summary>
		public void Attach()
		{
			if (attached) return;
			attached = true;
			Engine.FrameStarting += OnFrameStarting;
		}

		public void Dispose()
		{
			if (!attached) return;
			attached = false;
			Engine.FrameStarting -= OnFrameStarting;
		}

		/// <summary>Adds a command line; it runs at the start of a coming frame. Safe from any thread.</summary>
		public void Enqueue(string line)
		{
			if (line != null) commands.Enqueue(line);
		}

		/// <summary>No more commands will come: the player stops once those queued have run.</summary>
		public void EndOfInput()
		{
			endOfInput = true;
		}

		#region Frames
		private void OnFrameStarting()
		{
			ReleaseButtons();
			if (releaseMouse)
			{
				releaseMouse = false;
				Input.SetMouseButton(0, false);
				return;
			}
			while (Time.time >= resumeAt)
			{
				if (current == null)
				{
					if (!commands.TryDequeue(out current))
					{
						if (endOfInput) QuitRequested = true;
						return;
					}
					currentSince = Time.time;
				}
				string line = current;
				bool done = Run(line, out bool endsFrame);
				if (!done) return;
				current = null;
				if (endsFrame) return;
			}
		}

		private void ReleaseButtons()
		{
			foreach (KeyValuePair<float, string> release in buttonReleases.ToArray())
			{
				if (Time.time + 1e-4f < release.Key) continue;
				Input.SetButton(release.Value, false);
				buttonReleases.Remove(release);
			}
		}
		#endregion

		#region Commands
		/// <summary>Runs a command; false when it must be tried again next frame. endsFrame is set by the
		/// commands that move the device, so that the next command comes in a later frame.</summary>
		private bool Run(string line, out bool endsFrame)
		{
			endsFrame = false;
			string trimmed = line.Trim();
			if (trimmed.Length == 0 || trimmed.StartsWith("#")) return true;
			int space = trimmed.IndexOf(' ');
			string verb = (space < 0 ? trimmed : trimmed.Substring(0, space)).ToLowerInvariant();
			string rest = space < 0 ? "" : trimmed.Substring(space + 1).Trim();
			switch (verb)
			{
				case "click":
				case "hover":
					Target target = Find(rest);
					if (target == null)
					{
						if (Time.time - currentSince < FindSeconds) return false;
						output.WriteLine(verb + ": nothing on the screen is called \"" + rest + "\"");
						return true;
					}
					// As a real pointer, a click first comes over its target (a frame), then presses.
					bool moved = Input.mousePosition.x != target.Point.x || Input.mousePosition.y != target.Point.y || Engine.PointerTarget != target.Collider;
					Point(target);
					endsFrame = true;
					if (verb == "hover" || moved) return verb == "hover";
					Input.SetMouseButton(0, true);
					releaseMouse = true;
					return true;
				case "type":
					foreach (char c in Unquote(rest)) Input.PressKey(KeyCode.None, c);
					endsFrame = true;
					return true;
				case "key":
					if (!Enum.TryParse(rest, true, out KeyCode key) || !Enum.IsDefined(key) || key == KeyCode.None)
					{
						output.WriteLine("key: no key called \"" + rest + "\"");
						return true;
					}
					Input.PressKey(key, key == KeyCode.Space ? ' ' : '\0');
					endsFrame = true;
					return true;
				case "button":
					RunButton(rest);
					return true;
				case "axis":
					RunAxis(rest);
					return true;
				case "wait":
					if (TryNumber(rest, out float seconds)) resumeAt = Time.time + seconds;
					else output.WriteLine("wait: give the seconds");
					return true;
				case "screen":
					output.Write(Screen());
					output.Flush();
					return true;
				case "quit":
					QuitRequested = true;
					return true;
				default:
					output.WriteLine("unknown command: " + trimmed);
					return true;
			}
		}

		private void RunButton(string rest)
		{
			string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
			{
				output.WriteLine("button: give the button's name");
				return;
			}
			float seconds = 0f;
			if (parts.Length > 1 && !TryNumber(parts[1], out seconds))
			{
				output.WriteLine("button: give the seconds as a number");
				return;
			}
			Input.SetButton(parts[0], true);
			buttonReleases.Add(new KeyValuePair<float, string>(Time.time + Math.Max(seconds, Time.deltaTime), parts[0]));
		}

		private void RunAxis(string rest)
		{
			string[] parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length != 2 || !TryNumber(parts[1], out float value))
			{
				output.WriteLine("axis: give the axis's name and a value from -1 to 1");
				return;
			}
			Input.SetAxis(parts[0], value);
		}

		private static bool TryNumber(string text, out float value)
		{
			return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		private static string Unquote(string text)
		{
			if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"') return text.Substring(1, text.Length - 2);
			return text;
		}
		#endregion

		#region Targets
		/// <summary>Where the pointer goes: a point on the screen (pixels from the lower left corner)
		/// and the collider under it, if any.</summary>
		private sealed class Target
		{
			public Vector2 Point;
			public Collider Collider;
		}

		private static Target Find(string text)
		{
			string wanted = Normalize(Unquote(text));
			return FindControl(wanted) ?? FindObject(wanted);
		}

		/// <summary>The front control of the last repaint with that text (a button before a text field,
		/// before anything else); a label names the text field drawn right after it.</summary>
		private static Target FindControl(string wanted)
		{
			IReadOnlyList<GuiControl> drawn = ImGui.LastRepaint;
			GuiControl best = null;
			int bestRank = int.MaxValue;
			for (int i = 0; i < drawn.Count; i++)
			{
				GuiControl c = drawn[i];
				bool byText = Normalize(c.Text) == wanted;
				bool byName = (c.Name ?? (c.Text.Length == 0 ? c.Style ?? c.Kind : null)) is string name && Normalize(name) == wanted;
				if (!byText && !byName) continue;
				GuiControl chosen = c;
				if (c.Kind == "Label" && i + 1 < drawn.Count && drawn[i + 1].Kind == "TextField") chosen = drawn[i + 1];
				int rank = chosen.Kind == "Button" ? 0 : chosen.Kind == "TextField" ? 1 : 2;
				if (rank <= bestRank)
				{
					best = chosen;
					bestRank = rank;
				}
			}
			if (best == null) return null;
			Rect r = best.Rect;
			return new Target { Point = new Vector2(r.x + r.width / 2f, UnityEngine.Screen.height - (r.y + r.height / 2f)) };
		}

		/// <summary>A GUIText or GUITexture (their centre), else a TextMesh or an object with a collider
		/// (where the main camera sees it, with the collider under the pointer), by name or text.</summary>
		private static Target FindObject(string wanted)
		{
			List<GameObject> live = Engine.Objects.Where(go => !go.destroyed && go.activeInHierarchy).ToList();
			foreach (GameObject go in live)
			{
				foreach (Component c in go.components)
				{
					if (!(c is GUIElement element) || !element.enabled) continue;
					string text = element is GUIText guiText ? guiText.text : null;
					if (Normalize(go.name) != wanted && Normalize(text) != wanted) continue;
					Rect r = element.ScreenRect();
					return new Target { Point = new Vector2(r.x + r.width / 2f, r.y + r.height / 2f) };
				}
			}
			foreach (GameObject go in live)
			{
				TextMesh mesh = go.GetComponent<TextMesh>();
				bool named = Normalize(go.name) == wanted || (mesh != null && Normalize(mesh.text) == wanted);
				if (!named) continue;
				Collider collider = ColliderOf(go);
				if (collider == null && mesh == null) continue;
				return new Target { Point = ScreenPointOf(go), Collider = collider };
			}
			return null;
		}

		/// <summary>The object's collider, else its parent's, else a child's.</summary>
		private static Collider ColliderOf(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				Collider own = t.gameObject.GetComponent<Collider>();
				if (own != null) return own;
			}
			foreach (Transform child in go.transform.children)
			{
				Collider found = ColliderOf(child.gameObject);
				if (found != null) return found;
			}
			return null;
		}

		private static Vector2 ScreenPointOf(GameObject go)
		{
			Camera camera = Camera.mainCamera;
			if (camera == null) return new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
			Vector3 p = camera.WorldToScreenPoint(go.transform.position);
			return new Vector2(p.x, p.y);
		}

		private static void Point(Target target)
		{
			Input.MoveMouse(target.Point);
			Engine.PointerTarget = target.Collider;
		}

		private static string Normalize(string text)
		{
			if (text == null) return null;
			return string.Join(" ", text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).ToLowerInvariant();
		}
		#endregion

		#region Screen
		/// <summary>The loaded level, each IMGUI control of the last repaint, then each active GUIText,
		/// TextMesh and GUITexture with its object's name and text.</summary>
		public static string Screen()
		{
			StringWriter s = new StringWriter(CultureInfo.InvariantCulture);
			s.WriteLine("level " + Application.loadedLevel + " " + Application.loadedLevelName);
			foreach (GuiControl c in ImGui.LastRepaint)
			{
				s.Write("[" + c.Kind + "] " + Format(c.Rect) + " " + Quote(c.Text));
				if (c.Name != null) s.Write(" name=" + c.Name);
				else if (c.Text.Length == 0 && c.Style != null) s.Write(" style=" + c.Style);
				if (c.Focused) s.Write(" focused");
				s.WriteLine();
			}
			List<GameObject> live = Engine.Objects.Where(go => !go.destroyed && go.activeInHierarchy).ToList();
			foreach (GameObject go in live)
			{
				GUIText text = go.GetComponent<GUIText>();
				if (text != null && text.enabled) s.WriteLine("[GUIText] " + go.name + " " + Format(ToGui(text.ScreenRect())) + " " + Quote(text.text));
			}
			foreach (GameObject go in live)
			{
				TextMesh mesh = go.GetComponent<TextMesh>();
				if (mesh != null) s.WriteLine("[TextMesh] " + go.name + " " + Quote(mesh.text));
			}
			foreach (GameObject go in live)
			{
				GUITexture texture = go.GetComponent<GUITexture>();
				if (texture == null || !texture.enabled) continue;
				string picture = texture.texture == null ? "" : texture.texture.name;
				s.WriteLine("[GUITexture] " + go.name + " " + Format(ToGui(texture.ScreenRect())) + " " + Quote(picture)
					+ " alpha " + texture.color.a.ToString("0.00", CultureInfo.InvariantCulture));
			}
			return s.ToString();
		}

		/// <summary>A rect counted from the lower left corner, counted from the top left as IMGUI does.</summary>
		private static Rect ToGui(Rect r)
		{
			return new Rect(r.x, UnityEngine.Screen.height - r.y - r.height, r.width, r.height);
		}

		private static string Format(Rect r)
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:0},{1:0},{2:0},{3:0})", r.x, r.y, r.width, r.height);
		}

		private static string Quote(string text)
		{
			return "\"" + (text ?? "").Replace("\n", "\\n") + "\"";
		}
		#endregion
	}
}
