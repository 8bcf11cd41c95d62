// Stand-in for the Unity engine (namespaces UnityEngine and UnityEngine.UI): only the members that
// the game's scripts and the example call, and a frame loop, Engine.Frame, that the example drives.
// No renderer, no physics, no input, no sound.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageWriteSharp;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1); } }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf {
		public static float Abs(float f) { return System.Math.Abs(f); }
		public static float Round(float f) { return (float)System.Math.Round(f); }
	}

	public static class Random {
		static System.Random rng = new System.Random();
		public static void InitState(int seed) { rng = new System.Random(seed); }
		// The maximum is excluded for whole numbers and included for floats.
		public static int Range(int min, int max) { return min < max ? rng.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (float)(rng.Next() / (double)(int.MaxValue - 1)) * (max - min); }
	}

	public static class Time {
		/// <summary>
		/// Fixed at 0.02 s a frame here; Unity reports the real time since the last frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
	}

	public static class Screen {
		/// <summary>
		/// A fixed 1920 by 1080 here, where Unity gives the actual screen size.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	/// <summary>Unity's script execution order: a class with a higher order runs after the others.</summary>
	[System.AttributeUsage(System.AttributeTargets.Class)]
	public class DefaultExecutionOrder : System.Attribute {
		public int order;
		public DefaultExecutionOrder(int order) { this.order = order; }
	}

	public class Object {
		public string name { get; set; }

		public static GameObject Instantiate(GameObject original) {
			var clone = Engine.Clone(original);
			if (clone.activeInHierarchy) Engine.AwakeTree(clone);
			return clone;
		}

		public static void Destroy(Object obj) {
			var g = obj as GameObject;
			// Only GameObjects are destroyed here, and at once; Unity also destroys a component
			// passed in, and holds destruction until after the current update loop.
			if (g == null) return;
			g.transform.SetParent(null);
			g.activeSelf = false;
			Engine.objects.Remove(g);
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public GameObject(string name) {
			this.name = name;
			components.Add(new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		/// <summary>Adding a RectTransform replaces the transform, so add it first.</summary>
		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			if (c is Transform) components[0] = c; else components.Add(c);
			if (activeInHierarchy) Engine.Awake(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			// No OnEnable or OnDisable is called here, unlike Unity.
			activeSelf = value;
			if (!was && activeInHierarchy) Engine.AwakeTree(this);
		}

		/// <summary>Calls the method of that name on each of this object's scripts that has one.</summary>
		public void SendMessage(string methodName) {
			foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, methodName);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		internal virtual Component CloneFor(GameObject g) {
			var c = (Component)MemberwiseClone();
			c.gameObject = g;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(routine); }

		internal override Component CloneFor(GameObject g) {
			var c = (MonoBehaviour)base.CloneFor(g);
			c.awoken = c.started = false;
			return c;
		}
	}

	/// <summary>Holds the world position only: no rotation, no scale, and a parent does not carry its children.</summary>
	public class Transform : Component, IEnumerable {
		internal List<Transform> children = new List<Transform>();
		public Vector3 position { get; set; }
		public Transform parent { get; private set; }

		public void SetParent(Transform newParent) {
			if (parent != null) parent.children.Remove(this);
			parent = newParent;
			if (parent != null) parent.children.Add(this);
		}

		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		internal override Component CloneFor(GameObject g) {
			var t = (Transform)base.CloneFor(g);
			t.parent = null;
			t.children = new List<Transform>();
			return t;
		}
	}

	public class RectTransform : Transform {
		public Rect rect;
	}

	public class Camera : Behaviour {
		/// <summary>
		/// The first active object with a Camera counts here; Unity's main camera is the enabled
		/// one tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
	}

	public class Canvas : Behaviour { }

	public class Sprite : Object { }

	public class SpriteRenderer : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying never turns false here; in Unity it does when the clip ends or is stopped.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	/// <summary>Plays clips by name; a clip added with an end event calls that method on the object's scripts when it ends.</summary>
	public class Animator : Behaviour {
		public float speed = 1;
		Dictionary<string, (float length, string endEvent)> clips = new Dictionary<string, (float, string)>();
		string state;
		float time;

		public void AddClip(string clipName, float length, string endEvent) { clips[clipName] = (length, endEvent); }

		public void Play(string stateName) {
			state = stateName;
			time = 0;
		}

		internal void Tick() {
			if (state == null || !clips.TryGetValue(state, out var clip)) return;
			time += Time.deltaTime * speed;
			if (time < clip.length) return;
			state = null;
			gameObject.SendMessage(clip.endEvent);
		}
	}

	public enum TextureFormat { RGB24 }

	public class Texture2D : Object {
		public int width, height;
		byte[] data;

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) {
			this.width = width;
			this.height = height;
			data = new byte[width * height * 3];
		}

		// The stand-in's screen is blank: every pixel read is black.
		public void ReadPixels(Rect source, int destX, int destY) { System.Array.Clear(data); }

		public void Apply() { }

		public byte[] EncodeToPNG() {
			var stream = new MemoryStream();
			new ImageWriter().WritePng(data, width, height, ColorComponents.RedGreenBlue, stream);
			return stream.ToArray();
		}
	}

	public class WaitForEndOfFrame { }

	/// <summary>The frame loop that the example drives, and the scene's objects.</summary>
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		static List<IEnumerator> coroutines = new List<IEnumerator>();
		static Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
		static Dictionary<System.Type, int> orders = new Dictionary<System.Type, int>();

		/// <summary>Empties the scene.</summary>
		public static void Reset() {
			objects.Clear();
			coroutines.Clear();
		}

		/// <summary>One frame: Start where it has not run, then FixedUpdate, Update, the animators and, at the end of the frame, the coroutines.</summary>
		public static void Frame() {
			var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
			var scripts = live.OfType<MonoBehaviour>().OrderBy(Order).ToList();
			foreach (var b in scripts) if (Live(b) && !b.started) { b.started = true; Call(b, "Start"); }
			// FixedUpdate runs once per frame here; Unity runs it on its own fixed timestep, zero
			// or more times a frame.
			foreach (var b in scripts) if (Live(b) && b.started) Call(b, "FixedUpdate");
			foreach (var b in scripts) if (Live(b) && b.started) Call(b, "Update");
			foreach (var a in live.OfType<Animator>()) if (Live(a)) a.Tick();
			// Every coroutine resumes at the end of each frame, whatever it yielded; Unity resumes
			// a null yield before the end of the frame and waits out other yield instructions.
			foreach (var c in coroutines.ToList()) if (!c.MoveNext()) coroutines.Remove(c);
		}

		static int Order(MonoBehaviour b) {
			var type = b.GetType();
			if (!orders.TryGetValue(type, out var order)) orders[type] = order = type.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
			return order;
		}

		static bool Live(Behaviour b) { return b.enabled && b.gameObject.activeInHierarchy; }

		internal static void Call(MonoBehaviour b, string methodName) {
			var key = (b.GetType(), methodName);
			if (!methods.TryGetValue(key, out var m)) methods[key] = m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			m?.Invoke(b, null);
		}

		internal static void Awake(Component c) {
			var b = c as MonoBehaviour;
			if (b == null || b.awoken) return;
			b.awoken = true;
			Call(b, "Awake");
		}

		internal static void AwakeTree(GameObject g) {
			foreach (var c in g.components.ToList()) Awake(c);
			foreach (var t in g.transform.children.ToList()) if (t.gameObject.activeSelf) AwakeTree(t.gameObject);
		}

		internal static GameObject Clone(GameObject original) {
			var g = new GameObject(original.name) { activeSelf = original.activeSelf };
			g.components = original.components.Select(c => c.CloneFor(g)).ToList();
			foreach (var t in original.transform.children.ToList()) Clone(t.gameObject).transform.SetParent(g.transform);
			return g;
		}

		internal static void StartCoroutine(IEnumerator routine) {
			if (routine.MoveNext()) coroutines.Add(routine);
		}
	}
}

namespace UnityEngine.UI {

	/// <summary>Measures its line plainly: half its font size a character.</summary>
	public class Text : MonoBehaviour {
		public string text;
		public int fontSize;
		public float preferredWidth { get { return (text ?? "").Length * fontSize * 0.5f; } }
	}

	public class Image : MonoBehaviour {
		public Sprite sprite;
	}
}
