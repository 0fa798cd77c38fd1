// Part of the stand-in for Unity's engine library (UnityEngine.dll): device input. Input holds the
// pointer, the mouse buttons, the keys, the input-manager buttons and axes as the device (the
// player's standard input, or a test) set them for the current frame; KeyCode names the keys.
// The mouse messages (OnMouseEnter/Exit/Down/Up) reach the object under the pointer from here.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>The keys the game names (Return), and those the device needs to edit text.</summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Space = 32
	}

	public static class Input
	{
		private static readonly bool[] mouseHeld = new bool[3];
		private static readonly bool[] mouseDown = new bool[3];
		private static readonly bool[] mouseUp = new bool[3];
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		private static readonly HashSet<string> buttonsHeld = new HashSet<string>();
		private static readonly HashSet<string> buttonsDown = new HashSet<string>();
		private static readonly HashSet<string> buttonsUp = new HashSet<string>();
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>The pointer in pixels from the lower left corner of the screen.</summary>
		public static Vector3 mousePosition { get; internal set; }

		public static bool GetMouseButtonDown(int button)
		{
			return button >= 0 && button < 3 && mouseDown[button];
		}

		public static bool GetMouseButton(int button)
		{
			return button >= 0 && button < 3 && mouseHeld[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button >= 0 && button < 3 && mouseUp[button];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}

		/// <summary>An input-manager button (attack, defense, Jump...) went down this frame.</summary>
		public static bool GetButtonDown(string buttonName)
		{
			return buttonsDown.Contains(buttonName);
		}

		public static bool GetButtonUp(string buttonName)
		{
			return buttonsUp.Contains(buttonName);
		}

		/// <summary>An input-manager axis (Horizontal, Vertical) between -1 and 1, as the device holds it.</summary>
		public static float GetAxis(string axisName)
		{
			return GetAxisRaw(axisName);
		}

		public static float GetAxisRaw(string axisName)
		{
			return axes.TryGetValue(axisName, out float value) ? value : 0f;
		}

		#region Device side
		/// <summary>Forgets what went down or up in the last frame; held buttons, keys and axes stay.</summary>
		internal static void NewFrame()
		{
			Array.Clear(mouseDown, 0, 3);
			Array.Clear(mouseUp, 0, 3);
			keysDown.Clear();
			keysUp.Clear();
			buttonsDown.Clear();
			buttonsUp.Clear();
		}

		internal static void Reset()
		{
			NewFrame();
			Array.Clear(mouseHeld, 0, 3);
			buttonsHeld.Clear();
			axes.Clear();
			mousePosition = Vector3.zero;
			MousePointer.Reset();
		}

		/// <summary>Moves the pointer (pixels from the lower left corner).</summary>
		internal static void MoveMouse(Vector2 position)
		{
			mousePosition = new Vector3(position.x, position.y, 0f);
		}

		/// <summary>A mouse button goes down (true) or up (false) this frame; the IMGUI gets the event too.</summary>
		internal static void SetMouseButton(int button, bool down)
		{
			if (mouseHeld[button] == down) return;
			mouseHeld[button] = down;
			if (down) mouseDown[button] = true;
			else mouseUp[button] = true;
			GuiEvents.Queue(new Event
			{
				type = down ? EventType.MouseDown : EventType.MouseUp,
				button = button,
				mousePosition = GuiEvents.ToGui(mousePosition)
			});
		}

		/// <summary>A key goes down and up in this frame; the IMGUI gets a key event, with the character typed.</summary>
		internal static void PressKey(KeyCode key, char character)
		{
			if (key != KeyCode.None)
			{
				keysDown.Add(key);
				keysUp.Add(key);
			}
			GuiEvents.Queue(new Event
			{
				type = EventType.KeyDown,
				keyCode = key,
				character = character,
				mousePosition = GuiEvents.ToGui(mousePosition)
			});
		}

		/// <summary>An input-manager button goes down (true) or up (false) this frame.</summary>
		internal static void SetButton(string buttonName, bool down)
		{
			if (down)
			{
				if (buttonsHeld.Add(buttonName)) buttonsDown.Add(buttonName);
			}
			else if (buttonsHeld.Remove(buttonName))
			{
				buttonsUp.Add(buttonName);
			}
		}

		internal static void SetAxis(string axisName, float value)
		{
			axes[axisName] = Mathf.Clamp(value, -1f, 1f);
		}
		#endregion
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>Sends OnMouseEnter, OnMouseExit, OnMouseDown and OnMouseUp to the scripts of the object
	/// under the pointer, as Unity does: the front GUIElement the pointer hits, else the collider the
	/// device says is under the pointer. OnMouseUp goes to the object that got OnMouseDown.</summary>
	internal static class MousePointer
	{
		private static GameObject hovered;
		private static GameObject pressed;

		internal static void Reset()
		{
			hovered = null;
			pressed = null;
		}

		/// <summary>Runs once a frame, after the device input and before the scripts' Update.</summary>
		internal static void SendMouseMessages()
		{
			GameObject under = ObjectUnderPointer();
			if (!ReferenceEquals(under, hovered))
			{
				if (hovered != null && !hovered.destroyed) SendToObject(hovered, "OnMouseExit");
				hovered = under;
				if (under != null) SendToObject(under, "OnMouseEnter");
			}
			if (Input.GetMouseButtonDown(0) && under != null)
			{
				pressed = under;
				SendToObject(under, "OnMouseDown");
			}
			if (Input.GetMouseButtonUp(0) && pressed != null)
			{
				GameObject target = pressed;
				pressed = null;
				if (!target.destroyed) SendToObject(target, "OnMouseUp");
			}
		}

		private static GameObject ObjectUnderPointer()
		{
			GUIElement front = null;
			foreach (GameObject go in Engine.Objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (!(c is GUIElement element) || !element.enabled || c.destroyed) continue;
					if (!element.HitTest(Input.mousePosition)) continue;
					if (front == null || element.transform.position.z > front.transform.position.z) front = element;
				}
			}
			if (front != null) return front.gameObject;
			Collider target = Engine.PointerTarget;
			if (target != null && target.gameObject.activeInHierarchy) return target.gameObject;
			return null;
		}

		private static void SendToObject(GameObject go, string message)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) Messages.Send(mb, message);
		}
	}
}
