// Stand-in for the Unity engine (Unity 4 API): only the members that ControlScript and the game's
// own scripts call, and the small host loop that Unity would run (frames, lifecycle calls, key
// presses, scene reload). There is no renderer, physics or audio here: objects hold plain values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool Alive (Object o) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		// A destroyed object compares equal to null and is false as a bool, as in Unity.
		public static bool operator == (Object a, Object b) {
			if ( !Alive(a) || !Alive(b) ) {
				return !Alive(a) && !Alive(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool (Object o) {
			return Alive(o);
		}

		public override bool Equals (object o) {
			return o is Object && this == (Object)o;
		}

		public override int GetHashCode () {
			return base.GetHashCode();
		}

		internal Object Copy () {
			return (Object)MemberwiseClone();
		}

		/// <summary>
		/// Only a GameObject is accepted here. Unity also accepts a component and copies its whole
		/// object, where this cast throws.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = Clone((GameObject)original, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Host.roots.Add(copy);
			return copy;
		}

		static GameObject Clone (GameObject original, Transform parent) {
			GameObject copy = new GameObject(original.name, false);
			copy.tag = original.tag;
			copy.SetActive(original.activeSelf);
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			foreach ( Component c in original.components ) {
				if ( c is Transform ) {
					continue;
				}
				Component k = (Component)c.Copy();
				k.gameObject = copy;
				if ( k is Behaviour ) {
					((Behaviour)k).started = false;
				}
				Renderer r = k as Renderer;
				if ( r != null ) {
					r.materials = Array.ConvertAll(r.materials, m => new Material { color = m.color });
				}
				copy.components.Add(k);
			}
			if ( parent != null ) {
				copy.transform.parent = parent;
			}
			foreach ( Transform child in original.transform.children.ToArray() ) {
				Clone(child.gameObject, copy.transform);
			}
			return copy;
		}

		// Takes the object out of the scene at once; Destroy(null) does nothing.
		public static void Destroy (Object o) {
			// Unity delays the actual destruction until after the current Update loop; here the
			// object is gone for the rest of the frame.
			if ( !Alive(o) ) {
				return;
			}
			// Unity's Destroy also removes a single component or asset, where this cast throws.
			GameObject go = (GameObject)o;
			if ( go.transform.parent != null ) {
				go.transform.parent.children.Remove(go.transform);
			}
			Host.roots.Remove(go);
			Host.Disable(go);
		}

		public static T FindObjectOfType<T> () where T : Object {
			foreach ( GameObject go in Host.Active() ) {
				T c = go.GetComponent<T>();
				if ( c != null ) {
					return c;
				}
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		private bool active = true;
		public string tag = "Untagged";

		public GameObject (string name) : this(name, true) {}

		internal GameObject (string name, bool inScene) {
			this.name = name;
			components.Add(new Transform { gameObject = this });
			if ( inScene ) {
				Host.roots.Add(this);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		/// <summary>
		/// Unlike Unity, no OnEnable or OnDisable is called here. A behaviour that has not started
		/// gets its OnEnable and Start on the next Host.Frame that finds it active.
		/// </summary>
		public void SetActive (bool value) {
			active = value;
		}

		public T GetComponent<T> () where T : Object {
			foreach ( Component c in components ) {
				if ( c is T ) {
					return (T)(Object)c;
				}
			}
			return null;
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		// What an NGUI button does on a click: calls the method by name on every script of the
		// object, private ones too, with the value where the method takes one.
		public void SendMessage (string methodName, object value = null) {
			bool received = false;
			foreach ( Component c in components.ToArray() ) {
				MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if ( m != null ) {
					received = true;
					m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new object[] { value } : null, null);
				}
			}
			if ( !received ) {
				Debug.Log("SendMessage " + methodName + " has no receiver");
			}
		}

		/// <summary>
		/// Only the name is compared: a path such as 'A/B', which Unity walks down the hierarchy,
		/// is treated here as a plain name.
		/// </summary>
		public static GameObject Find (string name) {
			foreach ( GameObject go in Host.Active() ) {
				if ( go.name == name ) {
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			foreach ( GameObject go in Host.Active() ) {
				if ( go.tag == tag ) {
					return go;
				}
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }

		public T GetComponent<T> () where T : Object {
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Vector3 position;
		public Quaternion rotation = new Quaternion(0, 0, 0, 1);

		public Transform parent {
			get { return parentTransform; }
			set {
				if ( parentTransform != null ) {
					parentTransform.children.Remove(this);
				}
				Host.roots.Remove(gameObject);
				parentTransform = value;
				// Setting null throws here; in Unity it makes the object a root again.
				value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild (int index) {
			return children[index];
		}

		// A direct child by name, active or not.
		public Transform Find (string name) {
			foreach ( Transform child in children ) {
				if ( child.name == name ) {
					return child;
				}
			}
			return null;
		}

		public void LookAt (Transform target) {
			rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
		}

		// Moves along the object's own axes.
		public void Translate (Vector3 translation) {
			position = position + rotation * translation;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool started;
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the routine through at once: nothing here waits on frames.
		public void StartCoroutine (IEnumerator routine) {
			while ( routine.MoveNext() ) {}
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public Material[] materials = { new Material() };
		/// <summary>
		/// Returns the shared entry itself; Unity's renderer.material gives the renderer its own
		/// copy of a shared material.
		/// </summary>
		public Material material { get { return materials[0]; } set { materials[0] = value; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;

		public void MovePosition (Vector3 position) {
			transform.position = position;
		}

		public void MoveRotation (Quaternion rotation) {
			transform.rotation = rotation;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		internal static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		/// <summary>
		/// A zero vector gives NaN here; Unity's normalized returns the zero vector.
		/// </summary>
		internal Vector3 normalized { get { return this * (1f / (float)Math.Sqrt(x * x + y * y + z * z)); } }

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			return a + (b - a) * t;
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}

		// Degrees; turns about z, then x, then y.
		public static Quaternion Euler (float x, float y, float z) {
			float h = (float)Math.PI / 360;
			Quaternion qx = new Quaternion((float)Math.Sin(x * h), 0, 0, (float)Math.Cos(x * h));
			Quaternion qy = new Quaternion(0, (float)Math.Sin(y * h), 0, (float)Math.Cos(y * h));
			Quaternion qz = new Quaternion(0, 0, (float)Math.Sin(z * h), (float)Math.Cos(z * h));
			return qy * qx * qz;
		}

		// The turn whose z axis points along forward and whose y axis leans to up.
		public static Quaternion LookRotation (Vector3 forward, Vector3 up) {
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross(up, f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			float trace = r.x + u.y + f.z;
			if ( trace > 0 ) {
				float s = (float)Math.Sqrt(trace + 1) * 2;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			} else if ( r.x > u.y && r.x > f.z ) {
				float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
				return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			} else if ( u.y > f.z ) {
				float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
				return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			} else {
				float s = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
				return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
			}
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if ( dot < 0 ) {
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa = 1 - t, wb = t;
			if ( dot < 0.9995f ) {
				double angle = Math.Acos(dot);
				wa = (float)(Math.Sin((1 - t) * angle) / Math.Sin(angle));
				wb = (float)(Math.Sin(t * angle) / Math.Sin(angle));
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }
		public static Color cyan { get { return new Color(0, 1, 1, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color magenta { get { return new Color(1, 0, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color yellow { get { return new Color(1, 1, 0, 1); } }

		public static bool operator == (Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator != (Color x, Color y) { return !(x == y); }
		public override bool Equals (object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode () { return (r, g, b, a).GetHashCode(); }
	}

	public static class Mathf
	{
		public static float Max (float a, float b) {
			return a > b ? a : b;
		}
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at 0.02 and never changed, matching each Host.Frame; in Unity deltaTime varies
		/// from frame to frame.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
	}

	// The keys and buttons that the host holds down for the current frame.
	public static class Input
	{
		internal static HashSet<string> down = new HashSet<string>();

		public static bool GetKey (string name) { return down.Contains(name); }
		public static bool GetKeyDown (string name) { return down.Contains(name); }
		public static bool GetButtonDown (string name) { return down.Contains(name); }
	}

	// In memory: a fresh start is DeleteAll.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey (string key) { return values.ContainsKey(key); }
		public static int GetInt (string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static void SetInt (string key, int value) { values[key] = value; }
		public static string GetString (string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void SetString (string key, string value) { values[key] = value; }
		public static void DeleteAll () { values.Clear(); }
	}

	public static class Application
	{
		/// <summary>
		/// Always 0 here; Unity gives the index of the last loaded level.
		/// </summary>
		public static int loadedLevel { get { return 0; } }

		// The scene is built again at the end of the current frame.
		public static void LoadLevel (int level) {
			// The level is ignored and the same builder runs again whatever index is passed, where
			// Unity loads the scene at that index.
			Host.reload = true;
		}

		public static void Quit () {
			Debug.Log("Application.Quit");
			Host.quit = true;
		}

		// No browser here: the URL is printed.
		public static void OpenURL (string url) {
			Debug.Log("OpenURL: " + url);
		}
	}

	public static class QualitySettings
	{
		static int level = 0;

		public static int GetQualityLevel () { return level; }
		/// <summary>
		/// Only stores the index; applyExpensiveChanges is ignored, unlike Unity, which changes its
		/// render settings.
		/// </summary>
		public static void SetQualityLevel (int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}

	public static class Debug
	{
		public static void Log (object message) {
			Console.WriteLine(message);
		}
	}

	// The host's part of the engine: the scene, its builder, and the frame loop.
	public static class Host
	{
		internal static List<GameObject> roots = new List<GameObject>();
		internal static bool reload;
		public static bool quit;
		static Action build;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Clears the scene and builds it with the builder, now and on every LoadLevel.
		public static void Load (Action builder) {
			build = builder;
			foreach ( GameObject go in roots.ToArray() ) {
				Object.Destroy(go);
			}
			reload = false;
			build();
		}

		// Takes a tree out of the scene, to be used as a prefab.
		public static GameObject Prefab (GameObject go) {
			roots.Remove(go);
			return go;
		}

		// The objects active in the hierarchy, parents before children.
		internal static List<GameObject> Active () {
			List<GameObject> list = new List<GameObject>();
			Stack<Transform> todo = new Stack<Transform>();
			for ( int i = roots.Count - 1; i >= 0; i-- ) {
				todo.Push(roots[i].transform);
			}
			while ( todo.Count > 0 ) {
				Transform t = todo.Pop();
				if ( !t.gameObject.activeSelf ) {
					continue;
				}
				list.Add(t.gameObject);
				for ( int i = t.children.Count - 1; i >= 0; i-- ) {
					todo.Push(t.children[i]);
				}
			}
			return list;
		}

		internal static void Disable (GameObject go) {
			go.destroyed = true;
			foreach ( Component c in go.components ) {
				c.destroyed = true;
				Behaviour b = c as Behaviour;
				if ( b != null && b.started ) {
					Call(b, "OnDisable");
				}
			}
			foreach ( Transform child in go.transform.children ) {
				Disable(child.gameObject);
			}
		}

		static void Call (Behaviour b, string name) {
			MethodInfo m;
			if ( !methods.TryGetValue((b.GetType(), name), out m) ) {
				m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				methods[(b.GetType(), name)] = m;
			}
			if ( m != null ) {
				m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}

		static bool Live (Behaviour b) {
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		// One frame of 0.02 s with the given keys and buttons held: OnEnable and Start once for
		// each new behaviour, then FixedUpdate, Update and OnGUI; a LoadLevel rebuilds the scene
		// at the end.
		public static void Frame (params string[] held) {
			Input.down = new HashSet<string>(held);
			List<Behaviour> all = new List<Behaviour>();
			foreach ( GameObject go in Active() ) {
				foreach ( Component c in go.components ) {
					if ( c is Behaviour ) {
						all.Add((Behaviour)c);
					}
				}
			}
			foreach ( Behaviour b in all ) {
				if ( Live(b) && !b.started ) {
					b.started = true;
					Call(b, "OnEnable");
					// Awake is never called in this stub, while Unity calls it before OnEnable
					// when a script is created or first activated. FixedUpdate also runs exactly
					// once a frame here, where Unity may run it zero or several times.
					Call(b, "Start");
				}
			}
			foreach ( string step in new[] { "FixedUpdate", "Update", "OnGUI" } ) {
				foreach ( Behaviour b in all ) {
					if ( Live(b) && b.started ) {
						Call(b, step);
					}
				}
			}
			Input.down.Clear();
			if ( reload ) {
				Load(build);
			}
		}
	}
}
