// Stand-in for the Unity engine's parts (UnityEngine): materials, renderers, colliders, particles,
// the animator, audio, input, PlayerPrefs and Resources. Nothing is drawn and nothing is heard:
// each sound that plays prints one line naming its clip, and missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		public void SetTextureOffset(string textureName, Vector2 offset) { mainTextureOffset = offset; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}

	public class Renderer : Behaviour
	{
		Material[] slots = new Material[0];

		public Material[] materials
		{
			get { return (Material[])slots.Clone(); }
			set { slots = (Material[])value.Clone(); }
		}

		public Material material
		{
			get { return slots.Length > 0 ? slots[0] : null; }
			set
			{
				Material[] m = slots.Length > 0 ? materials : new Material[1];
				m[0] = value;
				slots = m;
			}
		}

		public Material sharedMaterial { get { return material; } }

		// A box at the object's position, the size of its scale.
		public Bounds bounds { get { return Bounds.Of(transform); } }
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class Collider : Behaviour { }

	public enum ForceMode { Force, Impulse }

	public class Rigidbody : Component
	{
		public Vector3 velocity;

		// The body has a mass of 1; an impulse changes its velocity at once.
		public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force; }
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float startLifetime = 1;
		float startedAt = -1;

		public bool isPlaying { get { return startedAt >= 0 && Time.time - startedAt < startLifetime; } }
		public void Play() { startedAt = Time.time; }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		float startedAt = -1;

		public bool isPlaying { get { return startedAt >= 0 && (loop || Time.time - startedAt < clip.length); } }

		public void Play()
		{
			startedAt = Time.time;
			Console.WriteLine("Sound: " + clip.name + (loop ? " (loop)" : ""));
		}

		public void Stop() { startedAt = -1; }
	}

	public class Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	public class AnimationCurve
	{
		Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		// Linear between the keys, held at the ends.
		public float Evaluate(float time)
		{
			for (int i = 1; i < keys.Length; i++)
				if (time < keys[i].time)
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * Math.Max(0, time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
			return keys[keys.Length - 1].value;
		}
	}

	public class AnimationClip : Object
	{
		public float length = 1;
		internal readonly List<(string path, AnimationCurve curve)> heights = new List<(string, AnimationCurve)>();

		// Only the local height of a child ("localPosition.y") is animated.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			heights.Add((relativePath, curve));
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public float normalizedTime { get; internal set; }
		public int nameHash { get { return Animator.StringToHash("Base Layer." + state); } }
		public bool IsName(string name) { return name == state || name == "Base Layer." + state; }
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public class Animator : Behaviour
	{
		// What the animator-controller asset holds, given by the program that builds the scene: a
		// clip per state (the first is the default) and transitions checked each frame.
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		readonly List<(string from, string to, Func<Animator, bool> when)> transitions = new List<(string, string, Func<Animator, bool>)>();
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		readonly Dictionary<Transform, float> restHeights = new Dictionary<Transform, float>();
		string state;
		float stateTime;

		public void AddState(string name, AnimationClip clip)
		{
			clips[name] = clip;
			if (state == null)
				state = name;
		}

		public void AddTransition(string from, string to, Func<Animator, bool> when) { transitions.Add((from, to, when)); }

		public int layerCount { get { return 1; } }
		public void SetLayerWeight(int layerIndex, float weight) { }

		public void Play(string stateName)
		{
			state = stateName;
			stateTime = 0;
		}

		public void SetBool(string name, bool value) { parameters[name] = value ? 1 : 0; }
		public bool GetBool(string name) { return GetFloat(name) != 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { float v; return parameters.TryGetValue(name, out v) ? v : 0; }
		public void SetTrigger(string name) { SetBool(name, true); }

		public static int StringToHash(string name) { return name.GetHashCode(); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimationClip clip = Clip();
			return new AnimatorStateInfo { state = state, normalizedTime = clip != null ? stateTime / clip.length : 0 };
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			AnimationClip clip = Clip();
			return clip != null ? new[] { new AnimatorClipInfo { clip = clip } } : new AnimatorClipInfo[0];
		}

		AnimationClip Clip()
		{
			AnimationClip clip;
			return state != null && clips.TryGetValue(state, out clip) ? clip : null;
		}

		// One frame: the first transition out of the state whose condition holds, then the clip's
		// curves move their children; a child no curve moves goes back to its rest height.
		internal void Tick(float deltaTime)
		{
			stateTime += deltaTime;
			foreach ((string from, string to, Func<Animator, bool> when) in transitions)
				if (from == state && when(this))
				{
					Play(to);
					break;
				}
			AnimationClip clip = Clip();
			List<Transform> moved = new List<Transform>();
			if (clip != null)
				foreach ((string path, AnimationCurve curve) in clip.heights)
				{
					Transform t = transform.Find(path);
					if (!restHeights.ContainsKey(t))
						restHeights[t] = t.localPosition.y;
					t.localPosition = new Vector3(t.localPosition.x, curve.Evaluate(stateTime), t.localPosition.z);
					moved.Add(t);
				}
			foreach (KeyValuePair<Transform, float> rest in restHeights)
				if (!moved.Contains(rest.Key))
					rest.Key.localPosition = new Vector3(rest.Key.localPosition.x, rest.Value, rest.Key.localPosition.z);
		}
	}

	public enum KeyCode { None, Space, Escape }

	public enum TouchPhase { Began, Stationary }

	public struct Touch
	{
		public TouchPhase phase;
	}

	public static class Input
	{
		static KeyCode nextKey, key;
		static bool nextTouch, touch, held, began, heldBefore;

		public static bool GetKeyDown(KeyCode k) { return k == key && k != KeyCode.None; }
		public static int touchCount { get { return touch ? 1 : 0; } }
		public static Touch GetTouch(int index) { return new Touch { phase = began ? TouchPhase.Began : TouchPhase.Stationary }; }
		public static bool GetMouseButtonUp(int button) { return touch && button == 0; }
		public static bool GetButtonDown(string buttonName) { return began && buttonName == "Fire1"; }

		// For the host: a key pressed, or a touch, in the next frame only; or a finger held on
		// from the next frame until it is lifted.
		public static void PressKey(KeyCode k) { nextKey = k; }
		public static void Touch() { nextTouch = true; }
		public static void Hold(bool down) { held = down; }

		internal static void BeginFrame()
		{
			key = nextKey;
			touch = nextTouch || held;
			began = nextTouch || (held && !heldBefore);
			heldBefore = held;
			nextKey = KeyCode.None;
			nextTouch = false;
		}

		internal static void EndFrame()
		{
			key = KeyCode.None;
			touch = began = false;
		}
	}

	// Kept in a plain file in the working folder, so that what is saved survives a restart.
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();

		static PlayerPrefs() { Load(); }

		internal static void Load()
		{
			values.Clear();
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
					values[line.Substring(0, line.LastIndexOf('='))] = int.Parse(line.Substring(line.LastIndexOf('=') + 1));
		}

		public static int GetInt(string key, int defaultValue) { int v; return values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> p in values)
				lines.Add(p.Key + "=" + p.Value);
			File.WriteAllLines(file, lines);
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		// Missing art: a blank placeholder of the asked type, the same one each time for a path. A
		// game object is an asset outside the scene; Instantiate makes a scene object of it.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o;
			if (!loaded.TryGetValue(path, out o))
			{
				string name = path.Substring(path.LastIndexOf('/') + 1);
				o = systemTypeInstance == typeof(GameObject) ? new GameObject(name, true) : (Object)Activator.CreateInstance(systemTypeInstance);
				o.name = name;
				loaded[path] = o;
			}
			return o;
		}

		// Scene objects, inactive ones included.
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.Find<T>(false); }
	}
}
