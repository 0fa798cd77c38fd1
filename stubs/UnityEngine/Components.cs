// Part of the stand-in for Unity's engine library (UnityEngine.dll): the components and assets the
// game uses. There is no renderer, no sound and no mesh: each keeps the state the game sets and
// reads (a material's colours, textures and offsets; an animation's states and their times; an
// audio source's clip, volume and play time) and draws or plays nothing. Assets are blank
// placeholders with the names the code looks for.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	/// <summary>A component the frame loop advances once a frame (animations, sounds, bodies).</summary>
	internal interface ITicking
	{
		void Tick(float deltaTime);
	}

	#region Assets
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class MovieTexture : Texture
	{
		internal bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}
	}

	public class Font : Object
	{
	}

	public class AnimationClip : Object
	{
		internal float length = 1f;
	}

	public class AudioClip : Object
	{
		private float clipLength = 1f;

		public float length { get { return clipLength; } internal set { clipLength = value; } }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector3[] normals { get; set; } = new Vector3[0];

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
			normals = new Vector3[0];
		}
	}

	/// <summary>Keeps the colours, textures and texture offsets set on it by property name.</summary>
	public class Material : Object
	{
		internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		internal readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material()
		{
			colors["_Color"] = Color.white;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			return colors.TryGetValue(propertyName, out Color c) ? c : Color.clear;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			textures[propertyName] = texture;
		}

		internal Texture GetTexture(string propertyName)
		{
			return textures.TryGetValue(propertyName, out Texture t) ? t : null;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			offsets[propertyName] = offset;
		}

		internal Vector2 GetTextureOffset(string propertyName)
		{
			return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero;
		}
	}
	#endregion

	#region Rendering
	public class Renderer : Component
	{
		private Material[] sharedMaterials = { new Material() };

		public bool enabled { get; set; } = true;

		public Material material
		{
			get { return sharedMaterials[0]; }
			set { sharedMaterials[0] = value; }
		}

		public Material[] materials
		{
			get { return sharedMaterials; }
			set { sharedMaterials = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; } = new Mesh();
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
	}

	/// <summary>Legacy particles: the game only switches emission on and off.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit { get; set; }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float farClipPlane { get; set; } = 1000f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

		/// <summary>The camera that the scene tags MainCamera, else the first camera enabled.</summary>
		public static Camera mainCamera
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in Engine.Objects)
				{
					if (go.destroyed || !go.activeInHierarchy) continue;
					Camera c = go.camera;
					if (c == null || !c.enabled) continue;
					if (go.tag == "MainCamera") return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		public float aspect
		{
			get
			{
				Rect r = pixelRect;
				return r.height == 0f ? 1f : r.width / r.height;
			}
		}

		/// <summary>The ray from the camera through a screen point; it remembers the point, so that
		/// Physics.Raycast can hit the object the pointer is over.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect r = pixelRect;
			float tanHalf = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			float nx = r.width == 0f ? 0f : ((position.x - r.x) / r.width * 2f - 1f) * tanHalf * aspect;
			float ny = r.height == 0f ? 0f : ((position.y - r.y) / r.height * 2f - 1f) * tanHalf;
			Ray ray = new Ray(transform.position, transform.TransformDirection(new Vector3(nx, ny, 1f)));
			ray.screenPoint = position;
			ray.fromCamera = true;
			return ray;
		}

		/// <summary>Pixels from the lower left corner of the screen; z is the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Rect r = pixelRect;
			float tanHalf = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			if (local.z == 0f) return new Vector3(r.x + r.width / 2f, r.y + r.height / 2f, 0f);
			float nx = local.x / (local.z * tanHalf * aspect);
			float ny = local.y / (local.z * tanHalf);
			return new Vector3(r.x + (nx + 1f) / 2f * r.width, r.y + (ny + 1f) / 2f * r.height, local.z);
		}
	}

	public class GUILayer : Behaviour
	{
	}
	#endregion

	#region Animation
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		ClampForever = 8
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public class AnimationState
	{
		internal readonly string name;
		internal bool playing;

		internal AnimationState(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get; }
		public WrapMode wrapMode { get; set; }

		public float normalizedTime
		{
			get { return length == 0f ? 0f : time / length; }
			set { time = value * length; }
		}
	}

	/// <summary>Plays its states one at a time: time advances by speed; a clip that is not looped or
	/// clamped shows its end for a frame, then stops and the next queued one starts.</summary>
	public class Animation : Behaviour, ITicking
	{
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		private readonly Queue<AnimationState> queued = new Queue<AnimationState>();

		public WrapMode wrapMode { get; set; }

		/// <summary>The state of that clip; a clip the scene lacks is a blank one second placeholder.</summary>
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out AnimationState state))
				{
					state = new AnimationState(name, 1f);
					states[name] = state;
				}
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states.Values)
					if (s.playing) return true;
				return false;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states[newName] = new AnimationState(newName, clip.length);
		}

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			foreach (AnimationState s in states.Values)
				if (s != state) s.playing = false;
			queued.Clear();
			if (!state.playing) state.time = 0f;
			state.playing = true;
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation);
		}

		public AnimationState CrossFadeQueued(string animation)
		{
			AnimationState state = this[animation];
			if (isPlaying) queued.Enqueue(state);
			else Play(animation);
			return state;
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values)
			{
				s.playing = false;
				s.time = 0f;
			}
			queued.Clear();
		}

		void ITicking.Tick(float deltaTime)
		{
			foreach (AnimationState s in new List<AnimationState>(states.Values))
			{
				if (!s.playing) continue;
				s.time += deltaTime * s.speed;
				WrapMode mode = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.ClampForever || s.time < s.length) continue;
				// The last frame shows the clip at its end; the next one stops it.
				if (s.time - deltaTime * s.speed < s.length)
				{
					s.time = s.length;
					continue;
				}
				s.playing = false;
				s.time = 0f;
				if (queued.Count > 0)
				{
					AnimationState next = queued.Dequeue();
					next.time = 0f;
					next.playing = true;
				}
			}
		}
	}
	#endregion

	#region Sound
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour, ITicking
	{
		internal bool isPlaying;
		internal readonly List<AudioClip> oneShots = new List<AudioClip>();

		/// <summary>The clips played at a point, newest last.</summary>
		internal static readonly List<AudioClip> playedAtPoint = new List<AudioClip>();

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public float volume { get; set; } = 1f;

		public void Play()
		{
			time = 0f;
			isPlaying = clip != null;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			oneShots.Add(clip);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			playedAtPoint.Add(clip);
		}

		void ITicking.Tick(float deltaTime)
		{
			if (!isPlaying || clip == null) return;
			time += deltaTime;
			if (time < clip.length) return;
			if (loop) time -= clip.length;
			else
			{
				isPlaying = false;
				time = 0f;
			}
		}
	}
	#endregion

	#region Physics
	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	public enum ForceMode
	{
		Force = 0,
		Impulse = 1
	}

	public class Collider : Component
	{
		internal readonly List<Collider> ignored = new List<Collider>();
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public class CharacterController : Collider
	{
		public CollisionFlags collisionFlags { get; private set; }

		/// <summary>Moves the object; the move ends on the ground when it would go below y = 0.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 target = transform.position + motion;
			collisionFlags = CollisionFlags.None;
			if (target.y <= 0f)
			{
				target.y = 0f;
				collisionFlags = CollisionFlags.Below;
			}
			transform.position = target;
			return collisionFlags;
		}
	}

	/// <summary>A body that falls under gravity unless kinematic.</summary>
	public class Rigidbody : Component, ITicking
	{
		public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity = velocity + (mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime);
		}

		void ITicking.Tick(float deltaTime)
		{
			if (isKinematic) return;
			velocity = velocity + new Vector3(0f, -9.81f, 0f) * deltaTime;
			transform.position = transform.position + velocity * deltaTime;
		}
	}

	public static class Physics
	{
		/// <summary>There is no geometry: a ray cast from a camera through the pointer hits the
		/// collider the device input says is under the pointer, or, where that one is on no layer of
		/// the mask, the collider of an object holding it (a parent's collider encloses its
		/// children's); other rays hit nothing.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, ~0);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Collider target = Engine.PointerTarget;
			if (!ray.fromCamera || target == null || target.destroyed || !target.gameObject.activeInHierarchy) return false;
			if (ray.screenPoint.x != Input.mousePosition.x || ray.screenPoint.y != Input.mousePosition.y) return false;
			while (target != null && (layerMask & (1 << target.gameObject.layer)) == 0)
				target = target.transform.parent == null ? null : target.transform.parent.gameObject.GetComponent<Collider>();
			if (target == null) return false;
			hitInfo.collider = target;
			hitInfo.point = target.transform.position;
			return true;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
			collider1.ignored.Add(collider2);
			collider2.ignored.Add(collider1);
		}
	}
	#endregion
}
