// Stand-in for the Unity scene files (not in this repository): builds, for each scene, the objects its
// scripts reference, as the engine does when it opens a scene. Generic rules: a field of a component type
// gets that component (the scene's existing one where the scripts share one, else a new child named after
// the field); a GameObject field gets a child named after the field; such objects get, when asked, the
// UI components and named children the scripts look up, and an object made for a script starts hidden,
// as windows do; art fields get blank placeholders. The table below
// (scenes/*.txt) only places the scripts nothing references, sets the names and tags the scripts look up and the
// fields only a scene sets (prefab references, a few values), gives the Resources prefabs their components, and
// wires buttons whose handlers only a scene would wire.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SceneStandIn
{
	static readonly Assembly App = typeof(MasterControl).Assembly;

	/// <summary>scenes/SCENE.txt, then scenes/SCENE.*.txt by name, beside the player: lines
	/// "path: Component, Component [#tag] [!inactive]", "path -> Type.Method[(value)]" (see Wire),
	/// "path [Type.]field = VALUE" (see SetField) and "Resources/..." (see Prefab); '#' at a line's start is a comment.</summary>
	static string[] SceneLines(string scene)
	{
		string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "scenes");
		string[] files = System.IO.Directory.GetFiles(dir, scene + ".txt").Concat(System.IO.Directory.GetFiles(dir, scene + ".*.txt").OrderBy(f => f, StringComparer.Ordinal)).ToArray();
		if (files.Length == 0) throw new ArgumentException("no scene " + scene);
		return files.SelectMany(System.IO.File.ReadAllLines).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
	}

	public static void Install()
	{
		Engine.SceneNames = new[] { "Main", "GameMain", "ImageSelect", "BuildHouse", "ShowIn3D" };
		Engine.SceneBuilder = Build;
		Engine.MissingComponent = (go, type) =>
		{
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			// 只补 UI 组件: 脚本用 GetComponent<脚本>() == null 判断是否已加过
			if (type.IsAbstract || type.Namespace != "UnityEngine.UI") return null;
			Component c = go.AddComponent(type);
			Fill(c);
			// 输入框显示文字的是其子物体 Text
			if (c is InputField) ((InputField)c).textComponent = (Text)Named(go, "Text").GetComponent(typeof(Text));
			return c;
		};
		Engine.MissingChild = (parent, name) => Child(parent.gameObject, name).transform;
		Resources.PrefabComponents = (path, go) => { go.stub = true; Prefab(path, go); };
		AssetBundle.PlaceholderContents = (name, go) => go.stub = true;
	}

	/// <summary>Lines "Resources/PATTERN[/child]: Component, ...", "Resources/PATTERN -> Type.Method" and
	/// "Resources/PATTERN field = VALUE" of all scene files: what the Resources prefabs the scripts load carry; '*'
	/// matches one segment, segments past the loaded path name a child of the prefab.</summary>
	static void Prefab(string path, GameObject go)
	{
		string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "scenes");
		string[] segs = path.Split('/');
		foreach (string line in System.IO.Directory.GetFiles(dir, "*.txt").SelectMany(System.IO.File.ReadAllLines).Select(l => l.Trim()).Where(l => l.StartsWith("Resources/")))
		{
			string rest = line.Substring(10);
			int end = rest.IndexOfAny(new[] { ':', ' ' });
			string[] pat = rest.Substring(0, end).Split('/');
			string tail = rest.Substring(end).TrimStart(':').Trim();
			if (pat.Length < segs.Length || Enumerable.Range(0, segs.Length).Any(i => pat[i] != "*" && pat[i] != segs[i])) continue;
			GameObject target = go;
			foreach (string child in pat.Skip(segs.Length)) target = Named(target, child);
			if (tail.StartsWith("->")) Wire(target, tail.Substring(2).Trim());
			else if (tail.Contains(" = ")) SetField(target, null, tail);
			else
				foreach (string tn in tail.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0))
				{
					Type t = TypeNamed(tn);
					if (target.GetComponents(t).Length == 0) target.AddComponent(t);
				}
		}
	}

	/// <summary>"[Type.]field = VALUE" on the object at holderPath (on its components that have the field or property, or on
	/// those of that type): a text, a number, bool or enum value, "x,y" for a Vector2, Resources/PATH for a prefab,
	/// "a, b" for a GameObject array (the children at those relative paths), the child at that relative path for a
	/// GameObject or component field, or "none" (the scene leaves the field empty, with no placeholder).</summary>
	static void SetField(GameObject holder, string holderPath, string assignment)
	{
		string[] a = assignment.Split(new[] { " = " }, 2, StringSplitOptions.None);
		string field = a[0].Trim(), value = a[1].Trim();
		Type only = typeof(Component);
		int dot = field.IndexOf('.');
		if (dot >= 0) { only = TypeNamed(field.Substring(0, dot)); field = field.Substring(dot + 1); }
		foreach (Component c in holder.GetComponents(only))
		{
			FieldInfo f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			PropertyInfo p = f == null ? c.GetType().GetProperty(field) : null;
			if (p != null && p.CanWrite) p.SetValue(c, Value(p.PropertyType, value, holderPath));
			if (f == null) continue;
			if (value == "none") empty.Add(new KeyValuePair<Component, string>(c, f.Name));
			else f.SetValue(c, Value(f.FieldType, value, holderPath));
		}
	}

	static object Value(Type t, string v, string holderPath)
	{
		System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
		if (v.StartsWith("Resources/"))
		{
			GameObject prefab = (GameObject)Resources.Load(v.Substring(10));
			return t == typeof(GameObject) ? (object)prefab : prefab.GetComponent(t);
		}
		if (t == typeof(string)) return v;
		if (t.IsEnum) return Enum.Parse(t, v);
		if (t.IsPrimitive) return Convert.ChangeType(v, t, inv);
		if (t == typeof(Vector2)) { float[] n = v.Split(',').Select(x => float.Parse(x, inv)).ToArray(); return new Vector2(n[0], n[1]); }
		if (t == typeof(GameObject[])) return v.Split(',').Select(x => Path(holderPath + "/" + x.Trim())).ToArray();
		GameObject child = Path(holderPath + "/" + v);
		return t == typeof(GameObject) ? (object)child : child.GetComponent(t);
	}

	static Type TypeNamed(string name)
	{
		return App.GetType(name) ?? typeof(GameObject).Assembly.GetTypes().First(x => x.Name == name);
	}

	/// <summary>"Type.Method[(value)]" wired to the object's input, toggle or scroll value event where a line placed one, else to
	/// its button's click; the handler's script on the object or its parents first (a window, a list item), else the
	/// scene's. The same wiring in two tables is one listener.</summary>
	static void Wire(GameObject at, string handler)
	{
		string[] tm = handler.Split(new[] { '.' }, 2);
		Type tt = App.GetType(tm[0]);
		Component target = null;
		for (Transform up = at.transform; up != null && target == null; up = up.parent) target = up.gameObject.GetComponents(tt).FirstOrDefault();
		target = target ?? UnityEngine.Object.FindObjectsOfType(tt).Cast<Component>().FirstOrDefault() ?? (Component)Engine.AllObjects().Select(g => g.GetComponents(tt).FirstOrDefault()).FirstOrDefault(c => c != null);
		Component ui = at.GetComponents(typeof(InputField)).FirstOrDefault() ?? at.GetComponents(typeof(Toggle)).FirstOrDefault() ?? at.GetComponents(typeof(ScrollRect)).FirstOrDefault();
		UnityEngine.Events.UnityEventBase e = ui is InputField ? ((InputField)ui).onValueChange : ui is Toggle ? ((Toggle)ui).onValueChanged
			: ui is ScrollRect ? ((ScrollRect)ui).onValueChanged
			: ((Button)(at.GetComponents(typeof(Button)).FirstOrDefault() ?? at.AddComponent(typeof(Button)))).onClick;
		if (!Enumerable.Range(0, e.GetPersistentEventCount()).Any(i => e.GetPersistentTarget(i) == target && e.GetPersistentMethodName(i) == tm[1]))
			e.AddPersistentListener(target, tm[1]);
	}

	/// <summary>The roots kept from the scenes before (DontDestroyOnLoad): a scene's lines build their own objects beside them.</summary>
	static GameObject[] kept;

	static void Build(string scene)
	{
		string[] lines = SceneLines(scene);
		kept = Engine.Roots().ToArray();
		List<Component> created = new List<Component>();
		foreach (string raw in lines)
		{
			if (raw.StartsWith("Resources/")) continue;
			if (raw.Contains(" = "))
			{
				// "path [Type.]field = VALUE"
				int sp = raw.Substring(0, raw.IndexOf(" = ")).Trim().LastIndexOf(' ');
				string holderPath = raw.Substring(0, sp).Trim();
				SetField(Path(holderPath), holderPath, raw.Substring(sp + 1));
				continue;
			}
			if (raw.Contains("->"))
			{
				string[] w = raw.Split(new[] { "->" }, StringSplitOptions.None);
				Wire(Path(w[0].Trim()), w[1].Trim());
				continue;
			}
			string line = raw;
			bool inactive = line.Contains("!inactive");
			line = line.Replace("!inactive", "");
			string tag = null;
			int hash = line.IndexOf('#');
			if (hash >= 0) { tag = line.Substring(hash + 1).Trim(); line = line.Substring(0, hash); }
			string[] parts = line.Split(':');
			GameObject go = Path(parts[0].Trim());
			if (tag != null) go.tag = tag;
			if (parts.Length > 1)
				foreach (string tn in parts[1].Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
				{
					Type t = TypeNamed(tn);
					Component added = go.GetComponents(t).FirstOrDefault() ?? go.AddComponent(t);
					created.Add(added);
					// a toggle the table places under an object with a ToggleGroup belongs to that group
					if (added is Toggle && go.transform.parent != null) ((Toggle)added).group = (ToggleGroup)go.transform.parent.gameObject.GetComponents(typeof(ToggleGroup)).FirstOrDefault();
				}
			if (inactive) go.SetActive(false);
		}
		foreach (Component c in created) Fill(c);
	}

	/// <summary>The object at a path from the scene root, made (as a stub) where missing.</summary>
	static GameObject Path(string path)
	{
		Transform t = null;
		foreach (string seg in path.Split('/'))
		{
			Transform next = t == null
				? Engine.Roots().Except(kept).Select(g => g.transform).FirstOrDefault(r => r.name == seg)
				: t.Cast<Transform>().FirstOrDefault(c => c.name == seg);
			t = next ?? Child(t == null ? null : t.gameObject, seg).transform;
		}
		return t.gameObject;
	}

	static GameObject Named(GameObject parent, string name)
	{
		Transform t = parent.transform.Cast<Transform>().FirstOrDefault(c => c.name == name);
		return t != null ? t.gameObject : Child(parent, name);
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.stub = true;
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	static readonly HashSet<Component> filled = new HashSet<Component>();
	static readonly HashSet<GameObject> fieldObjects = new HashSet<GameObject>();
	static readonly HashSet<KeyValuePair<Component, string>> empty = new HashSet<KeyValuePair<Component, string>>();

	/// <summary>Gives the script's unset scene fields their objects, as a scene file would.</summary>
	static void Fill(Component c)
	{
		if (!filled.Add(c)) return;
		if (c.GetType().Assembly != App)
		{
			UiParts(c);
			return;
		}
		for (Type type = c.GetType(); type != null && type.Assembly == App; type = type.BaseType)
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
				if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || empty.Contains(new KeyValuePair<Component, string>(c, f.Name))) continue;
				object v = f.GetValue(c);
				// Unity 不序列化 null 字符串: 场景里的字符串数组元素是 ""
				if (v is string[]) { string[] a = (string[])v; for (int i = 0; i < a.Length; i++) if (a[i] == null) a[i] = ""; }
				if (v is UnityEngine.Object ? (UnityEngine.Object)v != null : v != null) continue;
				object made = Make(c, f.Name, f.FieldType);
				if (made != null) f.SetValue(c, made);
			}
	}

	static object Make(Component owner, string name, Type ft)
	{
		if (ft == typeof(string)) return "";
		if (ft == typeof(GameObject))
		{
			// objX 指向场景里名为 X 的物体 (别的脚本字段的物体不算: 没有表连起来的字段各有各的物体)
			GameObject named = name.StartsWith("obj") ? Engine.AllObjects().FirstOrDefault(g => g.name == name.Substring(3) && !fieldObjects.Contains(g)) : null;
			if (named == null) fieldObjects.Add(named = Named(owner.gameObject, name));
			return named;
		}
		if (typeof(Transform).IsAssignableFrom(ft)) return Named(owner.gameObject, name).transform;
		if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
		{
			// a child placed under the field's name is that field's object
			Transform placed = owner.transform.Cast<Transform>().FirstOrDefault(x => x.name == name);
			if (placed != null) return placed.GetComponents(ft).FirstOrDefault() ?? placed.gameObject.AddComponent(ft);
			if (ft.Assembly == App)
			{
				Component shared = Engine.AllObjects().Select(g => g.GetComponents(ft).FirstOrDefault()).FirstOrDefault(x => x != null);
				if (shared != null) return shared;
			}
			GameObject child = Child(owner.gameObject, name);
			// 窗口脚本的物体在场景里默认隐藏, 由代码打开
			if (ft.Assembly == App) child.SetActive(false);
			Component made = child.AddComponent(ft);
			Fill(made);
			return made;
		}
		if (ft == typeof(Texture2D) || ft == typeof(Texture)) return Blank(name);
		if (ft == typeof(Sprite)) { Texture2D t = Blank(name); return Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f)); }
		if (ft == typeof(Material)) return new Material((Shader)null) { name = name };
		if (ft == typeof(AnimationCurve)) return new AnimationCurve();
		if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
		if (typeof(IList).IsAssignableFrom(ft) && ft.IsGenericType) return Activator.CreateInstance(ft);
		return null;
	}

	/// <summary>What a UI component made in the editor holds: an unset reference field takes the child named after
	/// it where the table placed one; a ScrollRect has its content; a canvas fills the screen (UI world coordinates
	/// are screen pixels), and a camera it renders through (Screen Space - Camera) sees it as the screen.</summary>
	static void UiParts(Component c)
	{
		if (c.GetType().Namespace != "UnityEngine.UI" && !(c is Canvas)) return;
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (!typeof(Component).IsAssignableFrom(f.FieldType) || (UnityEngine.Object)f.GetValue(c) != null) continue;
			Transform placed = c.transform.Cast<Transform>().FirstOrDefault(x => x.name == f.Name);
			if (placed != null) f.SetValue(c, placed.GetComponents(f.FieldType).FirstOrDefault() ?? placed.gameObject.AddComponent(f.FieldType));
		}
		ScrollRect s = c as ScrollRect;
		if (s != null && s.content == null) s.content = (RectTransform)Named(c.gameObject, "content").transform;
		Canvas cv = c as Canvas;
		if (cv == null) return;
		((RectTransform)cv.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		cv.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		if (cv.worldCamera == null) return;
		cv.worldCamera.orthographic = true;
		cv.worldCamera.orthographicSize = Screen.height / 2f;
		cv.worldCamera.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -100);
		cv.worldCamera.transform.rotation = Quaternion.identity;
	}

	/// <summary>Missing art is a blank placeholder.</summary>
	static Texture2D Blank(string name)
	{
		Texture2D t = new Texture2D(4, 4);
		t.SetPixels(Enumerable.Repeat(Color.white, 16).ToArray());
		t.name = name;
		return t;
	}
}
