// Stand-in for the Unity engine (not the engine): objects, components, life cycle and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		// The engine's null rules: a destroyed object equals null and is false.
		static Object Live (Object o) { return (object)o == null || o.destroyed ? null : o; }
		public static bool operator == (Object a, Object b) { return ReferenceEquals (Live (a), Live (b)); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return Live (o) != null; }

		public static void Destroy (Object o) { if (o) Engine.doomed.Add (o); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object> ();
			GameObject g = ((GameObject)original).Copy (map);
			g.name = original.name + "(Clone)";
			// References inside the clone are pointed at the clone's own parts.
			foreach (Object k in map.Values)
				for (Type t = k.GetType (); k is Component && t != typeof (Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object v = f.GetValue (k);
						Object n;
						if (v is Object o && map.TryGetValue (o, out n))
							f.SetValue (k, n);
						else if (v is Object[] a) {
							a = (Object[])a.Clone ();
							for (int i = 0; i < a.Length; i++)
								if ((object)a[i] != null && map.TryGetValue (a[i], out n))
									a[i] = n;
							f.SetValue (k, a);
						}
					}
			g.transform.localPosition = position;
			g.transform.localRotation = rotation;
			if (!Engine.building)
				g.Awaken ();
			return g;
		}

		internal Object Dup () { return (Object)MemberwiseClone (); }
		internal virtual void Kill () { destroyed = true; }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal bool active = true;
		internal List<Component> comps = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			transform = new Transform ();
			transform.gameObject = this;
			comps.Add (transform);
			Engine.roots.Add (this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value) {
			active = value;
			if (value && !Engine.building && activeInHierarchy)
				Awaken ();
		}

		public T AddComponent<T> () where T : Component, new() {
			var c = new T ();
			c.gameObject = this;
			if (c is Transform t) {
				comps.Remove (transform);
				transform = t;
			}
			comps.Add (c);
			if (!Engine.building && activeInHierarchy)
				Awaken ();
			return c;
		}

		public T GetComponent<T> () where T : class {
			foreach (Component c in comps)
				if (c is T t && c)
					return t;
			return null;
		}

		public static GameObject Find (string name) {
			foreach (GameObject g in Engine.All ())
				if (g.name == name)
					return g;
			return null;
		}

		internal void Awaken () {
			if (!active)
				return;
			foreach (Component c in comps.ToArray ())
				if (c is MonoBehaviour m && !m.awoken) {
					m.awoken = true;
					m.Call ("Awake");
				}
			foreach (Transform t in transform.children.ToArray ())
				t.gameObject.Awaken ();
		}

		internal GameObject Copy (Dictionary<Object, Object> map) {
			var g = new GameObject (name) { tag = tag, layer = layer, active = active };
			map[this] = g;
			map[transform] = g.transform;
			g.transform.localScale = transform.localScale;
			foreach (Component c in comps)
				if (c != transform) {
					var k = (Component)c.Dup ();
					k.gameObject = g;
					g.comps.Add (k);
					map[c] = k;
				}
			foreach (Transform t in transform.children) {
				Transform n = t.gameObject.Copy (map).transform;
				n.parent = g.transform;
				n.localPosition = t.localPosition;
				n.localRotation = t.localRotation;
			}
			return g;
		}

		internal override void Kill () {
			base.Kill ();
			foreach (Component c in comps)
				c.destroyed = true;
			foreach (Transform t in transform.children.ToArray ())
				t.gameObject.Kill ();
			if ((object)transform.parent != null)
				transform.parent.children.Remove (transform);
			Engine.roots.Remove (this);
		}

		internal void Collect (List<GameObject> list) {
			if (!active)
				return;
			list.Add (this);
			foreach (Transform t in transform.children)
				t.gameObject.Collect (list);
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T> (); }

		public T GetComponentInParent<T> () where T : class {
			T found = null;
			for (Transform t = transform; t != null && found == null; t = t.parent)
				found = t.GetComponent<T> ();
			return found;
		}

		internal virtual void Tick () { }
		internal override void Kill () {
			base.Kill ();
			gameObject.comps.Remove (this);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		internal void Call (string method) {
			MethodInfo m = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				m.Invoke (this, null);
		}

		internal override void Tick () {
			if (!started) {
				started = true;
				Call ("Start");
			}
			Call ("Update");
		}

		// Runs to the first yield at once; the engine resumes it in later frames.
		public Coroutine StartCoroutine (IEnumerator routine) {
			var c = new Coroutine { owner = this, routine = routine };
			if (c.Step ())
				Engine.routines.Add (c);
			return c;
		}
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double wake;

		internal bool Step () {
			if (!routine.MoveNext ())
				return false;
			var w = routine.Current as WaitForSeconds;
			wake = Engine.now + (w != null ? w.seconds : Time.deltaTime / 2);
			return true;
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		internal List<Transform> children = new List<Transform> ();
		Transform up;

		public Transform parent {
			get { return up; }
			// Setting null throws here, while Unity detaches to the root. The local position is
			// kept, so the world position moves with the new parent; Unity keeps the world
			// position instead.
			set {
				if (up != null)
					up.children.Remove (this);
				Engine.roots.Remove (gameObject);
				up = value;
				value.children.Add (this);
			}
		}

		public Vector3 position {
			// Parent scale is ignored here, while Unity's world position also applies the parents'
			// scale.
			get { return up == null ? localPosition : up.position + up.rotation * localPosition; }
			set { localPosition = up == null ? value : Quaternion.Inverse (up.rotation) * (value - up.position); }
		}

		public Quaternion rotation { get { return up == null ? localRotation : up.rotation * localRotation; } }

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler (value.x, value.y, value.z); }
		}

		public Vector3 forward { get { return rotation * new Vector3 (0, 0, 1); } }

		public void Rotate (float x, float y, float z) { localRotation = localRotation * Quaternion.Euler (x, y, z); }
	}

	public class RectTransform : Transform { }

	// The frame loop that the host drives, with its scenes.
	public static class Engine {
		public static Action[] scenes;
		public static int level = -1;
		public static bool quit;
		internal static int pending = -1;
		internal static double now;
		internal static bool building;
		internal static List<GameObject> roots = new List<GameObject> ();
		internal static List<Object> doomed = new List<Object> ();
		internal static List<Coroutine> routines = new List<Coroutine> ();

		// A prefab is an asset: it never stands in the scene.
		public static GameObject Asset (GameObject g) {
			roots.Remove (g);
			return g;
		}

		public static void Load (int n) {
			foreach (GameObject g in roots.ToArray ())
				g.Kill ();
			routines.Clear ();
			level = n;
			building = true;
			scenes[n] ();
			building = false;
			foreach (GameObject g in roots.ToArray ())
				g.Awaken ();
		}

		public static void Frame () {
			now += Time.deltaTime;
			foreach (GameObject g in All ())
				foreach (Component c in g.comps.ToArray ())
					if (c && g.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
						c.Tick ();
			// Only a destroyed owner ends a coroutine here; deactivating its object, which stops
			// coroutines in Unity, does not.
			foreach (Coroutine c in routines.ToArray ())
				if (!c.owner || now >= c.wake - 1e-4 && !c.Step ())
					routines.Remove (c);
			foreach (Object o in doomed)
				if (o)
					o.Kill ();
			doomed.Clear ();
			Input.pressed.Clear ();
			if (pending >= 0)
				Load (pending);
			pending = -1;
		}

		public static List<GameObject> All () {
			var list = new List<GameObject> ();
			foreach (GameObject g in roots.ToArray ())
				g.Collect (list);
			return list;
		}
	}

	public class RequireComponent : Attribute {
		public RequireComponent (Type type) { }
	}

	public class AddComponentMenu : Attribute {
		public AddComponentMenu (string menuName) { }
	}

	public class SerializeField : Attribute { }
}
