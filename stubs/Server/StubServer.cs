// Stand-in for the app's backend and web services, reached as the HTTP proxy of every request the app sends: routes by host and path to the account API, the resource files, the picture uploads and the SMS gateway.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

public static class StubServer
{
	/// <summary>
	/// Builds the app bound to url, seeding dataDir from the copied data/ folder where files are missing.
	/// The caller starts and stops it.
	/// </summary>
	public static WebApplication Create(string url, string dataDir)
	{
		dataDir = Path.GetFullPath(dataDir);
		Seed(Path.Combine(AppContext.BaseDirectory, "data"), dataDir);
		WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
		builder.Logging.ClearProviders();
		builder.WebHost.UseUrls(url);
		builder.WebHost.ConfigureKestrel(options => options.Limits.MaxRequestBodySize = null);
		WebApplication app = builder.Build();
		Handler handler = new Handler(dataDir);
		app.Run(handler.Handle);
		return app;
	}

	static void Seed(string seedDir, string dataDir)
	{
		Directory.CreateDirectory(dataDir);
		if (!Directory.Exists(seedDir))
		{
			return;
		}
		foreach (string file in Directory.GetFiles(seedDir, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(dataDir, Path.GetRelativePath(seedDir, file));
			if (!File.Exists(target))
			{
				Directory.CreateDirectory(Path.GetDirectoryName(target));
				File.Copy(file, target);
			}
		}
	}

	internal static void Log(string line)
	{
		Console.WriteLine("[server] " + line);
	}

	/// <summary>Query and form parameters alike (query first); missing ones read as "".</summary>
	internal sealed class Params
	{
		readonly IQueryCollection query;
		readonly IFormCollection form;

		Params(IQueryCollection query, IFormCollection form)
		{
			this.query = query;
			this.form = form;
		}

		public static async Task<Params> Read(HttpRequest request)
		{
			IFormCollection form = request.HasFormContentType ? await request.ReadFormAsync() : null;
			return new Params(request.Query, form);
		}

		public string this[string name]
		{
			get
			{
				if (query.TryGetValue(name, out var value) && value.Count > 0)
				{
					return value[0] ?? "";
				}
				if (form != null && form.TryGetValue(name, out value) && value.Count > 0)
				{
					return value[0] ?? "";
				}
				return "";
			}
		}

		public IFormFileCollection Files
		{
			get { return form == null ? null : form.Files; }
		}
	}

	sealed class Handler
	{
		readonly string dataDir;
		readonly string resDir;
		readonly string uploadDir;
		readonly Backend backend;
		readonly object gate = new object();

		public Handler(string dataDir)
		{
			this.dataDir = dataDir;
			resDir = Path.Combine(dataDir, "res");
			uploadDir = Path.Combine(dataDir, "uploads");
			backend = new Backend(dataDir);
		}

		public async Task Handle(HttpContext ctx)
		{
			HttpRequest request = ctx.Request;
			string host = request.Host.Host.ToLowerInvariant();
			if (request.Host.Port != null && request.Host.Port != 80)
			{
				host += ":" + request.Host.Port;
			}
			string path = request.Path.Value ?? "";
			try
			{
				Params p = await Params.Read(request);
				await Route(ctx, host, path, p);
			}
			catch (Exception e)
			{
				Log("error " + e);
				if (!ctx.Response.HasStarted)
				{
					ctx.Response.StatusCode = 500;
				}
			}
			Log(request.Method + " " + host + path + request.QueryString + " -> " + ctx.Response.StatusCode);
		}

		async Task Route(HttpContext ctx, string host, string path, Params p)
		{
			switch (host)
			{
				case "203.0.113.10:8080":
					if (path.StartsWith("/oaserver/upload/res/", StringComparison.Ordinal))
					{
						await ServeFile(ctx, resDir, path.Substring("/oaserver/upload/res/".Length));
						return;
					}
					if (path == "/uploadservice/shangchuan.do")
					{
						await ShareUpload(ctx, p);
						return;
					}
					if (path.StartsWith("/oaserver/", StringComparison.Ordinal))
					{
						string reply;
						lock (gate)
						{
							reply = backend.Api(path.Substring("/oaserver/".Length), p, ctx);
						}
						if (reply != null)
						{
							await Send(ctx, reply, reply.StartsWith("<", StringComparison.Ordinal) ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8");
							return;
						}
					}
					break;
				case "service.example":
					if (path == "/getRegVer.do")
					{
						string reply;
						lock (gate)
						{
							reply = backend.SignIn(p["reg_code"], ctx);
						}
						await Send(ctx, reply, "text/plain; charset=utf-8");
						return;
					}
					break;
				case "www.vr-upload.example":
					if (path == "/vr_uplod.do")
					{
						await VrUpload(ctx, p);
						return;
					}
					break;
				case "utf8.sms.webchinese.cn":
					if (path == "/")
					{
						string reply;
						lock (gate)
						{
							reply = SmsGateway(p);
						}
						await Send(ctx, reply, "text/plain; charset=utf-8");
						return;
					}
					break;
			}
			ctx.Response.StatusCode = 404;
		}

		static Task Send(HttpContext ctx, string text, string contentType)
		{
			ctx.Response.ContentType = contentType;
			return ctx.Response.WriteAsync(text, Encoding.UTF8);
		}

		/// <summary>A file under root (no way out of it).</summary>
		static async Task ServeFile(HttpContext ctx, string root, string relative)
		{
			string full = Path.GetFullPath(Path.Combine(root, relative));
			if (full != root && !full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal))
			{
				ctx.Response.StatusCode = 404;
				return;
			}
			if (File.Exists(full))
			{
				ctx.Response.ContentType = ContentType(full);
				await ctx.Response.Body.WriteAsync(await File.ReadAllBytesAsync(full));
				return;
			}
			ctx.Response.StatusCode = 404;
		}

		static string ContentType(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".xml": return "text/xml; charset=utf-8";
				case ".png": return "image/png";
				case ".jpg": return "image/jpeg";
				case ".mp4": return "video/mp4";
				default: return "application/octet-stream";
			}
		}

		/// <summary>The share picture (field file2): saved, answered "1@name" (the name under /upload/fenxiangtupian/ of the share host).</summary>
		async Task ShareUpload(HttpContext ctx, Params p)
		{
			IFormFile file = p.Files == null ? null : (p.Files.GetFile("file2") ?? (p.Files.Count > 0 ? p.Files[0] : null));
			if (file == null || file.Length == 0)
			{
				await Send(ctx, "0@", "text/plain; charset=utf-8");
				return;
			}
			byte[] bytes = await ReadAll(file);
			string name = NewId() + Extension(bytes);
			string dir = Path.Combine(uploadDir, "fenxiangtupian");
			Directory.CreateDirectory(dir);
			await File.WriteAllBytesAsync(Path.Combine(dir, name), bytes);
			Log("share upload saved uploads/fenxiangtupian/" + name + " (" + bytes.Length + " bytes)");
			await Send(ctx, "1@" + name, "text/plain; charset=utf-8");
		}

		/// <summary>The 360 pictures (fields file): saved as one set, answered with the share-host address of the set.</summary>
		async Task VrUpload(HttpContext ctx, Params p)
		{
			List<IFormFile> files = new List<IFormFile>();
			if (p.Files != null)
			{
				files.AddRange(p.Files);
			}
			if (files.Count == 0)
			{
				ctx.Response.StatusCode = 400;
				await Send(ctx, "no file", "text/plain; charset=utf-8");
				return;
			}
			string id = NewId();
			string dir = Path.Combine(uploadDir, "vr", id);
			Directory.CreateDirectory(dir);
			for (int i = 0; i < files.Count; i++)
			{
				byte[] bytes = await ReadAll(files[i]);
				await File.WriteAllBytesAsync(Path.Combine(dir, i + Extension(bytes)), bytes);
			}
			Log("360 upload saved uploads/vr/" + id + " (" + files.Count + " files)");
			await Send(ctx, "http://www.tileshare.example/upload/vr/" + id + "/", "text/plain; charset=utf-8");
		}

		static async Task<byte[]> ReadAll(IFormFile file)
		{
			using (MemoryStream memory = new MemoryStream())
			{
				await file.CopyToAsync(memory);
				return memory.ToArray();
			}
		}

		static string Extension(byte[] bytes)
		{
			if (bytes.Length > 3 && bytes[0] == 0x89 && bytes[1] == (byte)'P' && bytes[2] == (byte)'N' && bytes[3] == (byte)'G')
			{
				return ".png";
			}
			if (bytes.Length > 2 && bytes[0] == 0xFF && bytes[1] == 0xD8)
			{
				return ".jpg";
			}
			return ".dat";
		}

		static string NewId()
		{
			return DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + RandomNumberGenerator.GetInt32(1000, 10000);
		}

		/// <summary>
		/// The SMS gateway: smsMob (numbers, comma-separated) and smsText; each message is appended to
		/// phones/NUMBER.txt. Answers the count of messages sent, or a negative code.
		/// </summary>
		string SmsGateway(Params p)
		{
			string text = p["smsText"];
			List<string> numbers = new List<string>();
			foreach (string number in p["smsMob"].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				if (!Backend.IsNumber(number))
				{
					Log("SMS gateway: bad number " + number);
					return "-4";
				}
				numbers.Add(number);
			}
			if (numbers.Count == 0)
			{
				return "-4";
			}
			if (text.Length == 0)
			{
				return "-42";
			}
			foreach (string number in numbers)
			{
				backend.Inbox(number, text);
			}
			return numbers.Count.ToString();
		}
	}
}
