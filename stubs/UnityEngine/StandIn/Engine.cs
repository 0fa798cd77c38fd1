// Part of the stand-in for Unity's engine library (UnityEngine.dll): the frame loop that Unity's
// player runs. It keeps the live objects, sends them their messages, runs coroutines, destroys
// objects at the end of the frame and loads the scenes whose builders the player registered.
// The player program (stubs/Player) and the tests drive it; the game never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.StandIn
{
	public static class Engine
	{
		/// <summary>The scenes in build order.</summary>
		public static readonly string[] BuildOrder = { "01_presentation", "02_main_menu", "03_selection_screen", "04_game" };

		private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		private static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly List<Object> assets = new List<Object>();
		private static readonly List<Object> destroyQueue = new List<Object>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static List<MonoBehaviour> deferredAwake;
		private static int pendingLevel = -1;
		private static float fixedTimeAccumulator;

		/// <summary>Runs at the start of every frame, before the scripts: input and network traffic.</summary>
		public static event Action FrameStarting;

		/// <summary>Runs the OnGUI passes of a frame: one per queued input event, then a repaint (GUI.cs).</summary>
		public static Action<IList<MonoBehaviour>> GuiPass = ImGui.RunPasses;

		/// <summary>The addresses Application.OpenURL opened.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();

		/// <summary>The collider under the pointer, which the device input sets.</summary>
		public static Collider PointerTarget { get; set; }

		public static int FrameCount { get; private set; }
		public static bool QuitRequested { get; internal set; }

		internal static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }
		internal static IEnumerable<Object> Assets { get { return assets; } }

		#region Setup
		/// <summary>Registers the builder that creates a scene's objects when it loads.</summary>
		public static void RegisterScene(string sceneName, Action builder)
		{
			builders[sceneName] = builder;
		}

		/// <summary>A blank placeholder asset (texture, clip, font...) with the name the code looks for.</summary>
		public static T Asset<T>(string assetName) where T : Object, new()
		{
			T asset = new T();
			asset.name = assetName;
			assets.Add(asset);
			return asset;
		}

		/// <summary>Forgets every object and scene state, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects) MarkDestroyed(go);
			objects.Clear();
			assets.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			deferredAwake = null;
			pendingLevel = -1;
			fixedTimeAccumulator = 0f;
			FrameCount = 0;
			QuitRequested = false;
			PointerTarget = null;
			OpenedUrls.Clear();
			Input.Reset();
			ImGui.Reset();
			NetTransport.Reset();
			Time.time = 0f;
			Time.timeScale = 1f;
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
		}

		/// <summary>Loads a scene at once (the player's first scene).</summary>
		public static void LoadLevelNow(int index)
		{
			pendingLevel = index;
			LoadPendingLevel();
		}
		#endregion

		#region Frames
		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Input.NewFrame();
			// As Unity's delayed startup: what was loaded or created late in the last frame starts
			// before this frame's network messages and mouse events.
			StartPending();
			FrameStarting?.Invoke();
			MousePointer.SendMouseMessages();
			StartPending();

			fixedTimeAccumulator += Time.deltaTime;
			float frameDelta = Time.deltaTime;
			while (Time.fixedDeltaTime > 0f && fixedTimeAccumulator >= Time.fixedDeltaTime)
			{
				fixedTimeAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Running()) Messages.Send(mb, "FixedUpdate");
			}
			Time.deltaTime = frameDelta;

			foreach (MonoBehaviour mb in Running()) Messages.Send(mb, "Update");
			foreach (ITicking ticking in Ticking()) ticking.Tick(Time.deltaTime);
			StartPending();
			RunCoroutines();
			foreach (MonoBehaviour mb in Running()) Messages.Send(mb, "LateUpdate");
			GuiPass(Running().ToList());

			EndOfFrame();
			FrameCount++;
			Time.time += Time.deltaTime;
		}

		/// <summary>Runs frames for that much game time.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.FrameSeconds);
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Runs frames until the condition holds, waiting for the wall clock where outside work
		/// (a web request, a network peer) must answer; false when the time ran out.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 10f)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(maxSeconds);
			while (!condition())
			{
				if (DateTime.UtcNow > end) return false;
				Step();
				System.Threading.Thread.Sleep(1);
			}
			return true;
		}

		/// <summary>The scripts that get frame messages: started, enabled, on active objects.</summary>
		internal static IEnumerable<MonoBehaviour> Running()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.started && mb.enabled && !mb.destroyed) yield return mb;
			}
		}

		private static IEnumerable<ITicking> Ticking()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is ITicking t && !c.destroyed && (!(c is Behaviour b) || b.enabled)) yield return t;
			}
		}

		private static void StartPending()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (GameObject go in objects.ToArray())
				{
					if (go.destroyed || !go.activeInHierarchy) continue;
					foreach (Component c in go.components.ToArray())
					{
						if (c is MonoBehaviour mb && mb.awoken && !mb.started && mb.enabled && !mb.destroyed)
						{
							mb.started = true;
							any = true;
							Messages.Send(mb, "Start");
						}
					}
				}
			}
		}

		private static void EndOfFrame()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] queued = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object obj in queued) DestroyNow(obj);
			}
			if (pendingLevel >= 0) LoadPendingLevel();
		}
		#endregion

		#region Objects
		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		internal static void ComponentAdded(Component component)
		{
			if (!(component is MonoBehaviour mb)) return;
			if (deferredAwake != null) deferredAwake.Add(mb);
			else if (mb.gameObject.activeInHierarchy) Wake(mb);
		}

		private static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			Messages.Send(mb, "Awake");
			if (mb.enabled && !mb.destroyed) Messages.Send(mb, "OnEnable");
		}

		/// <summary>An object became active: its scripts wake, or are told they are enabled again.</summary>
		internal static void Activated(GameObject go)
		{
			if (deferredAwake != null) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb)) continue;
				if (!mb.awoken) Wake(mb);
				else if (mb.enabled) Messages.Send(mb, "OnEnable");
			}
		}

		internal static void Enabled(MonoBehaviour mb)
		{
			if (mb.awoken && mb.gameObject.activeInHierarchy) Messages.Send(mb, "OnEnable");
		}

		internal static void QueueDestroy(Object obj)
		{
			if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		private static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				MarkDestroyed(go);
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Component c && !(c is Transform))
			{
				Destroying(c);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
			objects.RemoveAll(o => o.destroyed);
		}

		private static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components.ToArray()) Destroying(c);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
		}

		/// <summary>A script that woke is told it goes (OnDestroy), as in Unity.</summary>
		private static void Destroying(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Messages.Send(mb, "OnDestroy");
		}

		/// <summary>The component class with that name, the engine's or the game's.</summary>
		internal static Type FindComponentType(string className)
		{
			if (!componentTypes.TryGetValue(className, out Type found))
			{
				foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = assembly.GetTypes(); }
					catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
					found = types.FirstOrDefault(t => t.Name == className && typeof(Component).IsAssignableFrom(t));
					if (found != null) break;
				}
				if (found == null) throw new ArgumentException("No component class named " + className);
				componentTypes[className] = found;
			}
			return found;
		}

		private static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();
		#endregion

		#region Scenes
		internal static void RequestLevel(int index)
		{
			pendingLevel = index;
		}

		private static void LoadPendingLevel()
		{
			int index = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keepOnLoad) MarkDestroyed(go);
			objects.RemoveAll(o => o.destroyed);
			coroutines.RemoveAll(c => c.owner.destroyed);

			Application.loadedLevel = index;
			Application.loadedLevelName = BuildOrder[index];
			deferredAwake = new List<MonoBehaviour>();
			try
			{
				if (builders.TryGetValue(BuildOrder[index], out Action builder)) builder();
			}
			finally
			{
				List<MonoBehaviour> toWake = deferredAwake;
				deferredAwake = null;
				foreach (MonoBehaviour mb in toWake)
					if (mb.gameObject.activeInHierarchy) Wake(mb);
			}
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.enabled) Messages.Send(mb, "OnLevelWasLoaded", index);
			}
		}
		#endregion

		#region Coroutines
		private sealed class Coroutine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (Advance(c)) coroutines.Add(c);
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner.destroyed)
				{
					coroutines.Remove(c);
					continue;
				}
				if (c.routine.Current is WWW www && !www.isDone) continue;
				if (!Advance(c)) coroutines.Remove(c);
			}
		}

		private static bool Advance(Coroutine c)
		{
			return c.routine.MoveNext();
		}
		#endregion
	}
}
