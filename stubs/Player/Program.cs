// Stand-in for the Unity player: sets the data folder and the proxy, joins the native plug-in stand-in,
// builds the named scene through the scene stand-in, runs the frame loop on its own clock and reads
// typed commands from standard input (see README).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs the game's scripts without the Unity player: it reads its options, optionally starts a
/// local server, joins the native library and builds the named scene. It then reads one command per
/// line from standard input, runs a frame after each input command and stops on quit, at the end of
/// input or when the application quits.
/// </summary>
public static class Player
{
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	delegate void SendMessageFn(IntPtr objectName, IntPtr methodName, IntPtr message);

	[DllImport("native", EntryPoint = "NativeInit")]
	static extern void NativeInit(string dataPath, SendMessageFn sendMessage);

	static SendMessageFn keepAlive;
	static TextWriter log;
	/// <summary>What the commands print; anything else written to standard output (the server's log) goes to standard error.</summary>
	static TextWriter screen;

	public static int Main(string[] args)
	{
		string scene = "Main", data = "player-data";
		int serverPort = -1;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data") data = args[++i];
			else if (args[i] == "--with-server") serverPort = 18080;
			else if (args[i].StartsWith("--with-server=")) serverPort = int.Parse(args[i].Substring(14));
			else scene = args[i];
		}
		data = Path.GetFullPath(data);
		screen = Console.Out;
		Console.SetOut(Console.Error);
		Directory.CreateDirectory(data);
		log = new StreamWriter(Path.Combine(data, "player.log"), true, Encoding.UTF8) { AutoFlush = true };
		UnityEngine.Debug.Sink = line =>
		{
			log.WriteLine(line);
			if (Environment.GetEnvironmentVariable("PLAYER_LOG") == "1") Console.Error.WriteLine(line);
		};

		Microsoft.AspNetCore.Builder.WebApplication server = null;
		if (serverPort >= 0)
		{
			server = StubServer.Create("http://127.0.0.1:" + serverPort, Path.Combine(data, "server"));
			server.StartAsync().Wait();
			Environment.SetEnvironmentVariable("WWW_PROXY", "http://127.0.0.1:" + serverPort);
		}

		string baseDir = AppContext.BaseDirectory;
		Application.SetPaths(Path.Combine(data, "Documents"), Path.Combine(data, "app", "Data"), Path.Combine(baseDir, "StreamingAssets"));
		string lib = Path.Combine(baseDir, "libnative.so");
		NativeLibrary.SetDllImportResolver(typeof(MasterControl).Assembly, (name, asm, path) => name == "__Internal" ? NativeLibrary.Load(lib) : IntPtr.Zero);
		NativeLibrary.SetDllImportResolver(typeof(Player).Assembly, (name, asm, path) => name == "native" ? NativeLibrary.Load(lib) : IntPtr.Zero);
		keepAlive = (o, m, s) => Engine.PostMessage(Marshal.PtrToStringUTF8(o), Marshal.PtrToStringUTF8(m), Marshal.PtrToStringUTF8(s));
		NativeInit(Application.persistentDataPath, keepAlive);

		SceneStandIn.Install();
		Engine.LoadScene(scene);
		RunFrames(1);

		string line;
		while (!Application.Quitting && (line = Console.In.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			try
			{
				if (!Command(line)) break;
			}
			catch (Exception e)
			{
				screen.WriteLine("! " + e.Message);
			}
			screen.Flush();
		}
		// Unity sends OnApplicationQuit to the active objects as the player quits
		foreach (GameObject g in Engine.AllObjects().ToArray()) g.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver);
		if (server != null) server.StopAsync().Wait();
		return 0;
	}

	/// <summary>Runs frames; a frame waits (in real time) for the WWW a coroutine waits on, so game time does not run ahead of a reply.</summary>
	static void RunFrames(int n)
	{
		for (int i = 0; i < n && !Application.Quitting; i++)
		{
			// The Unity player keeps drawing frames while a download runs. Here the wait ends
			// after 30 s of real time even if no reply has come, and the frame then runs.
			Stopwatch sw = Stopwatch.StartNew();
			while (Engine.WaitingOnNetwork() && sw.Elapsed.TotalSeconds < 30) System.Threading.Thread.Sleep(2);
			Engine.Frame();
		}
	}

	static bool Command(string line)
	{
		string[] parts = line.Split(new[] { ' ' }, 2);
		string cmd = parts[0], rest = parts.Length > 1 ? parts[1] : "";
		switch (cmd)
		{
			case "quit":
				return false;
			case "wait":
				RunFrames(Math.Max(1, (int)Math.Ceiling(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture) / Engine.FrameStep)));
				return true;
			case "show":
				Show(rest);
				return true;
			case "log":
				foreach (string l in File.ReadLines(Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "player.log")).Where(l => l.Contains(rest))) screen.WriteLine(l);
				return true;
		}
		GameObject target = Resolve(ref rest, cmd);
		PointerEventData ev = new PointerEventData(EventSystem.current) { pointerId = 0, button = PointerEventData.InputButton.Left, clickCount = 1 };
		switch (cmd)
		{
			case "click":
				ev.pointerPress = target;
				ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.pointerDownHandler);
				ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.pointerUpHandler);
				if (ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.pointerClickHandler) == null) screen.WriteLine("! nothing handles a click on " + PathOf(target));
				break;
			case "toggle":
				Toggle t = (Toggle)target.GetComponents(typeof(Toggle)).FirstOrDefault();
				if (t == null) throw new Exception("no Toggle on " + PathOf(target));
				bool on = rest.Trim() == "on";
				if (t.isOn != on) ExecuteEvents.Execute(target, ev, ExecuteEvents.pointerClickHandler);
				break;
			case "type":
				InputField f = (InputField)target.GetComponents(typeof(InputField)).FirstOrDefault();
				if (f == null) throw new Exception("no InputField on " + PathOf(target));
				f.TypeText(rest);
				break;
			case "drag":
				string[] d = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Drag(target, ev, float.Parse(d[0]), float.Parse(d[1]));
				break;
			default:
				throw new Exception("unknown command " + cmd);
		}
		RunFrames(1);
		return true;
	}

	static void Drag(GameObject target, PointerEventData ev, float dx, float dy)
	{
		Vector3 start = target.transform.position;
		ev.position = ev.pressPosition = new Vector2(start.x, start.y);
		ev.pointerDrag = target;
		// Unity 的 pressEventCamera: 画布的相机 (Screen Space - Camera), 覆盖模式为 null
		Canvas canvas = target.GetComponentInParent<Canvas>();
		ev.pressEventCamera = canvas == null ? null : canvas.worldCamera;
		ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.pointerDownHandler);
		ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.initializePotentialDrag);
		const int steps = 5;
		ev.delta = new Vector2(dx / steps, dy / steps);
		ev.position += ev.delta;
		ev.dragging = true;
		ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.beginDragHandler);
		for (int i = 0; i < steps; i++)
		{
			ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.dragHandler);
			if (i < steps - 1) ev.position += ev.delta;
			RunFrames(1);
		}
		// On release, Unity sends pointer up, then the drop to the object under the pointer, then
		// end drag. This drag sends no drop event at all and ends the drag before pointer up, so
		// no drop handler such as DropMe.OnDrop is reached through it.
		ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.endDragHandler);
		ExecuteEvents.ExecuteHierarchy(target, ev, ExecuteEvents.pointerUpHandler);
	}

	/// <summary>PATH from a scene root, segments split by '/', each the name of an active object (name[n] for the n-th of that name).</summary>
	static GameObject Resolve(ref string rest, string cmd)
	{
		string path = rest, tail = "";
		if (cmd != "click")
		{
			int sp = rest.IndexOf(' ');
			if (sp < 0) throw new Exception(cmd + " needs a PATH and a value");
			path = rest.Substring(0, sp);
			tail = rest.Substring(sp + 1);
		}
		rest = tail;
		IEnumerable<Transform> level = Engine.Roots().Where(g => g.activeInHierarchy).Select(g => g.transform);
		Transform found = null;
		foreach (string seg in path.Split('/'))
		{
			string name = seg;
			int index = 0;
			int br = seg.LastIndexOf('[');
			if (br > 0 && seg.EndsWith("]")) { name = seg.Substring(0, br); index = int.Parse(seg.Substring(br + 1, seg.Length - br - 2)); }
			found = level.Where(t => t.name == name && t.gameObject.activeInHierarchy).Skip(index).FirstOrDefault();
			if (found == null) throw new Exception("no active object " + path);
			level = found.Cast<Transform>();
		}
		return found.gameObject;
	}

	static string PathOf(GameObject go)
	{
		string p = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
		return p;
	}

	/// <summary>The screen: active objects under PATH, with their texts, input values, toggle states and pictures.</summary>
	static void Show(string path)
	{
		IEnumerable<Transform> roots;
		if (path.Trim().Length == 0) roots = Engine.Roots().Where(g => g.activeInHierarchy).Select(g => g.transform);
		else { string p = path.Trim(); roots = new[] { Resolve(ref p, "click").transform }; }
		StringBuilder sb = new StringBuilder();
		foreach (Transform r in roots) ShowTree(r, r.parent == null ? "" : PathOf(r.parent.gameObject) + "/", 0, sb);
		screen.Write(sb.ToString());
	}

	static void ShowTree(Transform t, string prefix, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy) return;
		string path = prefix + t.name;
		List<string> info = new List<string>();
		foreach (Component c in t.gameObject.GetComponents(typeof(Component)))
		{
			if (c is InputField) info.Add("input=\"" + ((InputField)c).text + "\"" + (((InputField)c).IsInteractable() ? "" : " disabled"));
			else if (c is Text) { if (((Text)c).text.Length > 0) info.Add("text=\"" + ((Text)c).text.Replace("\n", "\\n") + "\""); }
			else if (c is Toggle) info.Add(((Toggle)c).isOn ? "[on]" : "[off]");
			else if (c is Button) info.Add(((Button)c).IsInteractable() ? "button" : "button disabled");
			else if (c is Slider) info.Add("slider=" + ((Slider)c).value);
			else if (c is Image && ((Image)c).sprite != null) info.Add("image=" + ((Image)c).sprite.name);
			else if (c is RawImage && ((RawImage)c).texture != null) info.Add("rawimage=" + ((RawImage)c).texture.name + " " + ((RawImage)c).texture.width + "x" + ((RawImage)c).texture.height);
			else if (c is MonoBehaviour && c.GetType().Assembly == typeof(MasterControl).Assembly) info.Add("<" + c.GetType().Name + ">");
		}
		sb.Append(new string(' ', depth * 2)).Append(path);
		if (info.Count > 0) sb.Append("  ").Append(string.Join(" ", info));
		sb.Append('\n');
		foreach (Transform c in t) ShowTree(c, path + "/", depth + 1, sb);
	}
}
