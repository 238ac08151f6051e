// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Models Unity's scene graph. Each GameObject adds itself to Engine.all when constructed and
	/// keeps a component list whose first entry is its Transform. Transform holds the parent link
	/// and child list from which world matrices and activeInHierarchy are derived. A destroyed
	/// Object compares equal to null and is false as a bool. Activation, enabling and AddComponent
	/// go through Engine.Wake and Engine.Sleep, which call Awake, OnEnable and OnDisable.
	/// Coroutines are records that Engine steps each frame once their yielded instruction is ready.
	/// </summary>
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type[] types;
		public RequireComponent(params Type[] types) { this.types = types; }
	}

	public class Object
	{
		internal bool destroyed;
		internal string objName = "";
		static int lastId;
		int id = ++lastId;
		public virtual string name { get { return objName; } set { objName = value; } }
		internal Object Copy() { return (Object)MemberwiseClone(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o == null ? !this : ReferenceEquals(this, o); }
		public override int GetHashCode() { return id; }

		public static void Destroy(Object o) { Destroy(o, 0); }
		public static void Destroy(Object o, float t) { if (o) Engine.doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (g) g.transform.root.gameObject.keep = true;
		}
		public static Object Instantiate(Object o) { return Engine.Clone(o, null); }
		public static Object Instantiate(Object o, Vector3 position, Quaternion rotation) { return Engine.Clone(o, t => { t.position = position; t.rotation = rotation; }); }
		public static Object FindObjectOfType(Type t)
		{
			Object[] a = FindObjectsOfType(t);
			return a.Length > 0 ? a[0] : null;
		}
		public static Object[] FindObjectsOfType(Type t)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject g in Engine.all.ToArray())
				if (g.activeInHierarchy)
				{
					if (t.IsInstanceOfType(g)) r.Add(g);
					foreach (Component c in g.comps)
						if (t.IsInstanceOfType(c) && c) r.Add(c);
				}
			return r.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool self = true, keep;
		internal string tag = "Untagged";
		internal int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			objName = name;
			comps.Add(new Transform { go = this });
			Engine.all.Add(this);
			foreach (Type t in components)
				AddComponent(t);
		}
		public Transform transform { get { return (Transform)comps[0]; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy { get { return self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (value == self) return;
			bool was = activeInHierarchy;
			self = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type q in r.types)
					if (q != null && GetComponent(q) == null) AddComponent(q);
			Component c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour) Engine.Wake((MonoBehaviour)c);
			return c;
		}
		public Component GetComponent(Type t)
		{
			foreach (Component c in comps)
				if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type t) { return comps.FindAll(c => t.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> r = new List<Component>();
			Collect(typeof(T), includeInactive, r);
			return r.ConvertAll(c => (T)(object)c).ToArray();
		}
		void Collect(Type t, bool all, List<Component> r)
		{
			if (!all && !activeInHierarchy) return;
			r.AddRange(GetComponents(t));
			foreach (Transform k in transform.kids)
				k.gameObject.Collect(t, all, r);
		}

		public static GameObject Find(string path)
		{
			bool abs = path.StartsWith("/");
			string[] p = path.TrimStart('/').Split('/');
			foreach (GameObject g in Engine.all.ToArray())
			{
				if (!g.activeInHierarchy || g.name != p[p.Length - 1]) continue;
				Transform t = g.transform;
				int i = p.Length - 1;
				while (i > 0 && t.parent != null && t.parent.name == p[i - 1]) { t = t.parent; i--; }
				if (i == 0 && (!abs || t.parent == null)) return g;
			}
			return null;
		}

		public void SendMessage(string method, object value, SendMessageOptions options) { Engine.Send(new[] { this }, method, value, options); }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Component GetComponent(Type t) { return go.GetComponent(t); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool on = true;
		public bool enabled
		{
			get { return on; }
			set
			{
				if (on == value) return;
				on = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (b == null || !b.awoken || destroyed) return;
				if (value) Engine.Wake(b);
				else Engine.Sleep(b);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.Run(this, routine);
		}
		// stopping by name stops only coroutines started by name, and StartCoroutine here takes the enumerator
		public void StopCoroutine(string method) { }
		public void StopAllCoroutines() { Engine.routines.ForEach(c => c.done |= c.owner == this); }

		public void Invoke(string method, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = method, time = Time.time + time }); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;

		internal void Step()
		{
			try
			{
				if (!routine.MoveNext()) { done = true; return; }
			}
			catch (Exception e)
			{
				done = true;
				Engine.LogException(e);
				return;
			}
			object y = routine.Current;
			frame = Time.frameCount;
			if (y is IEnumerator) y = Engine.Run(owner, (IEnumerator)y);
			if (y is WaitForSeconds) until = Time.time + ((WaitForSeconds)y).seconds;
			wait = y;
		}
		internal bool Ready
		{
			get
			{
				if (Time.frameCount <= frame) return false;
				if (wait is WaitForSeconds) return Time.time >= until;
				if (wait is WWW) return ((WWW)wait).isDone;
				if (wait is Coroutine) return ((Coroutine)wait).done;
				if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
				return true;
			}
		}
	}

	public class Transform : Component, IEnumerable
	{
		[SerializeField] Vector3 lp, ls = Vector3.one;
		[SerializeField] Quaternion lr = Quaternion.identity;
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 position
		{
			get { return par == null ? lp : par.localToWorldMatrix.MultiplyPoint3x4(lp); }
			set { lp = par == null ? value : par.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}
		public Quaternion rotation
		{
			get { return par == null ? lr : par.rotation * lr; }
			set { lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 lossyScale { get { return par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }
		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls);
				return par == null ? m : par.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.InverseTRS(lp, lr, ls);
				return par == null ? m : m * par.worldToLocalMatrix;
			}
		}
		public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }

		public Transform parent { get { return par; } set { SetParent(value); } }
		// the world position, rotation and scale stay
		void SetParent(Transform p)
		{
			if ((object)p == par) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			if (par != null) par.kids.Remove(this);
			par = p;
			if (p != null) p.kids.Add(this);
			position = wp;
			rotation = wr;
			Vector3 s = p == null ? Vector3.one : p.lossyScale;
			ls = new Vector3(s.x == 0 ? ws.x : ws.x / s.x, s.y == 0 ? ws.y : ws.y / s.y, s.z == 0 ? ws.z : ws.z / s.z);
			Engine.ActiveChanged(go, was);
		}
		public Transform root { get { return par == null ? this : par.root; } }
		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int index) { return kids[index]; }
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }
	}
}
