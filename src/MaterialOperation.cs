/*
 * Lays a product texture onto the mesh of a scene surface and lets the user rotate it, slide it or
 * resize the tile through pointer events. Start loads any per-scene texture, adds helper
 * components, registers this instance's methods in static per-group delegate arrays and caches the
 * mesh's vertices and UVs. A pointer press picks an action from MasterControl.intCMRFunID: 1
 * applies GlobalData.texCurrentProduct through SetTextureControl, 3 turns the texture by 45
 * degrees, and dragging in mode 2 shifts the UVs or moves the object. UVs come from UVSmart, which
 * maps vertex positions to texture repeats, followed by UVRotate, which applies degree. The static
 * arrays are shared by every instance and persist until ReleaseDelegate.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using FenmeLix;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MaterialOperation : MonoBehaviour ,IPointerDownHandler , IDragHandler , IBeginDragHandler , IEndDragHandler
{
	

	#region 场景信息
	private List<CommonScenesStruct> commonScenesStruct = new List<CommonScenesStruct>();//场景平面化建筑
	#endregion

	private Vector3 worldPosition;//UGUI EventTrigger 点击世界坐标
	/// <summary>
	/// Values 0 to 20 index the 21-slot static arrays below; none (0) marks an ungrouped tile, and
	/// CollectDelegate never fills slot 0.
	/// </summary>
	public enum intGroup
	{
		none = 0,
		one, two ,three, four, five, six, seven, eight, nine, ten, eleven, twelve, thirteen, fourteen, fifteen, sixteen, seventeen, eighteen, nineteen, twenty,
	}
	public intGroup nowGroupNum;
	
	private delegate void AllSetTexture ();//瓷砖调用的方法
	/// <summary>
	/// Each slot is a multicast delegate, so invoking allSetTexture[g] calls SetTexture on every
	/// instance registered in group g.
	/// </summary>
	private static AllSetTexture[] allSetTexture = new AllSetTexture[21];// 锁定群体瓷砖方法
 
	private delegate void AllUVRotate ();//选中的图片调整角度方法
	private static AllUVRotate[] allUVRotate = new AllUVRotate[21];//选中的绕角度范围调整
	public delegate void AllChangeRectY (float changeRectY);//选中的绕角度范围调整
	private static AllChangeRectY[] allChangeRectY = new AllChangeRectY[21];//选中的绕角度范围调整
	/// <summary>
	/// Copied from the group's allChangeRectY slot before this instance is handed to
	/// sceneExperience.OpenUpDown.
	/// </summary>
	public AllChangeRectY nowChangeRectY;

	/// <summary>
	/// Sum of world positions of the bodaxian and jiaohua tiles in each group; dividing by
	/// AllObjectNum gives the group centroid, e.g. tiles at x=0 and x=2 give sum 2, count 2,
	/// centroid x=1.
	/// </summary>
	private static Vector3[] AllTransform = new Vector3[21];	//存放选中所有分组的瓷砖
	private static int[] AllObjectNum = new int[21];
	
	/// <summary>
	/// Set to 1000 times localScale; UVSmart multiplies a vertex offset by it and divides by width,
	/// e.g. scale 1, offset 0.6, width 600 gives 1.0 texture repeats.
	/// </summary>
	private Vector2 vector2ScaleValue;//矢量（缩放值）记录承载物的x，y范围大小[没有承载物，默认值为500]
	/// <summary>
	/// GetMeshType_int only returns 1 or 2; SetTexture, rotation and dragging work on UVs only when
	/// this is 1, and 2 routes to ChangeTextures.
	/// </summary>
	private int intMeshType = 1;//Mesh 分类 ， 1.平面 。2.非平面 。3.斜平面

	/// <summary>
	/// UVs captured in Start and ResetScript; ChangeTextures scales them and the ChangeUVSizeFor
	/// methods sort vertices by their offset from the UV centre.
	/// </summary>
	private Vector2[] oldUV;	//旧的UV值
	private Vector2[] newUV;
	private Vector2[] realUV;
	private Vector2 centerUV;
	
	/// <summary>
	/// ChangeUVSizeFor methods overwrite entries in place and write them back to the mesh, so after
	/// a resize this holds the resized vertices; MoveUVFun offsets from it.
	/// </summary>
	private Vector3[] oldMeshPos;	//旧的MeshPos值
	private Vector3[] newMeshPos;//新的refMeshPos值
	private Vector3 centerPos;
	
	/// <summary>
	/// Rotation applied by UVRotate; each 45-degree step adds 45 and takes % 360.
	/// </summary>
	private float degree;//物体偏转角度
	private Mesh mesh;

	/// <summary>
	/// Tile size in the same units as PicSizeW and PicSizeH, or texture pixels; dividing by 1000
	/// gives world units, so height 600 becomes a 0.6 strip and height/2000 its half, 0.3.
	/// </summary>
	public int width;
	public int height;
	public FenmeLix.Classify_Model classify_model ;
	private Vector3 oldPos = Vector3.zero; //原始点位置
	/// <summary>
	/// Running local-space drag offset; MoveUVFun receives the whole total each time because it
	/// always offsets from oldMeshPos.
	/// </summary>
	private Vector3 localPos = Vector3.zero;//本地世界坐标位置
    public float MeshScale = 1f;
	private bool bChangedTexture;//mes是否切换材质
	public bool boolScaleConstraint;//mes是否进行缩放
	private InfoRecord infoRecord;//mes身上材质信息
	private SceneExperience sceneExperience;


	void Awake ()
	{
		
	}

	void Start ()
	{
		// Only the entry whose ID equals MasterControl.senceid is used; Cz holds '+'-separated
		// entries, each split on '_' into a material name and a file name under
		// GlobalData.outerWritePath.
		for(int i = 0 ; i < GlobalData.listCommonScenes.Count ; i ++)
		{
			CommonScenesStruct cs = GlobalData.listCommonScenes[i];
			
			if(cs.ID == MasterControl.senceid)
			{
				if(!GlobalData.listCommonScenes[i].Cz.Equals(string.Empty))
				{
					string[] cz = GlobalData.listCommonScenes[i].Cz.Split('+');
					for(int k = 0 ; k < cz.Length ; k ++)
					{
						string[] cz_2 = cz[k].Split('_');
						Debug.Log(gameObject.renderer.material.name);
						if(gameObject.renderer.material.name .Equals(cz_2[0]))
							StartCoroutine(Czpt("file://"+GlobalData.outerWritePath+cz_2[1]));
					}
				}
			}
		}
		// Paired with MasterControl.LoadingFinish at the end of Start.
		MasterControl.StartAllLoading ();
		sceneExperience = GameObject.FindWithTag("sceneExperience").GetComponent<SceneExperience>();
		if((infoRecord=gameObject.GetComponent<InfoRecord>())==null)
		{
			infoRecord=gameObject.AddComponent<InfoRecord>();
		}
		if(gameObject.GetComponent<RectTransform>()==null)
		{
			gameObject.AddComponent<RectTransform>();
		}
		if(gameObject.GetComponent<DropMe>()==null)
		{
			gameObject.AddComponent<DropMe>();
		}
		// Runs once per instance; because the arrays are static, calling it again would register
		// this tile twice.
		CollectDelegate();//选中瓷砖收集方法
		intMeshType = GetMeshType_int ();//判断Mesh 是否是平面
        // localRotation.x is a quaternion component, not an Euler angle.
        if (transform.localRotation.x != 1)
        {
            MeshScale = transform.localScale.x; // 设置mesh比例
        }
		// Must be set before AgainPave and ChangeUVSize, since UVSmart reads it.
		vector2ScaleValue.x = 1000 * transform.localScale.x; // 设置比例矢量
		vector2ScaleValue.y = 1000 * transform.localScale.y;

		if (classify_model == FenmeLix.Classify_Model.huapian)// 设置花片tag
			gameObject.tag = "HP";
		if (this.GetComponent<MeshCollider> () == null)//设置碰撞系统
			gameObject.AddComponent<MeshCollider> ();
		// MeshFilter.mesh gives this renderer its own mesh instance, so the UV and vertex edits
		// below do not alter the shared asset.
		mesh = gameObject.GetComponent<MeshFilter> ().mesh;
		
		oldMeshPos = mesh.vertices;	//获取图形Mesh信息
		newMeshPos = new Vector3[oldMeshPos.Length];

		oldUV = mesh.uv;//获取图形uv信息
		newUV = new Vector2[oldUV.Length];
		realUV = new Vector2[oldUV.Length];

		// GetDegree reads mesh, so it must follow the assignment above; a 0/0 ratio inside it
		// yields NaN, which is replaced by 0 here.
		degree = GetDegree ();
		if(float.IsNaN(degree))
			degree = 0;

		renderer.material.color = Color.white;
		AgainPave ();
		ChangeUVSize();
		MasterControl.LoadingFinish ();
	}

	/// <summary>
	/// Clears the current texture and unloads unused assets before loading; the 0x0 mipmapped
	/// texture is resized by LoadImageIntoTexture, and on a load error the material keeps a null
	/// texture.
	/// </summary>
	IEnumerator Czpt(string _pathStr)
	{
		Debug.Log(_pathStr);
		gameObject.renderer.material.mainTexture = null;
		Resources.UnloadUnusedAssets();
		Texture2D userBig = null;
		userBig = new Texture2D(0,0,TextureFormat.ARGB32 , true);
		userBig.filterMode=FilterMode.Trilinear;
		userBig.wrapMode=TextureWrapMode.Repeat;
		userBig.mipMapBias=-0.5f;
		userBig.anisoLevel=16;
		WWW _productWWW = new WWW(_pathStr);
		yield return _productWWW;
		if(_productWWW.error==null)
		{
			_productWWW.LoadImageIntoTexture(userBig);
			gameObject.renderer.material.mainTexture = userBig;
			gameObject.renderer.material.mainTexture.wrapMode=TextureWrapMode.Repeat;
		}
	}


	/// <summary>
	/// Each model tests one bit of the product's Classify byte, e.g. yaoxian needs the 01000000
	/// bit, so Classify 01000100 passes and 00000100 is refused; all and unlisted models always
	/// pass.
	/// </summary>
	private bool WhetherPaste() //判断承载物能否允许平铺
	{
		switch (classify_model) {
		case Classify_Model.all:
			return true;
		case Classify_Model.yaoxian:
			if ((GlobalData.curentProductStruct.Classify & Convert.ToByte ("01000000", 2)) == 0)
				return false;
			break;
		case Classify_Model.huapian:
			if ((GlobalData.curentProductStruct.Classify & Convert.ToByte ("00100000", 2)) == 0)
				return false;
			break;
		case Classify_Model.qiangmian:
			if ((GlobalData.curentProductStruct.Classify & Convert.ToByte ("00010000", 2)) == 0)
				return false;
			break;
		case Classify_Model.beijingqiang:
			if ((GlobalData.curentProductStruct.Classify & Convert.ToByte ("00001000", 2)) == 0)
				return false;
			break;
		case Classify_Model.dimian:
			if ((GlobalData.curentProductStruct.Classify & Convert.ToByte ("00000100", 2)) == 0)
				return false;
			break;
		case Classify_Model.bodaxian:
			if ((GlobalData.curentProductStruct.Classify & Convert.ToByte ("00000010", 2)) == 0)
				return false;
			break;
		case Classify_Model.pinghua:
			if ((GlobalData.curentProductStruct.Classify & Convert.ToByte ("00000001", 2)) == 0)
				return false;
			break;
		default:
			return true;
		}
		return true;
	}

	void CollectDelegate()
	{
		// Group 0 tiles register nothing and are handled one at a time.
		if (nowGroupNum != intGroup.none) {
			allSetTexture [(int)nowGroupNum] += SetTexture;//收集当前群组中所有瓷砖的方法
			allUVRotate [(int)nowGroupNum] += NewUVRotate;//收集当前群组中所有UVRotate 的方法
			// Only bodaxian and jiaohua tiles add to the centroid sums, and only once in Start, so
			// the centroid covers just the tiles that have started.
			if (classify_model == FenmeLix.Classify_Model.bodaxian) {
				AllTransform [(int)nowGroupNum] += transform.position;
				AllObjectNum [(int)nowGroupNum] += 1;
			}
			if (classify_model == FenmeLix.Classify_Model.jiaohua) {
				AllTransform [(int)nowGroupNum] += transform.position;
				AllObjectNum [(int)nowGroupNum] += 1;
			}
			if(classify_model == FenmeLix.Classify_Model.yaoxian)
			{
				allChangeRectY [(int)nowGroupNum] += ChangeRectY;//收集当前群组中所有ChangeRectY 的方法
			}
		}
	}

    /// <summary>
    /// Runs every time the component is disabled, not only on destroy.
    /// </summary>
    public void OnDisable()
    {
        Resources.UnloadUnusedAssets();
    }




    /// <summary>
    /// Gives every array a fresh empty instance; without it, delegates of earlier tiles stay in the
    /// slots and group centroids keep their old sums.
    /// </summary>
    public static void ReleaseDelegate() //释放分组
	{
		allSetTexture = new AllSetTexture[21];
		allUVRotate = new AllUVRotate[21];
		allChangeRectY = new AllChangeRectY[21];
		AllTransform = new Vector3[21];
		AllObjectNum = new int[21];
	}

	/// <summary>
	/// Shifts this tile's world y; reached through the group's allChangeRectY slot, so every
	/// yaoxian tile in the group moves by the same amount.
	/// </summary>
	private void ChangeRectY(float _changeRectY)
	{
		Transform transform = this.GetComponent<Transform>();
		Vector3 temptBoardLeg = transform.position;
		temptBoardLeg.y += _changeRectY;
		transform.position = temptBoardLeg;
	}

	/// <summary>
	/// 重置此脚本 (已经贴好的瓦片撤销操作)
	/// </summary>
	public void ResetScript(bool isHP)
	{
		if (isHP) 
		{
			classify_model = FenmeLix.Classify_Model.huapian;
			// Dividing by the local bounds makes the world size width*MeshScale/1000, e.g. width
			// 300, MeshScale 1, bounds.x 0.5 gives scale 0.6 and a 0.3-unit tile.
			gameObject.transform.localScale = new Vector3(width * MeshScale / 1000 / mesh.bounds.size.x, height * MeshScale / 1000 / mesh.bounds.size.y,1);
            // A MeshScale above 90 replaces that scale with MeshScale itself and sets both sliders
            // to MeshScale*10.
            if (MeshScale > 90)
            {
                gameObject.transform.localScale = new Vector3(MeshScale,MeshScale,1);
                sceneExperience.objHPWindow.GetComponent<HPFuntion>().sliderWidth.value = MeshScale * 10;
                sceneExperience.objHPWindow.GetComponent<HPFuntion>().sliderLong.value = MeshScale * 10;
            }
		}
		else {
			classify_model = FenmeLix.Classify_Model.all;
		}
		mesh = gameObject.GetComponent<MeshFilter> ().mesh;
		vector2ScaleValue.x = 1000 * transform.localScale.x;
        vector2ScaleValue.y = 1000* transform.localScale.y;
		
		oldUV = mesh.uv;//获取图形uv信息
        newUV = new Vector2[oldUV.Length];
        realUV = new Vector2[oldUV.Length];
		
		// Passing the vertices twice measures each vertex from vertex 0 with no offset, so the
		// texture starts at vertex 0 before rotation by degree.
		UVSmart(mesh.vertices, mesh.vertices, width, height, ref newUV);
		for (int i = 0; i < newUV.Length; i++) {
			UVRotate (newUV [i], width, height, degree, out realUV [i]);
		}
		renderer.material.mainTexture = renderer.material.mainTexture;
		mesh.uv = realUV;
	}

	/// <summary>
	/// 重新铺图，解决pot JPG 问题
	/// </summary>
	void AgainPave()
	{
		if (renderer.material.mainTexture == null)
			return;
		// Returns early when either side is a power of two; only textures with two
		// non-power-of-two sides get Repeat wrapping and UVs rebuilt from oldUV.
		if (Mathf.IsPowerOfTwo(renderer.material.mainTexture.width) || Mathf.IsPowerOfTwo(renderer.material.mainTexture.height))
			return;
			renderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
			Vector2[] newuv = new Vector2[oldUV.Length];
			for (int i = 0;i < newuv.Length;i++) {
				newuv[i] = new Vector2(oldUV[i].x*width / width,oldUV[i].y*height / height);
			}
			mesh.uv = newuv;
	}
	/// <summary>
	/// 判断是否为平面
	/// </summary>
	/// <returns>The mesh type int.</returns>
	private int GetMeshType_int()
	{
		Mesh mesh = this.GetComponent<MeshFilter>().mesh;  
		Vector3[] normals = mesh.normals;
		
		// Vector3 == compares with a small tolerance; a mesh whose normals all match the first, or
		// that has at most one normal, counts as flat (1).
		for(int i=1;i<normals.Length;i++)
		{
			if(normals[0]!=normals[i])
				return 2;
		}
		return 1;
		
	}

	void MipMapPic()
	{
		// Changes the shared product texture, so every material using it gets the new sampling.
		GlobalData.texCurrentProduct.filterMode = FilterMode.Trilinear;
		GlobalData.texCurrentProduct.anisoLevel = 16;
		GlobalData.texCurrentProduct.mipMapBias = -0.5f;
	}
	float GetDegree()
	{
		if(this.gameObject.tag=="HP")
			return 0;
		if(width== 0 || height == 0)
			return 0;
		Vector2 v1 = new Vector2(0,0);
		Vector2 v2 = new Vector2(0,0);
		// Compares the direction of edge vertex0→vertex1 in space (x negated) with the same edge
		// in pixel space and returns the difference in degrees, e.g. a 45-degree space edge over a
		// UV edge along u gives 45; a UV edge along v gives Atan(±infinity), i.e. ±90.
		v1.x = -(mesh.vertices[1].x - mesh.vertices[0].x);
		v1.y = (mesh.vertices[1].y - mesh.vertices[0].y);
		//三角形第1个顶点对应第2个纹理坐标 - 三角形第1个顶点对应第1个纹理坐标

		v2 = mesh.uv[1] - mesh.uv[0];
		v2.x *= width;
		v2.y *= height;
		
		
		return (Mathf.Atan(v1.y / v1.x) -
		        Mathf.Atan(v2.y / v2.x)) / Mathf.PI * 180;
	}
	
	/// <summary>
	/// 铺平图片
	/// </summary>
	private void ChangeTextures()
	{
		// Used for non-flat meshes: each axis of oldUV is scaled by width/picSize, e.g. width 1000
		// over picSize_X 500 doubles u, so the texture repeats twice as often.
		if(GlobalData.texCurrentProduct!=null)
		{
			// MipMapPic runs before the permission check, so sampling changes even when the hint
			// is shown.
			MipMapPic();
			int picSize_X = GlobalData.curentProductStruct.PicSizeW != 0 ? GlobalData.curentProductStruct.PicSizeW : GlobalData.texCurrentProduct.width;
			int picSize_Y = GlobalData.curentProductStruct.PicSizeH != 0 ? GlobalData.curentProductStruct.PicSizeH : GlobalData.texCurrentProduct.height;
			if (!WhetherPaste()) {
				MasterControl.OpenHint ("PAVE_LIMIT_ERROR", GeneralHint.YESONLY);
				return;
			}
			if (GameObject.FindWithTag ("surface")!=null)//设置表面反射形式
				GameObject.FindWithTag ("surface").GetComponent<SurfaceBackground> ().SetReflect ((float)GlobalData.curentProductStruct.Reflect / 100);
			
			bChangedTexture = true;
			Vector2[] newuv = new Vector2[oldUV.Length];
			for (int i = 0;i < newuv.Length;i++) {
				newuv[i] = new Vector2(oldUV[i].x * width / picSize_X,oldUV[i].y*height / picSize_Y);
			}
			renderer.material.mainTexture = null;		
			renderer.material.mainTexture = GlobalData.texCurrentProduct;
			mesh.uv = newuv;
			Resources.UnloadUnusedAssets();
		}
	}
	
	/// <summary>
	/// 铺设参数修改
	/// </summary>
	public void SetTexture()
	{
		infoRecord.productShowStruct = GlobalData.curentProductStruct;
		if(intMeshType == 1)
		{
			if(GlobalData.texCurrentProduct!=null)
			{
				MipMapPic();
				// A nonzero PicSizeW/PicSizeH from the product wins; zero falls back to the
				// texture's pixel size.
				width = GlobalData.curentProductStruct.PicSizeW != 0 ? GlobalData.curentProductStruct.PicSizeW : GlobalData.texCurrentProduct.width;
				height = GlobalData.curentProductStruct.PicSizeH != 0 ? GlobalData.curentProductStruct.PicSizeH : GlobalData.texCurrentProduct.height;
	//判断铺设参数修改是否允许铺设			
				if (!WhetherPaste()) {
					MasterControl.OpenHint ("PAVE_LIMIT_ERROR", GeneralHint.YESONLY);
					return;
				}
				bChangedTexture = true;
				GlobalData.texCurrentProduct.wrapMode = TextureWrapMode.Repeat;
				renderer.material.mainTexture = null;
				renderer.material.mainTexture = GlobalData.texCurrentProduct;
				Resources.UnloadUnusedAssets();
				if (classify_model == Classify_Model.huapian) {//判断是不是花片
					Debug.Log (new Vector3 (width * MeshScale / 1000, height * MeshScale / 1000, 1) + "  "+mesh.bounds.size);
					// Same sizing formula as ResetScript; vector2ScaleValue is recomputed after it
					// because UVSmart must see the new scale.
					gameObject.transform.localScale = new Vector3 (width * MeshScale / 1000 / mesh.bounds.size.x, height * MeshScale / 1000 / mesh.bounds.size.y, 1);
					GameObject objSceneExperience = GameObject.FindWithTag("MasterControl").GetComponent<MasterControl>().objSceneExperience;
					HPFuntion.intSize_Width = width;
					HPFuntion.intSize_Long = height;
					objSceneExperience.GetComponent<SceneExperience> ().objHPWindow.GetComponent<HPFuntion> ().sliderWidth.value = width;
					objSceneExperience.GetComponent<SceneExperience> ().objHPWindow.GetComponent<HPFuntion> ().sliderLong.value = height;
					objSceneExperience.GetComponent<SceneExperience> ().OpenHPWindow ();
					mesh = gameObject.GetComponent<MeshFilter> ().mesh;
					vector2ScaleValue.x = 1000 * transform.localScale.x;
					vector2ScaleValue.y = 1000 * transform.localScale.y;
				}

				if(GameObject.FindWithTag ("surface")!=null)//设置表面反射形式
					GameObject.FindWithTag ("surface").GetComponent<SurfaceBackground> ().SetReflect((float)GlobalData.curentProductStruct.Reflect/100);
				
				// For these models ChangeUVSize rebuilds the mesh to width by height first;
				// UVSmart then writes only u (yaoxian, bodaxian) or nothing (jiaohua), so v, or
				// both axes for jiaohua, keep the 0/1 edge values ChangeUVSize set.
				if(classify_model == Classify_Model.yaoxian || classify_model == Classify_Model.bodaxian || classify_model == Classify_Model.jiaohua)
                {
					ChangeUVSize();
					UVSmart(mesh.vertices, mesh.vertices, width, height, ref newUV);
				}
				if(classify_model == Classify_Model.yaoxian)
				{
					// For an ungrouped tile this reads slot 0, which CollectDelegate never fills,
					// so it is null.
					nowChangeRectY = allChangeRectY[(int)nowGroupNum];
					sceneExperience.OpenUpDown(this);
				}

				UVSmart(mesh.vertices, mesh.vertices, width, height, ref newUV);
				for(int i=0;i<newUV.Length;i++)
				{
					UVRotate(newUV[i],width,height,degree,out realUV[i]);
				}
				renderer.material.mainTexture = renderer.material.mainTexture;
				mesh.uv = realUV;

			}
		}
		else
		{
			// Non-flat meshes are only rescaled, never rotated, and ChangeTextures does its own
			// asset unload.
			ChangeTextures();
			return;
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// 异步线程显示闪烁效果
	/// </summary>
	/// <returns></returns>
	public IEnumerator ToShow()
	{
		// Fades to blue and back to white over 0.5 s each; callers must start it with
		// StartCoroutine.
		iTween.ColorTo(this.gameObject, Color.blue, 0.5f);
		yield return new WaitForSeconds(0.5f);
		iTween.ColorTo(this.gameObject, Color.white, 0.5f);
	}


	//与版刀调整有关的函数//
	private void ChangeUVSize ()
	{
		// Models other than these three leave the mesh untouched.
		if (classify_model == FenmeLix.Classify_Model.yaoxian) {
			ChangeUVSizeForYaoXian ();
		} else if (classify_model == FenmeLix.Classify_Model.bodaxian) {
			ChangeUVSizeForBoDaXian ();
		} else if (classify_model == FenmeLix.Classify_Model.jiaohua) {
			ChangeUVSizeForJiaoHua ();
		}
	}
	
	private void ChangeUVSizeForYaoXian ()
	{
		// The collider is removed before the vertices change and added again after, so the new
		// collider is built from the resized mesh.
		DestroyImmediate (this.GetComponent<MeshCollider> ());
        CalculateCenterForUVMesh();
		for (int i = 0; i < newUV.Length; i++) {
			Vector2 offsetUV = oldUV [i] - centerUV;
			// Only the sign of offsetUV.y matters, since both x branches are identical: vertices
			// above the UV centre go to the top edge (v=1, y=centre+height/2000), others to the
			// bottom, e.g. height 600 gives a strip from centre-0.3 to centre+0.3.
			if (offsetUV.x > 0) {
				if (offsetUV.y > 0) {
					newUV [i].y = 1;
					oldMeshPos [i].y = centerPos.y + (float)height / 2000;
				} else {
					newUV [i].y = 0;
					oldMeshPos [i].y = centerPos.y - (float)height / 2000;
				}
			} else {
				if (offsetUV.y > 0) {
					newUV [i].y = 1;
					oldMeshPos [i].y = centerPos.y + (float)height / 2000;
				} else {
					newUV [i].y = 0;
					oldMeshPos [i].y = centerPos.y - (float)height / 2000;
				}
			}

		}
		MeshFilter meshFilter = this.GetComponent<MeshFilter> ();
		meshFilter.mesh.vertices = oldMeshPos;
		meshFilter.mesh.RecalculateBounds ();
		this.gameObject.AddComponent<MeshCollider> ();
	}
	
	private void ChangeUVSizeForBoDaXian ()
	{
		DestroyImmediate (this.GetComponent<MeshCollider> ());
		CalculateCenterForUVMesh ();
		for (int i = 0; i < newUV.Length; i++) {
			newUV [i].x = oldUV [i].x * 1;
			Vector2 offsetUV = oldUV [i] - centerUV;
			if (offsetUV.x > 0) {
				if (offsetUV.y > 0) {
					newUV [i].y = 1;
					oldMeshPos [i].y = centerPos.y + (float)height / 2000;
				} else {
					newUV [i].y = 0;
					oldMeshPos [i].y = centerPos.y - (float)height / 2000;
				}
			} else {
				if (offsetUV.y > 0) {
					newUV [i].y = 1;
					oldMeshPos [i].y = centerPos.y + (float)height / 2000;
				} else {
					newUV [i].y = 0;
					oldMeshPos [i].y = centerPos.y - (float)height / 2000;
				}
			}
		}
		// Read before the vertices are written back, so mesh still holds the old vertex 0; the
		// difference is how far that edge moved, e.g. y from -0.5 to -0.3 gives 0.2.
		float heightOffSet = (oldMeshPos [0].y - mesh.vertices [0].y) * 1;

		// Group centroid stored as (z, x); the tile moves by heightOffSet away from or toward it
		// along whichever axis it is offset on, with Approximately deciding which axis it sits on
		// and the last branch shifting x down.
		Vector2 tempRoundPos = new Vector2 (AllTransform [(int)nowGroupNum].z / AllObjectNum [(int)nowGroupNum], AllTransform [(int)nowGroupNum].x / AllObjectNum [(int)nowGroupNum]);
		Vector3 nowTransform = this.transform.position;
		if (nowTransform.z > tempRoundPos.x && Approximately (nowTransform.x, tempRoundPos.y)) {
			nowTransform.z += heightOffSet;
		} else if (nowTransform.z < tempRoundPos.x && Approximately (nowTransform.x, tempRoundPos.y)) {
			nowTransform.z -= heightOffSet;
		} else if (nowTransform.x > tempRoundPos.y && Approximately (nowTransform.z, tempRoundPos.x)) {
			nowTransform.x += heightOffSet;
		} else {
			nowTransform.x -= heightOffSet;
		}

		this.transform.position = nowTransform;

		MeshFilter meshFilter = this.GetComponent<MeshFilter> ();
		meshFilter.mesh.vertices = oldMeshPos;
		meshFilter.mesh.RecalculateBounds ();
		this.gameObject.AddComponent<MeshCollider> ();
	}
	
	private void ChangeUVSizeForJiaoHua ()
	{
		DestroyImmediate (this.GetComponent<MeshCollider> ());
		CalculateCenterForUVMesh ();
		for (int i = 0; i < newUV.Length; i++) {
			Vector2 offsetUV = oldUV [i] - centerUV;
			// Both axes are remapped to full 0..1 UV corners, with x mirrored: a vertex right of
			// the UV centre goes to centerPos.x - width/2000, so the tile becomes width/1000 by
			// height/1000.
			if (offsetUV.x > 0) {
				if (offsetUV.y > 0) {
					newUV [i].x = 1;
					newUV [i].y = 1;
					oldMeshPos [i].x = centerPos.x - (float)width / 2000 ;
					oldMeshPos [i].y = centerPos.y + (float)height / 2000;
				} else {
					newUV [i].x = 1;
					newUV [i].y = 0;
					oldMeshPos [i].x = centerPos.x - (float)width/ 2000 ;
					oldMeshPos [i].y = centerPos.y - (float)height / 2000;
				}
			} else {
				if (offsetUV.y > 0) {
					newUV [i].x = 0;
					newUV [i].y = 1;
					oldMeshPos [i].x = centerPos.x + (float)width / 2000 ;
					oldMeshPos [i].y = centerPos.y + (float)height / 2000;
				} else {
					newUV [i].x = 0;
					newUV [i].y = 0;
					oldMeshPos [i].x = centerPos.x + (float)width / 2000;
					oldMeshPos [i].y = centerPos.y - (float)height / 2000;
				}
			}
		}
		float heightOffSet = (oldMeshPos [0].y - mesh.vertices [0].y) * 1;
		
		Vector2 tempRoundPos = new Vector2 (AllTransform [(int)nowGroupNum].z / AllObjectNum [(int)nowGroupNum],AllTransform [(int)nowGroupNum].x / AllObjectNum [(int)nowGroupNum]);
		Vector3 nowTransform = this.transform.position;
		// Moves the tile diagonally by heightOffSet per quadrant around the group centroid; a tile
		// exactly level with the centroid on either axis matches no branch and stays put.
		if (nowTransform.z > tempRoundPos.x && nowTransform.x > tempRoundPos.y) {
			nowTransform.z += heightOffSet;
			nowTransform.x += heightOffSet;
		} else if (nowTransform.z > tempRoundPos.x && nowTransform.x < tempRoundPos.y) {
			nowTransform.z += heightOffSet;
			nowTransform.x -= heightOffSet;
		} else if (nowTransform.z < tempRoundPos.x && nowTransform.x > tempRoundPos.y) {
			nowTransform.z -= heightOffSet;
			nowTransform.x += heightOffSet;
		} else if (nowTransform.z < tempRoundPos.x && nowTransform.x < tempRoundPos.y) {
			nowTransform.z -= heightOffSet;
			nowTransform.x -= heightOffSet;
		}
		
		this.transform.position = nowTransform;
		
		MeshFilter meshFilter = this.GetComponent<MeshFilter> ();
		meshFilter.mesh.vertices = oldMeshPos;
		meshFilter.mesh.RecalculateBounds ();
		this.gameObject.AddComponent<MeshCollider> ();
	}

	
	private void CalculateCenterForUVMesh ()
	{
		centerUV = Vector2.zero;
		// Uses only the first four vertices, so the mesh is taken as a quad; only x and y of
		// centerPos are averaged, and z holds the sum, which the callers do not read.
		for (int i = 0; i < 4; i++) {
			centerUV += oldUV [i];
		}
		centerUV.x /= 4;
		centerUV.y /= 4;
		
		MeshFilter meshFilter = this.GetComponent<MeshFilter> ();
		// Also refreshes mesh and resets newMeshPos to the current vertices before the callers
		// rewrite oldMeshPos.
		mesh = meshFilter.mesh;
		newMeshPos = mesh.vertices;
		
		centerPos = Vector3.zero;
		for (int i = 0; i < 4; i++) {
			centerPos += oldMeshPos [i];
		}
		centerPos.x /= 4;
		centerPos.y /= 4;
	}
	
	private bool Approximately (float num1, float num2)
	{
		// Tolerance is 0.1 world units, e.g. 1.05 and 1.0 count as equal.
		if (Mathf.Abs (num1 - num2) < 0.1) {
			return true;
		} else {
			return false;
		}
		
	}

    //-----函数说明-----
    /*
     * 函数名: UVSmart
     * 功能: 用于根据平面坐标转变为纹理坐标
     * 参数v3_old:  变换前的v3数组
     * 参数v3_new:  旋转变换后的v3坐标
     * 参数width：图片的宽
     * 参数height：图片的高
     * 参数uv_New：变换后的纹理uv坐标
     * 返回值：无
    */
    void UVSmart(Vector3[] v3_old, Vector3[] v3_new, int width, int height, ref Vector2[] uv_New)
    {
        // v3_old only sets the loop count; positions come from v3_new measured from the mesh's
        // current vertex 0, with u negated, e.g. offset 0.3, scale 1000, width 600 gives u=-0.5.
        if (classify_model == Classify_Model.bodaxian)
        {
            for (int i = 0; i < v3_old.Length; i++)
            {
                uv_New[i].x = -1 * (v3_new[i].x - mesh.vertices[0].x) * vector2ScaleValue.x / width;
            }
        } 
		else if (classify_model == Classify_Model.yaoxian)
        {
            for (int i = 0; i < v3_old.Length; i++)
            {
                uv_New[i].x = -1 * (v3_new[i].x - mesh.vertices[0].x) * vector2ScaleValue.x / width;
            }
        }
        else if (classify_model != Classify_Model.jiaohua)
        {
            for (int i = 0; i < v3_old.Length; i++)
            {
                uv_New[i].x = -1 * (v3_new[i].x - mesh.vertices[0].x) * vector2ScaleValue.x / width;
                uv_New[i].y = (v3_new[i].y - mesh.vertices[0].y) * vector2ScaleValue.y / height;
            }
        }
    }
	
	/// <summary>
	/// 将uv值按照旋转角度旋转 返回值表示成功或失败
	/// </summary>
	/// <param name="srt">Srt.</param>
	bool UVRotate(Vector2 srt,int width,int height,float degree,out Vector2 dst)
	{
			bool flag = false;
			float temp_degree = degree * Mathf.PI / 180;
			dst.x = (Mathf.Cos (temp_degree) * (srt.x * width) - Mathf.Sin (temp_degree) * (srt.y * height)) / width;
			dst.y = (Mathf.Sin (temp_degree) * (srt.x * width) + Mathf.Cos (temp_degree) * (srt.y * height)) / height;
			return flag;
	}
	
	/// <summary>
	/// 同一组铺设后更改当前纹理旋转45°
	/// </summary>
	void NewUVRotate()
	{
		
		// Turns the current mesh UVs by another 45 degrees rather than rebuilding from degree, and
		// bumps degree so that later UVSmart and UVRotate passes produce the same orientation.
		degree = degree + 45;
		degree = degree % 360;
		
		Vector2[] oldUV = mesh.uv;
		for (int i = 0; i < oldUV.Length; i++) 
			{
				float temp_degree = 45f * Mathf.PI / 180;
				realUV [i].x = (Mathf.Cos (temp_degree) * (oldUV[i].x * width) - Mathf.Sin (temp_degree) * (oldUV[i].y * height)) / width;
				realUV [i].y = (Mathf.Sin (temp_degree) * (oldUV[i].x * width) + Mathf.Cos (temp_degree) * (oldUV[i].y * height)) / height;
		}
		mesh.uv = realUV;

	}
	public void SetTextureControl()
	{
		// Ungrouped tiles and group-pave mode update only this tile; otherwise the group's
		// delegate runs SetTexture on every registered tile, this one included.
		if (nowGroupNum == intGroup.none || MasterControl.isGroupPave == true) {
			SetTexture ();
		} else {
			allSetTexture[(int)nowGroupNum] ();
		}
	}
	

    /// <summary>
    /// 鼠标UGUI事件
    /// </summary>
    /// <param name="data"></param>
    public void OnPointerDown(PointerEventData data)
    {
		GameObject objSceneExperience = GameObject.FindWithTag("MasterControl").GetComponent<MasterControl>().objSceneExperience;
		// worldPosition is computed here only for logging; the CreatHP action is recorded against
		// GlobalData.objHPGameObject.
		if(MasterControl.boolHPButton == true)
		{
			//------UGUI 点击落到世界坐标------
			 if (data.pointerEnter != null && RectTransformUtility.ScreenPointToWorldPointInRectangle(data.pointerEnter.transform as RectTransform, data.position,data.pressEventCamera, out worldPosition))
			 {
			     Debug.Log(worldPosition);
			 }
		    RepealControl.AddAction(OperationClassify.CreatHP,GlobalData.objHPGameObject);
		}
		else
		{
/////制作花片 与 选中花片 与 花片无法制作 /////
			if(this.tag == "HP")
			{
				GlobalData.objHPGameObject = this.gameObject;
				objSceneExperience.GetComponent<SceneExperience>().OpenHPWindow();
			}
			else
			{
				GlobalData.objHPGameObject = null;
				objSceneExperience.GetComponent<SceneExperience>().CloseHPWindow();
			}
/////铺设瓷砖调整矢量/////
			if(classify_model == Classify_Model.yaoxian)
			{
				nowChangeRectY = allChangeRectY[(int)nowGroupNum];
				sceneExperience.OpenUpDown(this); 
				objSceneExperience.GetComponent<SceneExperience>().SetYaoxianControl(true);
			}
			else
			{
				objSceneExperience.GetComponent<SceneExperience>().SetYaoxianControl(false);
			}
/////铺贴材质对象处理/////
			if(classify_model == Classify_Model.jiaohua && GlobalData.texCurrentProduct != null && GlobalData.texCurrentProduct.width != GlobalData.texCurrentProduct.height)
			{
				MasterControl.OpenHint("JIAO_HUA_XIAN_ZHI", GeneralHint.YESONLY);
			}
			else if(GetComponent<Renderer>()!=null && GlobalData.texCurrentProduct!=null && MasterControl.intCMRFunID == 1)
			{
				// An undo entry holding the previous product is recorded only when the tile
				// already has a different texture path, and the redo list is cleared before the
				// new texture is applied.
				if(infoRecord.isHave() && infoRecord.productShowStruct.TexturePath != GlobalData.curentProductStruct.TexturePath)
				{
					RepealControl.AddAction(OperationClassify.ChangeTexture, gameObject, infoRecord.productShowStruct, MasterControl.isGroupPave);
					sceneExperience.repealControl.CleanRedo();
				}
				SetTextureControl();
			}
//////UV 旋转或平面旋转/////
			else if(MasterControl.intCMRFunID == 3 && intMeshType == 1) {
				// huapian tiles turn the object 45° about local z; other tiles turn their UVs, one
				// tile or the whole group.
				if(classify_model == Classify_Model.huapian)
				{
					this.transform.localRotation = Quaternion.Euler(this.transform.localRotation.eulerAngles + new Vector3(0, 0, 45));
				}
				else if(nowGroupNum == intGroup.none || MasterControl.isGroupPave == true)
				{
					degree = degree + 45;
					degree = degree % 360;
					Vector2[] oldUV = mesh.uv;
					for(int i = 0; i < oldUV.Length; i++)
					{
						UVRotate (oldUV[i], width, height, 45, out realUV[i]);
					}
					mesh.uv = realUV;
				}
				else
				{
					Debug.Log("zs++++++++++A" + nowGroupNum);
					allUVRotate[(int)nowGroupNum]();
				}
				
			}		
		}


    }
	
	/// <summary>
	/// 鼠标开始拖拽事件
	/// </summary>
	/// <param name="data"></param>
	public void OnBeginDrag(PointerEventData data)
	{
		//鼠标落点要经历一次屏幕射线与UGUI 比较 获取位置
		if (data.pointerEnter != null && RectTransformUtility.ScreenPointToWorldPointInRectangle(data.pointerEnter.transform as RectTransform, data.position,data.pressEventCamera, out worldPosition))
		{
			Debug.Log(worldPosition);
		}
		Debug.Log(data.worldPosition);
		// The drag origin is set only in UV-move mode on flat meshes, matching the check in
		// OnDrag.
		if (MasterControl.intCMRFunID == 2 &&intMeshType == 1) 
		{
			oldPos = worldPosition;
		}
	}
	
     //------材质平移转换------
    /// <summary>
	/// 纹理贴图根据偏移量进行平移
	/// 参数Value代表偏移量 返回值void
	/// </summary>
	public void MoveUVFun(Vector3 Value)
	{
		// Shifting the vertices by -Value and rerunning UVSmart moves the texture, e.g. Value.x
		// 0.1, scale 1000, width 500 raises every u by 0.2, a fifth of a tile.
		for (int i = 0; i < oldMeshPos.Length;i++) {
			newMeshPos[i] = oldMeshPos[i] - Value;	
		}
		//uv 根据当前位置指定坐标偏移量进行相应移动
		UVSmart (oldMeshPos, newMeshPos, width, height, ref newUV);
		for (int i = 0;i < newUV.Length;i++) {
			UVRotate(newUV[i],width,height,degree,out realUV[i]);
		}
		renderer.material.mainTexture = renderer.material.mainTexture;
		mesh.uv = realUV;
	}
	
	 //------飞边花平移转换------
    /// <summary>
	/// 飞边花根据偏移量进行平移
    /// </summary>
	/// 参数Value代表偏移量 返回值void
	/// 飞边花坐标转换（需要跟随三个坐标变换，与材质纹理坐标转换不同）！
	public void MoveObj (Vector3 Value)
	{
		// Removes the part of Value along the forward axes, e.g. forward (0,0,1) and Value
		// (0.1,0.2,0.3) add (0.1,0.2,0), so the object slides within its own plane.
		this.gameObject.transform.localPosition += Value
			- new Vector3 (Value.x * Mathf.Abs (this.transform.forward.x), Value.y * Mathf.Abs (this.transform.forward.y), Value.z * Mathf.Abs (this.transform.forward.z));
	}
	
	/// <summary>
	/// 鼠标拖拽事件
	/// </summary>
	/// <param name="data"></param>
	public void OnDrag(PointerEventData data)
	{
		//鼠标拖拽的动作必须满足在属于同一个坐标平面并且是UV平移操作
		if (MasterControl.intCMRFunID == 2 && intMeshType == 1) 
		{
			if (data.pointerEnter != null && RectTransformUtility.ScreenPointToWorldPointInRectangle(data.pointerEnter.transform as RectTransform, data.position,data.pressEventCamera, out worldPosition))
			{
				Debug.Log(worldPosition);
			}
			//根据世界坐标偏移量对图片纹理进行偏转
			if(classify_model == FenmeLix.Classify_Model.huapian && this.tag == "HP")
			{

				// huapian objects tagged HP move by the world delta; other tiles add the
				// local-space delta to localPos and pass the running total to MoveUVFun.
				MoveObj(worldPosition - oldPos);
			}
			else
			{
				//特定参数localPos存放当前点击位置的本地坐标位置
				localPos += transform.InverseTransformPoint (worldPosition) - transform.InverseTransformPoint (oldPos);
				MoveUVFun (localPos);
			}

			// Updated after each step so the next drag event yields only the new delta.
			oldPos = worldPosition;
		}		

	}

    public void OnEndDrag(PointerEventData data)
    {
    }
}
