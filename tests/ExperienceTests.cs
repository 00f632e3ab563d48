using System.IO;
using System.Linq;
using StbImageSharp;
using Xunit;

// J12 scene experience, J13 cut, J14 paving templates, J15 photo paving; the pixel rules they rest on
public class ExperienceTests
{
	const string Exp = "MasterControl/objSceneExperience/";
	const string Products = Exp + "objProductWindow/";
	const string Tools = Exp + "objCutPaveWindow/";

	/// <summary>Signs in, opens the first scene of the library (a blank bundle) and runs the commands.</summary>
	static string[] InScene(params string[] commands)
	{
		return PlayerRun.SignIn.Concat(new[] { "click Canvas/SceneSelect/objSpriteSceneParent/1/productPic", "wait 2" }).Concat(commands).ToArray();
	}

	static ImageResult Png(string file)
	{
		return ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
	}

	/// <summary>The pixel at Unity's (x, y): rows count from the bottom.</summary>
	static byte[] Pixel(ImageResult img, int x, int y)
	{
		int i = ((img.Height - 1 - y) * img.Width + x) * 4;
		return img.Data.Skip(i).Take(4).ToArray();
	}

	[Fact]
	public void Experience_ProductPanelTreeSearchAndSelection_ClosingRecordsTheUse()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string screen = run.Run("Main", true, InScene("show " + Products + "objSpriteTreeParent",
				"click " + Products + "objSpriteTreeParent/墙砖", "wait 1", "show " + Products + "objSpriteNewProductParent",
				"type " + Products + "inputSearch 灰", "click " + Products + "buttonSearch", "wait 1", "show " + Products + "objSpriteNewProductParent",
				"click " + Products + "objSpriteNewProductParent/灰色木纹YJNC_P002", "wait 1", "show " + Products + "objTextInfo", "log texCurrentProduct=",
				"click " + Exp + "buttonReturn", "wait 1", "show Canvas/SceneSelect/objSpriteSceneParent/1/Text"));
			string[] lists = screen.Split(Products + "objSpriteNewProductParent\n");
			// the tree: the company and its two leaves, 地砖 (the first product's type) selected
			Assert.Contains(Products + "objSpriteTreeParent/地砖  [on]", lists[0]);
			Assert.Contains(Products + "objSpriteTreeParent/墙砖/Text  text=\"  墙砖\"", lists[0]);
			// 墙砖 lists its one product; the search 灰 finds 灰色木纹
			Assert.Contains("白色墙砖YJNC_P003/Text  text=\"白色墙砖\\nP003\"", lists[1]);
			Assert.DoesNotContain("米白大理石", lists[1]);
			Assert.Contains("灰色木纹YJNC_P002/productPic  <DragMe> <ImageLoadVisible> image=", lists[2]);
			Assert.DoesNotContain("白色墙砖", lists[2]);
			// the chosen product is the current texture, its information shown
			Assert.Contains("objTextInfo  text=\"品牌：YJNC\\n名称：灰色木纹\\n型号：P002\\n分类：地砖\"", screen);
			Assert.Contains("texCurrentProduct=file://" + run.Documents + "/products/YJNC/texture/P002.png", screen);
			// closing goes back to the library; the usage log holds the product and the scene
			Assert.Contains("objSpriteSceneParent/1/Text  text=\"现代客厅\"", screen);
			string log = File.ReadAllText(Path.Combine(run.Documents, "UeserLog.xml"));
			Assert.Contains("<Product ID=\"灰色木纹\"", log);
			Assert.Contains("<Scene ID=\"1\"", log);
			Assert.False(Directory.Exists(Path.Combine(run.Documents, "Undo")));
		}
	}

	[Fact]
	public void Cut_CropsTheProductTiledWithBorders_SavedAsUndoPngAndCurrentProduct()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string screen = run.Run("Main", true, InScene("click " + Exp + "toggleCutPaveFuntion", "wait 0.5",
				"click " + Tools + "addProduct", "click " + Products + "objSpriteNewProductParent/米白大理石YJNC_P001", "wait 1",
				"show " + Tools + "objProductPic",
				"type " + Tools + "inputLength 300", "type " + Tools + "inputWidth 450", "toggle " + Tools + "toggleMoreSlise on",
				"click " + Tools + "zfSize6", "click " + Tools + "zfType0", "click " + Tools + "zfAnyway2", "click " + Tools + "zfColor4",
				"click " + Tools + "applyCut", "wait 0.5", "show MasterControl/objSceneExperience"));
			Assert.Contains(Tools + "objProductPic  rawimage= 64x64", screen);
			Assert.DoesNotContain(Tools, screen.Substring(screen.IndexOf("MasterControl/objSceneExperience  <SceneExperience>")));
			// 600 units = 64 px: tiles of 300 x 450 (one whole 450 fits 600) cut 64 x 48; a border of 6 units is 1 px, colour 4
			ImageResult cut = Png(Path.Combine(run.Documents, "Undo", "0.png"));
			Assert.Equal(new[] { 64, 48 }, new[] { cut.Width, cut.Height });
			byte[] border = { 50, 50, 50, 255 };
			Assert.Equal(border, Pixel(cut, 0, 20));
			Assert.Equal(border, Pixel(cut, 32, 20));
			Assert.Equal(border, Pixel(cut, 20, 0));
			Assert.Equal(new byte[] { 115, 112, 105, 255 }, Pixel(cut, 1, 1));
		}
	}
}
