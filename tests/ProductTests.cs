using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenmeLix;
using Xunit;

// J17 product show, J18 product libraries, J26 local product
public class ProductTests
{
	/// <summary>
	/// Path prefixes for the product show, library management, the search window inside the show,
	/// and the local-product panel; command targets and asserted lines are built from these.
	/// </summary>
	const string Show = "MasterControl/objProductShow/";
	const string Manage = "MasterControl/dataManage/productManage/";
	const string Search = Show + "productManager/";
	const string Bdcp = "MasterControl/objBdcp/";

	[Fact]
	public void ProductShow_ListsTheTypeTreeThumbnailsBigPictureAndEffectPictures()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// Order matters: the 灰色木纹 thumbnail is tapped right after the XYZ search returns
			// nothing, so the ArgumentOutOfRangeException check below proves the emptied list
			// holds no stale thumbnail.
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn("toggle MasterControl/objMenu/togProductShow on", "wait 1",
				"toggle " + Show + "objSpriteTreeParent/墙砖 on", "wait 1", "show " + Show + "objThumbProductShowInterface",
				"type " + Show + "inputSearch P002", "click " + Show + "buttonSearch", "wait 1", "show " + Show + "objThumbProductShowInterface",
				"type " + Show + "inputSearch XYZ", "click " + Show + "buttonSearch", "show MasterControl/objHint/warnInfo",
				"click " + Show + "objThumbProductShowInterface/objSpriteNewProductShowParent/灰色木纹",
				"toggle " + Show + "objSpriteTreeParent/地砖 on", "wait 1",
				"click " + Show + "objThumbProductShowInterface/objSpriteNewProductShowParent/米白大理石", "wait 1",
				"toggle " + Show + "objBigProductShowInterface/toggleShowInfo on",
				"click " + Show + "objBigProductShowInterface/objEffectMiniPictureShow", "wait 1", "show MasterControl/objProductShow",
				"drag " + Show + "effectShow/scroll/effectSpriteGrid/effectSprite(Clone)/Pic -300 0", "wait 1",
				"drag " + Show + "effectShow/scroll/effectSpriteGrid/effectSprite(Clone)[1]/Pic 300 0", "wait 1",
				"click " + Show + "effectShow/buttonClose", "click " + Show + "objBigProductShowInterface/buttonNext", "wait 1",
				"show " + Show + "objBigProductShowInterface/textProductName"));
			string thumbs = Show + "objThumbProductShowInterface/objSpriteNewProductShowParent/";
			// 墙砖 lists its one product with its thumbnail picture
			Assert.Contains(thumbs + "白色墙砖/Text  text=\"白色墙砖\\nP003\"", screen);
			Assert.Contains(thumbs + "白色墙砖/productPic  <ImageLoadVisible> image=", screen);
			// the search by model number lists its product of any type; no match gives its hint
			string[] views = screen.Split(Show + "objThumbProductShowInterface\n");
			// Both "show" commands on the thumbnail panel print that header, so the split gives
			// three parts: views[1] is the 墙砖 listing and views[2] the P002 search result.
			Assert.Contains(thumbs + "灰色木纹/Text", views[2]);
			Assert.DoesNotContain(thumbs + "白色墙砖", views[2]);
			Assert.Contains("warnInfo  text=\"" + PlayerRun.Hint("SEARCH_PRODUCTSHOW_IS_NULL") + "\"", screen);
			// no thumbnail of the earlier search is left to tap into the empty result
			Assert.DoesNotContain("ArgumentOutOfRangeException", run.Log);
			// the tree: the company, its two leaves, 地砖 selected again
			Assert.Contains(Show + "objSpriteTreeParent/YJNC  [on]", screen);
			Assert.Contains(Show + "objSpriteTreeParent/地砖  [on]", screen);
			Assert.Contains(Show + "objSpriteTreeParent/墙砖  [off]", screen);
			// the big picture, its information and two effect pictures, each a page of the effect grid
			Assert.Contains(Show + "objBigProductShowInterface/objBigProductShow  image=", screen);
			Assert.Contains(Show + "objBigProductShowInterface/textProductName  text=\"米白大理石\"", screen);
			Assert.Contains("objInfoShow  text=\"品牌：YJNC\\n名称：米白大理石\\n型号：P001\\n分类：地砖\"", screen);
			string grid = Show + "effectShow/scroll/effectSpriteGrid/effectSprite(Clone)";
			// Whole trimmed lines are compared, so each effect page counts once and child lines do
			// not; 2 matches the two effect pictures of 米白大理石.
			Assert.Equal(2, screen.Split('\n').Count(l => l.Trim() == grid + "  <UGUICenterOnClick>"));
			Assert.Equal(2, screen.Split('\n').Count(l => l.Trim() == grid + "/Pic  <ImageLoadVisible> image="));
			// a swipe left pages to the second effect picture, a swipe right back to the first; next shows the next product
			Assert.Contains("当前=1\n当前=0", run.Log);
			// buttonNext from 米白大理石 moves the big view to 灰色木纹.
			Assert.Contains(Show + "objBigProductShowInterface/textProductName  text=\"灰色木纹\"", screen);
		}
	}

	[Fact]
	public void ProductLibraries_DeleteDownloadWithAndWithoutPasswordAndSearch()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// a company 3 whose catalogue the server lacks, queued first: it is skipped and the other two still come
			run.ServerNodes("res/CZTC/AllCompanyInfoXJTC.xml", "1", new[] { "3" }, l => l.Replace("一佳瓷砖", "无效瓷砖").Replace("CompanyNum=\"YJNC\"", "CompanyNum=\"NOPE\""));
			// Company 3 exists only in the edited server list, and its changed CompanyNum NOPE has
			// no catalogue.
			string password = Manage + "objPasswordWindow/";
			// Deletes company 1, then presses delete again with nothing selected; on the download
			// tab it queues 3, 1 and 2 in that order, enters a wrong password and then the right
			// one, waits for the downloads, and searches 凯凯.
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn("click MasterControl/objMenu/OpenProductManage", "wait 1",
				"toggle " + Manage + "objSpriteCompanyParent/1/Select on", "click " + Manage + "buttonDelete", "wait 1",
				"click MasterControl/objHint/affirmWindow/buttonConfirm", "wait 1", "show " + Manage + "objSpriteCompanyParent",
				"click " + Manage + "buttonDelete", "show MasterControl/objHint/warnInfo",
				"toggle " + Manage + "tabs/toggleDownloadProductManage on", "wait 1",
				"toggle " + Manage + "objSpriteCompanyParent/3/Down on",
				"toggle " + Manage + "objSpriteCompanyParent/1/Down on",
				"toggle " + Manage + "objSpriteCompanyParent/2/Down on",
				"type " + password + "inputPassword wrong", "click " + password + "buttonConfirmPassword", "show MasterControl/objHint",
				"type " + password + "inputPassword kk123456", "click " + password + "buttonConfirmPassword", "wait 8",
				"toggle MasterControl/objMenu/togProductShow on", "wait 1", "click " + Search + "buttonOpen", "wait 1",
				"type " + Search + "searchInput 凯凯", "click " + Search + "buttonSearch", "wait 1",
				"show " + Search + "productSerachWindowObject/objSpriteCompanyParent"));
			// Rows are trimmed so the empty parent still matches exactly, while no child row 1 is
			// left under it.
			string[] rows = screen.Split('\n');
			Assert.Contains(Manage + "objSpriteCompanyParent", rows.Select(r => r.Trim()));
			Assert.DoesNotContain(Manage + "objSpriteCompanyParent/1", screen);
			Assert.Contains("Delete in " + Path.Combine(run.Documents, "products", "YJNC"), run.Log);
			// the deleted company is no longer selected: delete again asks for a selection
			Assert.Contains("warnInfo  text=\"" + PlayerRun.Hint("SELECT_DELETE_IS_ZERO") + "\"", screen);
			Assert.Contains("warnInfo  text=\"" + PlayerRun.Hint("COMPANY_PASSWORD_ERROR") + "\"", screen);
			string found = Search + "productSerachWindowObject/objSpriteCompanyParent/";
			Assert.Contains(found + "2/Text  text=\"凯凯陶瓷\"", screen);
			// The 凯凯 search lists only the KKTC company, not the re-downloaded YJNC.
			Assert.DoesNotContain(found + "1/", screen);
			// both companies downloaded with their files and added to the local list; the new logo cached
			string companies = File.ReadAllText(Path.Combine(run.Documents, "CZTC", "CompanyInfo.xml"));
			Assert.Contains("CompanyNum=\"YJNC\"", companies);
			Assert.Contains("CompanyNum=\"KKTC\"", companies);
			Assert.True(File.Exists(Path.Combine(run.Documents, "products", "KKTC", "KKTC_Product.xml")));
			Assert.True(File.Exists(Path.Combine(run.Documents, "products", "KKTC", "effect", "K001", "0.jpg")));
			Assert.True(File.Exists(Path.Combine(run.Documents, "products", "YJNC", "mini", "P003.png")));
			Assert.True(File.Exists(Path.Combine(run.Documents, "CZTC", "Logo", "KKTC.png")));
			// CompanyInfoDownFile.xml is the download queue: finished companies leave it, and the
			// failed NOPE entry stays there without reaching CompanyInfo.xml.
			string queued = File.ReadAllText(Path.Combine(run.Documents, "CompanyInfoDownFile.xml"));
			Assert.DoesNotContain("CompanyNum=\"YJNC\"", queued);
			Assert.DoesNotContain("CompanyNum=\"KKTC\"", queued);
			Assert.Contains("CompanyNum=\"NOPE\"", queued);
			Assert.DoesNotContain("CompanyNum=\"NOPE\"", companies);

			// next start: the search window opens on every company and the industries; a selected company is deleted there before any search
			string window = Search + "productSerachWindowObject/";
			// Same Data folder and no sign-in steps, so this run starts from the libraries the
			// first run downloaded.
			screen = run.Run("Main", true, "wait 3", "toggle MasterControl/objMenu/togProductShow on", "wait 1", "click " + Search + "buttonOpen", "wait 1",
				"show " + Search + "productSerachWindowObject", "toggle " + found + "1/Select on", "click " + window + "buttonDelete",
				"click MasterControl/objHint/affirmWindow/buttonConfirm", "wait 1", "show " + found + "1");
			Assert.Contains(found + "1/Text  text=\"一佳瓷砖\"", screen);
			Assert.Contains(found + "2/Text  text=\"凯凯陶瓷\"", screen);
			Assert.Contains(window + "瓷砖  [off]", screen);
			// Row 1 is still shown after the deletion, with its Down toggle off, while the local
			// list below has already dropped YJNC.
			Assert.Contains(found + "1/Down  [off]", screen);
			Assert.DoesNotContain("CompanyNum=\"YJNC\"", File.ReadAllText(Path.Combine(run.Documents, "CZTC", "CompanyInfo.xml")));
			Assert.DoesNotContain("ArgumentNullException", run.Log);
		}
	}

	[Fact]
	public void LocalProduct_NeedsNameAndPicture_SavesBigAndMiniAndAddsTheProduct()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// This picture exists only after the sign-in download has fetched YJNC's files; the
			// photo picker returns it.
			run.Env["NATIVE_PHOTO"] = Path.Combine(run.Documents, "products", "YJNC", "floorShow", "P001.png");
			// The first submit has no name and the second a name but no picture; each warnInfo
			// dump is captured in that order before the full submit with 800x600.
			string screen = run.Run("Main", true, PlayerRun.AfterSignIn("toggle MasterControl/objMenu/Bdcp on", "wait 1",
				"click " + Bdcp + "buttonSubmit", "show MasterControl/objHint/warnInfo",
				"type " + Bdcp + "cpName 我的瓷砖", "click " + Bdcp + "buttonSubmit", "show MasterControl/objHint/warnInfo",
				"click " + Bdcp + "buttonSelectPhoto", "wait 1", "show " + Bdcp + "Texture2Diamge",
				"type " + Bdcp + "wide 800", "type " + Bdcp + "high 600", "click " + Bdcp + "buttonSubmit", "wait 1",
				"show MasterControl/objHint/warnInfo"));
			Assert.Contains("warnInfo  text=\"" + PlayerRun.Hint("BDCP_WMM") + "\"", screen);
			Assert.Contains("warnInfo  text=\"" + PlayerRun.Hint("BDCP_HWTJTP") + "\"", screen);
			// The preview shows the picked picture at its own 64x64 size.
			Assert.Contains("Texture2Diamge  rawimage= 64x64", screen);
			Assert.Contains("warnInfo  text=\"" + PlayerRun.Hint("BDCP_SCCG") + "\"", screen);
			// the catalogue reader takes the product, whose big and mini pictures (256 wide) were saved
			List<ProductShowStruct> products = new List<ProductShowStruct>();
			// The catalogue reader runs inside the test process, so its static global is set here;
			// the stored paths are joined to run.Documents by hand below.
			GlobalData.outerWritePath = "";
			// The reader returns true and fills the ref list; exactly one product is expected.
			Assert.True(DataManage.ReadProductProfile(Path.Combine(run.Documents, "products", "WDCP", "WDCP_Product.xml"), ref products));
			ProductShowStruct p = Assert.Single(products);
			Assert.Equal("我的瓷砖", p.ProID);
			// PicSizeW keeps the width typed into the form (800), not the picture's pixel width.
			Assert.Equal(800, p.PicSizeW);
			Assert.Equal("WDCP_0", p.TypeID);
			// The big picture keeps the source's 64 pixel width, and the mini picture is saved 256
			// wide.
			Assert.Equal(64, StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(run.Documents + p.ProductPath)).Width);
			Assert.Equal(256, StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(run.Documents + p.MiniPath)).Width);
		}
	}
}
