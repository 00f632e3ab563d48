// Stand-in for the app's backend and web services: the account endpoints under /oaserver/ and the sign-in of service.example, working on the user store accounts.json of the data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Text.Unicode;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;

internal sealed class Account
{
	public long Id { get; set; }
	public string Phone { get; set; } = "";
	public string Password { get; set; } = "";
	public string Name { get; set; } = "";
	public string Address { get; set; } = "";
	public string Email { get; set; } = "";
	public int Ver { get; set; }
	public string Flags { get; set; } = "";
}

internal sealed class Store
{
	public List<Account> Users { get; set; } = new List<Account>();
	/// <summary>Unused SMS codes by phone.</summary>
	public Dictionary<string, List<string>> PhoneCodes { get; set; } = new Dictionary<string, List<string>>();
	/// <summary>Unused mail codes by address (lower case).</summary>
	public Dictionary<string, List<string>> MailCodes { get; set; } = new Dictionary<string, List<string>>();
	/// <summary>Phones whose owner proved them by code, waiting for the rebinding.</summary>
	public List<string> VerifiedPhones { get; set; } = new List<string>();
	/// <summary>Session ids (cookie sid) to user ids.</summary>
	public Dictionary<string, long> Sessions { get; set; } = new Dictionary<string, long>();
}

internal sealed class Backend
{
	static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
	{
		WriteIndented = true,
		PropertyNameCaseInsensitive = true,
		Encoder = JavaScriptEncoder.Create(UnicodeRanges.All),
	};
	static readonly Regex PhoneRule = new Regex("^1\\d{10}$");
	static readonly Regex NumberRule = new Regex("^\\+?\\d{5,20}$");
	static readonly Regex MailRule = new Regex("^[A-Za-z0-9._%+-]+@[A-Za-z0-9-]+(\\.[A-Za-z0-9-]+)+$");

	readonly string dataDir;
	readonly string storePath;
	readonly string resDir;

	public Backend(string dataDir)
	{
		this.dataDir = dataDir;
		storePath = Path.Combine(dataDir, "accounts.json");
		resDir = Path.Combine(dataDir, "res");
	}

	public static bool IsNumber(string value)
	{
		return NumberRule.IsMatch(value);
	}

	/// <summary>getRegVer.do: a known phone gets its module flags and a session cookie; an unknown one an empty reply.</summary>
	public string SignIn(string phone, HttpContext ctx)
	{
		Store store = Load();
		Account user = store.Users.FirstOrDefault(u => u.Phone == phone);
		if (user == null)
		{
			StubServer.Log("sign-in refused for unknown phone " + phone);
			return "";
		}
		string sid = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
		store.Sessions[sid] = user.Id;
		Save(store);
		ctx.Response.Cookies.Append("sid", sid, new CookieOptions { Path = "/" });
		StubServer.Log("sign-in " + phone + " session " + sid);
		return user.Flags;
	}

	/// <summary>One endpoint under /oaserver/; null for an unknown one.</summary>
	public string Api(string name, StubServer.Params p, HttpContext ctx)
	{
		Store store = Load();
		string reply;
		switch (name)
		{
			case "IsPhoneRegisteredLimit":
				reply = Xml(Find(store, p["strPhone"]) != null ? 1 : 0);
				break;
			case "SendRegCodeLimit":
				reply = SendPhoneCode(store, p["strPhone"]);
				break;
			case "VerifyUserChangeCodeLimit":
			case "VerifyUserChangeCode":
				reply = VerifyPhone(store, p["strPhone"], p["strVerificationCode"]);
				break;
			case "ResetPSWLimit":
				reply = ResetPassword(store, p["strPhone"], p["strVerificationCode"], p["strPSW"]);
				break;
			case "ChangePasswordLimit":
				reply = ChangePassword(SessionUser(store, p, ctx), p["strPSW"], p["strNewPSW"]);
				break;
			case "ChangePhoneNumberLimit":
				reply = ChangePhone(store, SessionUser(store, p, ctx), p["StrOldPhone"], p["strPhone"], p["strVerificationCode"]);
				break;
			case "UpdateUserInfoLimit":
				reply = UpdateUserInfo(SessionUser(store, p, ctx), p["strNewName"], p["strAddr"]);
				break;
			case "IsEmailRegisteredLimit":
				reply = Xml(!MailRule.IsMatch(p["strEmail"]) || store.Users.Any(u => SameMail(u.Email, p["strEmail"])) ? 1 : 0);
				break;
			case "SendEmailLimit":
				reply = SendMailCode(store, p["email"]);
				break;
			case "BindEmailLimit":
				reply = BindEmail(store, SessionUser(store, p, ctx), p["strEmail"], p["strVerifyCode"]);
				break;
			case "adviceLimit":
				reply = Advice(SessionUser(store, p, ctx), p["content"]);
				break;
			case "servicephoneLimit":
				string servicePhone = (string)Settings().Element("ServicePhone") ?? "";
				reply = Xml(servicePhone.Length > 0 ? 0 : 1, data: servicePhone);
				break;
			case "ver.do":
				reply = SoftwareVersion(p["ver"]);
				break;
			case "genxin.do":
				reply = ProfileVersion(p["name"]);
				break;
			case "zhuce.do":
				StubServer.Log("registration code " + p["code"] + " for " + p["phone"] + " refused (licence server stand-in)");
				return "0";
			default:
				return null;
		}
		Save(store);
		return reply;
	}

	string SendPhoneCode(Store store, string phone)
	{
		if (!PhoneRule.IsMatch(phone))
		{
			return Xml(1, msg: "bad phone");
		}
		string code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
		AddCode(store.PhoneCodes, phone, code);
		Inbox(phone, "验证码 " + code);
		return Xml(0);
	}

	/// <summary>-1 no code was sent (or it was used), 1 wrong code, 0 the phone is proved.</summary>
	static string VerifyPhone(Store store, string phone, string code)
	{
		if (!store.PhoneCodes.TryGetValue(phone, out List<string> codes) || codes.Count == 0)
		{
			return Xml(-1, msg: "no code");
		}
		if (!UseCode(store.PhoneCodes, phone, code))
		{
			return Xml(1, msg: "wrong code");
		}
		if (!store.VerifiedPhones.Contains(phone))
		{
			store.VerifiedPhones.Add(phone);
		}
		return Xml(0);
	}

	static string ResetPassword(Store store, string phone, string code, string newPassword)
	{
		Account user = Find(store, phone);
		if (user == null || newPassword.Length == 0 || !UseCode(store.PhoneCodes, phone, code))
		{
			return Xml(1, 0, msg: "phone or code wrong");
		}
		user.Password = newPassword;
		user.Ver++;
		return Xml(0, user.Ver);
	}

	/// <summary>2 no signed-in user, 1 old password wrong, 0 changed.</summary>
	static string ChangePassword(Account user, string oldPassword, string newPassword)
	{
		if (user == null)
		{
			return Xml(2, 0, msg: "no session");
		}
		if (!string.Equals(user.Password, oldPassword, StringComparison.OrdinalIgnoreCase) || newPassword.Length == 0)
		{
			return Xml(1, user.Ver, msg: "old password wrong");
		}
		user.Password = newPassword;
		user.Ver++;
		return Xml(0, user.Ver);
	}

	/// <summary>The signed-in user's phone, proved before by VerifyUserChangeCode, moves to a free new phone with its code.</summary>
	static string ChangePhone(Store store, Account user, string oldPhone, string newPhone, string code)
	{
		if (user == null || (oldPhone.Length > 0 && oldPhone != user.Phone) || !store.VerifiedPhones.Contains(user.Phone)
			|| !PhoneRule.IsMatch(newPhone) || Find(store, newPhone) != null || !UseCode(store.PhoneCodes, newPhone, code))
		{
			return Xml(1, msg: "change refused");
		}
		store.VerifiedPhones.Remove(user.Phone);
		StubServer.Log("phone of user " + user.Id + " changed " + user.Phone + " -> " + newPhone);
		user.Phone = newPhone;
		user.Ver++;
		return Xml(0);
	}

	static string UpdateUserInfo(Account user, string name, string address)
	{
		if (user == null || name.Length == 0)
		{
			return Xml(1, 0, msg: "no session or name");
		}
		user.Name = name;
		user.Address = address;
		user.Ver++;
		return Xml(0, user.Ver);
	}

	string SendMailCode(Store store, string address)
	{
		if (!MailRule.IsMatch(address))
		{
			return Xml(1, msg: "bad address");
		}
		string code = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
		AddCode(store.MailCodes, address.ToLowerInvariant(), code);
		Directory.CreateDirectory(Path.Combine(dataDir, "mail"));
		File.AppendAllText(Path.Combine(dataDir, "mail", address.ToLowerInvariant() + ".txt"), Stamp() + "\t邮箱验证码 " + code + "\n");
		StubServer.Log("mail to " + address + ": code " + code);
		return Xml(0);
	}

	/// <summary>3 no signed-in user, 2 address bound to another user, 1 wrong code, 0 bound.</summary>
	static string BindEmail(Store store, Account user, string address, string code)
	{
		if (user == null)
		{
			return Xml(3, 0, msg: "no session");
		}
		if (store.Users.Any(u => u != user && SameMail(u.Email, address)))
		{
			return Xml(2, user.Ver, msg: "address in use");
		}
		if (!UseCode(store.MailCodes, address.ToLowerInvariant(), code))
		{
			return Xml(1, user.Ver, msg: "wrong code");
		}
		user.Email = address;
		user.Ver++;
		return Xml(0, user.Ver);
	}

	string Advice(Account user, string content)
	{
		if (content.Trim().Length == 0)
		{
			return Xml(1, msg: "empty");
		}
		File.AppendAllText(Path.Combine(dataDir, "advice.txt"), Stamp() + "\t" + (user == null ? "-" : user.Phone) + "\t" + content.Replace("\n", " ") + "\n");
		return Xml(0);
	}

	/// <summary>
	/// ver.do: status 1 (no update) when the app's version is the newest in settings.xml, else status 0
	/// with the settings' updateType (1 optional, 2 forced), text and address.
	/// </summary>
	string SoftwareVersion(string appVersion)
	{
		XElement software = Settings().Element("Software");
		double.TryParse(appVersion, NumberStyles.Float, CultureInfo.InvariantCulture, out double current);
		double.TryParse((string)software?.Attribute("ver"), NumberStyles.Float, CultureInfo.InvariantCulture, out double newest);
		bool update = software != null && current < newest;
		return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><root><status>" + (update ? 0 : 1) + "</status><updateType>"
			+ (update ? (string)software.Attribute("updateType") ?? "1" : "0") + "</updateType><updateInfo>"
			+ Escape(update ? (string)software.Attribute("updateInfo") ?? "" : "") + "</updateInfo><updateUrl>"
			+ Escape(update ? (string)software.Attribute("updateUrl") ?? "" : "") + "</updateUrl></root>";
	}

	/// <summary>
	/// genxin.do: "1@msg@ver" with the Root ver (and updateInfo as msg) of the served profile named
	/// name (a file name under res/, or a company number for its product file); "0@...@0" if none.
	/// </summary>
	string ProfileVersion(string name)
	{
		string file = null;
		if (name.Length > 0 && name.IndexOfAny(new[] { '/', '\\', '*', '?' }) < 0 && !name.Contains(".."))
		{
			file = name.Contains('.')
				? Directory.GetFiles(resDir, name, SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault()
				: Path.Combine(resDir, "products", name, name + "_Product.xml");
		}
		if (file == null || !File.Exists(file))
		{
			return "0@" + Clean(name) + " not found@0";
		}
		XElement root = XDocument.Load(file).Root;
		string ver = (string)root.Attribute("ver") ?? (string)root.Attribute("Ver") ?? "0";
		string msg = (string)root.Attribute("updateInfo") ?? name;
		return "1@" + Clean(msg) + "@" + ver;
	}

	/// <summary>Appends a message to the phone's inbox phones/NUMBER.txt (the number checked by the caller).</summary>
	public void Inbox(string number, string text)
	{
		Directory.CreateDirectory(Path.Combine(dataDir, "phones"));
		File.AppendAllText(Path.Combine(dataDir, "phones", number + ".txt"), Stamp() + "\t" + text.Replace("\n", " ") + "\n");
		StubServer.Log("SMS to " + number + ": " + text);
	}

	static Account SessionUser(Store store, StubServer.Params p, HttpContext ctx)
	{
		string sid = p["sessionID"];
		if (sid.Length == 0)
		{
			sid = p["strSessionID"];
		}
		if (sid.Length == 0)
		{
			sid = ctx.Request.Cookies["sid"] ?? "";
		}
		return store.Sessions.TryGetValue(sid, out long id) ? store.Users.FirstOrDefault(u => u.Id == id) : null;
	}

	static Account Find(Store store, string phone)
	{
		return phone.Length == 0 ? null : store.Users.FirstOrDefault(u => u.Phone == phone);
	}

	static bool SameMail(string a, string b)
	{
		return a.Length > 0 && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
	}

	static void AddCode(Dictionary<string, List<string>> codes, string key, string code)
	{
		if (!codes.TryGetValue(key, out List<string> list))
		{
			codes[key] = list = new List<string>();
		}
		list.Add(code);
	}

	/// <summary>True if code is one of key's unused codes; all of key's codes are then used up.</summary>
	static bool UseCode(Dictionary<string, List<string>> codes, string key, string code)
	{
		if (code.Length == 0 || !codes.TryGetValue(key, out List<string> list) || !list.Contains(code))
		{
			return false;
		}
		codes.Remove(key);
		return true;
	}

	/// <summary>The reply form the app HTML-decodes and then parses: values are escaped twice.</summary>
	static string Xml(int status, int? ver = null, string data = null, string msg = "")
	{
		return "<?xml version=\"1.0\" encoding=\"UTF-8\"?><root><status>" + status + "</status><msg>" + Escape(msg) + "</msg>"
			+ (ver == null ? "" : "<ver>" + ver + "</ver>") + (data == null ? "" : "<data>" + Escape(data) + "</data>") + "</root>";
	}

	static string Escape(string value)
	{
		return SecurityElement.Escape(SecurityElement.Escape(value));
	}

	/// <summary>genxin's fields go unescaped into the app's own XML, split on '@'.</summary>
	static string Clean(string value)
	{
		return new string(value.Where(c => c != '@' && c != '<' && c != '>' && c != '&').ToArray());
	}

	static string Stamp()
	{
		return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
	}

	XElement Settings()
	{
		return XDocument.Load(Path.Combine(dataDir, "settings.xml")).Root;
	}

	Store Load()
	{
		return File.Exists(storePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storePath), JsonOptions) : new Store();
	}

	void Save(Store store)
	{
		File.WriteAllText(storePath, JsonSerializer.Serialize(store, JsonOptions));
	}
}
