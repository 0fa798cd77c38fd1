// Part of the stand-in for Unity's engine library (UnityEngine.dll): the object model.
// Object, GameObject, Component, Behaviour, MonoBehaviour and the attributes the game uses.
// Objects live in the frame loop of StandIn/Engine.cs, which sends them their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static void Destroy(Object obj)
		{
			if (obj != null) Engine.QueueDestroy(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null) go.transform.Root().gameObject.keepOnLoad = true;
		}

		/// <summary>Every loaded object of the type; assets are the blank placeholders the scenes made.</summary>
		public static Object[] FindObjectsOfTypeIncludingAssets(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (Object asset in Engine.Assets)
				if (type.IsInstanceOfType(asset)) found.Add(asset);
			foreach (GameObject go in Engine.Objects)
			{
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && this == null;
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		/// <summary>
		/// Gives the short class name, as in "Player (GameObject)"; Unity's ToString shows the
		/// namespace-qualified name, as in "Player (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool keepOnLoad;
		private Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.Attach(this);
			components.Add(ownTransform);
			Engine.Register(this);
		}

		public Transform transform { get { return ownTransform; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		/// <summary>Active itself and under active parents.</summary>
		internal bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// A tag that no object carries gives null in this stub, defined or not; Unity throws for a
		/// tag that is not defined in the tag manager.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in Engine.Objects)
				if (go.tag == tag && go.activeInHierarchy && !go.destroyed) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}

		/// <summary>Activates or deactivates the object and all its children; scripts of objects that
		/// become active wake or get OnEnable.</summary>
		public void SetActiveRecursively(bool state)
		{
			List<GameObject> subtree = new List<GameObject>();
			CollectSubtree(subtree);
			List<GameObject> wereInactive = subtree.FindAll(go => !go.activeInHierarchy);
			// Deactivating sends no OnDisable to the scripts that go inactive, unlike Unity; only
			// objects that turn active are told, through Engine.Activated.
			foreach (GameObject go in subtree) go.activeSelf = state;
			if (state)
				foreach (GameObject go in wereInactive)
					if (go.activeInHierarchy) Engine.Activated(go);
		}

		private void CollectSubtree(List<GameObject> into)
		{
			into.Add(this);
			foreach (Transform child in transform.children) child.gameObject.CollectSubtree(into);
		}

		internal T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}

		/// <summary>The component whose class has that name, the game's classes included.</summary>
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			return AddComponent(Engine.FindComponentType(className));
		}

		public Component AddComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.Attach(this);
			components.Add(component);
			Engine.ComponentAdded(component);
			return component;
		}
	}

	public class Component : Object
	{
		private GameObject owner;

		internal void Attach(GameObject go)
		{
			owner = go;
		}

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Animation animation { get { return owner.animation; } }
		public AudioSource audio { get { return owner.audio; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Collider collider { get { return owner.collider; } }
		public Camera camera { get { return owner.camera; } }
		public GUIText guiText { get { return owner.guiText; } }
		public GUITexture guiTexture { get { return owner.guiTexture; } }
		public NetworkView networkView { get { return owner.networkView; } }
		public ParticleEmitter particleEmitter { get { return owner.particleEmitter; } }

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public Component GetComponent(string type)
		{
			return owner.GetComponent(type);
		}

		/// <summary>Calls the method of that name on every script of this object and its children.</summary>
		public void BroadcastMessage(string methodName, object parameter)
		{
			// A message that no script takes passes without a word, whereas Unity's default
			// RequireReceiver option logs an error.
			foreach (Component c in owner.components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed) Messages.Send(mb, methodName, parameter);
			foreach (Transform child in transform.children.ToArray())
				child.BroadcastMessage(methodName, parameter);
		}
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				// Setting it to false sends no OnDisable, unlike Unity.
				if (value && this is MonoBehaviour mb) Engine.Enabled(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine)
		{
			// Returns nothing, where Unity returns a Coroutine. The routine is stepped once per
			// frame after Update. Of the yielded values, only an unfinished WWW holds it back, so
			// WaitForSeconds and the like are not waited for as they are in Unity.
			Engine.StartCoroutine(this, routine);
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
