// Stand-in for Unity's player loop and runtime services (Engine: the host's handle on the loop; Time, Input, Debug,
// Application, Screen, SystemInfo, PlayerPrefs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's player loop for a host that calls Engine.RunFrame once per frame. Each
	/// frame advances Time and shifts Input's key sets. It then uses reflection to call Start,
	/// Update, due Invoke targets, ready coroutine steps, LateUpdate and OnGUI on live behaviours.
	/// Finally it destroys objects whose delay has run out and performs any pending LoadLevelAsync.
	/// Engine's static lists hold every game object, coroutine, invocation and pending destroy.
	/// Reset empties these lists and resets Time, Input, the log handler, the level name and
	/// PlayerPrefs between runs.
	/// </summary>
	public enum LogType { Error, Assert, Log = 3, Exception }
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor = 7, IPhonePlayer, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum DeviceType { Desktop = 3 }
	public enum SystemLanguage { Chinese = 6, Danish = 8, Dutch, English, Finnish = 13, French, German, Italian = 21, Japanese, Korean, Norwegian = 27, Portuguese = 29, Russian = 30, Spanish = 34, Swedish }
	public enum KeyCode { Return = 13, Escape = 27, V = 118, KeypadEnter = 271, RightControl = 305, LeftControl, RightCommand = 309, LeftCommand }

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		/// <summary>
		/// Unity reports intermediate progress while a level loads. Here progress jumps straight
		/// from 0 to 1.
		/// </summary>
		public float progress { get { return done ? 1 : 0; } }
	}

	/// <summary>Not Unity API: the host's handle on the player loop.</summary>
	public static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float time; }
		internal static List<GameObject> all = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		internal static string pendingLevel;
		internal static AsyncOperation pendingOp;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static IEnumerable<GameObject> RootObjects { get { return all.FindAll(g => g.transform.parent == null); } }

		public static void LoadScene(string name)
		{
			foreach (GameObject g in RootObjects)
				if (!g.keep) DestroyNow(g);
			Application.loadedLevelName = name;
			Action b;
			if (scenes.TryGetValue(name, out b)) b();
			else Debug.LogError("Level '" + name + "' couldn't be loaded");
		}

		public static void RunFrame(float deltaTime)
		{
			Time.frameCount++;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			ForLive(b => { if (!b.started) { b.started = true; IEnumerator e = Call(b, "Start", null, false) as IEnumerator; if (e != null) Run(b, e); } });
			ForLive(b => { if (b.started) Call(b, "Update", null, false); });
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.time > Time.time || !invokes.Contains(i)) continue;
				invokes.Remove(i);
				if (i.owner) Call(i.owner, i.method, null, true);
			}
			foreach (Coroutine c in routines.ToArray())
				if (!c.done && c.owner && c.Ready) c.Step();
			routines.RemoveAll(c => c.done || !c.owner);
			ForLive(b => { if (b.started) Call(b, "LateUpdate", null, false); });
			ForLive(b => Call(b, "OnGUI", null, false));
			foreach (KeyValuePair<Object, float> d in doomed.ToArray())
				if (d.Value <= Time.time)
				{
					doomed.Remove(d);
					DestroyNow(d.Key);
				}
			if (pendingLevel != null)
			{
				string n = pendingLevel;
				AsyncOperation op = pendingOp;
				pendingLevel = null;
				LoadScene(n);
				op.done = true;
			}
		}

		public static void Reset()
		{
			foreach (GameObject g in RootObjects) DestroyNow(g);
			all.Clear();
			routines.Clear();
			invokes.Clear();
			doomed.Clear();
			scenes.Clear();
			pendingLevel = null;
			Time.time = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Input.Reset();
			Application.handler = null;
			Application.loadedLevelName = "";
			Application.Quitting = false;
			PlayerPrefs.Load();
		}

		static void ForLive(Action<MonoBehaviour> a)
		{
			foreach (GameObject g in all.ToArray())
				if (g.activeInHierarchy)
					foreach (Component c in g.comps.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null && b.live && !b.destroyed && g.activeInHierarchy) a(b);
					}
		}

		static MethodInfo[] Methods(Type t, string name)
		{
			MethodInfo[] r;
			var k = (t, name);
			if (!methods.TryGetValue(k, out r))
			{
				List<MethodInfo> l = new List<MethodInfo>();
				for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
						if (m.Name == name && m.GetParameters().Length <= 1 && !l.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(m);
				methods[k] = r = l.ToArray();
			}
			return r;
		}

		// calls a script method by name (with no argument or the given one); exceptions go to the log
		internal static object Call(MonoBehaviour b, string name, object arg, bool report)
		{
			MethodInfo m = Find(b, name, arg);
			if (m == null)
			{
				if (report) Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + name + " couldn't be called.");
				return null;
			}
			return Invoke(b, m, arg);
		}
		static MethodInfo Find(MonoBehaviour b, string name, object arg)
		{
			MethodInfo[] ms = Methods(b.GetType(), name);
			MethodInfo m = Array.Find(ms, x => x.GetParameters().Length == (arg == null ? 0 : 1));
			return m ?? (ms.Length > 0 ? ms[0] : null);
		}
		static object Invoke(MonoBehaviour b, MethodInfo m, object arg)
		{
			try
			{
				return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				LogException(e);
			}
			return null;
		}

		internal static void Send(IEnumerable<GameObject> targets, string name, object arg, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject g in targets)
				if (g.activeInHierarchy)
					foreach (Component c in g.comps.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						MethodInfo m = b == null || b.destroyed ? null : Find(b, name, arg);
						if (m == null) continue;
						any = true;
						Invoke(b, m, arg);
					}
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// the trace holds the frames of the code that threw, as the engine's does: it ends before the runtime's
		// reflection frames, which differ from call to call of one method
		internal static void LogException(Exception e)
		{
			string[] frames = (e.StackTrace ?? "").Split('\n');
			int n = 0;
			while (n < frames.Length && !frames[n].Contains(" System.Reflection.") && !frames[n].Contains(" System.RuntimeMethodHandle.") && !frames[n].Contains(" InvokeStub_")) n++;
			Debug.Write(e.GetType().Name + ": " + e.Message, string.Join("\n", frames, 0, n), LogType.Exception);
		}

		internal static Coroutine Run(MonoBehaviour b, IEnumerator e)
		{
			Coroutine c = new Coroutine { owner = b, routine = e };
			routines.Add(c);
			c.Step();
			return c;
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (!b.go.activeInHierarchy || b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null, false);
			}
			if (b.enabled && !b.live && !b.destroyed && b.go.activeInHierarchy)
			{
				b.live = true;
				Call(b, "OnEnable", null, false);
			}
		}
		internal static void Sleep(MonoBehaviour b)
		{
			if (!b.live) return;
			b.live = false;
			Call(b, "OnDisable", null, false);
		}

		// walks g and its self-active children after g's activeInHierarchy may have changed from 'was'
		internal static void ActiveChanged(GameObject g, bool was)
		{
			if (g.activeInHierarchy != was) Walk(g, !was);
		}
		static void Walk(GameObject g, bool on)
		{
			foreach (Component c in g.comps.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				if (on) Wake(b);
				else
				{
					Sleep(b);
					routines.ForEach(r => r.done |= r.owner == b);
				}
			}
			foreach (Transform k in g.transform.kids.ToArray())
				if (k.gameObject.self) Walk(k.gameObject, on);
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				foreach (Component k in g.comps.ToArray()) Kill(k);
				foreach (Transform k in g.transform.kids.ToArray()) DestroyNow(k.gameObject);
				g.destroyed = true;
				if (g.transform.par != null) g.transform.par.kids.Remove(g.transform);
				all.Remove(g);
			}
			else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (c != null)
			{
				Kill(c);
				c.go.comps.Remove(c);
			}
			else o.destroyed = true;
		}
		static void Kill(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				Sleep(b);
				if (b.awoken) Call(b, "OnDestroy", null, false);
				invokes.RemoveAll(i => i.owner == b);
			}
			c.destroyed = true;
		}

		// Object.Instantiate: deep copy of a hierarchy, fields copied as Unity serializes them, inner references remapped
		internal static Object Clone(Object o, Action<Transform> place)
		{
			GameObject src = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (src == null)
			{
				Object x = o.Copy();
				x.objName = o.name + "(Clone)";
				return x;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = Shell(src, null, map);
			copy.objName = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> p in map)
				if (p.Key is Component) CopyFields(p.Key, p.Value, map);
			if (place != null) place(copy.transform);
			copy.self = src.self;
			if (copy.self) Walk(copy, true);
			return map[o];
		}
		static GameObject Shell(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name) { self = false, tag = src.tag, layer = src.layer };
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.par = parent;
			if (parent != null) parent.kids.Add(g.transform);
			foreach (Component c in src.comps)
				if (!(c is Transform) && !c.destroyed)
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = g;
					g.comps.Add(n);
					map[c] = n;
				}
			foreach (Transform k in src.transform.kids)
			{
				GameObject kg = Shell(k.gameObject, g.transform, map);
				kg.self = k.gameObject.self;
			}
			return g;
		}
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
					Type ft = f.FieldType;
					if (typeof(Delegate).IsAssignableFrom(ft) || ft.IsGenericType && ft.GetGenericTypeDefinition() != typeof(List<>)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (o != null) return map.ContainsKey(o) ? map[o] : v;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) l.Add(Remap(e, map));
				return l;
			}
			return v;
		}
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
		public static int frameCount;
	}

	public static class Input
	{
		static HashSet<KeyCode> next = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition;

		/// <summary>Host side: GetKeyDown and GetKey are true in the next frame, GetKeyUp the frame after.</summary>
		public static void PressKey(KeyCode key) { next.Add(key); }
		internal static void NextFrame()
		{
			up = down;
			down = next;
			next = new HashSet<KeyCode>();
		}
		internal static void Reset() { next.Clear(); down.Clear(); up.Clear(); }
		/// <summary>
		/// Unity's GetKey stays true for every frame a key is held. Here it is true only in the
		/// single frame after PressKey.
		/// </summary>
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		// the host has no mouse: no button is ever pressed
		public static bool GetMouseButtonDown(int button) { return false; }
		public static void ResetInputAxes() { down.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message + "", Environment.StackTrace, LogType.Log); }
		public static void LogError(object message) { Write(message + "", Environment.StackTrace, LogType.Error); }
		internal static void Write(string condition, string stackTrace, LogType type)
		{
			Console.Error.WriteLine(type == LogType.Log ? condition : type + ": " + condition);
			Application.LogCallback h = Application.handler;
			if (h != null)
			{
				Application.handler = null;
				try { h(condition, stackTrace, type); }
				catch (Exception e) { Console.Error.WriteLine("Exception in log callback: " + e); }
				finally { if (Application.handler == null) Application.handler = h; }
			}
		}
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback handler;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName = "";
		public static string dataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static string unityVersion = "4.6.9f1";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool runInBackground;
		public static bool isEditor { get { return false; } }
		/// <summary>Settable by the host and tests; PlayerPrefs live in a file under it.</summary>
		public static string persistentDataPath
		{
			get { return dataDir; }
			set { dataDir = value; PlayerPrefs.Load(); }
		}
		static string dataDir = "./userdata";

		public static void RegisterLogCallback(LogCallback h) { handler = h; }
		/// <summary>
		/// Unity opens the URL in a browser. This only prints it, and ExternalEval and ExternalCall
		/// below likewise print instead of calling into a hosting web page.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void ExternalEval(string script) { Console.WriteLine("ExternalEval: " + script); }
		public static void ExternalCall(string function, params object[] args) { Console.WriteLine("ExternalCall: " + function + "(" + string.Join(", ", args) + ")"); }
		public static void Quit()
		{
			Console.WriteLine("Quit");
			if (Quitting) return;
			Quitting = true;
			foreach (GameObject g in Engine.all.ToArray())
				foreach (Component c in g.comps.ToArray())
					if (c is MonoBehaviour && g.activeInHierarchy) Engine.Call((MonoBehaviour)c, "OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}
		/// <summary>Not Unity API: set once Quit was called (the host stops its loop).</summary>
		public static bool Quitting;
		public static AsyncOperation LoadLevelAsync(string name)
		{
			// Unity loads the level in the background over several frames. Here the whole load
			// runs at the end of the current or next RunFrame, which then marks the operation
			// done.
			Engine.pendingLevel = name;
			return Engine.pendingOp = new AsyncOperation();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Unity's Screen.width and height are read-only and report the real window. Here they are
		/// plain fields that stay fixed until the host changes them.
		/// </summary>
		public static int width = 1024, height = 768;
		public static bool fullScreen;
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// <summary>
		/// Unity reads these values from the device. Here the model, memory and texture size are
		/// constants, and only operatingSystem comes from the running system.
		/// </summary>
		public static string deviceModel { get { return "PC"; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static int systemMemorySize { get { return 4096; } }
		public static int maxTextureSize { get { return 4096; } }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static PlayerPrefs() { Load(); }
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Load()
		{
			values.Clear();
			if (System.IO.File.Exists(File))
				foreach (string l in System.IO.File.ReadAllLines(File))
				{
					int i = l.IndexOf('\t');
					if (i > 0) values[Uri.UnescapeDataString(l.Substring(0, i))] = Uri.UnescapeDataString(l.Substring(i + 1));
				}
		}
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			List<string> l = new List<string>();
			foreach (KeyValuePair<string, string> p in values) l.Add(Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value));
			System.IO.File.WriteAllLines(File, l);
		}
		/// <summary>
		/// Unity keeps changes in memory and writes them on quit or Save. Here every SetString,
		/// SetInt and successful DeleteKey rewrites the whole file at once.
		/// </summary>
		static void Set(string key, string v) { values[key] = v; Save(); }
		public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string d) { string v; return values.TryGetValue(key, out v) ? v : d; }
		public static void SetString(string key, string v) { Set(key, v); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int d) { int v; return int.TryParse(GetString(key, null), out v) ? v : d; }
		public static void SetInt(string key, int v) { Set(key, v.ToString()); }
	}
}
