using System;
using System.IO;
using System.Linq;
using System.Xml;
using FenmeLix;
using VeldaTec.Common;
using Xunit;

// J1 saved-user start offline, J3 register, J4 reset password, J5 change password, J6 sign out, J22 personal centre (e-mail, profile, phone), J24 feedback and about
public class AccountTests
{
	/// <summary>
	/// Scene paths of the windows under test. Each ends in '/' so a child name can be appended, and
	/// TrimEnd('/') gives the window itself for a show command.
	/// </summary>
	const string Login = "MasterControl/loginControl/";
	const string Register = "MasterControl/loginControl/registerWindow/";
	const string Reset = "MasterControl/loginControl/AmendPassworkWindow/";
	const string Centre = "MasterControl/objSetting/objGRZXWindow/";
	const string Password = "MasterControl/objSetting/objGRZXWindow/passworkAmendPasswork/";
	const string Mail = "MasterControl/objSetting/objGRZXWindow/yxbdControl/yxbdNew/";
	const string Profile = "MasterControl/objSetting/objGRZXWindow/grzlFuntion/";
	const string Rebind = "MasterControl/objSetting/objGRZXWindow/zhbdControl/";

	/// <summary>
	/// Gives the tail of the warnInfo label's screen line, with two spaces between the object name
	/// and text=, so Contains matches it at the end of the full path; PlayerRun.Hint supplies the
	/// text for the key.
	/// </summary>
	static string Warn(string key)
	{
		return "warnInfo  text=\"" + PlayerRun.Hint(key) + "\"";
	}

	/// <summary>The last code a server stand-in message to that inbox (phones/ or mail/) carried.</summary>
	static string LastCode(PlayerRun run, string inbox)
	{
		// The inbox is a .txt file under run.ServerData, and the last word of its last line is
		// taken, so a line such as 验证码 123456 gives 123456. The file is read when this is called,
		// which for a script array is before that Run starts, so the code must have been sent in
		// an earlier run.
		return File.ReadAllLines(Path.Combine(run.ServerData, inbox + ".txt")).Last().Split(' ').Last();
	}

	/// <summary>
	/// Writes prefs lines of name, type and value separated by tabs, and a three-line keychain file
	/// whose first two lines are empty and whose third holds the check time; the start test later
	/// reads the second line as the open time.
	/// </summary>
	static void SavedUser(PlayerRun run, DateTime checkTime)
	{
		Directory.CreateDirectory(run.Documents);
		File.WriteAllText(Path.Combine(run.Documents, "prefs.txt"), "UserName\ts\t13800000001\nUserPasswork\ts\tpass1234\n");
		// the check time as SafetyControl.SetCheckTime has the native side keep it
		File.WriteAllText(Path.Combine(run.Documents, "keychain.txt"), "\n\n" + checkTime.ToString() + "\n");
	}

	/// <summary>The one user row of the app's UserInfo.xml, read as UserHelper reads it.</summary>
	static XmlElement UserRow(PlayerRun run)
	{
		XmlDocument doc = new XmlDocument();
		// UserInfo.xml is stored encrypted and is decrypted with GlobalData.privateKey before
		// parsing; Assert.Single fails the test on zero or several UserInfo rows.
		doc.LoadXml(CommFuns.DecryptXML(Path.Combine(run.Documents, "UserInfo.xml"), GlobalData.privateKey));
		return Assert.Single(doc.SelectNodes("Root/UserInfo").Cast<XmlElement>());
	}

	/// <summary>The new password's MD5 is in the server's user store and, with the phone, in the app's UserInfo.xml and saved user.</summary>
	static void AssertPasswordStored(PlayerRun run, string phone, string password)
	{
		string md5 = Crypt.MD5Hash(password);
		// This is matched as raw text, so the store must write the key, a colon, one space and the
		// quoted hash exactly.
		Assert.Contains("\"Password\": \"" + md5 + "\"", File.ReadAllText(Path.Combine(run.ServerData, "accounts.json")));
		XmlElement row = UserRow(run);
		Assert.Equal(phone, row.GetAttribute("Phone"));
		Assert.Equal(md5, row.GetAttribute("PSW"));
		// The trailing newline makes this match the whole saved name, not the start of a longer
		// one.
		Assert.Contains("UserName\ts\t" + phone + "\n", File.ReadAllText(Path.Combine(run.Documents, "prefs.txt")));
	}

	/// <summary>
	/// 28 days ago is inside the thirty and expects CHACK_TIME_IS_FEW with no login window; 31 days
	/// is past it and expects CHACK_TIME_IS_OVERDUE with the login window shown.
	/// </summary>
	[Theory]
	[InlineData(28, "CHACK_TIME_IS_FEW", false)]
	[InlineData(31, "CHACK_TIME_IS_OVERDUE", true)]
	public void Start_WithSavedUserOffline_IsLetInOnlyWithinThirtyDaysOfTheCheckTime(int daysAgo, string hint, bool loginWindow)
	{
		using (PlayerRun run = new PlayerRun())
		{
			SavedUser(run, DateTime.Now.AddDays(-daysAgo));
			string screen = run.Run("Main", false, "wait 2", "show");
			Assert.Contains(Warn(hint), screen);
			Assert.Equal(loginWindow, screen.Contains(Login + "loginWindow/buttonConfirm"));
			// within the time the start goes on to the home page (OpenHomePage, here to its first-run download)
			Assert.Equal(!loginWindow, run.Log.Contains("PlayerPrefs.HasKey-AlreadyData"));
			// which, with no server, asks once whether to retry or quit instead of requesting again and again
			Assert.Equal(!loginWindow, screen.Contains("affirmInfo  text=\"" + PlayerRun.Hint("NETWORK_ERROR1") + "\""));
			// Holds in both cases: at most one log line starts with 加载!http.
			Assert.True(run.Log.Split('\n').Count(l => l.StartsWith("加载!http")) <= 1);
			// and that start's open time is kept for the next start's clock check
			string openTime = File.ReadAllLines(Path.Combine(run.Documents, "keychain.txt"))[1];
			Assert.Equal(!loginWindow, openTime != "" && Convert.ToDateTime(openTime) > DateTime.Now.AddMinutes(-5));
		}
	}

	[Fact]
	public void Register_LooksUpThePhoneSendsTheCodeAndTheLicenceServerRefusesTheCode()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// The script checks the phone, asks for an SMS code and enters a wrong registration
			// code. It then shows the code toggle at once and again after 29 more seconds, and
			// finally types 13800000001, the phone SavedUser stores, to see it marked false.
			string screen = run.Run("Main", true, "wait 1", "click " + Login + "buttonRegister", "type " + Register + "inputFieldPhone 13812345678",
				"wait 1", "show " + Register + "objTruePhone", "toggle " + Register + "toggleObtainVerificationCode on", "wait 1",
				"show MasterControl/objHint/warnInfo", "type " + Register + "inputRegisterCode abcd1234", "click " + Register + "buttonAffirmCode", "wait 1",
				"show MasterControl/objHint/warnInfo", "show " + Register + "toggleObtainVerificationCode", "wait 29", "show " + Register + "toggleObtainVerificationCode",
				"type " + Register + "inputFieldPhone 13800000001", "wait 1", "show " + Register.TrimEnd('/'));
			Assert.Contains(Register + "objTruePhone\n", screen);
			Assert.Contains(Warn("SMS_SEND_SUCCESS"), screen);
			Assert.Contains("warnInfo  text=\"注册码错误\"", screen);
			// [on] must appear first and [off] somewhere after it, so the toggle stayed locked
			// after the request and was released by the later show; locked > 0 also fails when
			// [on] never appears.
			int locked = screen.IndexOf("toggleObtainVerificationCode  [on]");
			Assert.True(locked > 0 && screen.IndexOf("toggleObtainVerificationCode  [off]", locked) > 0);
			Assert.Contains(Register + "objFalsePhone", screen);
			Assert.Matches("验证码 \\d{6}", File.ReadAllText(Path.Combine(run.ServerData, "phones", "13812345678.txt")));
			// No keychain file means the refused code left no check or open time on the device.
			Assert.False(File.Exists(Path.Combine(run.Documents, "keychain.txt")));
		}
	}

	[Fact]
	public void ResetPassword_WithTheSmsCode_StoresTheNewPasswordOnTheServerAndInUserInfo()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// Both runs reopen the reset window with this prefix. The first only asks for the
			// code, so the second run's array, built before that run starts, can read the code
			// with LastCode.
			string[] open = { "wait 1", "click " + Login + "buttonFindPassword", "type " + Reset + "inputFieldPhone 13900000002", "wait 1" };
			run.Run("Main", true, open.Concat(new[] { "toggle " + Reset + "toggleObtainVerificationCode on", "wait 1" }).ToArray());
			string screen = run.Run("Main", true, open.Concat(new[]
			{
				"type " + Reset + "inputFieldVerificationCode 123", "type " + Reset + "inputFieldPassword newpass99",
				"type " + Reset + "inputFieldPasswordAffirm newpass99", "click " + Reset + "buttonAffirmCode", "show MasterControl/objHint/warnInfo",
				"type " + Reset + "inputFieldVerificationCode " + LastCode(run, "phones/13900000002"), "click " + Reset + "buttonAffirmCode", "wait 1",
				"show MasterControl/objHint/warnInfo", "show " + Login + "loginWindow",
			}).ToArray());
			// The three-character code 123 is shown CODE_LENTH_ERROR before the real code from the
			// phone inbox is tried.
			Assert.Contains(Warn("CODE_LENTH_ERROR"), screen);
			Assert.Contains(Warn("PASSWORK_AMEND_SUCESS"), screen);
			Assert.Contains(Login + "loginWindow/buttonConfirm", screen);
			AssertPasswordStored(run, "13900000002", "newpass99");
		}
	}

	[Fact]
	public void ChangePassword_ChecksTheEntriesAndTheOldPasswordThenStoresTheNewOne()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// Three attempts follow: new entries that differ, then matching entries with a wrong
			// old password, then the right old password pass1234, whose confirm dialog is
			// accepted.
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn(
				"toggle MasterControl/objMenu/butSetting on", "click MasterControl/objSetting/buttonGRZX", "click " + Centre + "buttonXGMM",
				"show " + Password + "inputFieldPhone", "type " + Password + "inputOldPassword wrong999", "type " + Password + "inputFieldNewPassword newpass77",
				"type " + Password + "inputFieldNewPasswordAffirm newpass78", "click " + Password + "buttonAffirmCode", "show MasterControl/objHint/warnInfo",
				"type " + Password + "inputFieldNewPasswordAffirm newpass77", "click " + Password + "buttonAffirmCode", "wait 1", "show MasterControl/objHint/warnInfo",
				"type " + Password + "inputOldPassword pass1234", "click " + Password + "buttonAffirmCode", "wait 1", "show MasterControl/objHint/affirmInfo",
				"click MasterControl/objHint/affirmWindow/buttonConfirm", "show " + Centre + "objGRZXWin"
			));
			// The phone field is filled with the signed-in phone and disabled.
			Assert.Contains(Password + "inputFieldPhone  input=\"13800000001\" disabled", screen);
			Assert.Contains(Warn("PASSWORK_ERROR1"), screen);
			Assert.Contains(Warn("REGISTER_ERROR"), screen);
			Assert.Contains("affirmInfo  text=\"" + PlayerRun.Hint("PASSWORK_AMEND_SUCESS1") + "\"", screen);
			// After the confirm, the personal centre window is back with its sign-out button.
			Assert.Contains(Centre + "objGRZXWin/buttonQuitLogin", screen);
			AssertPasswordStored(run, "13800000001", "newpass77");

			// a change that goes back to the login page closes the password window
			screen = run.Run("Main", true, "wait 3", "toggle MasterControl/objMenu/butSetting on", "click MasterControl/objSetting/buttonGRZX", "click " + Centre + "buttonXGMM",
				"type " + Password + "inputOldPassword newpass77", "type " + Password + "inputFieldNewPassword newpass88", "type " + Password + "inputFieldNewPasswordAffirm newpass88",
				"click " + Password + "buttonAffirmCode", "wait 1", "click MasterControl/objHint/affirmWindow/buttonCancel", "show " + Centre.TrimEnd('/'));
			// The second run types newpass77 as the old password and cancels the dialog;
			// afterwards the centre still shows its password button but no longer the password
			// window's confirm button.
			Assert.Contains(Centre + "buttonXGMM", screen);
			Assert.DoesNotContain(Password + "buttonAffirmCode", screen);
		}
	}

	[Fact]
	public void SignOut_AfterConfirming_ClearsTheSavedUserAndShowsTheLoginWindow()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn(
				"toggle MasterControl/objMenu/butSetting on", "click MasterControl/objSetting/buttonGRZX", "click " + Centre + "objGRZXWin/buttonQuitLogin",
				"show MasterControl/objHint/affirmInfo", "click MasterControl/objHint/affirmWindow/buttonConfirm", "show"
			));
			Assert.Contains("affirmInfo  text=\"" + PlayerRun.Hint("QUIT_AFFIRM") + "\"", screen);
			Assert.Contains(Login + "loginWindow/buttonConfirm", screen);
			// Signing out empties the saved values: each prefs line keeps its name and type but
			// has nothing before the newline.
			string prefs = File.ReadAllText(Path.Combine(run.Documents, "prefs.txt"));
			Assert.Contains("UserName\ts\t\n", prefs);
			Assert.Contains("UserPasswork\ts\t\n", prefs);
		}
	}

	[Fact]
	public void PersonalCentre_BindsTheEmailSavesTheProfileAndRebindsThePhoneWithTheirCodes()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// Three runs: the first signs in and asks for an e-mail code and an old-phone code.
			// The second uses those codes, saves the profile, asks the new phone for a code and
			// the old phone for a fresh one. The third moves the phone over with the fresh
			// old-phone code and the new phone's code.
			string[] centre = { "toggle MasterControl/objMenu/butSetting on", "click MasterControl/objSetting/buttonGRZX" };
			string[] open = centre.Concat(new[]
			{
				"click " + Centre + "buttonYXBD", "click " + Centre + "yxbdControl/buttonChangEmail", "type " + Mail + "inputEmail lisi@example.com", "wait 1",
			}).ToArray();
			string[] oldPhoneCode = { "click " + Centre + "buttonZHBD", "click " + Rebind + "buttonChangZH", "toggle " + Rebind + "objOldZH/toggleOldGainCode on", "wait 1" };
			string asked = run.Run("Main", true, PlayerRun.SignIn.Concat(open).Concat(new[] { "show " + Mail + "objTrueEmail", "toggle " + Mail + "toggleNewGainCode on", "wait 1" })
				.Concat(oldPhoneCode).ToArray());
			Assert.Contains(Mail + "objTrueEmail", asked);
			// the saved user signs in again at each start; the old phone's code proves it, then the new phone gets one
			Func<string[]> toNewPhone = () => new[] { "click " + Centre + "buttonZHBD", "click " + Rebind + "buttonChangZH", "type " + Rebind + "objOldZH/inputOldTestCode " + LastCode(run, "phones/13800000001"),
				"click " + Rebind + "objOldZH/buttonOldPhoneNext", "wait 1", "type " + Rebind + "objNewZH/inputNewPhone 13700000003", "wait 1" };
			// toNewPhone is a Func, so LastCode is read anew at each call: here it gets the
			// old-phone code sent at the end of the first run, and in the third run the one sent
			// at the end of this run by oldPhoneCode.
			string screen = run.Run("Main", true, new[] { "wait 10" }.Concat(open).Concat(new[]
			{
				"type " + Mail + "inputEmailCode " + LastCode(run, "mail/lisi@example.com"), "click " + Mail + "buttonFinish", "wait 1", "show MasterControl/objHint/warnInfo",
				"click " + Centre + "buttonGRZL", "click " + Profile + "buttonEditInfo", "type " + Profile + "inputNameEdit 王小明", "type " + Profile + "inputAddrEdit 杭州市西湖区文三路",
				"click " + Profile + "buttonSaveInfo", "wait 1", "show MasterControl/objHint/warnInfo",
			}).Concat(toNewPhone()).Concat(new[] { "toggle " + Rebind + "objNewZH/toggleNewGainCode on", "wait 1" }).Concat(oldPhoneCode).ToArray());
			Assert.Contains(Warn("EMAIL_BIND_SUCCESS"), screen);
			Assert.Contains(Warn("INFO_CHANGE_SUCCESS"), screen);
			// No code is requested in this run; it uses the fresh old-phone code and the new
			// phone's code, both sent in the second run.
			screen = run.Run("Main", true, new[] { "wait 10" }.Concat(centre).Concat(toNewPhone()).Concat(new[]
			{
				"type " + Rebind + "objNewZH/inputNewTestCode " + LastCode(run, "phones/13700000003"), "click " + Rebind + "objNewZH/buttonNewPhoneNext", "wait 1",
				"show MasterControl/objHint/warnInfo",
			}).ToArray());
			Assert.Contains(Warn("PHONE_CHANGE_SUCCESS"), screen);
			// The server store and the decrypted UserInfo row must both hold the new phone and
			// profile; the row keeps the address in the attribute Adr.
			string store = File.ReadAllText(Path.Combine(run.ServerData, "accounts.json"));
			Assert.Contains("\"Phone\": \"13700000003\"", store);
			Assert.Contains("\"Name\": \"王小明\"", store);
			Assert.Contains("\"Address\": \"杭州市西湖区文三路\"", store);
			Assert.Contains("\"Email\": \"lisi@example.com\"", store);
			XmlElement row = UserRow(run);
			Assert.Equal("13700000003", row.GetAttribute("Phone"));
			Assert.Equal("王小明", row.GetAttribute("Name"));
			Assert.Equal("杭州市西湖区文三路", row.GetAttribute("Adr"));
		}
	}

	[Fact]
	public void FeedbackAndAbout_SendTheAdviceAndShowTheServicePhone()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// Send is pressed first with no text, expecting INPUT_INFO_NULL_ERROR, and then with
			// the advice; advice.txt must then hold the signed-in phone, a tab and the advice.
			const string Feedback = "MasterControl/objSetting/objXXFKWindow/";
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn(
				"toggle MasterControl/objMenu/butSetting on", "click MasterControl/objSetting/buttonXXFK", "click " + Feedback + "buttonSend",
				"show MasterControl/objHint/warnInfo", "type " + Feedback + "inputText 希望多一些木纹砖", "click " + Feedback + "buttonSend", "wait 1",
				"show MasterControl/objHint/warnInfo", "click MasterControl/objSetting/buttonGYRJ", "wait 1", "show MasterControl/objSetting/objGYRJWindow"
			));
			Assert.Contains(Warn("INPUT_INFO_NULL_ERROR"), screen);
			Assert.Contains(Warn("ADVICE_SUCESS"), screen);
			Assert.Contains("textCompanyPhone  text=\"400-800-1234\"", screen);
			Assert.Contains("13800000001\t希望多一些木纹砖", File.ReadAllText(Path.Combine(run.ServerData, "advice.txt")));
		}
	}
}
