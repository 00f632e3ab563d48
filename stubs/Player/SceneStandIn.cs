// Stand-in for the Unity scene files (not in this repository): builds, for each scene, the objects its
// scripts reference, as the engine does when it opens a scene. Generic rules: a field of a component type
// gets that component (the scene's existing one where the scripts share one, else a new child named after
// the field); a GameObject field gets a child named after the field; such objects get, when asked, the
// UI components and named children the scripts look up, and an object made for a script starts hidden,
// as windows do; art fields get blank placeholders. The table below
// (scenes/*.txt) only places the scripts nothing references, sets the names and tags the scripts look up, and wires
// buttons whose handlers only a scene would wire.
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

	/// <summary>scenes/SCENE*.txt beside the player: lines "path: Component, Component [#tag] [!inactive]" and
	/// "path -> Type.Method[(value)]" (a button, or the object's toggle, wired to a handler; the script on the object
	/// or its parents first)
	/// and "path Type.field = value" (a text, or the child at that relative path); '#' at a line's start is a comment.</summary>
	static string[] SceneLines(string scene)
	{
		string dir = System.IO.Path.Combine(AppContext.BaseDirectory, "scenes");
		string[] files = System.IO.Directory.GetFiles(dir, scene + ".txt").Concat(System.IO.Directory.GetFiles(dir, scene + ".*.txt")).ToArray();
		if (files.Length == 0) throw new ArgumentException("no scene " + scene);
		// a line that several area files share is applied once
		return files.SelectMany(System.IO.File.ReadAllLines).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).Distinct().ToArray();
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
			return c;
		};
		Engine.MissingChild = (parent, name) => Child(parent.gameObject, name).transform;
		Resources.PrefabComponents = (path, go) => go.stub = true;
		AssetBundle.PlaceholderContents = (name, go) => go.stub = true;
	}

	static void Build(string scene)
	{
		string[] lines = SceneLines(scene);
		List<Component> created = new List<Component>();
		foreach (string raw in lines)
		{
			if (raw.Contains("->"))
			{
				string[] w = raw.Split(new[] { "->" }, StringSplitOptions.None);
				string[] tm = w[1].Trim().Split('.');
				GameObject at = Path(w[0].Trim());
				// 处理方法先找物体自己及其父物体上的脚本 (列表项模板), 再找场景里的
				Type tt = App.GetType(tm[0]);
				Component target = null;
				for (Transform p = at.transform; p != null && target == null; p = p.parent) target = p.GetComponents(tt).FirstOrDefault();
				target = target ?? UnityEngine.Object.FindObjectsOfType(tt).Cast<Component>().FirstOrDefault() ?? (Component)Engine.AllObjects().Select(g => g.GetComponents(tt).FirstOrDefault()).FirstOrDefault(c => c != null);
				Toggle toggle = at.GetComponents(typeof(Toggle)).Cast<Toggle>().FirstOrDefault();
				int paren = tm[1].IndexOf('(');
				if (paren >= 0)
				{
					// "Method(value)": the fixed argument a scene gives the handler
					MethodInfo m = tt.GetMethod(tm[1].Substring(0, paren));
					object arg = Convert.ChangeType(tm[1].Substring(paren + 1).TrimEnd(')'), m.GetParameters()[0].ParameterType);
					((Button)at.AddComponent(typeof(Button))).onClick.AddListener(() => m.Invoke(target, new[] { arg }));
				}
				else if (toggle != null) toggle.onValueChanged.AddPersistentListener(target, tm[1]);
				else ((Button)at.AddComponent(typeof(Button))).onClick.AddPersistentListener(target, tm[1]);
				continue;
			}
			if (raw.Contains(" = "))
			{
				// "path Type.field = value": a value the scene file holds (a text, a number, or a child at that path under the object)
				string[] w = raw.Split(new[] { " = " }, 2, StringSplitOptions.None);
				int sp = w[0].LastIndexOf(' ');
				string[] tf = w[0].Substring(sp + 1).Split('.');
				GameObject at = Path(w[0].Substring(0, sp).Trim());
				Component c = at.GetComponents(App.GetType(tf[0]) ?? typeof(GameObject).Assembly.GetTypes().First(x => x.Name == tf[0])).First();
				FieldInfo f = c.GetType().GetField(tf[1]);
				string v = w[1].Trim();
				f.SetValue(c, f.FieldType == typeof(string) ? v : f.FieldType.IsPrimitive ? Convert.ChangeType(v, f.FieldType, System.Globalization.CultureInfo.InvariantCulture) : f.FieldType == typeof(GameObject) ? (object)Path(w[0].Substring(0, sp).Trim() + "/" + v) : Path(w[0].Substring(0, sp).Trim() + "/" + v).GetComponent(f.FieldType));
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
					Type t = App.GetType(tn) ?? typeof(GameObject).Assembly.GetTypes().First(x => x.Name == tn);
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
				? Engine.Roots().Select(g => g.transform).FirstOrDefault(r => r.name == seg)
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

	/// <summary>Gives the script's unset scene fields their objects, as a scene file would.</summary>
	static void Fill(Component c)
	{
		if (c.GetType().Assembly != App || !filled.Add(c)) return;
		for (Type type = c.GetType(); type != null && type.Assembly == App; type = type.BaseType)
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
				if (f.IsNotSerialized || f.IsInitOnly) continue;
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
			// objX 指向场景里名为 X 的物体
			GameObject named = name.StartsWith("obj") ? Engine.AllObjects().FirstOrDefault(g => g.name == name.Substring(3)) : null;
			return named ?? Named(owner.gameObject, name);
		}
		if (typeof(Transform).IsAssignableFrom(ft)) return Named(owner.gameObject, name).transform;
		if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
		{
			if (ft.Assembly == App)
			{
				Component shared = Engine.AllObjects().Select(g => g.GetComponents(ft).FirstOrDefault()).FirstOrDefault(x => x != null);
				if (shared != null) return shared;
			}
			Transform placed = owner.transform.Cast<Transform>().FirstOrDefault(x => x.name == name);
			if (placed != null) return placed.GetComponents(ft).FirstOrDefault() ?? placed.gameObject.AddComponent(ft);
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
		if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
		if (typeof(IList).IsAssignableFrom(ft) && ft.IsGenericType) return Activator.CreateInstance(ft);
		return null;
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
