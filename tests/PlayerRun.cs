using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml;

/// <summary>Starts the player as the README does (built next to the tests), types commands, returns what it printed.</summary>
public sealed class PlayerRun : IDisposable
{
	public readonly string Data = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
	public string Documents { get { return Path.Combine(Data, "Documents"); } }
	public string ServerData { get { return Path.Combine(Data, "server"); } }
	/// <summary>Environment variables for the player (e.g. NATIVE_PHOTO, the picture the photo picker returns).</summary>
	public readonly System.Collections.Generic.Dictionary<string, string> Env = new System.Collections.Generic.Dictionary<string, string>();

	static string Root
	{
		get
		{
			string d = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(d, "UnityClient.slnx"))) d = Path.GetDirectoryName(d);
			return d;
		}
	}

	static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>Runs the scene with the commands; withServer starts the server stand-in, else requests find no server.</summary>
	public string Run(string scene, bool withServer, params string[] commands)
	{
		string config = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
		string dll = Path.Combine(Root, "stubs", "Player", "bin", config, "net10.0", "Player.dll");
		ProcessStartInfo psi = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		psi.ArgumentList.Add(dll);
		psi.ArgumentList.Add(scene);
		psi.ArgumentList.Add("--data");
		psi.ArgumentList.Add(Data);
		int port = FreePort();
		foreach (System.Collections.Generic.KeyValuePair<string, string> e in Env) psi.Environment[e.Key] = e.Value;
		if (withServer) psi.ArgumentList.Add("--with-server=" + port);
		else psi.Environment["WWW_PROXY"] = "http://127.0.0.1:" + port;
		using (Process p = Process.Start(psi))
		{
			p.ErrorDataReceived += (s, e) => { };
			p.BeginErrorReadLine();
			foreach (string c in commands) p.StandardInput.WriteLine(c);
			p.StandardInput.WriteLine("quit");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			if (!p.WaitForExit(120000)) p.Kill(true);
			return output;
		}
	}

	/// <summary>Signs in with a seeded account from the start screen and waits out the first-run download (needs the server).</summary>
	public static readonly string[] SignIn =
	{
		"wait 1",
		"type MasterControl/loginControl/loginWindow/inputFieldUsername 13800000001",
		"type MasterControl/loginControl/loginWindow/inputFieldUserPasswork pass1234",
		"click MasterControl/loginControl/loginWindow/buttonConfirm",
		"wait 10",
	};

	/// <summary>The sign-in steps, then the commands.</summary>
	public static string[] AfterSignIn(params string[] commands)
	{
		return SignIn.Concat(commands).ToArray();
	}

	/// <summary>Gives the server stand-in's data file (FILE under its data/) copies of the node with ID id, under the ids given, after its last node; change, if given, edits each copy's line.</summary>
	public void ServerNodes(string file, string id, System.Collections.Generic.IEnumerable<string> ids, Func<string, string> change = null)
	{
		string[] lines = File.ReadAllLines(Path.Combine(Root, "stubs", "Server", "data", file));
		string node = lines.First(l => l.Contains(" ID=\"" + id + "\""));
		int last = Array.FindLastIndex(lines, l => l.Contains("<Node"));
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(ServerData, file)));
		File.WriteAllLines(Path.Combine(ServerData, file), lines.Take(last + 1).Concat(ids.Select(i => node.Replace(" ID=\"" + id + "\"", " ID=\"" + i + "\"")).Select(change ?? (l => l))).Concat(lines.Skip(last + 1)));
	}

	/// <summary>Gives the server stand-in's data file (FILE under its data/, or the copy already given) with from replaced by to.</summary>
	public void ServerEdit(string file, string from, string to)
	{
		string target = Path.Combine(ServerData, file);
		string text = File.ReadAllText(File.Exists(target) ? target : Path.Combine(Root, "stubs", "Server", "data", file));
		if (!text.Contains(from)) throw new ArgumentException("not in " + file + ": " + from);
		Directory.CreateDirectory(Path.GetDirectoryName(target));
		File.WriteAllText(target, text.Replace(from, to));
	}

	public string Log { get { return File.ReadAllText(Path.Combine(Data, "player.log")); } }

	/// <summary>A hint's text as the app's Hints.xml gives it.</summary>
	public static string Hint(string key)
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(Path.Combine(Root, "src", "StreamingAssets", "Hints.xml"));
		return doc.SelectNodes("Root/*").Cast<XmlElement>().First(e => e.GetAttribute("HintName") == key).GetAttribute("HintContent");
	}

	public void Dispose()
	{
		try
		{
			Directory.Delete(Data, true);
		}
		catch (IOException)
		{
		}
	}
}
