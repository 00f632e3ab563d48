/*
 * Tests for automatic sign-in on a second start, software and resource update checks, and the tile
 * calculator. Most tests drive the player through PlayerRun command scripts; each Run returns a
 * dump of the objects the script shows, and the tests assert on that dump, on the run's log, and
 * on files under run.Documents and run.ServerData. Several runs share one PlayerRun, so files
 * saved by one run are still there for the next. Server files are edited between runs to change
 * what the next run finds. The last two tests create the components directly instead.
 */
using System;
using System.IO;
using FenmeLix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J1/J7 second start (auto sign-in), J8 software update, J9 resource update, J27 tile calculator
public class DataTests
{
	/// <summary>
	/// Object-path prefixes for the settings panel's buttons and the scene library's tiles, joined
	/// with a child name and a command verb.
	/// </summary>
	const string Setting = "MasterControl/objSetting/";
	const string Tiles = "Canvas/SceneSelect/objSpriteSceneParent/";

	/// <summary>The log lines of the latest player run in the data folder.</summary>
	static string LastRunLog(PlayerRun run)
	{
		// run.Log holds every run made with this data folder. Cutting at the last scene-load
		// marker leaves only the latest run's lines, so a line logged by an earlier run cannot
		// satisfy an assertion. If the marker is absent, LastIndexOf gives -1 and Substring
		// throws.
		string log = run.Log;
		return log.Substring(log.LastIndexOf("[engine] load scene Main", StringComparison.Ordinal));
	}

	static void Edit(string file, string from, string to)
	{
		string text = File.ReadAllText(file);
		// Asserting the old text first makes the test fail when a file no longer contains it,
		// rather than writing back an unchanged file. Replace changes every occurrence.
		Assert.Contains(from, text);
		File.WriteAllText(file, text.Replace(from, to));
	}

	[Fact]
	public void SecondStart_OpensTheHomePageFromTheSavedFilesWithoutDownloading()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// The first run signs in, saving the user's keychain in Documents.
			run.Run("Main", true, PlayerRun.SignIn);
			// a check time long past: online the saved user signs in all the same and the check time is renewed
			string keychain = Path.Combine(run.Documents, "keychain.txt");
			string[] device = File.ReadAllLines(keychain);
			// Entry 2 of the keychain is the check time. It is written and read back in the
			// current culture's date format.
			device[2] = DateTime.Now.AddDays(-40).ToString();
			File.WriteAllLines(keychain, device);
			// This run has no sign-in commands, so the home page can only come from the saved
			// user.
			string screen = run.Run("Main", true, "wait 3", "show Canvas/SceneSelect/objSpriteSceneParent");
			Assert.Contains(Tiles + "1/Text  text=\"现代客厅\"", screen);
			Assert.Contains(Tiles + "2/Text  text=\"欧式卫生间\"", screen);
			string log = LastRunLog(run);
			Assert.Contains("自动登录", log);
			device = File.ReadAllLines(keychain);
			// Entry 2 renewed to within a day and entry 1 to within five minutes show that the
			// sign-in ran online during this run.
			Assert.True(Convert.ToDateTime(device[2]) > DateTime.Now.AddDays(-1));
			Assert.True(Convert.ToDateTime(device[1]) > DateTime.Now.AddMinutes(-5));
			// No request under upload/res/ means the library was read from the saved files.
			Assert.DoesNotContain("upload/res/", log);
			Assert.DoesNotContain("Exception", log);
		}
	}

	[Fact]
	public void SoftwareCheck_NewestThenForcedUpdateOpensTheUpdateUrl()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn(
				"toggle MasterControl/objMenu/butSetting on", "click " + Setting + "buttonRJGX", "wait 1", "show MasterControl/objHint/warnInfo"));
			// Server and installed versions still match, so the check reports the newest version.
			Assert.Contains("text=\"" + PlayerRun.Hint("SOFTWARE_IS_NEWEST") + "\"", screen);

			// Version 2 with update type 2 is what turns the next check into a forced update.
			Edit(Path.Combine(run.ServerData, "settings.xml"), "ver=\"1\" updateType=\"1\"", "ver=\"2\" updateType=\"2\"");
			screen = run.Run("Main", true, "wait 3", "show MasterControl/objUpdateSoftwareHint", "toggle MasterControl/objMenu/butSetting on",
				"click " + Setting + "buttonRJGX", "wait 1", "show MasterControl/objHint", "click MasterControl/objHint/ForceUpdateSoftware/buttonConfirm");
			// The dump line ends right after the path, so the startup update hint is active,
			// unlike the "! no active object" lines.
			Assert.Contains("MasterControl/objUpdateSoftwareHint\n", screen);
			Assert.Contains("MasterControl/objHint/ForceUpdateSoftware  <HintAffirm>", screen);
			Assert.Contains("ForceUpdateSoftwareInfo  text=\"新版本：修复若干问题\"", screen);
			Assert.Contains("[engine] OpenURL http://www.tileshare.example/download/", LastRunLog(run));
		}
	}

	[Fact]
	public void ResourceCheck_ListsChangedDataAndTheUpdatePromotesIt()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn(
				"toggle MasterControl/objMenu/butSetting on", "click " + Setting + "buttonZYGX", "wait 2", "show MasterControl/objHint/warnInfo"));
			Assert.Contains("text=\"" + PlayerRun.Hint("RESOURCE_IS_NEWEST") + "\"", screen);

			string res = Path.Combine(run.ServerData, "res");
			// Both the root version and the scene's own Ver are raised, so the check finds one
			// changed scene and shows its new name after the update.
			Edit(Path.Combine(res, "CZTC", "AllCommonScenesSXZSXTAD.xml"), "<Root ver=\"1\"", "<Root ver=\"2\"");
			Edit(Path.Combine(res, "CZTC", "AllCommonScenesSXZSXTAD.xml"), "Name=\"现代客厅\" FunctionType=\"客厅\" IndustryType=\"瓷砖\" StyleType=\"现代\" ShowType=\"0\" ScreenType=\"0\" ScenePic=\"CommonScenes/1/pic.png\" Path=\"CommonScenes/1/scene.unity3d\" IsNew=\"0\" Ver=\"1\"",
				"Name=\"现代客厅二\" FunctionType=\"客厅\" IndustryType=\"瓷砖\" StyleType=\"现代\" ShowType=\"0\" ScreenType=\"0\" ScenePic=\"CommonScenes/1/pic.png\" Path=\"CommonScenes/1/scene.unity3d\" IsNew=\"0\" Ver=\"2\"");
			Edit(Path.Combine(res, "Paves.xml"), "<Root ver=\"1\"", "<Root ver=\"2\"");
			screen = run.Run("Main", true, "wait 3", "show MasterControl/objUpdateResourceHint", "toggle MasterControl/objMenu/butSetting on",
				"click " + Setting + "buttonZYGX", "wait 2", "show MasterControl/objHint/UpdateResourcesInfo",
				"click MasterControl/objHint/UpdateResources/buttonConfirm", "wait 6", "show " + Tiles + "1/Text");
			Assert.Contains("MasterControl/objUpdateResourceHint\n", screen);
			// The expected list counts one scene and the paving templates.
			Assert.Contains("UpdateResourcesInfo  text=\"- 本地有1个场景资源需要更新!2 - 铺贴模板更新\\n\"", screen);
			Assert.Contains(Tiles + "1/Text  text=\"现代客厅二\"", screen);
			Assert.Contains("<Root ver=\"2\"", File.ReadAllText(Path.Combine(run.Documents, "Paves.xml")));
			// After the update, Documents/Paves.xml holds version 2 and no _Paves.xml file is left
			// beside it.
			Assert.False(File.Exists(Path.Combine(run.Documents, "_Paves.xml")));

			// a failed check closes the loading screen and says so: an album the server lists but lacks at its path, then no server at all
			File.WriteAllText(Path.Combine(run.Documents, "CZTC", "CompanyCulture.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><Root ver=\"1\">"
				+ "<Node ID=\"9\" Name=\"旧企业文化\" CompanyNum=\"ZZ\" IndustryName=\"瓷砖\" IsNew=\"0\" Ver=\"1\" LogoPicPath=\"\" Password=\"\"/></Root>");
			Directory.CreateDirectory(Path.Combine(res, "A"));
			File.WriteAllText(Path.Combine(res, "A", "ZZAlbum.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><Root ver=\"1\"></Root>");
			// The same failed check is run once against the server and once with it switched off.
			// Both must hide the loading screen and show the check-error hint.
			foreach (bool server in new[] { true, false })
			{
				screen = run.Run("Main", server, "wait 3", "toggle MasterControl/objMenu/butSetting on", "click " + Setting + "buttonZYGX", "wait 2",
					"show MasterControl/objLoading", "show MasterControl/objHint/warnInfo");
				Assert.Contains("! no active object MasterControl/objLoading\n", screen);
				Assert.Contains("warnInfo  text=\"" + PlayerRun.Hint("CHACK_IS_ERROR") + "\"", screen);
			}
		}
	}

	[Fact]
	public void Calculator_KeypadFillsTheFieldsAndConfirmGivesTheTileCount()
	{
		const string Calc = "MasterControl/objCalculator/";
		using (PlayerRun run = new PlayerRun())
		{
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn(
				"toggle MasterControl/objMenu/Calculator on",
				"click " + Calc + "Num4", "click " + Calc + "Num0", "click " + Calc + "Num0", "click " + Calc + "NumD", "click " + Calc + "NumD",
				"click " + Calc + "BtsceneHigh", "click " + Calc + "Num3", "click " + Calc + "Num0", "click " + Calc + "Num0",
				"click " + Calc + "BtczWide", "click " + Calc + "Num6", "click " + Calc + "Num0",
				"click " + Calc + "BtczHigh", "click " + Calc + "Num6", "click " + Calc + "Num0",
				"click " + Calc + "BtlossRate", "show " + Calc + "mConfirm",
				"click " + Calc + "Num1", "click " + Calc + "Num0", "wait 0.1", "click " + Calc + "mConfirm", "show MasterControl/objCalculator"));
			// Before a loss rate is typed, Confirm is disabled; after 10 is typed, it is enabled.
			Assert.Contains(Calc + "mConfirm  button disabled", screen);
			Assert.Contains(Calc + "mConfirm  button\n", screen);
			// a second point is not added
			Assert.Contains(Calc + "sceneWide  text=\"400.\"", screen);
			Assert.Contains(Calc + "sceneHigh  text=\"300\"", screen);
			Assert.Contains(Calc + "czWide  text=\"60\"", screen);
			Assert.Contains(Calc + "czHigh  text=\"60\"", screen);
			Assert.Contains(Calc + "lossRate  text=\"10\"", screen);
			// 400 × 300 = 120000, divided by 60 × 60 = 3600, gives 33.33 tiles; adding a 10% loss
			// gives 36.666, shown cut to 36.66.
			Assert.Contains(Calc + "TheNumberOfTablets  text=\"36.66\"", screen);
		}
	}

	[Fact]
	public void CalculatorFormula_AWholeTileCountIsShownUncut()
	{
		GameObject go = new GameObject("calc");
		Calculator calc = go.AddComponent<Calculator>();
		Func<string, Text> field = v => { Text t = new GameObject().AddComponent<Text>(); t.text = v; return t; };
		calc.sceneWide = field("200");
		calc.sceneHigh = field("300");
		calc.czWide = field("50");
		calc.czHigh = field("50");
		calc.lossRate = field("0");
		// Determine writes its result into this field, so it must exist even though it starts
		// empty.
		calc.TheNumberOfTablets = field("");
		calc.Determine();
		// 200 × 300 / (50 × 50) = 24 with no loss, shown as "24" with no decimals.
		Assert.Equal("24", calc.TheNumberOfTablets.text);
	}

	[Fact]
	public void ProfileRootVer_ARaisedVersionIsReadBackWhateverTheAttributesCase()
	{
		// The static write path points at a fresh temp folder ending in a slash, because file
		// names are appended to it directly.
		GlobalData.outerWritePath = Path.Combine(Path.GetTempPath(), "profile-ver-" + Guid.NewGuid().ToString("N")) + "/";
		Directory.CreateDirectory(GlobalData.outerWritePath);
		// The file spells the attribute "Ver", while the player's own files use "ver".
		File.WriteAllText(GlobalData.outerWritePath + "Paves.xml", "<Root Ver=\"1\"></Root>");
		Assert.True(CommFuns.SetProfileRootVer("Paves.xml", 2));
		Assert.Equal(2, CommFuns.GetProfileRootVer("Paves.xml"));
		Directory.Delete(GlobalData.outerWritePath, true);
	}
}
