// Stand-in for the app's backend and web services: command-line start of the server stand-in (options --urls URL, --data DIR).
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;

internal static class Program
{
	public static void Main(string[] args)
	{
		string url = "http://127.0.0.1:18080";
		string data = Path.Combine(Directory.GetCurrentDirectory(), "server-data");
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--urls")
			{
				url = args[++i];
			}
			else if (args[i] == "--data")
			{
				data = args[++i];
			}
		}
		WebApplication app = StubServer.Create(url, data);
		Console.WriteLine("[server] listening on " + url + ", data in " + Path.GetFullPath(data));
		app.Run();
	}
}
