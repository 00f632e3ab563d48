// Stand-in for the Unity engine: the runtime the player drives (object registry, life cycle by name,
// coroutines, Invoke, messages, destruction, Instantiate, scene loading and the frame loop).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Queue<string[]> posted = new Queue<string[]>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static int loading;
		static string pendingLevel;

		/// <summary>Builds the named scene's objects (set by the player's scene stand-in).</summary>
		public static Action<string> SceneBuilder;
		/// <summary>Scene names in build order, for LoadLevel(int).</summary>
		public static string[] SceneNames = new string[0];
		public static float FrameStep = 1f / 30f;
		/// <summary>Scene stand-in: gives a stub object a component the scripts ask of it (or null).</summary>
		public static Func<GameObject, Type, Component> MissingComponent;
		/// <summary>Scene stand-in: gives a stub object a child the scripts look up (or null).</summary>
		public static Func<Transform, string, Transform> MissingChild;

		class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time, repeat;
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		public static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed && !o.transform.root.gameObject.asset).ToArray(); }

		public static IEnumerable<GameObject> Roots() { return AllObjects().Where(o => o.transform.parent == null); }

		// ---------- 生命周期 ----------

		/// <summary>While loading, Awake/OnEnable wait until EndLoad, as when Unity opens a scene.</summary>
		public static void BeginLoad() { loading++; }

		public static void EndLoad()
		{
			if (--loading > 0) return;
			foreach (GameObject go in AllObjects().Where(g => g.transform.parent == null).ToArray())
				if (go.activeInHierarchy) Activate(go);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				behaviours.Add(mb);
				if (loading == 0 && go.activeInHierarchy) AwakeAndEnable(mb);
			}
			return c;
		}

		static void AwakeAndEnable(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, "OnEnable");
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && go.activeInHierarchy) AwakeAndEnable((MonoBehaviour)c);
			foreach (Transform t in go.transform.children.ToArray())
				if (t.go.activeSelf) Activate(t.go);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (mb.awoken && mb.enabledFlag) Call(mb, "OnDisable");
				StopCoroutines(mb, x => true);
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.go.activeSelf) Deactivate(t.go);
		}

		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (loading > 0) return;
			if (active) Activate(go); else Deactivate(go);
		}

		internal static void EnabledChanged(Behaviour b, bool enabled)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || loading > 0) return;
			if (enabled) AwakeAndEnable(mb);
			else if (mb.awoken)
			{
				Call(mb, "OnDisable");
				// Disabling a behaviour here stops its coroutines, unlike Unity, where disabling a
				// MonoBehaviour leaves them running and only deactivating its object or destroying
				// it stops them.
				StopCoroutines(mb, x => true);
			}
		}

		// ---------- 反射调用 ----------

		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			string key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().FullName);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))))
					{
						if (found == null || ps.Length == 1) found = m;
					}
				}
			}
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls a message method by name, as Unity does; an exception is logged, not thrown.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { arg });
				if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, name);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal static bool SendTo(GameObject go, string name, object arg)
		{
			bool any = false;
			if (!go.activeInHierarchy) return false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) any |= Call((MonoBehaviour)c, name, arg);
			return any;
		}

		/// <summary>UnitySendMessage from a native plug-in: delivered at the start of the next frame.</summary>
		public static void PostMessage(string objectName, string method, string message)
		{
			lock (posted) posted.Enqueue(new[] { objectName, method, message });
		}

		// ---------- 协程 ----------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			Coroutine c = new Coroutine { owner = owner, root = routine, methodName = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == (object)owner && which(c)) { c.done = true; coroutines.Remove(c); }
		}

		static void Resume(Coroutine c)
		{
			c.waitFor = null;
			c.steppedFrame = Time.frameCount;
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
					c.stack.Clear();
				}
				if (!more)
				{
					if (c.stack.Count > 0) c.stack.Pop();
					if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) c.resumeTime = Time.time + ((WaitForSeconds)y).seconds;
				c.waitFor = y ?? c;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.waitFor;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= c.resumeTime;
			if (w is Coroutine) return ((Coroutine)w).done || w == c;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is AssetBundleRequest) return ((AssetBundleRequest)w).isDone;
			return c.steppedFrame < Time.frameCount;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || !Ready(c, endOfFrame)) continue;
				if (c.owner.destroyed || !c.owner.go.activeInHierarchy) continue;
				Resume(c);
			}
		}

		/// <summary>True while a coroutine waits on a WWW that has not finished.</summary>
		public static bool WaitingOnNetwork()
		{
			return coroutines.Any(c => !c.done && c.waitFor is WWW && !((WWW)c.waitFor).isDone);
		}

		// ---------- Invoke ----------

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			invokes.Add(new InvokeEntry { target = mb, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			invokes.RemoveAll(i => i.target == (object)mb && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.ToArray())
			{
				if (Time.time < i.time || !invokes.Contains(i)) continue;
				if (i.target.destroyed) { invokes.Remove(i); continue; }
				if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
				if (i.repeat > 0 && !i.target.isActiveAndEnabled) continue;
				Call(i.target, i.method);
			}
		}

		// ---------- 销毁 ----------

		internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) Deactivate(go);
				DestroyTree(go);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					if (mb.awoken && mb.enabledFlag && mb.go.activeInHierarchy) Call(mb, "OnDisable");
					if (mb.awoken) Call(mb, "OnDestroy");
					StopCoroutines(mb, x => true);
					CancelInvoke(mb, null);
					behaviours.Remove(mb);
				}
				c.destroyed = true;
				c.go.components.Remove(c);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.go);
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					if (mb.awoken) Call(mb, "OnDestroy");
					StopCoroutines(mb, x => true);
					CancelInvoke(mb, null);
					behaviours.Remove(mb);
				}
				c.destroyed = true;
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		// ---------- Instantiate ----------

		internal static Object Clone(Object original, Transform parent)
		{
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			BeginLoad();
			GameObject root = CloneTree(srcGo, map);
			root.name = srcGo.name + "(Clone)";
			foreach (KeyValuePair<object, object> kv in map.ToArray())
				if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
			root.transform.SetParent(parent, false);
			loading--;
			if (loading == 0 && root.activeInHierarchy) Activate(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			map[src] = go;
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfFlag = src.activeSelfFlag;
			go.stub = src.stub;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObject = go;
				go.components.Add(nc);
				if (nc is MonoBehaviour) behaviours.Add((MonoBehaviour)nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = CloneTree(child.go, map);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Name == "go" || f.Name == "children" || f.Name == "awoken" || f.Name == "started" || f.Name == "wasVisible") continue;
					if (f.IsInitOnly) continue;
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.DeclaringType.Assembly == typeof(Engine).Assembly;
					if (!serialized) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			// A delegate goes to the clone as the same reference, unlike Unity, which does not
			// serialize delegate fields, so there the clone keeps its own initial value.
			if (v is Object || v is string || v.GetType().IsValueType || v is Delegate) return v;
			if (v is Array)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in (IList)v) n.Add(CopyValue(o, map));
				return n;
			}
			if (v is Events.UnityEventBase) return ((Events.UnityEventBase)v).CloneFor(map);
			if (v.GetType().IsDefined(typeof(SerializableAttribute), false))
			{
				object n = Activator.CreateInstance(v.GetType(), true);
				CopyFields(v, n, map);
				return n;
			}
			// Any other object, such as one of a class without [Serializable], is shared by
			// reference with the clone, unlike Unity, which does not serialize such a field and
			// leaves the clone's field at its initial value.
			return v;
		}

		internal static object Remap(object target, Dictionary<object, object> map)
		{
			object mapped;
			return target != null && map.TryGetValue(target, out mapped) ? mapped : target;
		}

		// ---------- 场景 ----------

		internal static void RequestLoad(string name) { pendingLevel = name; }

		public static void LoadScene(string name)
		{
			foreach (GameObject go in Roots().ToArray())
				if (!go.keepOnLoad) DestroyNow(go);
			invokes.RemoveAll(i => i.target.destroyed);
			Debug.Log("[engine] load scene " + name);
			BeginLoad();
			try
			{
				if (SceneBuilder != null) SceneBuilder(name);
			}
			finally
			{
				EndLoad();
			}
		}

		// ---------- 帧循环 ----------

		static void CallStarted(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, message);
		}

		/// <summary>Runs one frame and advances Time by FrameStep.</summary>
		public static void Frame()
		{
			Time.frameCount++;
			while (true)
			{
				string[] m;
				lock (posted)
				{
					if (posted.Count == 0) break;
					m = posted.Dequeue();
				}
				GameObject target = GameObject.Find(m[0]);
				if (target != null) target.SendMessage(m[1], m[2], SendMessageOptions.DontRequireReceiver);
				else Debug.Log("UnitySendMessage: object " + m[0] + " not found");
			}
			for (int pass = 0; pass < 10; pass++)
			{
				MonoBehaviour[] toStart = behaviours.Where(b => !b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled).ToArray();
				if (toStart.Length == 0) break;
				foreach (MonoBehaviour b in toStart)
				{
					if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
					b.started = true;
					Call(b, "Start");
				}
			}
			// 不绘制: 激活的渲染器都算在镜头内 (其脚本 Start 之后), 显隐变化时发 OnBecameVisible / OnBecameInvisible
			foreach (GameObject go in AllObjects().ToArray())
				foreach (Renderer r in go.components.OfType<Renderer>().ToArray())
					if (!r.destroyed && r.isVisible != r.wasVisible)
					{
						r.wasVisible = !r.wasVisible;
						SendTo(go, r.wasVisible ? "OnBecameVisible" : "OnBecameInvisible", null);
					}
			CallStarted("Update");
			RunCoroutines(false);
			RunInvokes();
			CallStarted("LateUpdate");
			// OnGUI: Unity calls it after LateUpdate for each GUI event; here once a frame
			CallStarted("OnGUI");
			RunCoroutines(true);
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (Time.time >= d.Value) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
			// Time.time grows by the fixed FrameStep each frame, not by real elapsed time as in
			// Unity.
			Time.Advance(FrameStep);
		}
	}
}
