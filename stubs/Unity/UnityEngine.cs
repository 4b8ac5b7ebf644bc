// Stand-in for the Unity engine (not rebuilt): only the members that the game's scripts, the other
// stand-ins and the scene call, doing their plain work. Engine runs the frames for the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Takes effect at once, accepts only GameObjects and calls no OnDestroy, unlike Unity,
		/// which destroys at frame end and also takes components.
		/// </summary>
		public static void Destroy(Object obj)
		{
			var g = (GameObject)obj;
			g.SetActive(false);
			g.destroyed = true;
			Engine.objects.Remove(g);
		}

		// Copies the object's hierarchy with its components; fields that referred inside it point at the copies.
		public static GameObject Instantiate(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			var copy = Copy(original, map);
			foreach (var c in map.Values.OfType<Component>())
				for (var t = c.GetType(); t != null; t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out var to))
							f.SetValue(c, to);
			if (copy.activeInHierarchy)
				copy.Notify(true);
			return copy;
		}

		static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(g.name) { activeSelf = g.activeSelf };
			map[g] = copy;
			copy.components.Clear();
			foreach (var c in g.components)
			{
				// MemberwiseClone copies private and non-serialized fields too, unlike Unity,
				// which copies only serialized ones; the name also gets no "(Clone)".
				var k = c.Copy();
				k.gameObject = copy;
				copy.components.Add(k);
				map[c] = k;
			}
			foreach (var child in g.transform.children)
				Copy(child.gameObject, map).transform.parent = copy.transform;
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; internal set; } = true;
		internal bool destroyed;

		public GameObject(string name)
		{
			this.name = name;
			components.Add(new RectTransform { gameObject = this }); // every object carries a RectTransform, UI ones need no other
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component, new() => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour b)
				b.Enable(true);
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		// Finds an active object by name, or by a "Parent/Child" path.
		public static GameObject Find(string path) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && Named(g.transform, path));

		static bool Named(Transform t, string path)
		{
			int i = path.LastIndexOf('/');
			return t != null && t.gameObject.name == path.Substring(i + 1) && (i < 0 || Named(t.parent, path.Substring(0, i)));
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy)
				Notify(value);
		}

		internal void Notify(bool on)
		{
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
				b.Enable(on);
			foreach (var child in transform.children.ToList())
				if (child.gameObject.activeSelf)
					child.gameObject.Notify(on);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		internal override Component Copy()
		{
			var b = (MonoBehaviour)base.Copy();
			b.awoken = b.started = false;
			return b;
		}

		internal void Enable(bool on)
		{
			if (on && !awoken)
			{
				awoken = true;
				Call("Awake");
			}
			Call(on ? "OnEnable" : "OnDisable");
		}

		internal object Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

		public void Invoke(string method, float time) => Engine.invokes.Add((this, Engine.frame + (int)Math.Round(time / Time.deltaTime), method));
		public void CancelInvoke(string method) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == method);
	}

	// The engine's frame loop, run by the scene: Start, FixedUpdate, Update, due Invokes, coroutines, LateUpdate.
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<(MonoBehaviour owner, int frame, string method)> invokes = new List<(MonoBehaviour, int, string)>();
		static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
		internal static int frame;
		public static bool quit { get; internal set; }

		public static void Reset()
		{
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			Input.axes.Clear();
			frame = 0;
			quit = false;
			PlayerPrefs.Load();
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0 && !quit; n--)
			{
				frame++;
				Each(b =>
				{
					b.started = true;
					if (b.Call("Start") is IEnumerator routine && routine.MoveNext())
						coroutines.Add((b, routine));
				}, false);
				// FixedUpdate runs exactly once per frame, unlike Unity, where the number of fixed
				// steps per frame varies.
				Each(b => b.Call("FixedUpdate"), true);
				Each(b => b.Call("Update"), true);
				foreach (var i in invokes.Where(i => i.frame <= frame).ToList())
					if (invokes.Remove(i) && !i.owner.gameObject.destroyed)
						i.owner.Call(i.method);
				// Coroutines advance one step every frame whatever they yield, unlike Unity, which
				// honours waits such as WaitForSeconds.
				foreach (var c in coroutines.ToList())
					if (!c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext())
						coroutines.Remove(c);
				Each(b => b.Call("LateUpdate"), true);
			}
		}

		static void Each(Action<MonoBehaviour> call, bool started)
		{
			foreach (var g in objects.ToList())
				if (g.activeInHierarchy)
					foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
						if (b.started == started && g.activeInHierarchy && !quit)
							call(b);
		}
	}

	public class Transform : Component
	{
		/// <summary>
		/// Positions are plain fields, so moving a parent leaves its children where they are,
		/// unlike Unity's world positions.
		/// </summary>
		public Vector3 position, eulerAngles, localScale = new Vector3(1, 1, 1);
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		internal override Component Copy()
		{
			var t = (Transform)base.Copy();
			t.parentTransform = null;
			t.children = new List<Transform>();
			return t;
		}

		public void LookAt(Transform target) => LookAt(target.position);

		public void LookAt(Vector3 target)
		{
			var d = target - position;
			eulerAngles = new Vector3(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)), MathF.Atan2(d.x, d.z), 0) * (180 / MathF.PI);
		}

		public void Rotate(float x, float y, float z) => eulerAngles += new Vector3(x, y, z);
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		public float magnitude => MathF.Sqrt(Dot(this, this));
		public Vector3 normalized => this * (1 / magnitude);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Quaternion
	{
		System.Numerics.Quaternion q;
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { q = System.Numerics.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180) };

		public static Vector3 operator *(Quaternion r, Vector3 v)
		{
			var t = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(v.x, v.y, v.z), r.q);
			return new Vector3(t.X, t.Y, t.Z);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static int Min(int a, int b) => Math.Min(a, b);
		public static float LerpAngle(float a, float b, float t) => a + (((b - a) % 360 + 540) % 360 - 180) * Math.Clamp(t, 0, 1);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time
	{
		/// <summary>
		/// This is a fixed 0.02 seconds, unlike Unity, where it varies per frame.
		/// </summary>
		public static float deltaTime => 0.02f;
	}

	public static class Input
	{
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		/// <summary>
		/// An axis that was never set reads 0, unlike Unity, which throws for an axis not set up;
		/// values never decay.
		/// </summary>
		public static float GetAxis(string axis) => axes.GetValueOrDefault(axis);
	}

	// Kept in a file (PLAYERPREFS, by default PlayerPrefs.txt in the working folder) across starts.
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt";

		internal static void Load() => values = System.IO.File.Exists(Path) ? System.IO.File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key, defaultValue);

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			System.IO.File.WriteAllLines(Path, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Application
	{
		public static string identifier;
		public static void OpenURL(string url) => Console.WriteLine("[browser] opens " + url);
		public static void Quit() => Engine.quit = true;
	}

	// A real HTTP GET (HttpClient honours HTTP_PROXY); the texture's size is read from the PNG's header.
	public class WWW
	{
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly byte[] data = new byte[0];
		public string error;

		public WWW(string url)
		{
			// The request blocks inside the constructor for up to 10 seconds, unlike Unity's WWW,
			// which loads in the background.
			try { data = client.GetByteArrayAsync(url).Result; }
			catch (Exception e) { error = e.GetBaseException().Message; }
		}

		public string text => System.Text.Encoding.UTF8.GetString(data);
		public Texture2D texture => data.Length < 24 ? null : new Texture2D(System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16)), System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20)));
	}

	public static class JsonUtility
	{
		public static T FromJson<T>(string json) => System.Text.Json.JsonSerializer.Deserialize<T>(json, new System.Text.Json.JsonSerializerOptions { IncludeFields = true });
	}

	public class Texture2D : Object
	{
		public int width, height;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Rect rect;
		/// <summary>
		/// Texture and pivot are dropped, keeping only the rect, unlike Unity, whose sprite keeps
		/// its texture.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
	}

	public class Material : Object { }
	/// <summary>
	/// The material is a plain field, unlike Unity, whose getter hands back a per-renderer copy
	/// named with " (Instance)".
	/// </summary>
	public class MeshRenderer : Component { public Material material; }
	public class Rigidbody : Component { public bool isKinematic; }
	public class HideInInspector : Attribute { }
}

namespace UnityEngine.UI
{
	public class Image : Component { public Sprite sprite; }
	public class RawImage : Component { public Texture2D texture; }
	public class Text : Component { public string text; }
	public class Button : Component { public Events.UnityEvent onClick = new Events.UnityEvent(); }
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> calls = new List<Action>();
		public void AddListener(Action call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke() => calls.ToList().ForEach(c => c());
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}
