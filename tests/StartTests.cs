using System.IO;
using System.Linq;
using VeldaTec.Common;
using Xunit;

// J1/J2: the showroom starts from MasterControl in scene Main; sign-in online and offline
public class StartTests
{
	const string Login = "MasterControl/loginControl/loginWindow/";

	[Fact]
	public void Start_WithNoSavedUser_ShowsTheLoginWindow()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string screen = run.Run("Main", false, "wait 1", "show MasterControl/loginControl");
			Assert.Contains(Login + "inputFieldUsername  input=\"\"", screen);
			Assert.Contains(Login + "inputFieldUserPasswork", screen);
			Assert.Contains(Login + "buttonConfirm  button", screen);
			Assert.Contains("GainInfo MasterControl GetCheckInfo", File.ReadAllText(Path.Combine(run.Documents, "native.log")));
		}
	}

	[Fact]
	public void SignIn_WithSeededPhone_StoresCheckTimeAndDownloadsDefaultData()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// a default scene 5 whose picture the server lacks: the file is dropped after three tries and the download still ends
			run.ServerNodes("res/CZTC/DefaultCommonScenesSXZSXTAD.xml", "2", new[] { "5" }, l => l.Replace("CommonScenes/2/pic.png", "CommonScenes/5/pic.png"));
			run.Run("Main", true, PlayerRun.SignIn);
			Assert.Equal(3, run.Log.Split('\n').Count(l => l.StartsWith("Error: 加载!http") && l.Contains("/CommonScenes/5/pic.png")));
			string[] keychain = File.ReadAllLines(Path.Combine(run.Documents, "keychain.txt"));
			Assert.NotEqual("", keychain[2]);
			string prefs = File.ReadAllText(Path.Combine(run.Documents, "prefs.txt"));
			Assert.Contains("AlreadyData", prefs);
			// the saved user's password is kept as its MD5, as the password windows keep it
			Assert.Contains("UserPasswork\ts\t" + Crypt.MD5Hash("pass1234") + "\n", prefs);
			Assert.True(File.Exists(Path.Combine(run.Documents, "CZTC", "CommonScenes.xml")));
		}
	}

	[Theory]
	[InlineData("13812345678", "PLEASE_REGISTER1")]
	[InlineData("1381234", "PHONE_ERROR")]
	public void SignIn_UnknownOrMalformedPhone_ShowsItsHint(string phone, string hint)
	{
		using (PlayerRun run = new PlayerRun())
		{
			string screen = run.Run("Main", true, "wait 1", "type " + Login + "inputFieldUsername " + phone,
				"type " + Login + "inputFieldUserPasswork pass1234", "click " + Login + "buttonConfirm", "wait 1", "show MasterControl/objHint");
			Assert.Contains("text=\"" + PlayerRun.Hint(hint) + "\"", screen);
		}
	}
}
