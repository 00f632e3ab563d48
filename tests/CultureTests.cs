/*
 * Tests the culture screens through PlayerRun scripts, checking the screen text, run.Log and the
 * files under run.Documents. DownloadAlbum is a shared script that downloads the server's first
 * album and shows the download row at one-second steps, which lets a percentage part way through
 * be seen. Later runs in the same PlayerRun act on the files the first run left, and deleting a
 * file between runs checks that the app carries on without it.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// J19 company culture, J20 culture libraries (download, delete), J21 TC information
public class CultureTests
{
	const string Manage = "MasterControl/dataManage/companyCultureManage/";
	const string Culture = "MasterControl/objCompanyCulture/";
	const string Grid = Culture + "objGridColumn/";
	/// <summary>
	/// The cloned download row; its name and Info children carry the album title and the progress.
	/// </summary>
	const string Row = "MasterControl/CompanyCultureDownControl/objGrid/objSpriteDown(Clone)";

	/// <summary>Opens the culture library's download tab and downloads the server's album.</summary>
	static readonly string[] DownloadAlbum =
	{
		"click MasterControl/objMenu/OpenCompanyCultureManage",
		"toggle " + Manage + "toggleDownloadCompanyCultureManage on",
		"toggle " + Manage + "objSpriteCompanyParent/1/Down on",
		"wait 1",
		"show " + Row,
		"wait 1",
		"show " + Row,
		"wait 1",
		"show " + Row,
		"wait 2",
	};

	[Fact]
	public void CultureLibrary_DownloadsTheAlbumWithProgress_ThenDeletesItAfterTheConfirm()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// a second album whose profile the server lacks, queued once the first is deleted: given up after three tries
			run.ServerNodes("res/CZTC/AllCompanyCultureSXZSXT.xml", "1", new[] { "2" }, l => l.Replace("一佳企业文化", "旧企业文化").Replace("YJNC", "NOPE"));
			// After the download, the script selects the album in the local tab, deletes it
			// through the confirm, then presses delete again with nothing selected.
			string screen = run.Run("Main", true, PlayerRun.SignIn.Concat(DownloadAlbum).Concat(new[]
			{
				"toggle " + Manage + "toggleLocalCompanyCultureManage on",
				"show " + Manage + "objSpriteCompanyParent",
				"toggle " + Manage + "objSpriteCompanyParent/1/Select on",
				"click " + Manage + "buttonDelete",
				"show MasterControl/objHint/affirmInfo",
				"click MasterControl/objHint/affirmWindow/buttonConfirm",
				"wait 0.5",
				"show MasterControl/objHint/warnInfo",
				"click " + Manage + "buttonDelete",
				"show MasterControl/objHint/warnInfo",
			}).ToArray());
			Assert.Contains(Row + "/name  text=\"一佳企业文化\"", screen);
			// The percentage must be one or two digits starting with 1-9, a dot and decimals, such
			// as 37.5%; 0.5% or 100.0% does not match, so a reading part way through was shown.
			Assert.Matches(Regex.Escape(Row) + @"/Info  text=""[1-9][0-9]?\.[0-9]+%""", screen);
			Assert.Contains(Manage + "objSpriteCompanyParent/1/Text  text=\"一佳企业文化\"", screen);
			Assert.Contains("text=\"" + PlayerRun.Hint("SELECT_DELETE_AFFIRM") + "\"", screen);
			Assert.Contains("text=\"" + PlayerRun.Hint("DELETE_File_SUCCESS") + "\"", screen);
			// 删除后不再选中: 再按删除提示先选择
			Assert.Contains("warnInfo  text=\"" + PlayerRun.Hint("SELECT_DELETE_IS_ZERO") + "\"", screen);
			// 下载时相册及其图片已存在, 加入过 CompanyCulture.xml, 删除后两者都没了
			Assert.Contains("保存" + run.Documents + "/CompanyCulture/YJNC/home/2.png", run.Log);
			// The deleted album must be gone from CompanyCulture.xml, from its folder and from the
			// download list.
			Assert.DoesNotContain("CompanyNum=\"YJNC\"", File.ReadAllText(Path.Combine(run.Documents, "CZTC", "CompanyCulture.xml")));
			Assert.False(Directory.Exists(Path.Combine(run.Documents, "CompanyCulture", "YJNC")));
			Assert.DoesNotContain("YJNC", File.ReadAllText(Path.Combine(run.Documents, "CompanyCultureDownFile.xml")));

			// A new run downloads album 2, the one whose profile the server lacks.
			run.Run("Main", true, "wait 3", "click MasterControl/objMenu/OpenCompanyCultureManage",
				"toggle " + Manage + "toggleDownloadCompanyCultureManage on", "toggle " + Manage + "objSpriteCompanyParent/2/Down on", "wait 4");
			// The failed album still stays in the download list, and the counted log lines must
			// both start with the request marker and end with its album path.
			Assert.Contains("NOPE", File.ReadAllText(Path.Combine(run.Documents, "CompanyCultureDownFile.xml")));
			Assert.Equal(3, run.Log.Split('\n').Count(l => l.StartsWith("加载!http") && l.EndsWith("/CompanyCulture/NOPE/NOPEAlbum.xml")));
		}
	}

	[Fact]
	public void CompanyCulture_WithoutAlbumShowsPlaceholder_WithAlbumShowsBannersMenuAndEachLeafsAction()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// 先看没有相册时的占位, 再下载相册
			string[] empty = { "toggle MasterControl/objMenu/togCompanyCulture on", "show MasterControl/objCompanyCulture" };
			// The first show comes before any download and must catch objNotHaveCulture; the page
			// is then toggled off and on so it is shown again with the album.
			string screen = run.Run("Main", true, PlayerRun.SignIn.Concat(empty).Concat(DownloadAlbum).Concat(new[]
			{
				"toggle MasterControl/objMenu/togCompanyCulture off",
				"toggle MasterControl/objMenu/togCompanyCulture on",
				"wait 1",
				"show MasterControl/objCompanyCulture",
				"click " + Culture + "image1",
				"wait 5",
				"show " + Culture + "objGridAdvertise",
				"click " + Grid + "企业介绍",
				"wait 0.1",
				"show " + Grid + "企业画册",
				"click " + Grid + "企业画册",
				"click " + Grid + "宣传视频",
				"click " + Grid + "objReturnColumnSprite(Clone)",
				"wait 0.1",
				"click " + Grid + "官方网站",
				"click " + Grid + "全景展厅",
				"wait 1",
				"toggle ChangeRoom/gridFloor/objSpriteFloor(Clone)[1] on",
				"wait 0.5",
				"toggle ChangeRoom/gridPoint/objSpritePoint(Clone) on",
				"wait 1",
				"show ChangeRoom",
				"show 3(Clone)",
				"click ChangeRoom/closeButton",
				"wait 0.5",
				"show 3(Clone)",
			}).ToArray());
			Assert.Contains(Culture + "objNotHaveCulture", screen);
			Assert.Contains(Culture + "texTitle  text=\"一佳企业文化\"", screen);
			Assert.Contains(Culture + "image0  image=", screen);
			Assert.Contains(Grid + "全景展厅  <Play360Scene>", screen);
			Assert.Contains(Culture + "objGridAdvertise/objAdvertiseTog(Clone)  [off]", screen);
			Assert.Contains(Culture + "objGridAdvertise/objAdvertiseTog(Clone)  [on]", screen);
			Assert.Contains(Grid + "企业画册  <TurnPage>", screen);
			Assert.Contains("ChangeRoom/gridFloor/objSpriteFloor(Clone)/name  text=\"二楼\"", screen);
			Assert.Contains("ChangeRoom/objUI/plan/guidanceImage  image=", screen);
			// 二楼视点的房间 (空白占位包) 已载入, 关闭后销毁
			Assert.Contains("3(Clone)", screen.Split('\n'));
			// The bare 3(Clone) line marks the loaded room object; after closeButton, a show of it
			// prints the no-active-object message instead.
			Assert.Contains("! no active object 3(Clone)", screen);
			// native.log must record the page-turn call with the album path, and run.Log the movie
			// played from the downloaded video file.
			Assert.Contains("gotoPageCurve xmlPath=CompanyCulture/YJNC/YJNCAlbum.xml pathType=1 showID=2", File.ReadAllText(Path.Combine(run.Documents, "native.log")));
			Assert.Contains("[engine] PlayFullScreenMovie file://" + run.Documents + "/CompanyCulture/YJNC/video/1.mp4", run.Log);
			// 首个横幅和官方网站各打开一次网址
			Assert.Equal(2, run.Log.Split('\n').Count(l => l.StartsWith("[engine] OpenURL http://www.tileshare.example/")));

			// 再次启动, 二楼视点的房间包已不在: 记下错误, 仍切到全景界面, 一楼的房间已销毁
			string room = Path.Combine(run.Documents, "CompanyCulture", "YJNC", "room", "3.unity3d");
			File.Delete(room);
			screen = run.Run("Main", true, "wait 3", "toggle MasterControl/objMenu/togCompanyCulture on", "wait 1", "click " + Grid + "全景展厅", "wait 1",
				"toggle ChangeRoom/gridFloor/objSpriteFloor(Clone)[1] on", "wait 0.5", "toggle ChangeRoom/gridPoint/objSpritePoint(Clone) on", "wait 1",
				"show ChangeRoom/objUI", "show 1(Clone)");
			Assert.Contains("Couldn't open file " + room, run.Log);
			Assert.DoesNotContain("NullReferenceException", run.Log);
			Assert.Contains("ChangeRoom/objUI/plan/guidanceImage  image=", screen);
			Assert.Contains("! no active object 1(Clone)", screen);
		}
	}

	[Fact]
	public void TCInformation_ListsAndShowsThePromotionPictures()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn("toggle MasterControl/objMenu/togTCInformation on", "wait 1", "show MasterControl/objTCInformation"));
			Assert.Contains("objTCPromotion/objGrid/1  image=", screen);
			Assert.Contains("objTCPromotion/objGrid/2  image=", screen);
			// 再次启动, 户型宣传的第一张图已不在: 后面的图照样载入
			File.Delete(Path.Combine(run.Documents, "Promotion", "House", "1.png"));
			// With 1.png deleted before this restart, row 1 of the house grid is printed with no
			// image while row 2 still has one.
			screen = run.Run("Main", true, "wait 3", "click MasterControl/objMenu/openSXWebViewButtn", "wait 1", "show MasterControl/objHouseCustomize/objCustomizeHouse");
			Assert.Contains("objCustomizeHouse/objGrid/1\n", screen);
			Assert.Contains("objCustomizeHouse/objGrid/2  image=", screen);
		}
	}
}
