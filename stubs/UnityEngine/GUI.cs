// Part of the stand-in for Unity's engine library (UnityEngine.dll): the immediate-mode GUI
// (GUI, GUILayout, GUISkin, GUIStyle, Event) and the GUI elements (GUIText, GUITexture).
// OnGUI runs once per queued input event with Event.current set, then once to repaint; a button
// is pressed by a mouse press and release inside it, a click focuses a text field and typed
// characters go to the focused field. Every control drawn in the last repaint is recorded with
// its kind, screen rect (y down from the top, as IMGUI counts) and text, for the player's screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		KeyDown = 4,
		Repaint = 7,
		Used = 12,
		/// <summary>The Unity 3.x lowercase name of KeyDown.</summary>
		[Obsolete("Use KeyDown")]
		keyDown = KeyDown
	}

	/// <summary>The input event an OnGUI pass is handling.</summary>
	public sealed class Event
	{
		internal char character;
		/// <summary>Pointer position in IMGUI coordinates (y grows downward from the top).</summary>
		internal Vector2 mousePosition;

		/// <summary>The event of the OnGUI pass running; null outside OnGUI.</summary>
		public static Event current { get; internal set; }

		public EventType type { get; set; }
		public int button { get; internal set; }
		public KeyCode keyCode { get; internal set; }

		internal void Use()
		{
			type = EventType.Used;
		}
	}

	/// <summary>How a control is drawn; here only its name is kept.</summary>
	public sealed class GUIStyle
	{
		internal readonly string name;

		internal GUIStyle(string name)
		{
			this.name = name;
		}
	}

	/// <summary>A set of styles by name; it has a style for any name asked.</summary>
	public sealed class GUISkin : Object
	{
		private readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

		public GUIStyle GetStyle(string styleName)
		{
			if (!styles.TryGetValue(styleName ?? "", out GUIStyle style))
			{
				style = new GUIStyle(styleName ?? "");
				styles[styleName ?? ""] = style;
			}
			return style;
		}
	}

	/// <summary>A fixed width or height for a GUILayout control.</summary>
	public sealed class GUILayoutOption
	{
		internal readonly bool isWidth;
		internal readonly float value;

		internal GUILayoutOption(bool isWidth, float value)
		{
			this.isWidth = isWidth;
			this.value = value;
		}
	}

	public static class GUI
	{
		private static GUISkin currentSkin;

		/// <summary>The skin of the controls drawn next; each OnGUI starts with the default skin.</summary>
		public static GUISkin skin
		{
			get { return currentSkin ?? (currentSkin = ImGui.DefaultSkin); }
			set { currentSkin = value ?? ImGui.DefaultSkin; }
		}

		/// <summary>Tint of the controls drawn next; each OnGUI starts with white.</summary>
		public static Color color { get; set; } = Color.white;

		/// <summary>True once a control changed its value (a click, a typed character) in this OnGUI.</summary>
		public static bool changed { get; set; }

		/// <summary>The order of the running script's GUI: lower depth is in front and gets input first.</summary>
		public static int depth { get; set; }

		public static void Label(Rect position, string text)
		{
			ImGui.Draw("Label", position, text, null);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			ImGui.Draw("Label", position, text, style);
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			ImGui.Draw("Box", position, text, style);
		}

		public static bool Button(Rect position, string text)
		{
			return ImGui.Button(position, text, null);
		}

		public static string TextField(Rect position, string text)
		{
			return ImGui.TextField(position, text, -1);
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			return ImGui.TextField(position, text, maxLength);
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return ImGui.BeginScrollView(position, scrollPosition, viewRect);
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			return ImGui.BeginScrollView(position, scrollPosition, viewRect);
		}

		public static void EndScrollView()
		{
			ImGui.PopClip();
		}

		/// <summary>Names the next button or text field, for FocusControl and GetNameOfFocusedControl.</summary>
		public static void SetNextControlName(string name)
		{
			ImGui.pendingName = name;
		}

		/// <summary>The name of the text field that has the keyboard focus; empty when none.</summary>
		public static string GetNameOfFocusedControl()
		{
			return ImGui.FocusedName();
		}

		public static void FocusControl(string name)
		{
			ImGui.Focus(name);
		}
	}

	/// <summary>Controls placed one after another: top to bottom in an area, a vertical group or a
	/// scroll view, left to right in a horizontal group.</summary>
	public static class GUILayout
	{
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption(true, width);
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption(false, height);
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			ImGui.Draw("Label", ImGui.Layout.Place(text, options), text, null);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			ImGui.Draw("Label", ImGui.Layout.Place(text, options), text, style);
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return ImGui.Button(ImGui.Layout.Place(text, options), text, style);
		}

		public static void Space(float pixels)
		{
			ImGui.Layout.Space(pixels);
		}

		/// <summary>An area of the screen: controls inside are placed from its top left corner.</summary>
		public static void BeginArea(Rect screenRect)
		{
			ImGui.PushClip(new Vector2(screenRect.x, screenRect.y), screenRect);
			ImGui.Layout.BeginArea(screenRect.width, screenRect.height);
		}

		public static void EndArea()
		{
			ImGui.Layout.End();
			ImGui.PopClip();
		}

		public static void BeginVertical()
		{
			ImGui.Layout.BeginGroup(false);
		}

		public static void EndVertical()
		{
			ImGui.Layout.End();
		}

		public static void BeginHorizontal()
		{
			ImGui.Layout.BeginGroup(true);
		}

		public static void EndHorizontal()
		{
			ImGui.Layout.End();
		}

		/// <summary>A scroll view filling the rest of its group (or the given size); controls inside go top to bottom.</summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			Rect view = ImGui.Layout.PlaceFill(options);
			ImGui.PushClip(new Vector2(view.x - scrollPosition.x, view.y - scrollPosition.y), view);
			ImGui.Layout.BeginArea(view.width, float.PositiveInfinity);
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			ImGui.Layout.End();
			ImGui.PopClip();
		}
	}

	/// <summary>A flat picture or text drawn over the scene, placed in screen units.</summary>
	public class GUIElement : Behaviour
	{
		/// <summary>Whether a screen point (pixels from the lower left corner) is on the element.</summary>
		public bool HitTest(Vector3 screenPosition)
		{
			Rect r = ScreenRect();
			return screenPosition.x >= r.x && screenPosition.x < r.x + r.width
				&& screenPosition.y >= r.y && screenPosition.y < r.y + r.height;
		}

		/// <summary>The element's rect in pixels from the lower left corner of the screen.</summary>
		internal virtual Rect ScreenRect()
		{
			return new Rect(transform.position.x * Screen.width, transform.position.y * Screen.height, 0f, 0f);
		}
	}

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public Vector2 pixelOffset { get; set; }

		/// <summary>About 8 pixels a character and 20 a line, hanging down from its anchor point.</summary>
		internal override Rect ScreenRect()
		{
			string[] lines = (text ?? "").Split('\n');
			float width = lines.Max(l => l.Length) * 8f;
			float height = lines.Length * 20f;
			float x = transform.position.x * Screen.width + pixelOffset.x;
			float top = transform.position.y * Screen.height + pixelOffset.y;
			return new Rect(x, top - height, width, height);
		}
	}

	public sealed class GUITexture : GUIElement
	{
		public Rect pixelInset { get; set; }
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);

		/// <summary>The position in screen units times the screen size, plus the pixel inset.</summary>
		internal override Rect ScreenRect()
		{
			Rect inset = pixelInset;
			return new Rect(transform.position.x * Screen.width + inset.x, transform.position.y * Screen.height + inset.y, inset.width, inset.height);
		}
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>A control drawn in a repaint: its kind (Button, Label, Box, TextField), its rect on the
	/// screen (IMGUI coordinates, y down from the top) and its text.</summary>
	internal sealed class GuiControl
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public string Style;
		/// <summary>The name given with GUI.SetNextControlName, or null.</summary>
		public string Name;
		public bool Focused;
	}

	/// <summary>The input events waiting for the next OnGUI passes.</summary>
	internal static class GuiEvents
	{
		private static readonly List<Event> queue = new List<Event>();

		internal static void Queue(Event e)
		{
			queue.Add(e);
		}

		internal static List<Event> TakeAll()
		{
			List<Event> taken = new List<Event>(queue);
			queue.Clear();
			return taken;
		}

		internal static void Clear()
		{
			queue.Clear();
		}

		/// <summary>A point in pixels from the lower left corner, in IMGUI coordinates.</summary>
		internal static Vector2 ToGui(Vector3 screenPoint)
		{
			return new Vector2(screenPoint.x, Screen.height - screenPoint.y);
		}
	}

	/// <summary>The IMGUI state: the passes of a frame, control ids, the pressed button, the focused
	/// field, the clip stack of areas and scroll views, and the controls of the last repaint.</summary>
	internal static class ImGui
	{
		private struct ControlId : IEquatable<ControlId>
		{
			public MonoBehaviour Owner;
			public int Index;

			public bool Equals(ControlId other)
			{
				return ReferenceEquals(Owner, other.Owner) && Index == other.Index;
			}
		}

		private struct Clip
		{
			public Vector2 Offset;
			public Rect Area;
		}

		internal static readonly GUISkin DefaultSkin = new GUISkin { name = "default" };

		private static readonly Dictionary<MonoBehaviour, int> depths = new Dictionary<MonoBehaviour, int>(ReferenceEqualityComparer.Instance);
		private static readonly Dictionary<string, ControlId> names = new Dictionary<string, ControlId>();
		private static readonly List<Clip> clips = new List<Clip>();
		private static MonoBehaviour owner;
		private static int nextIndex;
		private static ControlId? hotControl;
		private static ControlId? keyboardControl;
		private static string focusRequest;
		private static List<GuiControl> drawing;
		internal static string pendingName;
		internal static readonly LayoutStack Layout = new LayoutStack();

		/// <summary>The controls drawn in the last repaint, back to front.</summary>
		internal static IReadOnlyList<GuiControl> LastRepaint { get; private set; } = new List<GuiControl>();

		internal static void Reset()
		{
			depths.Clear();
			names.Clear();
			clips.Clear();
			owner = null;
			hotControl = null;
			keyboardControl = null;
			focusRequest = null;
			pendingName = null;
			drawing = null;
			LastRepaint = new List<GuiControl>();
			GuiEvents.Clear();
			Event.current = null;
		}

		#region Passes
		/// <summary>The frame's OnGUI passes: one per queued input event, front scripts first, then
		/// one repaint, back scripts first (Engine.GuiPass).</summary>
		internal static void RunPasses(IList<MonoBehaviour> behaviours)
		{
			List<MonoBehaviour> withGui = behaviours.Where(mb => Messages.Find(mb.GetType(), "OnGUI", 0) != null).ToList();
			foreach (Event e in GuiEvents.TakeAll())
			{
				bool release = e.type == EventType.MouseUp;
				Event.current = e;
				foreach (MonoBehaviour mb in withGui.OrderBy(Depth).ToList()) CallOnGui(mb);
				if (release) hotControl = null;
			}
			Event.current = new Event { type = EventType.Repaint, mousePosition = GuiEvents.ToGui(Input.mousePosition) };
			drawing = new List<GuiControl>();
			foreach (MonoBehaviour mb in withGui.OrderByDescending(Depth).ToList()) CallOnGui(mb);
			LastRepaint = drawing;
			drawing = null;
			Event.current = null;
			foreach (MonoBehaviour gone in depths.Keys.Where(mb => mb.destroyed).ToList()) depths.Remove(gone);
		}

		private static int Depth(MonoBehaviour mb)
		{
			return depths.TryGetValue(mb, out int d) ? d : 0;
		}

		private static void CallOnGui(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) return;
			owner = mb;
			nextIndex = 0;
			foreach (string stale in names.Where(entry => ReferenceEquals(entry.Value.Owner, mb)).Select(entry => entry.Key).ToList())
				names.Remove(stale);
			pendingName = null;
			clips.Clear();
			Layout.Clear();
			GUI.skin = null;
			GUI.color = Color.white;
			GUI.changed = false;
			GUI.depth = Depth(mb);
			try
			{
				Messages.Send(mb, "OnGUI");
			}
			finally
			{
				depths[mb] = GUI.depth;
				owner = null;
			}
		}
		#endregion

		#region Controls
		private static Event CurrentEvent()
		{
			if (Event.current == null || owner == null)
				throw new ArgumentException("You can only call GUI functions from inside OnGUI.");
			return Event.current;
		}

		private static ControlId NewControl()
		{
			ControlId id = new ControlId { Owner = owner, Index = nextIndex++ };
			if (pendingName != null)
			{
				names[pendingName] = id;
				if (focusRequest == pendingName)
				{
					keyboardControl = id;
					focusRequest = null;
				}
				pendingName = null;
			}
			return id;
		}

		private static bool Is(ControlId? a, ControlId b)
		{
			return a.HasValue && a.Value.Equals(b);
		}

		/// <summary>Labels and boxes: drawn in the repaint, nothing else.</summary>
		internal static void Draw(string kind, Rect position, string text, GUIStyle style)
		{
			Event e = CurrentEvent();
			if (e.type == EventType.Repaint) Record(kind, ToScreen(position), text, style, null, false);
		}

		/// <summary>True on the release of a press that began inside, when the release is inside too.</summary>
		internal static bool Button(Rect position, string text, GUIStyle style)
		{
			Event e = CurrentEvent();
			ControlId id = NewControl();
			Rect screen = ToScreen(position);
			switch (e.type)
			{
				case EventType.MouseDown:
					if (Hit(screen, e.mousePosition))
					{
						hotControl = id;
						e.Use();
					}
					return false;
				case EventType.MouseUp:
					if (!Is(hotControl, id)) return false;
					hotControl = null;
					e.Use();
					if (!Hit(screen, e.mousePosition)) return false;
					GUI.changed = true;
					return true;
				case EventType.Repaint:
					Record("Button", screen, text, style, NameOf(id), false);
					return false;
				default:
					return false;
			}
		}

		/// <summary>A click inside focuses the field; typed characters go to the focused field, up to maxLength.</summary>
		internal static string TextField(Rect position, string text, int maxLength)
		{
			Event e = CurrentEvent();
			ControlId id = NewControl();
			Rect screen = ToScreen(position);
			text = text ?? "";
			switch (e.type)
			{
				case EventType.MouseDown:
					if (Hit(screen, e.mousePosition))
					{
						keyboardControl = id;
						focusRequest = null;
						e.Use();
					}
					break;
				case EventType.KeyDown:
					if (!Is(keyboardControl, id)) break;
					if (e.keyCode == KeyCode.Backspace)
					{
						if (text.Length > 0)
						{
							text = text.Substring(0, text.Length - 1);
							GUI.changed = true;
						}
						e.Use();
					}
					else if (e.character != '\0' && !char.IsControl(e.character))
					{
						if (maxLength < 0 || text.Length < maxLength)
						{
							text += e.character;
							GUI.changed = true;
						}
						e.Use();
					}
					break;
				case EventType.Repaint:
					Record("TextField", screen, text, null, NameOf(id), Is(keyboardControl, id));
					break;
			}
			return text;
		}

		internal static string FocusedName()
		{
			return keyboardControl.HasValue ? NameOf(keyboardControl.Value) ?? "" : "";
		}

		/// <summary>Focuses the control of that name: at once when it was drawn already, else when it is drawn.</summary>
		internal static void Focus(string name)
		{
			if (name != null && names.TryGetValue(name, out ControlId id))
			{
				keyboardControl = id;
				focusRequest = null;
			}
			else
			{
				keyboardControl = null;
				focusRequest = string.IsNullOrEmpty(name) ? null : name;
			}
		}

		private static string NameOf(ControlId id)
		{
			foreach (KeyValuePair<string, ControlId> entry in names)
				if (entry.Value.Equals(id)) return entry.Key;
			return null;
		}

		private static void Record(string kind, Rect screen, string text, GUIStyle style, string name, bool focused)
		{
			if (drawing == null) return;
			if (clips.Count > 0 && !Overlaps(screen, clips[clips.Count - 1].Area)) return;
			drawing.Add(new GuiControl { Kind = kind, Rect = screen, Text = text ?? "", Style = style?.name, Name = name, Focused = focused });
		}
		#endregion

		#region Clipping
		internal static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			CurrentEvent();
			// The content shows scrolled no further than its end: a position past it (the game sets
			// Infinity) shows the end, as the content grows too
			float x = Mathf.Clamp(scrollPosition.x, 0f, Mathf.Max(viewRect.width - position.width, 0f));
			float y = Mathf.Clamp(scrollPosition.y, 0f, Mathf.Max(viewRect.height - position.height, 0f));
			PushClip(new Vector2(position.x - x, position.y - y), position);
			return scrollPosition;
		}

		/// <summary>Enters a group (area or scroll view): offset and area are in the enclosing group's coordinates.</summary>
		internal static void PushClip(Vector2 localOffset, Rect localArea)
		{
			Vector2 origin = Offset();
			Rect area = new Rect(localArea.x + origin.x, localArea.y + origin.y, localArea.width, localArea.height);
			if (clips.Count > 0) area = Intersect(area, clips[clips.Count - 1].Area);
			clips.Add(new Clip { Offset = new Vector2(origin.x + localOffset.x, origin.y + localOffset.y), Area = area });
		}

		internal static void PopClip()
		{
			if (clips.Count > 0) clips.RemoveAt(clips.Count - 1);
		}

		private static Vector2 Offset()
		{
			return clips.Count == 0 ? Vector2.zero : clips[clips.Count - 1].Offset;
		}

		private static Rect ToScreen(Rect local)
		{
			Vector2 o = Offset();
			return new Rect(local.x + o.x, local.y + o.y, local.width, local.height);
		}

		private static bool Hit(Rect screen, Vector2 point)
		{
			if (!Inside(screen, point)) return false;
			return clips.Count == 0 || Inside(clips[clips.Count - 1].Area, point);
		}

		private static bool Inside(Rect r, Vector2 p)
		{
			return p.x >= r.x && p.x < r.x + r.width && p.y >= r.y && p.y < r.y + r.height;
		}

		private static bool Overlaps(Rect a, Rect b)
		{
			return a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
		}

		private static Rect Intersect(Rect a, Rect b)
		{
			float x = Math.Max(a.x, b.x), y = Math.Max(a.y, b.y);
			float right = Math.Min(a.x + a.width, b.x + b.width), bottom = Math.Min(a.y + a.height, b.y + b.height);
			return new Rect(x, y, Math.Max(0f, right - x), Math.Max(0f, bottom - y));
		}
		#endregion
	}

	/// <summary>GUILayout's placement, in one pass: each group has a cursor that controls advance, down
	/// in a vertical group, right in a horizontal one. Rects are in the enclosing area's coordinates.</summary>
	internal sealed class LayoutStack
	{
		private const float LineHeight = 20f;
		private const float CharWidth = 8f;
		private const float Gap = 2f;

		private sealed class Group
		{
			public Rect Rect;
			public bool Horizontal;
			public bool IsArea;
			public float Cursor;
			public float Extent;
		}

		private readonly List<Group> groups = new List<Group>();

		internal void Clear()
		{
			groups.Clear();
		}

		internal void BeginArea(float width, float height)
		{
			groups.Add(new Group { Rect = new Rect(0f, 0f, width, height), IsArea = true });
		}

		internal void BeginGroup(bool horizontal)
		{
			Group parent = Top();
			Rect r = parent.Horizontal
				? new Rect(parent.Rect.x + parent.Cursor, parent.Rect.y, Math.Max(0f, parent.Rect.width - parent.Cursor), parent.Rect.height)
				: new Rect(parent.Rect.x, parent.Rect.y + parent.Cursor, parent.Rect.width, Math.Max(0f, parent.Rect.height - parent.Cursor));
			groups.Add(new Group { Rect = r, Horizontal = horizontal });
		}

		/// <summary>Closes the innermost group; the enclosing one advances past it.</summary>
		internal void End()
		{
			if (groups.Count == 0) return;
			Group done = groups[groups.Count - 1];
			groups.RemoveAt(groups.Count - 1);
			if (done.IsArea || groups.Count == 0) return;
			float width = done.Horizontal ? done.Cursor : done.Extent;
			float height = done.Horizontal ? done.Extent : done.Cursor;
			Advance(Top(), width, height);
		}

		internal void Space(float pixels)
		{
			Top().Cursor += pixels;
		}

		/// <summary>The rect of the next control: the group's width (or the text's) and one line per line of text.</summary>
		internal Rect Place(string text, GUILayoutOption[] options)
		{
			Group g = Top();
			string[] lines = (text ?? "").Split('\n');
			float width = Option(options, true) ?? (g.Horizontal ? lines.Max(l => l.Length) * CharWidth + 8f : g.Rect.width);
			float perLine = Math.Max(1f, (float)Math.Floor(width / CharWidth));
			int lineCount = lines.Sum(l => Math.Max(1, (int)Math.Ceiling(l.Length / perLine)));
			float height = Option(options, false) ?? lineCount * LineHeight;
			return Take(g, width, height);
		}

		/// <summary>The rect of a scroll view: the given size, else the rest of the group.</summary>
		internal Rect PlaceFill(GUILayoutOption[] options)
		{
			Group g = Top();
			float width = Option(options, true) ?? (g.Horizontal ? Math.Max(0f, g.Rect.width - g.Cursor) : g.Rect.width);
			float height = Option(options, false) ?? (g.Horizontal ? g.Rect.height : Math.Max(0f, g.Rect.height - g.Cursor));
			if (float.IsInfinity(height)) height = LineHeight * 10f;
			return Take(g, width, height);
		}

		private Rect Take(Group g, float width, float height)
		{
			Rect r = g.Horizontal
				? new Rect(g.Rect.x + g.Cursor, g.Rect.y, width, height)
				: new Rect(g.Rect.x, g.Rect.y + g.Cursor, width, height);
			Advance(g, width, height);
			return r;
		}

		private static void Advance(Group g, float width, float height)
		{
			if (g.Horizontal)
			{
				g.Cursor += width + Gap;
				g.Extent = Math.Max(g.Extent, height);
			}
			else
			{
				g.Cursor += height + Gap;
				g.Extent = Math.Max(g.Extent, width);
			}
		}

		private Group Top()
		{
			if (groups.Count == 0) groups.Add(new Group { Rect = new Rect(0f, 0f, Screen.width, Screen.height), IsArea = true });
			return groups[groups.Count - 1];
		}

		private static float? Option(GUILayoutOption[] options, bool width)
		{
			if (options == null) return null;
			foreach (GUILayoutOption o in options)
				if (o != null && o.isWidth == width) return o.value;
			return null;
		}
	}
}
