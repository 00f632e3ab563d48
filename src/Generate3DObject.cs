/*
 * Rebuilds a 3D scene from a floor plan saved in PlayerPrefs. Start reads the current item index.
 * Then, for walls, floors and furniture in turn, an Init method loads a count and each element's
 * sizes and 2D anchor points into parallel arrays, and the matching Build method instantiates
 * prefabs from those arrays. Plan coordinates (X, Y) map onto world X and Z with y = 0. Each Init
 * must run before its Build, because Build loops over arrays that Init allocates. Finally the
 * centre of the wall anchors' extent becomes the position of the object tagged "Root".
 */
using UnityEngine;

public class Generate3DObject : MonoBehaviour
{
 	float terrainClearance; 
	/// <summary>
	/// Prefix for every per-element PlayerPrefs key, such as "3_wall0Start.X"; it is set only in
	/// Start, from an int converted to a string.
	/// </summary>
	string itemIndex;
	public GameObject wallPrefab;
	/// <summary>
	/// Stays 0 when no count key exists, which gives empty arrays, no walls, and an early return in
	/// LookAtTarget.
	/// </summary>
	private int wall_Count; 
	private int[] wall_Indexs;
	private float[] wall_StartPosX;//墙体起点X坐标
	private float[] wall_StartPosY;//墙体起点Y坐标
	private float[] wall_StartPosZ;//墙体起点Z坐标
	private float[] wall_EndPosX;//墙体终点X坐标
	private float[] wall_EndPosY;//墙体终点Y坐标
	private float[] wall_EndPosZ;//墙体终点Z坐标
	private float[] wall_Widths_World;//墙体宽度对应世界比例
	private float[] wall_Heights_World;//墙体高度对应世界比例
	private Vector3[] wall_StartPos;//世界坐标开始点
	private Vector3[] wall_EndPos;//世界坐标结束点
	private float[] wall_StartAnchorPosX;//锚点开始X坐标
	private float[] wall_StartAnchorPosY;//锚点开始Y坐标
	private Vector3[] wall_StartAnchorPos;//锚点世界开始坐标
	private float[] wall_EndAnchorPosX;//锚点结束X坐标
	private float[] wall_EndAnchorPosY;//锚点结束Y坐标
	private Vector3[] wall_EndAnchorPos;//锚点世界结束坐标
 	public GameObject floorPrefab;
	private int floor_Count;//房间数量
	private int[] floor_Indexs;//房间Index
	private float[] floor_Widths;//房间的宽度
	private float[] floor_Heights;//房间的高度
	private float[] floor_StartAnchorPosX;//锚点开始坐标的X
	private float[] floor_StartAnchorPosY;//锚点开始坐标的Y
	private Vector3[] floor_StartAnchorPos;//锚点世界开始坐标
	private float[] floor_EndAnchorPosX;//锚点结束坐标的X
	private float[] floor_EndAnchorPosY;//锚点结束坐标的Y
	private Vector3[] floor_EndAnchorPos;//锚点世界结束坐标
	public GameObject[] furniturePrefabs;//家具预制体数组
	private int furniture_Count;//家具数量
	private string[] furniture_names; 
	private int[] furniture_Indexs;//家具Index
	private float[] furniture_Widths_World;//家具的世界宽度
	private float[] furniture_Heights_World;//家具的世界高度
	private float[] furniture_StartAnchorPosX;//锚点开始的X坐标
	private float[] furniture_StartAnchorPosY;//锚点开始的Y坐标
	private Vector3[] furniture_StartAnchorPos;//锚点世界开始坐标
	private float[] furniture_EndAnchorPosX;//锚点结束的X坐标
	private float[] furniture_EndAnchorPosY;//锚点结束的Y坐标
	private Vector3[] furniture_EndAnchorPos;//锚点世界结束坐标
	
 	void Start()
	{
		if(PlayerPrefs.HasKey("currentItemIndex"))
		{
			itemIndex=PlayerPrefs.GetInt("currentItemIndex").ToString();
			print("生成3d模型，当前页码为："+itemIndex);
		}
		
		// Walls must be read before LookAtTarget runs, since it uses wall_Count and the wall
		// anchor arrays.
		InitWall();
		BuildWall();
		
		InitFloor();
		BuildFloor();
		
		
		InitFurniture();
		
		BuildFurniture();
		
		LookAtTarget();
	}
	
	//初始化墙体
	void InitWall()
	{
		// If the count key is missing, wall_Count keeps its current value (0 on a fresh
		// component), so the arrays below are allocated empty and the loop is skipped.
		if(PlayerPrefs.HasKey("WallCount_"+itemIndex))
		{
			wall_Count=PlayerPrefs.GetInt("WallCount_"+itemIndex);
			print("从数据中获取建筑物信息&&&&&"+wall_Count);	
		}
		///数组初始化开始
		wall_Indexs=new int[wall_Count];
		wall_StartPosX=new float[wall_Count];
		wall_StartPosY=new float[wall_Count];
		wall_StartPosZ=new float[wall_Count];
		wall_EndPosX=new float[wall_Count];
		wall_EndPosY=new float[wall_Count];
		wall_EndPosZ=new float[wall_Count];
		wall_Widths_World=new float[wall_Count];
		wall_Heights_World=new float[wall_Count];
		wall_StartPos=new Vector3[wall_Count];
		wall_EndPos=new Vector3[wall_Count];
		wall_StartAnchorPosX=new float[wall_Count];
		wall_StartAnchorPosY=new float[wall_Count];
		wall_StartAnchorPos=new Vector3[wall_Count];
		wall_EndAnchorPosX=new float[wall_Count];
		wall_EndAnchorPosY=new float[wall_Count];
		wall_EndAnchorPos=new Vector3[wall_Count];
		///数组初始化结束
		
		
		for(int i=0;i<wall_Count;i++)
		{
			// PlayerPrefs.GetInt and GetFloat return 0 for missing keys, so an absent entry
			// becomes a zero value rather than an error.
			wall_Indexs[i]=PlayerPrefs.GetInt(itemIndex+"_wall"+i);  
			
			wall_Widths_World[i]=PlayerPrefs.GetFloat(itemIndex+"_wall"+i+"Width_World"); 
			wall_Heights_World[i]=PlayerPrefs.GetFloat(itemIndex+"_wall"+i+"Height_World");
			
			
			//锚点数组
			wall_StartAnchorPosX[i]=PlayerPrefs.GetFloat(itemIndex+"_wall"+i+"Start.X");
			wall_StartAnchorPosY[i]=PlayerPrefs.GetFloat(itemIndex+"_wall"+i+"Start.Y");
			// Plan Y becomes world Z and the height is fixed at 0, so every anchor lies on the
			// ground plane.
			wall_StartAnchorPos[i]=new Vector3(wall_StartAnchorPosX[i],0,wall_StartAnchorPosY[i]);
			
			wall_EndAnchorPosX[i]=PlayerPrefs.GetFloat(itemIndex+"_wall"+i+"End.X");
			wall_EndAnchorPosY[i]=PlayerPrefs.GetFloat(itemIndex+"_wall"+i+"End.Y");
			wall_EndAnchorPos[i]=new Vector3(wall_EndAnchorPosX[i],0,wall_EndAnchorPosY[i]);
			
			
			print("世界锚点开始"+i+":"+wall_StartAnchorPos[i]);//墙体世界锚点开始
			print("世界锚点结束"+i+":"+wall_EndAnchorPos[i]);//墙体世界锚点结束
		}
		
	}
	
	//创建墙体
	void BuildWall()
	{
		for(int i=0;i<wall_Count;i++)
		{
			//方向量=对象B的坐标 - 对象A的坐标
			Vector3 direction=wall_EndAnchorPos[i]-wall_StartAnchorPos[i];
			float scalefactor=wall_Widths_World[i]/direction.magnitude;
			// This equals start + direction * 0.5. For example, start (0,0,0) and end (4,0,2) give
			// (2,0,1). If start equals end, normalized is zero and the midpoint is the start
			// itself.
			Vector3 midpoint=wall_StartAnchorPos[i]+direction.normalized*(direction.magnitude*0.5f);
			GameObject build=Instantiate(wallPrefab,midpoint,Quaternion.identity) as GameObject;
			// X takes the stored width, Y is fixed at 3, and Z takes the stored height. Rotation
			// then decides how these local axes lie in the world.
			build.transform.localScale=new Vector3(wall_Widths_World[i],3,wall_Heights_World[i]);
			print(scalefactor);
			// Turning the direction 90° about Y before LookRotation makes the prefab's local Z
			// face across the segment, so its local X runs along the line between the two anchors.
			// For example, direction (1,0,0) becomes forward (0,0,-1).
			Quaternion rotation=Quaternion.LookRotation(Quaternion.Euler(new Vector3(0,90f, 0))*direction,Vector3.up); 
			build.transform.rotation =rotation;
			
		}
	}
	
	//初始化地板
	void InitFloor()
	{
		if(PlayerPrefs.HasKey("FloorCount_"+itemIndex))
		{
			floor_Count=PlayerPrefs.GetInt("FloorCount_"+itemIndex);
			print("从数据中获取建筑物信息&&&&&"+floor_Count);	
		}
		///数组初始化开始
		floor_Indexs=new int[floor_Count];
		floor_Widths=new float[floor_Count];
		floor_Heights=new float[floor_Count];
		floor_StartAnchorPosX=new float[floor_Count];
		floor_StartAnchorPosY=new float[floor_Count];
		floor_StartAnchorPos=new Vector3[floor_Count];
		floor_EndAnchorPosX=new float[floor_Count];
		floor_EndAnchorPosY=new float[floor_Count];
		floor_EndAnchorPos=new Vector3[floor_Count];
		///数组初始化结束
		
		for(int i=0;i<floor_Count;i++)
		{
			floor_Indexs[i]=PlayerPrefs.GetInt(itemIndex+"_floor"+i); 
			floor_Widths[i]=PlayerPrefs.GetFloat(itemIndex+"_floor"+i+"Width"); 
			floor_Heights[i]=PlayerPrefs.GetFloat(itemIndex+"_floor"+i+"Height");
			
			
			//锚点数组
			floor_StartAnchorPosX[i]=PlayerPrefs.GetFloat(itemIndex+"_floor"+i+"Start.X");
			floor_StartAnchorPosY[i]=PlayerPrefs.GetFloat(itemIndex+"_floor"+i+"Start.Y");
			floor_StartAnchorPos[i]=new Vector3(floor_StartAnchorPosX[i],0,floor_StartAnchorPosY[i]);
			print(floor_StartAnchorPos[i]);
			
			floor_EndAnchorPosX[i]=PlayerPrefs.GetFloat(itemIndex+"_floor"+i+"End.X");
			floor_EndAnchorPosY[i]=PlayerPrefs.GetFloat(itemIndex+"_floor"+i+"End.Y");
			floor_EndAnchorPos[i]=new Vector3(floor_EndAnchorPosX[i],0,floor_EndAnchorPosY[i]);
			print(floor_EndAnchorPos[i]);
		}
		
	}
	//创建地板
	void BuildFloor()
	{
		for(int i=0;i<floor_Count;i++)
		{
			//方向量=对象B的坐标 - 对象A的坐标
			Vector3 direction=floor_EndAnchorPos[i]-floor_StartAnchorPos[i];
			Vector3 midpoint=floor_StartAnchorPos[i]+direction.normalized*direction.magnitude*0.5f;
			GameObject build=Instantiate(floorPrefab,midpoint,Quaternion.identity) as GameObject;
			Vector3 floorLocalPos=build.transform.localPosition;
			// Floors sit one unit below the y = 0 plane used for wall centres. The object has no
			// parent, so localPosition is its world position.
			floorLocalPos.y=-1f;
			build.transform.localPosition=floorLocalPos;
//			主物体缩放==（子物体缩放比/初始地板大小）
			build.transform.localScale=new Vector3(Mathf.Abs(floor_EndAnchorPos[i].x-floor_StartAnchorPos[i].x)*0.1f,1,Mathf.Abs(floor_EndAnchorPos[i].z-floor_StartAnchorPos[i].z)*0.1f);
		}
		
	}
	
	//初始化家具数据
	void InitFurniture()
	{
		if(PlayerPrefs.HasKey("FurnitureCount_"+itemIndex))
		{
			furniture_Count=PlayerPrefs.GetInt("FurnitureCount_"+itemIndex);
			print("从数据中获取建筑物信息&&&&&"+furniture_Count);	
		}
		///数组初始化开始
		furniture_names=new string[furniture_Count];
		furniture_Indexs=new int[furniture_Count];
		furniture_Widths_World=new float[furniture_Count];
		furniture_Heights_World=new float[furniture_Count];
		furniture_StartAnchorPosX=new float[furniture_Count];
		furniture_StartAnchorPosY=new float[furniture_Count];
		furniture_StartAnchorPos=new Vector3[furniture_Count];
		furniture_EndAnchorPosX=new float[furniture_Count];
		furniture_EndAnchorPosY=new float[furniture_Count];
		furniture_EndAnchorPos=new Vector3[furniture_Count];
		///数组初始化结束
		
		for(int i=0;i<furniture_Count;i++)
		{
			furniture_Indexs[i]=PlayerPrefs.GetInt(itemIndex+"_Furniture"+i);  
			// The name selects a prefab at Resources path "3DObjects/<name>" in BuildFurniture.
			furniture_names[i]=PlayerPrefs.GetString(itemIndex+"_Furniture"+i+"Name");  
			furniture_Widths_World[i]=PlayerPrefs.GetFloat(itemIndex+"_Furniture"+i+"Width_World"); 
			furniture_Heights_World[i]=PlayerPrefs.GetFloat(itemIndex+"_Furniture"+i+"Height_World");
			
			
			//锚点数组
			furniture_StartAnchorPosX[i]=PlayerPrefs.GetFloat(itemIndex+"_Furniture"+i+"Start.X");
			furniture_StartAnchorPosY[i]=PlayerPrefs.GetFloat(itemIndex+"_Furniture"+i+"Start.Y");
			furniture_StartAnchorPos[i]=new Vector3(furniture_StartAnchorPosX[i],0,furniture_StartAnchorPosY[i]);
			furniture_EndAnchorPosX[i]=PlayerPrefs.GetFloat(itemIndex+"_Furniture"+i+"End.X");
			furniture_EndAnchorPosY[i]=PlayerPrefs.GetFloat(itemIndex+"_Furniture"+i+"End.Y");
			furniture_EndAnchorPos[i]=new Vector3(furniture_EndAnchorPosX[i],0,furniture_EndAnchorPosY[i]);
		}
		
	}
	
	//家具创建
	void BuildFurniture()
	{
		GameObject build=null;
		GameObject furnitureObj=null;
		Transform FurnitureRec=null;
		float furnitureX=0f;
		float furnitureY=0f;
		
		//家具数量
		print("家具总数"+furniture_Count);
		for(int i=0;i<furniture_Count;i++)
		{
			// Unlike walls and floors, furniture is placed at its start anchor, not at the
			// midpoint.
			Vector3 furniturePos=furniture_StartAnchorPos[i];
			print("3DObjects/"+furniture_names[i]);
			// Resources.Load returns null for an unknown name, and the check below then skips that
			// item.
			furnitureObj=Resources.Load("3DObjects/"+furniture_names[i]) as GameObject;
			//如果等于空就跳过
			
			if(furnitureObj!=null)
			{
				// The loaded prefab must have a direct child named Rectangle001 with a MeshFilter.
				// Its mesh bounds times its local scale give the prefab's native footprint in mesh
				// X and Y.
				FurnitureRec=furnitureObj.transform.Find("Rectangle001");
				print(furnitureObj);
				furnitureX=FurnitureRec.GetComponent<MeshFilter>().mesh.bounds.size.x*FurnitureRec.localScale.x;
				furnitureY=FurnitureRec.GetComponent<MeshFilter>().mesh.bounds.size.y*FurnitureRec.localScale.y;
				
				print("坐标轴X："+furnitureX);
				print("坐标轴Y:"+furnitureY);
				print(furnitureY);
				print(furniture_Widths_World[i]);
				print(furniture_Heights_World[i]);
				print("真实世界比例"+furnitureX);
				print("真实世界比例"+furnitureY);
				
				build=Instantiate(furnitureObj,furniturePos,Quaternion.identity) as GameObject;
				if(build!=null)
				{
					// Turned 180° about Y, then lowered to y = -1 like the floors.
					build.transform.localRotation=Quaternion.Euler(0,180f,0);
					Vector3 buildLocalPos = build.transform.localPosition;
					buildLocalPos.y = -1f;
					build.transform.localPosition = buildLocalPos;
					//主物体缩放==（子物体缩放比/初始户型图大小）
					build.transform.localScale=new Vector3(furniture_Widths_World[i]*(1/furnitureX),1,furniture_Heights_World[i]*(1/furnitureY));
					build=null;
				}
			}
		}
		
	}
	
	//返回编辑户型图
	public void ButtonGoBackOnClick()
	{
		// Loads the scene named "BuildHouse".
		Application.LoadLevel("BuildHouse");
	}
	
	/// <summary>
	/// Centres the object tagged "Root" on the walls' extent in the X–Z plane.
	/// </summary>
	void LookAtTarget()
	{
		//高度宽度赋值并创建数组
		Vector3[] wallSpace=new Vector3[wall_Count*2];
		// The first half holds start anchors and the second half holds end anchors. For example,
		// wall_Count 2 gives four points at indices 0–1 and 2–3.
		for (int i=0;i<wall_Count;i++)
		{
			wallSpace[i]=wall_StartAnchorPos[i];
		}
		for (int i=wall_Count;i<wallSpace.Length;i++)
		{
			wallSpace[i]=wall_EndAnchorPos[i-wall_Count];
		}
		if(wallSpace.Length<1)
		{
			return ;
		}
		////x最大
		Vector3 xmax=ArrayHelper.Max(wallSpace,(Vector3 p)=>p.x);
		////x最小
		Vector3 xmin=ArrayHelper.Min(wallSpace,(Vector3 p)=>p.x);
		// The centre is the average of the extremes. For example, points spanning x 0..10 and z
		// 2..6 give FocuPos (5,0,4).
		float centerX=(xmax.x+xmin.x)*0.5f;
		////z最大
		Vector3 zmax=ArrayHelper.Max(wallSpace,(Vector3 p)=>p.z);
		////z最小
		Vector3 zmin=ArrayHelper.Min(wallSpace,(Vector3 p)=>p.z);
		float centerZ=(zmax.z+zmin.z)*0.5f;
		Vector3 FocuPos=new Vector3(centerX,0,centerZ);
		// A GameObject tagged "Root" must exist in the scene, because FindGameObjectWithTag
		// returns null when none does.
		GameObject.FindGameObjectWithTag("Root").transform.position=FocuPos;
	}
	
	
}
