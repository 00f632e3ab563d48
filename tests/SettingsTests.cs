/*
 * Drives the settings panel through the player with the server. The business-card test signs in in
 * one run, then reuses the same data folder in later runs, so the sign-in data and
 * UserShareInfo.xml carry over. The other test checks the help video URL and cache clearing, and
 * through native.log, the share and save calls to the native side.
 */
using System.IO;
using Xunit;

// J23 business card, J25 help video, clear cache, save and share a picture
public class SettingsTests
{
	const string Setting = "MasterControl/objSetting/";
	const string Card = "MasterControl/objSetting/objSYXXWindow/";

	[Fact]
	public void BusinessCard_EmptyCardAsksForOne_SavedCardIsShownOnTheNextOpen()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// This run only signs in, so the next runs start from the stored sign-in data.
			run.Run("Main", true, PlayerRun.SignIn);
			string screen = run.Run("Main", true, "wait 3", "toggle MasterControl/objMenu/butSetting on", "show " + Setting + "SYXXHint",
				"click " + Setting + "buttonSYXX", "wait 1", "show " + Card + "hint", "type " + Card + "inputName 张三", "type " + Card + "inputMobile 13800000001",
				"type " + Card + "inputEmail zs@example.com", "type " + Card + "inputAddress 北京路1号", "type " + Card + "inputRemark 瓷砖专卖",
				"click " + Card + "buttonSave", "show MasterControl/objHint/affirmInfo", "click MasterControl/objHint/affirmWindow/buttonConfirm",
				"show MasterControl/objHint/warnInfo");
			// Matching a whole line means the prompt printed with no attributes, just visible.
			Assert.Contains(Setting + "SYXXHint", screen.Split('\n'));
			// Before anything is typed, the card form shows its hint.
			Assert.Contains("\n" + Card + "hint\n", screen);
			Assert.Contains("affirmInfo  text=\"" + PlayerRun.Hint("IS_SAVE") + "\"", screen);
			Assert.Contains("warnInfo  text=\"" + PlayerRun.Hint("SAVE_SUCCEED") + "\"", screen);
			// The card is saved as one Node whose attributes hold the five typed fields.
			Assert.Contains("<Node Name=\"张三\" Mobile=\"13800000001\" Email=\"zs@example.com\" Address=\"北京路1号\" Remark=\"瓷砖专卖\"",
				File.ReadAllText(Path.Combine(run.Documents, "UserShareInfo.xml")));

			// The second run over the same data must find the saved card.
			screen = run.Run("Main", true, "wait 3", "toggle MasterControl/objMenu/butSetting on", "show " + Setting.TrimEnd('/'), "click " + Setting + "buttonSYXX", "wait 0.1", "show " + Card.TrimEnd('/'));
			// With a card saved, the settings prompt is gone.
			Assert.DoesNotContain("SYXXHint", screen);
			Assert.Contains(Card + "inputName  input=\"张三\"", screen);
			Assert.Contains(Card + "inputEmail  input=\"zs@example.com\"", screen);
			Assert.Contains(Card + "inputRemark  input=\"瓷砖专卖\"", screen);
		}
	}

	[Fact]
	public void HelpCacheShareSave_OpenTheVideoClearTheCacheAndGoThroughTheNativeSide()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// a cached thumbnail of scene 3, which is on the server and not in the local library
			string cached = Path.Combine(run.Documents, "CommonScenes", "3", "pic.png");
			Directory.CreateDirectory(Path.GetDirectoryName(cached));
			File.WriteAllBytes(cached, new byte[] { 1, 2, 3 });
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn(
				"toggle MasterControl/objMenu/butSetting on", "click " + Setting + "buttonBZZX", "wait 0.1", "click " + Setting + "objBZZXWindow/buttonHelpVideo",
				"click " + Setting + "buttonQLHC", "show MasterControl/objHint/warnInfo",
				"click " + Setting + "buttonFX", "wait 0.5",
				"click Canvas/SceneSelect/objSpriteSceneParent/1", "wait 2", "toggle MasterControl/objSceneExperience/toggleSaveFuntion on", "wait 1",
				"show MasterControl/objSceneExperience/toggleSaveFuntion"));
			Assert.Contains("[engine] OpenURL http://203.0.113.10:8080/oaserver/upload/res/Help/intro.mp4", run.Log);
			Assert.Contains("warnInfo  text=\"" + PlayerRun.Hint("CLEAR_DATA") + "\"", screen);
			Assert.False(File.Exists(cached));
			Assert.True(File.Exists(Path.Combine(run.Documents, "CommonScenes", "1", "pic.png")));
			Assert.True(File.Exists(Path.Combine(run.Documents, "CommonScenes", "1", "scene.unity3d")));
			string native = File.ReadAllText(Path.Combine(run.Documents, "native.log"));
			// In native.log, each native call is followed by the message that returns to the
			// scene.
			Assert.Contains("gotoShare\nUnitySendMessage MasterControl ReturnScene", native);
			Assert.Contains("Photos/1.png\nUnitySendMessage MasterControl ReturnScene", native);
			byte[] png = File.ReadAllBytes(Path.Combine(run.Documents, "Photos", "1.png"));
			// png[..4] takes the first four bytes, which must be the PNG signature start.
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
			// After saving, the save toggle is off again.
			Assert.Contains("toggleSaveFuntion  [off]", screen);
		}
	}
}
