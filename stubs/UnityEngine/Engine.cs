// Stand-in for the engine's player loop (Unity's scene, message and coroutine machinery).
// Engine is the stand-in's own entry: the host builds the scene, then calls RunFrames and feeds
// input, pointer and contacts. Time advances by a fixed step each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		public const float Step = 0.02f;
		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<Component> alive = new List<Component>();
		static readonly HashSet<Component> awoken = new HashSet<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, int> held = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		internal static readonly HashSet<string> down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		internal static readonly HashSet<string> up = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static readonly List<KeyValuePair<GameObject, GameObject>> contacts = new List<KeyValuePair<GameObject, GameObject>>();
		static bool loading;
		static bool compact;
		static bool quitRequested;

		/// <summary>The object under the host's pointer: what a raycast from the mouse hits.</summary>
		public static GameObject pointerTarget;
		/// <summary>Text typed this frame (Input.inputString).</summary>
		public static string typed = "";
		public static bool QuitRequested { get { return quitRequested; } internal set { quitRequested = value; } }

		class InvokeEntry { public MonoBehaviour target; public string method; public float due; public float repeat; }

		// ---- scene ----
		/// <summary>Objects made between BeginScene and EndScene wake together, as a loaded scene does.</summary>
		public static void BeginScene() { loading = true; }
		public static void EndScene()
		{
			loading = false;
			foreach (GameObject g in all.ToList()) if (g.activeInHierarchy && !g.destroyed) Wake(g.components.ToList());
		}
		internal static void Register(GameObject g) { all.Add(g); }
		internal static IEnumerable<GameObject> AllObjects() { return all.Where(g => !g.destroyed); }
		/// <summary>Every object of the scene, active or not (the host's view of the hierarchy).</summary>
		public static List<GameObject> AllSceneObjects() { return AllObjects().ToList(); }

		public static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}

		internal static Component AddComponent(GameObject g, Type type)
		{
			Component c = CreateComponent(g, type);
			if (!loading && g.activeInHierarchy) Wake(new List<Component> { c });
			return c;
		}
		static Component CreateComponent(GameObject g, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = g;
			g.components.Add(c);
			return c;
		}

		static void Wake(List<Component> list)
		{
			foreach (Component c in list) if (!c.destroyed && awoken.Add(c)) { alive.Add(c); Call(c, "Awake"); }
			foreach (Component c in list) if (!c.destroyed && c is Behaviour b && b.enabledFlag && c.owner.activeInHierarchy) Call(c, "OnEnable");
		}

		internal static void SetActive(GameObject g, bool value)
		{
			if (g.activeSelfFlag == value) return;
			List<Component> before = g.transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components).ToList();
			g.activeSelfFlag = value;
			List<Component> after = g.transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components).ToList();
			if (loading) return;
			foreach (Component c in before.Except(after))
			{
				if (c is Behaviour b && b.enabledFlag && awoken.Contains(c)) Call(c, "OnDisable");
				if (c is MonoBehaviour m) StopCoroutines(m, co => true);
			}
			Wake(after.Except(before).ToList());
		}
		internal static void HierarchyChanged(GameObject g) { }

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.enabledFlag == value) return;
			b.enabledFlag = value;
			if (loading || b.owner == null || !b.owner.activeInHierarchy || !awoken.Contains(b)) return;
			Call(b, value ? "OnEnable" : "OnDisable");
		}

		// ---- messages ----
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		static MethodInfo[] Methods(Type t, string name)
		{
			string key = t.FullName + "::" + name;
			if (!methodCache.TryGetValue(key, out MethodInfo[] ms))
			{
				var found = new List<MethodInfo>();
				for (Type x = t; x != null && x != typeof(object); x = x.BaseType)
					found.AddRange(x.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && !m.IsGenericMethodDefinition));
				methodCache[key] = ms = found.ToArray();
			}
			return ms;
		}

		/// <summary>Calls a method by name as the engine's messages do; returns its result.</summary>
		internal static object Call(object target, string name, params object[] args)
		{
			Try(target, name, args, out object result, true);
			return result;
		}
		/// <summary>Calls a method by name; a message (asMessage) that returns an IEnumerator runs as a coroutine.</summary>
		internal static bool Try(object target, string name, object[] args, out object result, bool asMessage)
		{
			result = null;
			foreach (MethodInfo m in Methods(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] a;
				if (ps.Length == args.Length) a = args;
				else if (ps.Length == 0) a = new object[0];
				else if (ps.Length == 1 && args.Length == 0) a = new object[] { null };
				else continue;
				try { result = m.Invoke(target, a); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				catch (ArgumentException) { continue; }
				if (asMessage && result is IEnumerator en && target is MonoBehaviour mb) StartCoroutine(mb, en, name);
				return true;
			}
			return false;
		}
		internal static bool Send(GameObject g, string method, object value, bool includeDisabled)
		{
			bool any = false;
			foreach (Component c in g.components.ToList())
				if (c is MonoBehaviour && !c.destroyed && Try(c, method, value == null ? new object[0] : new[] { value }, out _, true)) any = true;
			return any;
		}

		// ---- coroutines and invokes ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.owner == null || !owner.owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
			coroutines.Add(c);
			Advance(c);
			return c;
		}
		static void Advance(Coroutine c)
		{
			if (c.done) return;
			bool more;
			try { more = c.root.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { c.done = true; return; }
			object y = c.root.Current;
			c.waitSeconds = -1; c.waitFor = null; c.endOfFrame = false; c.fixedStep = false; c.readyFrame = Time.frameCount + 1;
			if (y is WaitForSeconds w) c.waitSeconds = Time.time + w.seconds;
			else if (y is WaitForEndOfFrame) { c.endOfFrame = true; c.readyFrame = Time.frameCount; }
			else if (y is WaitForFixedUpdate) c.fixedStep = true;
			else if (y is Coroutine other) c.waitFor = other;
			else if (y is IEnumerator nested) c.waitFor = StartCoroutine(c.owner, nested, null);
		}
		static void RunCoroutines(Func<Coroutine, bool> phase)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || c.owner.destroyed || !phase(c)) continue;
				if (c.waitFor != null && !c.waitFor.done) continue;
				if (c.waitSeconds >= 0 && Time.time < c.waitSeconds - 1e-5f) continue;
				Advance(c);
			}
			coroutines.RemoveAll(c => c.done || c.owner.destroyed);
		}
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)owner && which(c)) c.done = true;
		}
		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method) { invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour target, string method) { return invokes.Any(i => i.target == (object)target && (method == null || i.method == method)); }

		// ---- destruction and cloning ----
		internal static void Destroy(Object obj, float t)
		{
			if ((object)obj != null) toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject g)
			{
				foreach (Transform t in g.transform.SelfAndDescendants().Reverse().ToList())
				{
					foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
					t.gameObject.destroyed = true;
					compact = true;
				}
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
			}
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.owner.components.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (awoken.Contains(c))
			{
				if (c is Behaviour b && b.enabledFlag && c.owner.activeInHierarchy) Call(c, "OnDisable");
				Call(c, "OnDestroy");
			}
			c.destroyed = true;
			compact = true;
			invokes.RemoveAll(i => i.target == (object)c);
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = (Object)original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(src, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			clone.name = src.name + "(Clone)";
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			if (!loading && clone.activeInHierarchy)
				Wake(clone.transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components).ToList());
			return original is GameObject ? clone : (Object)map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			bool wasLoading = loading;
			loading = true;
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer };
			loading = wasLoading;
			g.activeSelfFlag = src.activeSelfFlag;
			map[src] = g;
			Transform st = src.transform, gt = g.transform;
			map[st] = gt;
			gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
			foreach (Component c in src.components.Skip(1))
			{
				Component n = CreateComponent(g, c.GetType());
				if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
				map[c] = n;
			}
			foreach (Transform child in st.children.ToList())
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.SetParent(gt, false);
			}
			return g;
		}
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && !(t.Namespace ?? "").StartsWith("UnityEngine")) continue;
					if (!Serializable(f.FieldType)) continue;
					f.SetValue(to, CloneValue(f.GetValue(from), map));
				}
		}
		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType || t.IsSerializable;
		}
		static object CloneValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out object mapped)) return mapped;
			if (v is Object) return v;
			if (v is System.Array arr)
			{
				System.Array n = System.Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) n.SetValue(CloneValue(arr.GetValue(i), map), i);
				return n;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in list) n.Add(CloneValue(o, map));
				return n;
			}
			if (!v.GetType().IsSerializable) return v;
			object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
			map[v] = copy;
			foreach (FieldInfo f in AllFields(v.GetType())) f.SetValue(copy, CloneValue(f.GetValue(v), map));
			return copy;
		}
		static IEnumerable<FieldInfo> AllFields(Type t)
		{
			for (; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
		}

		/// <summary>The host's lookup: an object by name or path, active or not.</summary>
		public static GameObject FindAny(string path) { return AllObjects().FirstOrDefault(g => PathIs(g, path)); }

		/// <summary>Empties the scene and restarts time and input, as a new run of the player would.</summary>
		public static void Reset()
		{
			foreach (GameObject g in all.ToList()) g.destroyed = true;
			foreach (Component c in alive) c.destroyed = true;
			all.Clear(); alive.Clear(); awoken.Clear(); started.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
			held.Clear(); down.Clear(); up.Clear(); contacts.Clear(); staying.Clear(); startingToStay.Clear(); Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
			loading = false; quitRequested = false; pointerTarget = null; typed = "";
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0; Time.frameCount = 0; Time.timeScale = 1;
			Random.seed = unchecked((int)DateTime.Now.Ticks);   // the engine seeds its Random differently on each start
			PlayerPrefs.Reload();
		}

		internal static GameObject Find(string path) { return AllObjects().FirstOrDefault(g => g.activeInHierarchy && PathIs(g, path)); }
		static bool PathIs(GameObject g, string path)
		{
			string[] parts = path.TrimStart('/').Split('/');
			Transform t = g.transform;
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.name != parts[i]) return false;
			return !path.StartsWith("/") || t == null;
		}

		// ---- input and contacts, set by the host ----
		/// <summary>Holds a key, mouse button ("Mouse0") or input-manager button down for the coming frames.</summary>
		public static void Hold(string name, int frames) { held[name] = Math.Max(1, frames); down.Add(name); }
		/// <summary>Reports a contact between two objects, as the physics engine would.</summary>
		public static void Touch(GameObject a, GameObject b) { contacts.Add(new KeyValuePair<GameObject, GameObject>(a, b)); }
		internal static bool IsHeld(string name) { return held.ContainsKey(name); }
		internal static void RequestQuit() { quitRequested = true; Quitting(); }
		/// <summary>The game quits (Application.Quit, or the host's input has ended): as the engine, it writes the PlayerPrefs.</summary>
		public static void Quitting() { PlayerPrefs.Save(); }

		static void DeliverContacts()
		{
			DeliverStays();
			foreach (var c in contacts.ToList())
			{
				Collider ca = c.Key.GetComponent<Collider>(), cb = c.Value.GetComponent<Collider>();
				if (ca == null || cb == null) { Debug.LogWarning("touch: both objects need a collider"); continue; }
				// Trigger and collision messages go out for any two colliders that are reported,
				// with no Rigidbody needed, unlike Unity, which sends them only when at least one
				// of the pair has a Rigidbody.
				if (ca.isTrigger || cb.isTrigger)
				{
					Send(c.Key, "OnTriggerEnter", cb, false);
					Send(c.Value, "OnTriggerEnter", ca, false);
				}
				else
				{
					Send(c.Key, "OnCollisionEnter", new Collision(cb, c.Value.transform.position, ca.attachedRigidbody), false);
					Send(c.Value, "OnCollisionEnter", new Collision(ca, c.Key.transform.position, cb.attachedRigidbody), false);
					if (c.Key.GetComponent<CharacterController>() != null) Send(c.Key, "OnControllerColliderHit", new ControllerColliderHit(cb, c.Value.transform.position), false);
				}
			}
			contacts.Clear();
		}

		// ---- the loop ----
		static IEnumerable<Behaviour> Live()
		{
			return alive.ToList().OfType<Behaviour>().Where(b => !b.destroyed && b.enabledFlag && b.owner.activeInHierarchy);
		}
		/// <summary>Runs n frames of the engine's loop.</summary>
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n && !quitRequested; i++) Frame();
		}
		static void Frame()
		{
			Time.frameCount++;
			Time.deltaTime = Step * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledDeltaTime = Step;
			Time.realtimeSinceStartup += Step;
			foreach (Behaviour b in Live()) if (awoken.Contains(b) && started.Add(b)) Call(b, "Start");
			if (Time.timeScale > 0)
			{
				// FixedUpdate runs exactly once per frame whenever timeScale is above zero, unlike
				// Unity, which runs it zero or more times a frame to keep pace with
				// fixedDeltaTime. Here there is one fixed step for each Step of time.
				foreach (Behaviour b in Live()) if (started.Contains(b)) Call(b, "FixedUpdate");
				RunCoroutines(c => c.fixedStep);
				DeliverContacts();
			}
			foreach (Behaviour b in Live()) if (started.Contains(b)) Call(b, "Update");
			foreach (InvokeEntry e in invokes.ToList())
			{
				if (!invokes.Contains(e) || Time.time < e.due - 1e-5f) continue;
				if (e.repeat < 0) invokes.Remove(e); else e.due += Math.Max(e.repeat, Step);
				if (!e.target.destroyed) Try(e.target, e.method, new object[0], out _, false);
			}
			RunCoroutines(c => !c.endOfFrame && !c.fixedStep && c.readyFrame <= Time.frameCount);
			foreach (Behaviour b in Live()) if (started.Contains(b)) Call(b, "LateUpdate");
			foreach (Behaviour b in Live()) if (started.Contains(b)) Call(b, "OnGUI");
			RunCoroutines(c => c.endOfFrame && c.readyFrame <= Time.frameCount);
			foreach (var d in toDestroy.ToList()) if (d.Value <= Time.time + 1e-5f) { toDestroy.Remove(d); DestroyNow(d.Key); }
			if (compact) { all.RemoveAll(g => g.destroyed); alive.RemoveAll(c => c.destroyed); compact = false; }
			down.Clear(); up.Clear(); typed = "";
			foreach (string k in held.Keys.ToList()) if (--held[k] <= 0) { held.Remove(k); up.Add(k); }
		}
	}

	public partial class YieldInstruction { }
	public sealed partial class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
	public sealed partial class WaitForFixedUpdate : YieldInstruction { }
	public sealed partial class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal bool done, endOfFrame, fixedStep;
		internal float waitSeconds = -1;
		internal int readyFrame;
		internal Coroutine waitFor;
	}
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	/// <summary>
	/// RequireComponent ignores its type here, so AddComponent adds nothing extra. Unity, by
	/// contrast, adds the required component when a script carrying this attribute is added.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string s) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

	public static partial class Time
	{
		public static float time, deltaTime, unscaledDeltaTime, realtimeSinceStartup, timeSinceLevelLoad;
		public static float fixedDeltaTime = Engine.Step;
		public static float timeScale = 1;
		public static int frameCount;
	}

	public static partial class Debug
	{
		public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
		// The exception and where in the game it was thrown (the frames of the scripts, not the stand-ins').
		public static void LogException(Exception e)
		{
			string where = string.Join(" < ", (e.StackTrace ?? "").Split('\n').Where(l => l.Contains(".cs:line") && !l.Contains("/stubs/")).Take(3).Select(l => l.Trim().Replace("at ", "")));
			Console.WriteLine("exception: " + e.GetType().Name + ": " + e.Message + (where.Length > 0 ? " at " + where : ""));
		}
		/// <summary>
		/// DrawRay and DrawLine draw nothing and Break does not pause, unlike Unity, where the
		/// first two draw lines in the Scene view and Break pauses the editor.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0) { }
		public static void Break() { }
	}

	public static partial class Input
	{
		public static Vector3 mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		/// <summary>
		/// anyKey is true only on the frame a key goes down, because down is cleared at the end of
		/// every frame, unlike Unity, whose anyKey stays true for as long as a key is held.
		/// </summary>
		public static bool anyKey { get { return Engine.down.Count > 0; } }
		public static bool anyKeyDown { get { return Engine.down.Count > 0; } }
		// While Backspace is held down, each frame's typed text gets a '\b' (one a frame), as a pressed Backspace gives under the engine.
		public static string inputString { get { return Engine.IsHeld("Backspace") ? Engine.typed + "\b" : Engine.typed; } }
		static string Name(KeyCode k) { return k.ToString(); }
		static bool Button(string name, Func<string, bool> test) { return test(name) || (name == "Fire1" && test("Mouse0")); }
		public static bool GetKey(KeyCode k) { return Engine.IsHeld(Name(k)); }
		public static bool GetKey(string k) { return Engine.IsHeld(k); }
		public static bool GetKeyDown(KeyCode k) { return Engine.down.Contains(Name(k)); }
		public static bool GetKeyDown(string k) { return Engine.down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return Engine.up.Contains(Name(k)); }
		public static bool GetButton(string name) { return Button(name, Engine.IsHeld); }
		public static bool GetButtonDown(string name) { return Button(name, Engine.down.Contains); }
		public static bool GetButtonUp(string name) { return Button(name, Engine.up.Contains); }
		public static bool GetMouseButton(int b) { return Engine.IsHeld("Mouse" + b); }
		public static bool GetMouseButtonDown(int b) { return Engine.down.Contains("Mouse" + b); }
		public static bool GetMouseButtonUp(int b) { return Engine.up.Contains("Mouse" + b); }
		/// <summary>
		/// Axes jump straight to -1, 0 or 1 from held keys, unlike Unity's GetAxis, which smooths
		/// keyboard input over time. For example, holding both "d" and "a" gives 1 - 1 = 0.
		/// </summary>
		public static float GetAxis(string name)
		{
			switch (name)
			{
				case "Horizontal": return (Engine.IsHeld("d") || Engine.IsHeld("RightArrow") ? 1 : 0) - (Engine.IsHeld("a") || Engine.IsHeld("LeftArrow") ? 1 : 0);
				case "Vertical": return (Engine.IsHeld("w") || Engine.IsHeld("UpArrow") ? 1 : 0) - (Engine.IsHeld("s") || Engine.IsHeld("DownArrow") ? 1 : 0);
				default: return Engine.IsHeld(name) ? 1 : 0;
			}
		}
		/// <summary>
		/// GetAxisRaw gives the same value as GetAxis here. In Unity only GetAxisRaw skips the
		/// smoothing.
		/// </summary>
		public static float GetAxisRaw(string name) { return GetAxis(name); }
	}
}
