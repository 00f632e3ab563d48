using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// J28-J31: the house modeller (GameMain: gallery ImageSelect, editor BuildHouse, 3D view ShowIn3D) and the switch from the showroom
public class ModellerTests
{
	const string Gallery = "Canvas/Gallery/";
	const string Plan = "Canvas/ScrollView/content/Image";
	const string Bed = "Canvas/Menu/Toggle_Styles/Plane_Styles/List/content/bed_1";

	/// <summary>New plan, open it (the chosen page is the gallery item that opens), then the editor's tools.</summary>
	static readonly string[] OpenNewPlan = { "wait 1", "click " + Gallery + "Button_New", "click " + Gallery + "rect/content/Image(Clone)", "wait 1" };

	static Dictionary<string, string> Prefs(PlayerRun run)
	{
		return File.ReadAllLines(Path.Combine(run.Documents, "prefs.txt")).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[2]);
	}

	static int Count(string screen, string text)
	{
		return screen.Split('\n').Count(l => l.Contains(text));
	}

	/// <summary>Opens the plan on the chosen page, draws a wall and goes back (the editor snapshots the plan as Image_&lt;page&gt;.png).</summary>
	static string[] DrawIn(int page)
	{
		return new[] { "click " + Gallery + "rect/content/Image(Clone)[" + page + "]", "wait 1", "click Canvas/Menu/Button_CreateWall", "drag " + Plan + " 200 0", "click Canvas/Menu/Button_Back", "wait 1" };
	}

	[Fact]
	public void Gallery_NewPageDelete_KeepsTheListAndEachPagesSnapshotAcrossRuns()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string[] back = { "drag " + Gallery + "rect 120 0", "wait 1" };
			string screen = run.Run("GameMain", false, new[] { "wait 1", "click " + Gallery + "Button_New", "click " + Gallery + "Button_New", "click " + Gallery + "Button_New",
				"click " + Gallery + "Button_New", "wait 1" }.Concat(DrawIn(3)).Concat(back).Concat(back).Concat(DrawIn(1)).Concat(back).Concat(DrawIn(0)).Concat(new[]
			{
				"drag " + Gallery + "rect -120 0", "wait 1", "show " + Gallery + "Text_ImageNum", "click " + Gallery + "Delete", "click " + Gallery + "DeleteMessageBox/Button_Delete", "wait 1",
				"show " + Gallery + "rect",
			}).ToArray());
			Assert.Contains("text=\"FloorPlan2\"", screen);
			// the page that moves into the deleted page's place is the chosen one
			Assert.Equal(new[] { false, true, false }, screen.Split('\n').Where(l => l.Contains("Image(Clone)")).Select(l => !l.Contains("disabled")));
			Dictionary<string, string> prefs = Prefs(run);
			Assert.Equal("3", prefs["count"]);
			Assert.Equal("2", prefs["currentItemIndex1"]);
			// the deleted plan's walls go with it
			Assert.DoesNotContain(prefs.Keys, k => k.StartsWith("1_wall") || k == "WallCount_1");

			screen = run.Run("GameMain", false, "wait 1", "show " + Gallery.TrimEnd('/'));
			// pages 1 and 3 of the three left keep the snapshots of the former pages 1 and 4
			Assert.Equal(new[] { true, false, true }, screen.Split('\n').Where(l => l.Contains("Image(Clone)")).Select(l => l.Contains("image=")));
			Assert.Contains(Gallery + "Text_ImageNum  text=\"FloorPlan3\"", screen);
			Assert.DoesNotContain("Exception", run.Log);
		}
	}

	[Fact]
	public void Editor_WallRoomAndFurniture_AreSavedRestoredAndSnapshotted()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string screen = run.Run("GameMain", false, OpenNewPlan.Concat(new[]
			{
				"click Canvas/Menu/Button_CreateWall", "drag " + Plan + " 200 0",
				"click Canvas/Menu/Button_CreateQuadrangle", "drag " + Plan + " -150 -100",
				"click Canvas/Menu/Button_Add", "wait 2", "drag " + Bed + " -300 50",
				"click Canvas/Menu/Button_Back", "wait 1", "show " + Gallery + "rect",
				"click " + Gallery + "rect/content/Image(Clone)", "wait 1", "show " + Plan,
			}).ToArray());
			Assert.Contains("Image(Clone)  image= button <Item>", screen);
			Assert.True(File.Exists(Path.Combine(run.Documents, "Image", "Image_0.png")));
			Assert.Equal(5, Count(screen, Plan + "/wall(Clone)"));
			Assert.Equal(1, Count(screen, Plan + "/floor(Clone)"));
			Assert.Equal(1, Count(screen, Plan + "/bed_1(Clone)"));
			Dictionary<string, string> prefs = Prefs(run);
			Assert.Equal(new[] { "5", "1", "1", "bed_1" }, new[] { prefs["WallCount_0"], prefs["FloorCount_0"], prefs["FurnitureCount_0"], prefs["0_Furniture0Name"] });
		}
	}

	[Fact]
	public void View3D_PlacesTheSavedWallAndGoesBack()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string screen = run.Run("GameMain", false, OpenNewPlan.Concat(new[]
			{
				"click Canvas/Menu/Button_CreateWall", "drag " + Plan + " 200 0", "click Canvas/Menu/Button_3D", "wait 1", "show",
				"log 世界锚点", "click Canvas/Button_Back", "wait 1", "show " + Plan,
			}).ToArray());
			Assert.Contains("\nwall(Clone)\n", screen);
			Assert.Contains("世界锚点开始0:(512.0, 0.0, 384.0)", screen);
			Assert.Contains("世界锚点结束0:(712.0, 0.0, 384.0)", screen);
			Assert.Contains(Plan + "/wall(Clone)  <Wall>", screen);
		}
	}

	[Fact]
	public void Modeling_SwitchesFromShowroomToModellerAndBack()
	{
		using (PlayerRun run = new PlayerRun())
		{
			string screen = run.Run("Main", false, "wait 1", "click Modeling/Button_Modeling", "wait 1", "show Canvas/Gallery", "drag " + Gallery + "rect 120 0", "wait 1",
				"click " + Gallery + "Button_New", "click Canvas/Modeling/Button_Showroom", "wait 1", "show MasterControl/loginControl", "click Modeling/Button_Modeling", "wait 1",
				"show Canvas/Gallery", "click " + Gallery + "Delete", "click " + Gallery + "DeleteMessageBox/Button_Delete", "wait 1", "drag " + Gallery + "rect 120 0", "wait 1");
			Assert.Contains(Gallery + "Button_New  button", screen);
			Assert.Contains("MasterControl/loginControl/loginWindow", screen);
			// the second visit lists the plan made on the first
			Assert.Contains(Gallery + "Text_ImageNum  text=\"FloorPlan1\"", screen);
			// dragging the empty gallery, at first and after its last plan is deleted, snaps to nothing
			Assert.DoesNotContain("at ScrollRectManager.", run.Log);
		}
	}

	[Fact]
	public void Room_WallsRunAlongTheSidesBetweenTheCorners()
	{
		using (PlayerRun run = new PlayerRun())
		{
			// 从 (512,384) 向左下拖出 150x100 的房间; 墙厚 10: 上下两面墙缩进半个墙厚, 夹在左右两面墙之间
			run.Run("GameMain", false, OpenNewPlan.Concat(new[] { "click Canvas/Menu/Button_CreateQuadrangle", "drag " + Plan + " -150 -100" }).ToArray());
			Dictionary<string, string> prefs = Prefs(run);
			string[] walls = Enumerable.Range(0, 4).Select(i => string.Join(" ", new[] { "Start.X", "Start.Y", "End.X", "End.Y" }.Select(k => prefs["0_wall" + i + k]))).ToArray();
			Assert.Equal(new[] { "512 384 512 284", "507 289 367 289", "362 284 362 384", "367 379 507 379" }, walls);
			Assert.Equal(new[] { "150", "100", "362", "284" }, new[] { prefs["0_floor0Width"], prefs["0_floor0Height"], prefs["0_floor0End.X"], prefs["0_floor0End.Y"] });
		}
	}

	static LineVO Line(float x1, float y1, float x2, float y2)
	{
		return new LineVO { startPoint = new UnityEngine.Vector3(x1, y1, 0), endPoint = new UnityEngine.Vector3(x2, y2, 0) };
	}

	/// <summary>The plan's line geometry: which side of a line a point lies on, and where segments cross.</summary>
	[Fact]
	public void Lines_SidesAndCrossings()
	{
		LineVO rising = Line(0, 0, 10, 5);
		Assert.Equal(new[] { 1, -1, 0 }, new[] { rising.PointToLinear(new UnityEngine.Vector3(2, 4, 0)), rising.PointToLinear(new UnityEngine.Vector3(8, 1, 0)), rising.PointToLinear(new UnityEngine.Vector3(4, 2, 0)) });
		Assert.True(rising.OnOneSide(Line(0, 3, 4, 8)));
		Assert.False(rising.OnOneSide(Line(2, 4, 8, 1)));

		// 平行线与只碰到对方直线的线段不相交; 真正相交的线段 (含竖线) 交点在两线上
		rising.CheckCross(Line(0, 2, 10, 7));
		rising.CheckCross(Line(4, 3, 4, 9));
		Assert.Empty(rising.crossList);
		rising.CheckCross(Line(4, -1, 4, 9));
		rising.CalcCross(Line(6, 0, 6, 9));
		Assert.Equal(new[] { new UnityEngine.Vector3(4, 2, 0), new UnityEngine.Vector3(6, 3, 0) }, rising.crossList.Select(c => c.point));
	}
}
