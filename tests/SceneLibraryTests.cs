/*
 * Drives the scene library and the house library through PlayerRun. Each UI test first rewrites
 * the test server's data files with ServerNodes, ServerEdit or a direct write, then runs scene
 * Main with the server after sign-in. It splits the printed screen at a repeated show header so
 * each assertion reads one snapshot, and checks the files under Documents and the player log. The
 * last test skips the player and calls DataManage directly on a temp folder. It finds that folder
 * through the static GlobalData.outerWritePath, which DataFolder sets before any read.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenmeLix;
using Xunit;

// J10/J11/J16: the scene library (browse, filter, open), its management (download queue, delete) and the house library
public class SceneLibraryTests
{
	/// <summary>
	/// These path prefixes end in a slash so a child name can be appended directly when building
	/// commands and expected screen lines.
	/// </summary>
	const string Scenes = "Canvas/SceneSelect/";
	const string Houses = "MasterControl/objHouseCustomize/objMyHouse/";

	[Fact]
	public void SceneLibrary_FiltersTilesAndOpensASceneIntoTheExperience()
	{
		// Disposing the run deletes its temporary data folder, including the server data copies
		// written below.
		using (PlayerRun run = new PlayerRun())
		{
			// 16 scenes on the server: a page is 15 tiles
			run.ServerNodes("res/CZTC/AllCommonScenesSXZSXTAD.xml", "1", Enumerable.Range(4, 13).Select(i => i.ToString()));
			// the server's list names a scene 2 bundle that is not there
			run.ServerEdit("res/CZTC/AllCommonScenesSXZSXTAD.xml", "Path=\"CommonScenes/2/scene.unity3d\"", "Path=\"CommonScenes/2/none.unity3d\"");
			// AfterSignIn puts the seeded account's sign-in and a 10-second wait before these
			// commands, so the library is reached signed in.
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn(
				"show " + Scenes + "objSpriteSceneParent",
				"click " + Scenes + "objSpriteSceneParent/2/productPic", "wait 2", "show MasterControl/objLoading",
				"drag " + Scenes + "objSpriteSceneParent/15 0 300", "wait 0.5", "show " + Scenes + "objSpriteSceneParent/16/Text",
				"toggle " + Scenes + "objIndustrySelectParent/卫浴 on", "wait 0.5", "show " + Scenes + "objSpriteSceneParent",
				"toggle " + Scenes + "objStyleSelectParent/现代 on", "wait 0.5", "show MasterControl/objHint",
				"toggle " + Scenes + "objIndustrySelectParent/全部 on", "wait 0.5",
				"click " + Scenes + "objSpriteSceneParent/1/productPic", "wait 2", "show MasterControl/objSceneExperience", "log path="));
			// The two shows of the tile parent split the output. shows[1] is the unfiltered list;
			// shows[2] runs from the 卫浴 filter to the end of the output, so it also holds the
			// later hint.
			string[] shows = screen.Split(Scenes + "objSpriteSceneParent\n");
			// 全部: 本地场景 1、2 带删除, 服务器的场景 3 带下载、遮罩和 "new" 角标; 缩略图已载入
			Assert.Contains(Scenes + "objSpriteSceneParent/1/Text  text=\"现代客厅\"", shows[1]);
			// The ImageLoadVisible component listed with an image attribute is what shows that
			// scene 1's thumbnail has loaded.
			Assert.Contains(Scenes + "objSpriteSceneParent/1/productPic  <ImageLoadVisible> image=", shows[1]);
			Assert.Contains(Scenes + "objSpriteSceneParent/2/Delete", shows[1]);
			// Tile 3 has the new badge and the mask that locally stored tiles 1 and 2 lack.
			Assert.Contains(Scenes + "objSpriteSceneParent/3/Grid/new", shows[1]);
			Assert.Contains(Scenes + "objSpriteSceneParent/3/Mask", shows[1]);
			// the 16th comes (once) when the list is dragged to its end
			Assert.Single(screen.Split('\n'), l => l.Trim() == Scenes + "objSpriteSceneParent/16/Text  text=\"现代客厅\"");
			// 行业 卫浴: 只剩场景 2; 再加风格 现代: 一个不剩
			Assert.Contains(Scenes + "objSpriteSceneParent/2/Text", shows[2]);
			// Tile 1 must not appear at all under the 卫浴 filter, not even a child line.
			Assert.DoesNotContain(Scenes + "objSpriteSceneParent/1/", shows[2]);
			// The expected text is read from Hints.xml through Hint, so rewording a hint there
			// does not break the test.
			Assert.Contains("text=\"" + PlayerRun.Hint("FILTERSCENE_IS_ZERO") + "\"", shows[2]);
			// the missing bundle closes the loading screen and leaves the library open
			Assert.Contains("path=file://" + run.Documents + "/CommonScenes/2/none.unity3d", screen);
			// After the failed load, the loading screen is inactive and show reports it as such.
			Assert.Contains("! no active object MasterControl/objLoading\n", screen);
			// After scene 2 fails, clicking tile 1 still opens the experience, so the library was
			// left usable.
			Assert.Contains("MasterControl/objSceneExperience  <SceneExperience>", screen);
			Assert.Contains("path=file://" + run.Documents + "/CommonScenes/1/scene.unity3d", screen);
		}
	}

	[Fact]
	public void SceneManagement_DownloadsAQueuedSceneAndDeletesASelectedOne()
	{
		// The copied node keeps scene 3's fields except the ID and the bundle path, which the
		// lambda rewrites to 4.
		using (PlayerRun run = new PlayerRun())
		{
			// a scene 4 whose package the server lacks, queued first: it is given up after three tries and scene 3 still comes
			run.ServerNodes("res/CZTC/AllCommonScenesSXZSXTAD.xml", "3", new[] { "4" }, l => l.Replace("CommonScenes/3/scene.unity3d", "CommonScenes/4/scene.unity3d"));
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn(
				"click MasterControl/objMenu/OpenSceneManage", "wait 0.5",
				"toggle " + Scenes + "DownloadScene on", "wait 0.5",
				"toggle " + Scenes + "objSpriteSceneParent/4/Down on",
				"toggle " + Scenes + "objSpriteSceneParent/3/Down on", "wait 1", "show DataManage/sceneDownControl", "wait 3",
				"toggle " + Scenes + "LocalSceneManage on", "wait 0.5",
				"toggle " + Scenes + "objSpriteSceneParent/1/Select on", "click " + Scenes + "DeleteScene", "wait 0.1",
				"show MasterControl/objHint", "click MasterControl/objHint/affirmWindow/buttonConfirm", "wait 0.5", "show MasterControl/objHint",
				"click " + Scenes + "NoneDownload", "wait 0.5", "show " + Scenes + "objSpriteSceneParent",
				"click " + Scenes + "AlreadyDownload", "wait 0.5", "show " + Scenes + "objSpriteSceneParent"));
			// the deleted scene is with the server's scenes not stored, no longer with the stored ones
			string[] views = screen.Split(Scenes + "objSpriteSceneParent\n");
			// views[1] is the not-downloaded list after the delete: scene 1 is back in it and
			// scene 2, still stored, is not.
			Assert.Contains(Scenes + "objSpriteSceneParent/1/Text", views[1]);
			Assert.DoesNotContain(Scenes + "objSpriteSceneParent/2/", views[1]);
			// views[2] is the stored list: scene 2, plus scene 3 downloaded during the run, and no
			// longer scene 1.
			Assert.Contains(Scenes + "objSpriteSceneParent/2/Text", views[2]);
			Assert.Contains(Scenes + "objSpriteSceneParent/3/Text", views[2]);
			Assert.DoesNotContain(Scenes + "objSpriteSceneParent/1/", views[2]);
			// The row snapshot comes from the download panel shown one second after queueing.
			Assert.Contains("objSpriteDown(Clone)/name  text=\"简约厨房\"", screen);
			Assert.Contains("objSpriteDown(Clone)/Info  text=\"100%\"", screen);
			Assert.Contains("text=\"" + PlayerRun.Hint("SELECT_DELETE_AFFIRM") + "\"", screen);
			Assert.Contains("text=\"" + PlayerRun.Hint("DELETE_File_SUCCESS") + "\"", screen);
			// CommonScenes.xml is the local index: the download added scene 3 and the delete
			// removed scene 1.
			string scenes = File.ReadAllText(Path.Combine(run.Documents, "CZTC", "CommonScenes.xml"));
			Assert.Contains("ID=\"3\"", scenes);
			Assert.DoesNotContain("ID=\"1\"", scenes);
			// SceneDownFile.xml holds the queue: scene 3 left it once done, while the failed scene
			// 4 stays queued.
			string queued = File.ReadAllText(Path.Combine(run.Documents, "SceneDownFile.xml"));
			Assert.DoesNotContain("ID=\"3\"", queued);
			Assert.Contains("ID=\"4\"", queued);
			// Three download attempts are logged for scene 4 before it is given up.
			Assert.Equal(3, run.Log.Split('\n').Count(l => l.StartsWith("加载!http") && l.Contains("/CommonScenes/4/scene.unity3d")));
			// Besides the index entries, the bundle files themselves are checked: one is written,
			// one removed.
			Assert.True(File.Exists(Path.Combine(run.Documents, "CommonScenes", "3", "scene.unity3d")));
			Assert.False(File.Exists(Path.Combine(run.Documents, "CommonScenes", "1", "scene.unity3d")));
		}
	}

	[Fact]
	public void HouseLibrary_FiltersDownloadsDeletesAndOpensAScenePoint()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// a scene of the server's 滨江一号 B户型 has no bundle path
			run.ServerEdit("res/CZTC/AllCustomizeScenesSXZSXTAD.xml", "Path=\"Houses/2/1/bath.unity3d\" PointX=\"300\" PointY=\"60\" PointW=\"40\" PointH=\"40\" Ver=\"1\"/>",
				"Path=\"Houses/2/1/bath.unity3d\" PointX=\"300\" PointY=\"60\" PointW=\"40\" PointH=\"40\" Ver=\"1\"/>\n      <Scene Name=\"书房\" ShowType=\"0\" ScreenType=\"0\" Path=\"\" PointX=\"200\" PointY=\"120\" PointW=\"40\" PointH=\"40\" Ver=\"1\"/>");
			// a house 2_2 whose plan path names no file and whose scene the server lacks, queued first: given up after three tries
			string file = Path.Combine(run.ServerData, "res", "CZTC", "AllCustomizeScenesSXZSXTAD.xml");
			// This edits the copy in ServerData, which exists only because ServerEdit above wrote
			// it. The new House goes right after the last closing House tag.
			string plans = File.ReadAllText(file);
			int at = plans.LastIndexOf("</House>") + "</House>".Length;
			File.WriteAllText(file, plans.Insert(at, "<House ID=\"2\" Name=\"C户型\" StyleType=\"欧式\" PicPath=\"Houses/2/2/\" MiniPicPath=\"Houses/2/1/plan_mini.png\" IsNew=\"1\" Ver=\"1\">"
				+ "<Scene Name=\"书房\" ShowType=\"0\" ScreenType=\"0\" Path=\"Houses/2/2/study.unity3d\" PointX=\"100\" PointY=\"200\" PointW=\"40\" PointH=\"40\" Ver=\"1\"/></House>"));
			// signed out and in again: the download panel opens a second time, its queue still runs once
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn(new[] {
				"toggle MasterControl/objMenu/butSetting on", "click MasterControl/objSetting/buttonGRZX",
				"click MasterControl/objSetting/objGRZXWindow/objGRZXWin/buttonQuitLogin", "click MasterControl/objHint/affirmWindow/buttonConfirm" }.Concat(PlayerRun.SignIn).Concat(new[] {
				"toggle MasterControl/objMenu/togHouseCustomiz on", "wait 0.5",
				"toggle " + Houses + "objBuildSelectParent/滨江一号 on", "wait 0.5", "show " + Houses + "carousel",
				"toggle " + Houses + "carousel/objSpriteParent/2_2/Down on",
				"toggle " + Houses + "carousel/objSpriteParent/2_1/Down on", "wait 3", "show DataManage/myHouseDownControl", "wait 2", "show DataManage/myHouseDownControl",
				"toggle " + Houses + "objBuildSelectParent/全部 on", "wait 0.5",
				"click " + Houses + "carousel/objSpriteParent/1_1/Delete", "wait 0.1", "click MasterControl/objHint/affirmWindow/buttonConfirm", "wait 0.5",
				"click " + Houses + "carousel/objSpriteParent/2_1/picture", "wait 1", "show " + Houses + "objHousePicWindow",
				"click " + Houses + "objHousePicWindow/buttonClose", "wait 0.5", "show " + Houses + "objHousePicWindow",
				"click " + Houses + "carousel/objSpriteParent/2_1/picture", "wait 1",
				"click " + Houses + "objHousePicWindow/imagePic/书房", "wait 2", "show MasterControl/objLoading",
				"click " + Houses + "objHousePicWindow/imagePic/餐厅", "wait 2", "show MasterControl/objSceneExperience", "log value.Path=" }).ToArray()));
			// The carousel is shown once, after the 滨江一号 filter, so shows[1] runs to the end of
			// the output.
			string[] shows = screen.Split(Houses + "carousel  <EnhanceProManager>\n");
			Assert.Contains(Houses + "carousel/objSpriteParent/2_1/name  text=\"B户型\"", shows[1]);
			// House 1_1 is not in 滨江一号, so the filter hides it.
			Assert.DoesNotContain(Houses + "carousel/objSpriteParent/1_1", shows[1]);
			// The row name joins the building and the house type with a hyphen.
			Assert.Contains("objSpriteDown(Clone)/name  text=\"滨江一号-B户型\"", screen);
			Assert.Contains("objSpriteDown(Clone)/Slider  slider=100", screen);
			// Exactly one completion line may appear, so a second run of the queue would fail
			// here.
			Assert.Single(run.Log.Split('\n'), l => l.StartsWith("xiazaiwancheng"));
			// The attempts are counted by the path the line ends with, and three are expected for
			// house 2_2's study.
			Assert.Equal(3, run.Log.Split('\n').Count(l => l.StartsWith("加载!http") && l.EndsWith("/Houses/2/2/study.unity3d")));
			// The plan window shows its picture and a named scene point. After buttonClose, show
			// reports the window inactive.
			Assert.Contains(Houses + "objHousePicWindow/imagePic  image=", screen);
			Assert.Contains(Houses + "objHousePicWindow/imagePic/卫生间/name  text=\"卫生间\"", screen);
			Assert.Contains("! no active object " + Houses + "objHousePicWindow\n", screen);
			// the scene without a bundle closes the loading screen and leaves the plan window open
			Assert.Contains("value.Path=\n", screen);
			// The empty Path is logged as nothing after the equals sign, and the loading screen is
			// closed again.
			Assert.Contains("! no active object MasterControl/objLoading\n", screen);
			Assert.Contains("MasterControl/objSceneExperience  <SceneExperience>", screen);
			// The 餐厅 point then loads its bundle and opens the experience.
			Assert.Contains("value.Path=Houses/2/1/dining.unity3d", screen);
			// CustomizeScenes.xml keeps the downloaded building 2 and loses the deleted building
			// 1.
			string houses = File.ReadAllText(Path.Combine(run.Documents, "CZTC", "CustomizeScenes.xml"));
			Assert.Contains("<Building ID=\"2\"", houses);
			Assert.DoesNotContain("<Building ID=\"1\"", houses);
			// The downloaded bath bundle is present, and the deleted house's living bundle is
			// gone.
			Assert.True(File.Exists(Path.Combine(run.Documents, "Houses", "2", "1", "bath.unity3d")));
			Assert.False(File.Exists(Path.Combine(run.Documents, "Houses", "1", "1", "living.unity3d")));
		}
	}

	/// <summary>
	/// Builds a fresh temp folder with CZTC/CommonScenes.xml wrapping the given nodes in Root. It
	/// points GlobalData.outerWritePath at that folder so DataManage reads and writes there. The
	/// trailing slash lets the paths be built by plain concatenation.
	/// </summary>
	static string DataFolder(string commonScenes)
	{
		string dir = Path.Combine(Path.GetTempPath(), "scene-rules-" + System.Guid.NewGuid().ToString("N")) + "/";
		Directory.CreateDirectory(dir + "CZTC");
		File.WriteAllText(dir + "CZTC/CommonScenes.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><Root>" + commonScenes + "</Root>");
		GlobalData.outerWritePath = dir;
		return dir;
	}

	[Fact]
	public void SceneQueue_RefusesAQueuedScene_AndDeleteLeavesTheOthersQueued()
	{
		string dir = DataFolder("");
		// The queue holds scenes 2 and 3 while the library is empty.
		File.WriteAllText(dir + "SceneDownFile.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><Root>"
			+ "<Node ID=\"2\" Name=\"b\" ScreenType=\"0\" ShowType=\"0\" IsNew=\"0\" Ver=\"1\"/><Node ID=\"3\" Name=\"c\" ScreenType=\"0\" ShowType=\"0\" IsNew=\"1\" Ver=\"1\"/></Root>");
		// The list is static, so it is reset before the first read.
		GlobalData.listDownCommonScene = new List<CommonScenesStruct>();
		DataManage.ReadSceneData();
		// The IDs come back in file order.
		Assert.Equal(new[] { 2, 3 }, GlobalData.listDownCommonScene.Select(s => s.ID));
		// Scene 3 is already queued, so adding it again returns false.
		Assert.False(DataManage.AddSceneDownData(GlobalData.listDownCommonScene[1]));
		// Deleting scene 2 returns true. The re-read shows it was removed from the queue file,
		// while scene 3 stays.
		Assert.True(DataManage.DeleteSceneData(GlobalData.listDownCommonScene[0]));
		DataManage.ReadSceneData();
		Assert.Equal(new[] { 3 }, GlobalData.listDownCommonScene.Select(s => s.ID));
		Directory.Delete(dir, true);
	}
}
