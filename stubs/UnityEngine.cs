// Stand-in for the Unity engine (UnityEngine): only the members the game's scripts call, plus Host,
// the engine's frame loop, which the example program drives in place of the Unity player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }
		internal virtual bool Dead => destroyed;
		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.Dead;
		public static bool operator ==(Object a, Object b) => Alive(a) == Alive(b) && (!Alive(a) || ReferenceEquals(a, b));
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		internal Object Clone() => (Object)MemberwiseClone();

		public static Object Instantiate(Object original) {
			var map = new Dictionary<Object, Object>();
			// Only a GameObject can be copied here, since a Component throws InvalidCastException;
			// Unity also accepts a component, copying its whole GameObject and returning the
			// copied component.
			var copy = ((GameObject)original).Copy(null, map);
			copy.name += "(Clone)";
			foreach (var c in map.Values.OfType<Component>())
				for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mine)) f.SetValue(c, mine);
			return copy;
		}
		public static void Destroy(Object obj, float t = 0) {
			// Removal happens at the end of the frame whose scaled clock reaches the delay, and
			// only for a GameObject: a Component makes that frame throw, whereas Unity removes
			// just that component.
			if (obj) Host.doomed.Add((obj, Host.now + t));
		}
		public static Object[] FindObjectsOfType(Type type) {
			var found = Host.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).Where(type.IsInstanceOfType).ToArray();
			var array = Array.CreateInstance(type, found.Length);
			found.CopyTo(array, 0);
			return (Object[])array;
		}
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
	}

	public class GameObject : Object {
		internal List<Component> comps = new List<Component>();
		public Transform transform;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name) {
			this.name = name;
			transform = Add(new Transform());
			Host.scene.Add(this);
		}
		/// <summary>
		/// Only the flag changes; Unity also calls OnEnable or OnDisable on the object's
		/// behaviours.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		T Add<T>(T c) where T : Component { c.gameObject = this; comps.Add(c); return c; }
		public T AddComponent<T>() where T : Component => Add((T)Activator.CreateInstance(typeof(T), true));
		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => activeSelf ? comps.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray() : new T[0];
		public void SendMessage(string methodName, object value = null) {
			Host.Send(this, methodName, value == null ? new object[0] : new[] { value });
		}
		public static GameObject Find(string name) => Host.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		/// <summary>
		/// An undefined tag gives null in this stub, while Unity throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Host.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

		internal GameObject Copy(Transform parent, Dictionary<Object, Object> map) {
			var g = (GameObject)Clone();
			map[this] = g;
			g.comps = comps.Select(c => { var m = (Component)c.Clone(); m.gameObject = g; map[c] = m; return m; }).ToList();
			g.transform = (Transform)map[transform];
			g.transform.children = new List<Transform>();
			g.transform.parent = parent;
			Host.scene.Add(g);
			foreach (var child in transform.children) child.gameObject.Copy(g.transform, map);
			return g;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal override bool Dead => gameObject.destroyed;
		public AudioSource audio => GetComponent<AudioSource>();
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
	}

	public class Transform : Component, IEnumerable {
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);
		public Transform parent {
			get => parentTransform;
			// The local position stays as it was; Unity's parent setter keeps the world position
			// and changes the local one instead.
			set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
		}
		/// <summary>
		/// Only the parents' positions add up; Unity also applies each parent's rotation and scale.
		/// </summary>
		public Vector3 position => parent == null ? localPosition : parent.position + localPosition;
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Host.timers.Add(new Host.Timer { owner = this, method = methodName, due = Host.now + time, rate = repeatRate });
		}
		public void CancelInvoke(string methodName) { Host.timers.RemoveAll(t => t.owner == this && t.method == methodName); }
		public void StartCoroutine(string methodName) { Host.Call(this, methodName, new object[0]); }
		public void StartCoroutine(IEnumerator routine) { Host.Step(new Host.Routine { owner = this, steps = routine }); }
	}

	public class Camera : Behaviour {
		public Rect rect = new Rect { width = 1, height = 1 };
		public float fieldOfView = 60;
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
	}
	public class Collider : Component { }
	public class AudioListener : Behaviour { }
	public class AudioClip : Object { }
	public class Texture : Object { }
	public class TextAsset : Object { public string text; }
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop, isPlaying;
		public float volume = 1;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale) { Debug.Log("PlayOneShot " + (clip ? clip.name : "null") + " volume=" + volume * volumeScale); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		/// <summary>
		/// Prints full float precision, such as 0.099999964, where Unity rounds each component to a
		/// few decimals.
		/// </summary>
		public override string ToString() => $"({x}, {y}, {z})";
	}
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static float Distance(Vector2 a, Vector2 b) => Vector3.Distance(new Vector3(a.x, a.y, 0), new Vector3(b.x, b.y, 0));
	}
	public struct Touch { public Vector2 position, deltaPosition; }
	public struct Rect {
		public float x, y, width, height;
		public override string ToString() => $"({x}, {y}, {width}, {height})";
	}
	public struct Resolution { public int width, height; }
	public enum KeyCode { Escape }
	public class ExecuteInEditMode : Attribute { }
	public class WaitForEndOfFrame { }
	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}
	public static class Mathf {
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
	}
	public static class Screen {
		public static Resolution[] resolutions = new Resolution[0];
	}
	public static class Input {
		internal static KeyCode[] keys = new KeyCode[0];
		internal static Touch[] touches = new Touch[0];
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
	}
	public static class Time {
		/// <summary>
		/// Host.Frame sets this to the raw step, so it stays 0.1 while timeScale is 0; Unity's
		/// deltaTime is scaled and becomes 0 then.
		/// </summary>
		public static float deltaTime;
		public static float timeScale = 1;
	}
	public static class Application {
		public static string persistentDataPath => Directory.GetCurrentDirectory();
		public static void Quit() { Host.quit = true; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}
	public static class Resources {
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static Object Load(string path) => assets.GetValueOrDefault(path);
		public static Object Load(string path, Type type) => type.IsInstanceOfType(Load(path)) ? Load(path) : null;
		public static void UnloadUnusedAssets() { }
	}
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;
		/// <summary>
		/// Values live in PlayerPrefs.txt in the working folder and reach it only through Save;
		/// Unity also writes them when the application quits.
		/// </summary>
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
		static Dictionary<string, string> All => prefs ??= File.Exists(FilePath)
			? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		public static bool HasKey(string key) => All.ContainsKey(key);
		public static int GetInt(string key) { int.TryParse(All.GetValueOrDefault(key), out var v); return v; }
		public static float GetFloat(string key) { float.TryParse(All.GetValueOrDefault(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var v); return v; }
		public static void SetInt(string key, int value) { All[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { All[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void Save() { File.WriteAllLines(FilePath, All.Select(p => p.Key + "=" + p.Value)); }
	}

	/// <summary>The engine's side: the scene, the frame loop, timers, coroutines and messages.</summary>
	public static class Host {
		internal class Timer { public MonoBehaviour owner; public string method; public double due, rate; }
		internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public double wake; }
		public static readonly List<GameObject> scene = new List<GameObject>();
		public static bool quit;
		internal static double now;
		internal static List<Timer> timers = new List<Timer>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<(Object obj, double at)> doomed = new List<(Object, double)>();
		const double Epsilon = 1e-6;

		/// <summary>Adds an asset for Resources.Load; a GameObject added so is a prefab and leaves the scene.</summary>
		public static void AddAsset(string path, Object asset) {
			Resources.assets[path] = asset;
			if (asset is GameObject g) foreach (var t in g.GetComponentsInChildren<Transform>()) scene.Remove(t.gameObject);
		}

		public static void Frame(float deltaTime, KeyCode[] keys = null, Touch[] touches = null) {
			Input.keys = keys ?? new KeyCode[0];
			Input.touches = touches ?? new Touch[0];
			Time.deltaTime = deltaTime;
			now += deltaTime * Time.timeScale;
			for (int i = 0; i < scene.Count; i++)
				foreach (var b in Live(scene[i]).Where(b => !b.started)) { b.started = true; Call(b, "Start", new object[0]); }
			foreach (var b in scene.ToList().SelectMany(Live).Where(b => b.started)) Call(b, "Update", new object[0]);
			foreach (var t in timers.ToList().Where(t => t.due <= now + Epsilon && timers.Contains(t))) {
				if (!t.owner) { timers.Remove(t); continue; }
				if (t.rate > 0) t.due += t.rate; else timers.Remove(t);
				Call(t.owner, t.method, new object[0]);
			}
			foreach (var r in routines.ToList().Where(r => r.wake <= now + Epsilon)) { routines.Remove(r); Step(r); }
			foreach (var d in doomed.ToList().Where(d => d.at <= now + Epsilon)) { doomed.Remove(d); Kill(((GameObject)d.obj).transform); }
		}
		static IEnumerable<MonoBehaviour> Live(GameObject g) => g.activeInHierarchy ? g.comps.OfType<MonoBehaviour>().Where(b => b.enabled).ToList() : new List<MonoBehaviour>();
		static void Kill(Transform t) {
			// Unlike Unity, no OnDestroy is called on the removed behaviours.
			t.gameObject.destroyed = true;
			scene.Remove(t.gameObject);
			foreach (var c in t.children.ToList()) Kill(c);
			t.parent = null;
		}
		internal static void Step(Routine r) {
			if (!r.owner || !r.steps.MoveNext()) return;
			r.wake = now + (r.steps.Current is WaitForSeconds w ? w.seconds : 0);
			routines.Add(r);
		}

		/// <summary>SendMessage: calls the named method on every MonoBehaviour of the object; logs when none has it.</summary>
		public static void Send(GameObject g, string methodName, params object[] args) {
			bool any = false;
			foreach (var b in g.comps.OfType<MonoBehaviour>().ToList()) any |= Call(b, methodName, args);
			if (!any) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
		public static void SendToAll(string methodName, params object[] args) {
			foreach (var b in scene.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList()) Call(b, methodName, args);
		}
		/// <summary>Calls a method taking these values, or none; exceptions are logged as the engine does.</summary>
		internal static bool Call(MonoBehaviour b, string methodName, object[] args) {
			var m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(x => x.Name == methodName && (x.GetParameters().Length == args.Length || x.GetParameters().Length == 0))
				.OrderBy(x => x.GetParameters().Length != args.Length).FirstOrDefault();
			if (m == null) return false;
			try {
				var ps = m.GetParameters();
				var result = m.Invoke(b, ps.Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
				if (result is IEnumerator routine) b.StartCoroutine(routine);
			} catch (Exception e) {
				e = e is TargetInvocationException ? e.InnerException : e;
				Debug.Log(e.GetType().Name + ": " + e.Message);
			}
			return true;
		}
		static object Convert(object value, Type type) => value == null || type.IsInstanceOfType(value) ? value
			: type.IsEnum ? Enum.Parse(type, value.ToString()) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}
}
