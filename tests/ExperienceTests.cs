using System.IO;
using System.Linq;
using FenmeLix;
using StbImageSharp;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J12 scene experience, J13 cut, J14 paving templates, J15 photo paving; the undo stack they rest on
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
			// a model product (a copy of 灰色木纹 with a bundle), whose bundle the second start no longer finds on the device
			string products = Path.Combine(run.ServerData, "res", "products", "YJNC");
			run.ServerNodes("res/products/YJNC/YJNC_Product.xml", "YJNC_P002", new[] { "YJNC_P099" }, l => l.Replace("texture/P002.png", "model/P099.unity3d"));
			Directory.CreateDirectory(Path.Combine(products, "model"));
			File.WriteAllText(Path.Combine(products, "model", "P099.unity3d"), "bundle");
			string screen = run.Run("Main", true, InScene("show " + Products + "objSpriteTreeParent",
				"click " + Products + "objSpriteTreeParent/墙砖", "wait 1", "show " + Products + "objSpriteNewProductParent",
				"type " + Products + "inputSearch 灰", "click " + Products + "buttonSearch", "wait 1", "show " + Products + "objSpriteNewProductParent",
				"type " + Products + "inputSearch 无此产品", "click " + Products + "buttonSearch", "show MasterControl/objHint/warnInfo",
				"click " + Products + "objSpriteNewProductParent/灰色木纹YJNC_P002", "wait 1", "show " + Products + "objTextInfo", "log texCurrentProduct=",
				"toggle " + Exp + "fenXiang on", "wait 1", "type " + Exp + "txt 13900000002", "click " + Exp + "buttonFxqr", "wait 1", "show MasterControl/objHint/warnInfo",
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
			// a search that finds nothing gives its hint and keeps the list its thumbnails show, so 灰色木纹 is still chosen
			Assert.Contains("warnInfo  text=\"" + PlayerRun.Hint("SEARCH_PRODUCTSHOW_IS_NULL") + "\"", screen);
			Assert.DoesNotContain("ArgumentOutOfRangeException", run.Log);
			// sharing: the link's SMS goes to the number typed, through the gateway
			Assert.Contains("warnInfo  text=\"" + PlayerRun.Hint("BCTP_CG") + "\"", screen);
			Assert.Contains("提示你上传的图片位置为：", File.ReadAllText(Path.Combine(run.ServerData, "phones", "13900000002.txt")));
			// closing goes back to the library; the usage log holds the product and the scene
			Assert.Contains("objSpriteSceneParent/1/Text  text=\"现代客厅\"", screen);
			string log = File.ReadAllText(Path.Combine(run.Documents, "UeserLog.xml"));
			Assert.Contains("<Product ID=\"灰色木纹\"", log);
			Assert.Contains("<Scene ID=\"1\"", log);
			Assert.False(Directory.Exists(Path.Combine(run.Documents, "Undo")));
			// the second start: the model's failed load ends the loading; in a 3D scene (ScreenType 1) the shot is uploaded and its link sent
			File.Delete(Path.Combine(run.Documents, "products", "YJNC", "model", "P099.unity3d"));
			screen = run.Run("Main", true, "wait 3", "click Canvas/SceneSelect/objSpriteSceneParent/2/productPic", "wait 2",
				"click " + Products + "objSpriteNewProductParent/灰色木纹YJNC_P099", "wait 1", "show MasterControl/objLoading",
				"type " + Exp + "txt 13700000003", "click " + Exp + "buttonFxqr", "wait 3", "show MasterControl/objHint/warnInfo");
			Assert.Contains("! no active object MasterControl/objLoading\n", screen);
			Assert.Contains("warnInfo  text=\"" + PlayerRun.Hint("BCTP_CG") + "\"", screen);
			Assert.Contains("/upload/fenxiangtupian/", File.ReadAllText(Path.Combine(run.ServerData, "phones", "13700000003.txt")));
		}
	}

	[Fact]
	public void Cut_CropsTheProductTiledWithBorders_SavedAsUndoPng()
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
			Assert.DoesNotContain("ArgumentOutOfRangeException", run.Log);
		}
	}

	[Fact]
	public void Paving_CubeSpellingAndShopTemplates_FillSlotsWithProductPixels_SavedAsUndoPngs()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string list = Products + "objSpriteNewProductParent/";
			System.Func<string, string, string, string, string, string[]> pave = (toggle, window, first, second, seam) => new[]
			{
				"click " + Exp + "toggleCutPaveFuntion", "wait 0.5", "toggle " + Tools + toggle + " on", "wait 0.5", "click " + Tools + "objContent/0", "wait 0.5",
				"click " + Tools + window + "/material0", "click " + list + first, "wait 1", "click " + Tools + window + "/material1", "click " + list + second, "wait 1",
				"toggle " + Tools + "toggleAddZF " + seam, "click " + Tools + window + "/apply", "wait 1",
			};
			// the second template has no big picture: the loading ends and apply asks for a template; the third has no seam: applied without it
			System.Func<string, string, string, string[]> missing = (toggle, window, first) => new[]
			{
				"click " + Exp + "toggleCutPaveFuntion", "wait 0.5", "toggle " + Tools + toggle + " off", "toggle " + Tools + toggle + " on", "wait 0.5",
				"click " + Tools + "objContent/1", "wait 0.5", "show MasterControl/objLoading", "click " + Tools + window + "/apply", "wait 0.5", "show MasterControl/objHint/warnInfo",
				"click " + Tools + "objContent/2", "wait 0.5", "click " + Tools + window + "/material0", "click " + list + first, "wait 1",
				"toggle " + Tools + "toggleAddZF on", "click " + Tools + window + "/apply", "wait 1", "show MasterControl/objLoading",
			};
			// copies of template 1: 4 and 5 cube, 6 and 7 spelling, 8 and 9 the shop (with template 3's pictures); 4, 6 and 8 without the big
			// picture, 5, 7 and 9 without the seam (a folder path loads nothing)
			run.ServerNodes("res/Paves.xml", "1", new[] { "4", "5", "6", "7", "8", "9" }, l =>
			{
				string copy = l.Contains("ID=\"6\"") || l.Contains("ID=\"7\"") ? l.Replace("Type=\"1\"", "Type=\"2\"")
					: l.Contains("ID=\"8\"") || l.Contains("ID=\"9\"") ? l.Replace("Type=\"1\"", "Type=\"3\"").Replace("Paves/1/", "Paves/3/") : l;
				return copy.Replace(l.Contains("ID=\"4\"") || l.Contains("ID=\"6\"") || l.Contains("ID=\"8\"") ? "template.png" : "seam.png", "");
			});
			// 21 wall tiles: the panel's page is 20
			run.ServerNodes("res/products/YJNC/YJNC_Product.xml", "YJNC_P003", Enumerable.Range(10, 19).Select(i => "YJNC_P0" + i));
			string screen = run.Run("Main", true, InScene(pave("togglePaveCube", "objCubeWindow", "米白大理石YJNC_P001", "灰色木纹YJNC_P002", "off")
				.Concat(pave("togglePaveSpelling", "objSpellingWindow", "灰色木纹YJNC_P002", "米白大理石YJNC_P001", "on"))
				.Concat(new[] { "click " + Products + "objSpriteTreeParent/墙砖", "wait 0.5", "show " + list + "白色墙砖YJNC_P028",
					"drag " + list + "白色墙砖YJNC_P027 0 300", "wait 1", "show " + list + "白色墙砖YJNC_P028/Text" })
				.Concat(pave("toggleTheShopIsStuckSpelling", "objTheShopIsStuckWindow", "米黄腰线YJNC_P004", "白色墙砖YJNC_P003", "off"))
				.Concat(missing("togglePaveCube", "objCubeWindow", "白色墙砖YJNC_P003")).Concat(missing("togglePaveSpelling", "objSpellingWindow", "白色墙砖YJNC_P003"))
				.Concat(missing("toggleTheShopIsStuckSpelling", "objTheShopIsStuckWindow", "米黄腰线YJNC_P004")).ToArray()));
			byte[] p1 = { 115, 112, 105, 255 }, p2 = { 65, 55, 45, 255 };
			// cube: template blue 0 is slot 0 (P001), blue 51 slot 1 (P002), tiled at 1:1
			ImageResult cube = Png(Path.Combine(run.Documents, "Undo", "0.png"));
			Assert.Equal(p2, Pixel(cube, 5, 5));
			Assert.Equal(p1, Pixel(cube, 21, 5));
			// spelling, with the seam: its lines drawn over the pattern, which is turned 180°
			ImageResult spelling = Png(Path.Combine(run.Documents, "Undo", "1.png"));
			Assert.Equal(new byte[] { 255, 255, 255, 255 }, Pixel(spelling, 47, 5));
			Assert.Equal(p1, Pixel(spelling, 5, 5));
			Assert.Equal(p2, Pixel(spelling, 21, 5));
			// the shop's first template: a 2:1 tile (scaled to 300 x 150) and a square one (150 x 150), blue 0 and 25
			ImageResult shop = Png(Path.Combine(run.Documents, "Undo", "2.png"));
			Assert.Equal(new byte[] { 122, 122, 122, 255 }, Pixel(shop, 5, 5));
			Assert.Equal(new byte[] { 100, 85, 60, 255 }, Pixel(shop, 21, 5));
			// the 21st comes when the list is dragged to its end
			Assert.Contains("! no active object " + list + "白色墙砖YJNC_P028\n", screen);
			Assert.Contains(list + "白色墙砖YJNC_P028/Text  text=", screen);
			// a template without its big picture: the loading ends and apply asks for a template; without its seam the pattern
			// (P003 in slot 0; in the shop's, P004) is saved as it is
			Assert.Equal(6, screen.Split("! no active object MasterControl/objLoading").Length - 1);
			Assert.Equal(3, screen.Split("warnInfo  text=\"" + PlayerRun.Hint("FIRST_ADD_MOBANG") + "\"").Length - 1);
			// the warning's text stays on screen until it is closed, so the log tells that each apply asked
			Assert.Equal(3, run.Log.Split(PlayerRun.Hint("FIRST_ADD_MOBANG")).Length - 1);
			Assert.Equal(new byte[] { 122, 122, 122, 255 }, Pixel(Png(Path.Combine(run.Documents, "Undo", "3.png")), 21, 5));
			Assert.Equal(new byte[] { 122, 122, 122, 255 }, Pixel(Png(Path.Combine(run.Documents, "Undo", "4.png")), 21, 5));
			Assert.Equal(new byte[] { 100, 85, 60, 255 }, Pixel(Png(Path.Combine(run.Documents, "Undo", "5.png")), 21, 5));
			Assert.DoesNotContain("ArgumentOutOfRangeException", run.Log);
			Assert.DoesNotContain("NullReferenceException", run.Log);
		}
	}

	[Fact]
	public void PhotoPaving_ThePickedPhotoIsSavedAsUndoPng_TheWindowCloses()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string photo = Path.Combine(run.Documents, "products", "YJNC", "texture", "P004.png");
			run.Env["NATIVE_PHOTO"] = photo;
			string screen = run.Run("Main", true, InScene("click " + Exp + "toggleShootingFuntion", "wait 1", "show " + Exp + "objPhotographPave"));
			Assert.Contains("SelectPhotoImg ph1", File.ReadAllText(Path.Combine(run.Documents, "native.log")));
			// the picker's photo (ph1.jpg) is the new product, saved as Undo/0.png; the window closed itself
			ImageResult saved = Png(Path.Combine(run.Documents, "Undo", "0.png")), picked = Png(photo);
			Assert.Equal(new[] { picked.Width, picked.Height }, new[] { saved.Width, saved.Height });
			Assert.Equal(picked.Data, saved.Data);
			Assert.Contains("! no active object " + Exp + "objPhotographPave", screen);
		}
	}

	[Fact]
	public void PhotoPaving_TheScaleStringIsReadWithADot_InAnyLocale()
	{
		GlobalData.outerWritePath = Path.Combine(Path.GetTempPath(), "photo-" + System.Guid.NewGuid().ToString("N")) + "/";
		Directory.CreateDirectory(GlobalData.outerWritePath);
		File.WriteAllBytes(GlobalData.outerWritePath + "ph1.jpg", new Texture2D(40, 20).EncodeToPNG());
		PhotographPave pave = new GameObject("pave").AddComponent<PhotographPave>();
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			// the native side answers the photo's scale 0.5 with a dot; the window closes once the photo is in
			pave.onGetData("0.5");
			for (int i = 0; i < 300 && pave.gameObject.activeSelf; i++)
			{
				System.Threading.Thread.Sleep(10);
				Engine.Frame();
			}
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
		Assert.False(pave.gameObject.activeSelf);
		Assert.Equal(new[] { 20, 10 }, new[] { GlobalData.curentProductStruct.PicSizeW, GlobalData.curentProductStruct.PicSizeH });
	}

	[Fact]
	public void CameraRotate_EasesToItsTarget_ThenStops()
	{
		CameraRotate camera = new GameObject("camera").AddComponent<CameraRotate>();
		// after a drag: a target whose x, y and z parts all lie above the current ones
		camera.rotateEnd = Quaternion.Euler(20, 30, 10);
		camera.bNeedLerp = true;
		Engine.Frame();
		Assert.True(camera.bNeedLerp);
		for (int i = 0; i < 300 && camera.bNeedLerp; i++)
		{
			Engine.Frame();
		}
		Assert.False(camera.bNeedLerp);
		Assert.True(Quaternion.Dot(camera.transform.rotation, camera.rotateEnd) > 0.9999f);
	}

	[Fact]
	public void Repeal_UndoesTheNewestActionFirst_RedoRedoesTheLastUndone()
	{
		GlobalData.outerWritePath = Path.Combine(Path.GetTempPath(), "repeal-" + System.Guid.NewGuid().ToString("N")) + "/";
		GameObject exp = new GameObject("exp") { tag = "sceneExperience" };
		SceneExperience scene = exp.AddComponent<SceneExperience>();
		scene.objHPWindow = new GameObject("hp");
		HPFuntion hp = scene.objHPWindow.AddComponent<HPFuntion>();
		hp.toggleScaleConstraint = new GameObject().AddComponent<Toggle>();
		hp.toggleStretch = new GameObject().AddComponent<Toggle>();
		hp.toggleTiled = new GameObject().AddComponent<Toggle>();
		hp.sliderWidth = new GameObject().AddComponent<Slider>();
		hp.sliderLong = new GameObject().AddComponent<Slider>();
		hp.inputFieldWidth = new GameObject().AddComponent<InputField>();
		hp.inputFieldLong = new GameObject().AddComponent<InputField>();
		hp.sliderWidth.maxValue = hp.sliderLong.maxValue = 10000;
		// the sliders' listeners, as the window's Start adds them (it needs buttons this test has not)
		hp.sliderWidth.onValueChanged.AddListener(hp.SetSliderWidth);
		hp.sliderLong.onValueChanged.AddListener(hp.SetSliderLong);
		RepealControl repeal = new GameObject("repeal").AddComponent<RepealControl>();
		repeal.transform.SetParent(exp.transform);
		repeal.buttonUndo = new GameObject().AddComponent<Button>();
		repeal.buttonRedo = new GameObject().AddComponent<Button>();
		// a frame starts the components: the undo stack's Start finds the experience by its tag
		Engine.Frame();
		System.Func<string, GameObject> panel = n =>
		{
			GameObject g = new GameObject(n);
			g.AddComponent<MeshRenderer>();
			g.AddComponent<InfoRecord>();
			g.AddComponent<MaterialOperation>().classify_model = Classify_Model.huapian;
			return g;
		};
		GameObject a = panel("a"), b = panel("b");
		RepealControl.AddAction(OperationClassify.CreatHP, a);
		RepealControl.AddAction(OperationClassify.CreatHP, b);
		repeal.Undo();
		Assert.False(b.activeSelf);
		Assert.True(a.activeSelf);
		repeal.Undo();
		Assert.False(a.activeSelf);
		Assert.False(repeal.buttonUndo.interactable);
		Assert.Equal(new[] { a, b }, repeal.listRedo.Select(o => o.targetObj));
		Assert.All(repeal.listRedo, o => Assert.Equal(OperationClassify.DeleteHP, o.operationClassify));
		// redo brings back the panel undone last and puts its creation back on the undo stack;
		// its window shows its own 2:1 size and ratio with its constraint on, though the last ratio was 1
		a.transform.localScale = new Vector3(2, 1, 1);
		a.GetComponent<MaterialOperation>().boolScaleConstraint = true;
		repeal.Redo();
		Assert.Equal(new[] { 2000f, 1000f, 2f }, new[] { hp.sliderWidth.value, hp.sliderLong.value, hp.fscale });
		Assert.True(hp.toggleScaleConstraint.isOn);
		Assert.True(a.activeSelf);
		Assert.False(b.activeSelf);
		Assert.Same(a, GlobalData.objHPGameObject);
		Assert.True(scene.objHPWindow.activeSelf);
		OperationInfoStruct undo = Assert.Single(repeal.listUndo);
		Assert.Equal(OperationClassify.CreatHP, undo.operationClassify);
		Assert.Same(a, undo.targetObj);
		Assert.Same(b, Assert.Single(repeal.listRedo).targetObj);
		Assert.True(repeal.buttonUndo.interactable && repeal.buttonRedo.interactable);
		// a deleted from its window: undo brings it back, redo deletes it again, undo brings it back again
		a.SetActive(false);
		RepealControl.AddAction(OperationClassify.DeleteHP, a);
		repeal.Undo();
		Assert.True(a.activeSelf);
		repeal.Redo();
		Assert.False(a.activeSelf);
		repeal.Undo();
		Assert.True(a.activeSelf);
		// a texture change: its button stays off while the picture loads, so the entry is not taken twice;
		// the picture is missing, so the entry stays and the button comes back
		ProductShowStruct missing = new ProductShowStruct { TexturePath = "Undo/missing.png" };
		System.Action<Button> loaded = button =>
		{
			Assert.False(button.interactable);
			for (int i = 0; i < 300 && !button.interactable; i++)
			{
				System.Threading.Thread.Sleep(10);
				Engine.Frame();
			}
			Assert.True(button.interactable);
		};
		RepealControl.AddAction(OperationClassify.ChangeTexture, a, missing);
		repeal.Undo();
		loaded(repeal.buttonUndo);
		Assert.Equal(OperationClassify.ChangeTexture, repeal.listUndo[0].operationClassify);
		RepealControl.AddAction(OperationClassify.ChangeTexture, a, missing, false, default(Vector3), default(Vector3), false);
		repeal.Redo();
		loaded(repeal.buttonRedo);
		Assert.Equal(OperationClassify.ChangeTexture, repeal.listRedo[0].operationClassify);
	}
}
