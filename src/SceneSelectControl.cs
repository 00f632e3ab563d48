/*
 * Builds a scene browser from the scene data in GlobalData. OpenFunction derives the industry,
 * function and style categories, creates one toggle per category under three parents, and filters
 * GlobalData.listCommonScenes by the three current selections into listNewShowSceneStruct.
 * Matching scenes are shown as cloned tiles, 120 at a time, and further pages are appended as
 * AddSpriteSceneShow reports scrolling near the end. The category toggles report back through
 * FilterOnClick, which changes one selection and filters again. OpenSceneExperience starts
 * LoadScenes, which downloads an asset bundle, replaces GlobalData.objNewScene with its main asset
 * and passes control to MasterControl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FenmeLix;


public class SceneSelectControl : MonoBehaviour
{ 
	/// <summary>
	/// Put first in every category list and treated as a wildcard by FilterScene: a selection equal
	/// to it skips that filter.
	/// </summary>
	public string allType;
	/// <summary>
	/// Current industry, function and style selections. OpenFunction resets all three to allType.
	/// </summary>
	string strIndustrySelect;
	string strFunSelect;
	string strStySelect;

    /// <summary>
    /// Text和Nodeid物体
    /// </summary>
	public GameObject objSpriteClassifyStrs;
	/// <summary>
	/// Containers for the cloned category toggles. Each needs a ToggleGroup, which the toggles join
	/// so that only one per category stays on.
	/// </summary>
	public GameObject objIndustrySelectParent;
	public GameObject objFunctionSelectParent;
	public GameObject objStyleSelectParent;
    /// <summary>
    /// 展示场景物体
    /// </summary>
	public GameObject objSpriteScene;
	/// <summary>
	/// Container the scene tiles are cloned into. It is emptied whenever page 0 is shown.
	/// </summary>
	public GameObject objSpriteSceneParent;
	
	/// <summary>
	/// Category names with allType at index 0, rebuilt by CalculateClassCount each time the panel
	/// opens.
	/// </summary>
	List<string> listIndustryStrs=new List<string>();
	List<string> listFunStrs=new List<string>();
	List<string> listStyleStrs=new List<string>();
	
	List<GameObject> listSpriteIndustryStrs=new List<GameObject>();
	List<GameObject> listSpriteFunStrs=new List<GameObject>();
	List<GameObject> listSpriteStyStrs=new List<GameObject>();
	
	/// <summary>
	/// Scenes passing the current filters, in display order. Tile i in listNewSpriteScene shows
	/// entry i because tiles are created from index 0 upward.
	/// </summary>
	public List<CommonScenesStruct> listNewShowSceneStruct=new List<CommonScenesStruct>();
	List<GameObject> listNewSpriteScene=new List<GameObject>();

	private MasterControl masterControl;

    /// <summary>
    /// 照片加载顺序
    /// </summary>
	private int NowUpdataPage;
    /// <summary>
    /// 一次刷新120张场景图像照片
    /// </summary>
	private int UpdataPage=120;
    /// <summary>
    /// 是照片加载过程中
    /// </summary>
	private bool isUpdataPage;
	/// <summary>
	/// Screen type of the scene last opened by OpenSceneExperience. It is static, so it is shared
	/// by all instances.
	/// </summary>
	static public int ScreenType;
	// Use this for initialization
	public void Start()
	{
		masterControl = GameObject.Find("MasterControl").gameObject.GetComponent<MasterControl>();
	}
	/// <summary>
	/// Rebuilding the toggles turns the first toggle (allType) on in each group, and resetting the
	/// selections to allType keeps the filter in step with them, so the first view lists every
	/// scene.
	/// </summary>
	public void OpenFunction()
	{
		this.gameObject.SetActive(true);
		CalculateClassCount();
		strIndustrySelect=allType;
		strFunSelect=allType;
		strStySelect=allType;
		FilterScene();
	}
	
	private void CalculateClassCount()
	{
		listIndustryStrs.Clear();
		listFunStrs.Clear();
		listStyleStrs.Clear();
		listIndustryStrs.Add(allType);
		listFunStrs.Add(allType);
		listStyleStrs.Add(allType);
		// Set when the scene's value is already in the list, so each function or style name is
		// added once, in the order it is first met.
		bool markAdd=false;
		foreach(IndustryTypesStruct industryNode in GlobalData.listIndustryTypes)
		{
			// Industries come from the industry table, not from the scenes, so a listed industry
			// may match no scene.
			listIndustryStrs.Add(industryNode.Name);
		}
		foreach(CommonScenesStruct commonNode in GlobalData.listCommonScenes)
		{
			markAdd=false;
			for(int i=0;i<listFunStrs.Count;i++)
			{
				if(listFunStrs[i]==commonNode.FunctionType)
				{
					markAdd=true;
					break;
				}
			}
			if(markAdd==false)
			{
				listFunStrs.Add(commonNode.FunctionType);
			}
		}
		foreach(CommonScenesStruct commonNode in GlobalData.listCommonScenes)
		{
			markAdd=false;
			for(int i=0;i<listStyleStrs.Count;i++)
			{
				if(listStyleStrs[i]==commonNode.StyleType)
				{
					markAdd=true;
					break;
				}
			}
			if(markAdd==false)
			{
				listStyleStrs.Add(commonNode.StyleType);
			}
		}
		SetIndustryList();
		SetStyleList();
		SetFuntionList();
	}
	/// <summary>
	/// Clones one toggle per industry name under its parent. The three Set*List methods differ only
	/// in the list, the parent and the strFunStyArr slot they fill.
	/// </summary>
	private void SetIndustryList()
	{
		listSpriteIndustryStrs.Clear();
		DestroyChildObj(objIndustrySelectParent);
		for(int i=0;i<listIndustryStrs.Count;i++)
		{
			GameObject goNode=Instantiate(objSpriteClassifyStrs) as GameObject;
			goNode.SetActive(true);
			// Passing false keeps the template's local layout instead of its world position.
			goNode.transform.SetParent(objIndustrySelectParent.transform,false);
			goNode.transform.SetAsLastSibling();
			goNode.name=listIndustryStrs[i];
			// The first entry is allType. It starts on, and its label gets a LanguageChange with
			// intNodeID 152, which is added if the template lacks one.
			if(i==0)
			{
				goNode.GetComponent<Toggle>().isOn=true;
				 LanguageChange oNode;
                if ((oNode = goNode.transform.Find("Label").GetComponent<LanguageChange>()) == null)
                {
                    oNode = goNode.transform.Find("Label").gameObject.AddComponent<LanguageChange>();
                    
                }

                oNode.intNodeID = 152;
			}
			else
			{
				goNode.GetComponent<Toggle>().isOn=false;
			}
			goNode.GetComponent<Toggle>().group=objIndustrySelectParent.GetComponent<ToggleGroup>();
			goNode.transform.FindChild("Label").GetComponent<Text>().text=listIndustryStrs[i];
			// Slot 0 carries the industry, matching value[0] in FilterOnClick. Style uses slot 1
			// and function uses slot 2.
			goNode.GetComponent<OnClickSetInfo>().strFunStyArr[0]=listIndustryStrs[i];
			listSpriteIndustryStrs.Add(goNode);
		}	
	}
	private void SetStyleList()
	{
		listSpriteStyStrs.Clear();
		DestroyChildObj(objStyleSelectParent);
		for(int i=0;i<listStyleStrs.Count;i++)
		{
			GameObject goNode=Instantiate(objSpriteClassifyStrs) as GameObject;
			goNode.SetActive(true);
			goNode.transform.SetParent(objStyleSelectParent.transform,false);
			goNode.transform.SetAsLastSibling();
			goNode.name=listStyleStrs[i];
			if(i==0)
			{
				goNode.GetComponent<Toggle>().isOn=true;
				LanguageChange oNode;
                if ((oNode = goNode.transform.Find("Label").GetComponent<LanguageChange>()) == null)
                {
                    oNode = goNode.transform.Find("Label").gameObject.AddComponent<LanguageChange>();
                    
                }

                oNode.intNodeID = 152;
			}
			else
			{
				goNode.GetComponent<Toggle>().isOn=false;
			}
			goNode.GetComponent<Toggle>().group=objStyleSelectParent.GetComponent<ToggleGroup>();
			goNode.transform.FindChild("Label").GetComponent<Text>().text=listStyleStrs[i];
			goNode.GetComponent<OnClickSetInfo>().strFunStyArr[1]=listStyleStrs[i];
			listSpriteStyStrs.Add(goNode);
		}	
	}
	private void SetFuntionList()
	{
		listSpriteFunStrs.Clear();
		DestroyChildObj(objFunctionSelectParent);
		for(int i=0;i<listFunStrs.Count;i++)
		{
			GameObject goNode=Instantiate(objSpriteClassifyStrs) as GameObject;
			goNode.SetActive(true);
			goNode.transform.SetParent(objFunctionSelectParent.transform,false);
			goNode.transform.SetAsLastSibling();
			goNode.name=listFunStrs[i];
			if(i==0)
			{
				goNode.GetComponent<Toggle>().isOn=true;
				LanguageChange oNode;
                if ((oNode = goNode.transform.Find("Label").GetComponent<LanguageChange>()) == null)
                {
                    oNode = goNode.transform.Find("Label").gameObject.AddComponent<LanguageChange>();
                    
                }

                oNode.intNodeID = 152;
			}
			else
			{
				goNode.GetComponent<Toggle>().isOn=false;
			}
			goNode.GetComponent<Toggle>().group=objFunctionSelectParent.GetComponent<ToggleGroup>();
			goNode.transform.FindChild("Label").GetComponent<Text>().text=listFunStrs[i];
			goNode.GetComponent<OnClickSetInfo>().strFunStyArr[2]=listFunStrs[i];
			listSpriteFunStrs.Add(goNode);
		}	
	}
	/// <summary>
	/// Applies only the first non-empty slot, in the order industry, style, function. For example,
	/// {"", "S", "F"} sets the style to "S" and ignores "F". If all three slots are empty, nothing
	/// changes and no filtering runs.
	/// </summary>
	public void FilterOnClick(string[] value)
	{
		if(value[0]!=string.Empty || value[1]!=string.Empty || value[2]!=string.Empty)
		{
			if(value[0]!=string.Empty)
			{
				strIndustrySelect=value[0];
			}
			else if(value[1]!=string.Empty)
			{
				strStySelect=value[1];
			}
			else
			{
				strFunSelect=value[2];
			}
			Debug.Log(strIndustrySelect+"  "+strStySelect+"  "+strFunSelect);
			FilterScene();
		}
	}
	/// <summary>
	/// Filters in three passes: function, then style, then industry. Exact industry matches are
	/// listed first. A further pass over the same scenes appends those whose IndustryType only
	/// contains the selection as a substring, so selection "A" puts a scene of "A" before one of
	/// "AB". With industry at allType, that last pass adds nothing.
	/// </summary>
	public void FilterScene()
	{
		listNewShowSceneStruct.Clear();
		List<CommonScenesStruct> tempScenes=new List<CommonScenesStruct>();
		List<CommonScenesStruct> tempScenes1=new List<CommonScenesStruct>();
		for(int i=0;i<GlobalData.listCommonScenes.Count;i++)
		{
			if(strFunSelect!=allType)
			{
				if(GlobalData.listCommonScenes[i].FunctionType!=strFunSelect)
				{
					continue;
				}
			}
			tempScenes.Add(GlobalData.listCommonScenes[i]);
		}
		for(int i=0;i<tempScenes.Count;i++)
		{
			if(strStySelect!=allType)
			{
				if(tempScenes[i].StyleType!=strStySelect)
				{
					continue;

				}

			}

			tempScenes1.Add(tempScenes[i]);

		}
		
		for (int i = 0; i < tempScenes1.Count; i++)
		{

			if (strIndustrySelect != allType)
			{
				if (tempScenes1[i].IndustryType != strIndustrySelect)
				{
					continue;
				}

			}



			listNewShowSceneStruct.Add(tempScenes1[i]);
		}

		for (int i = 0; i < tempScenes1.Count; i++)
		{
		  if (strIndustrySelect != allType)
			{
				if (tempScenes1[i].IndustryType != strIndustrySelect)
				{
					if (tempScenes1[i].IndustryType.Contains(strIndustrySelect))
					{
						listNewShowSceneStruct.Add(tempScenes1[i]);
					}
				}
				
			}
		}

		Debug.Log("listNewShowSceneStruct=" + listNewShowSceneStruct.Count);
		// An empty result shows a hint but still calls SetNewSpriteSceneShow(0), which clears the
		// old tiles.
		if(listNewShowSceneStruct.Count==0)
        {
            MasterControl.OpenHint("FILTERSCENE_IS_ZERO",0);
        }
		
		SetNewSpriteSceneShow(0);
		tempScenes.Clear();
	}
	/// <summary>
	/// Loads the next page when pos.y drops below 0.05 and no page is being built. With 250 scenes,
	/// page 0 shows 0–119; 120 ≤ 250 allows page 1 (120–239); 240 ≤ 250 allows page 2 (240–249);
	/// 360 &gt; 250 then stops further loads.
	/// </summary>
	public void AddSpriteSceneShow(Vector2 pos)
	{
		if(!isUpdataPage)
		{
            //更新图像的页数太多
            if ((NowUpdataPage + 1) * UpdataPage > listNewShowSceneStruct.Count)
            {
                return;
            }
			if(pos.y<0.05f)
			{
				
				
				isUpdataPage=true;
				// The pre-increment makes the stored page and the built page agree;
				// SetNewSpriteSceneShow also writes NowUpdataPage.
				SetNewSpriteSceneShow(NowUpdataPage+=1);
			}
			else
			{
				return;
			}
		}
    }
	/// <summary>
	/// Page 0 empties the container and the tile list first; other pages append. The range is
	/// value*120 up to min((value+1)*120, count), so page 2 of 250 scenes covers indices 240 to
	/// 249.
	/// </summary>
	private void SetNewSpriteSceneShow(int value)
	{

		NowUpdataPage=value;
		if(value==0)
		{
			
			listNewSpriteScene.Clear();
			DestroyChildObj(objSpriteSceneParent);
		}
        int intStart = value * UpdataPage;
        int intEnd=(value+1)*UpdataPage>listNewShowSceneStruct.Count?listNewShowSceneStruct.Count:(value+1)*UpdataPage;
		for(int i=intStart;i<intEnd;i++)
		{

			GameObject goNode=Instantiate(objSpriteScene) as GameObject;
			goNode.SetActive(true);
			goNode.transform.SetParent(objSpriteSceneParent.transform,false);
			goNode.transform.SetAsLastSibling();
			goNode.name=listNewShowSceneStruct[i].ID.ToString();
			goNode.transform.GetComponent<OnClickSetInfo>().sceneInfoNode=listNewShowSceneStruct[i];
			goNode.transform.FindChild("Text").GetComponent<Text>().text=listNewShowSceneStruct[i].Name;
			goNode.transform.FindChild("ID").GetComponent<Text>().text=listNewShowSceneStruct[i].ID.ToString();
			// Badges: "new" shows for IsNew 1, "360" for ScreenType 0, and "Mask" while the
			// scene's ID is in GlobalData.listDownCommonScene.
			if(listNewShowSceneStruct[i].IsNew==1)
			{
				goNode.transform.FindChild("Grid").FindChild("new").gameObject.SetActive(true);
			}
			else
			{
				goNode.transform.FindChild("Grid").FindChild("new").gameObject.SetActive(false);
			}
			if(listNewShowSceneStruct[i].ScreenType==0)
			{
				goNode.transform.FindChild("Grid").FindChild("360").gameObject.SetActive(true);
			}
			else
			{
				goNode.transform.FindChild("Grid").FindChild("360").gameObject.SetActive(false);

			}
			if(IsDowning(listNewShowSceneStruct[i].ID.ToString()))
			{
				goNode.transform.FindChild("Mask").gameObject.SetActive(true);
			}
			else
			{
				goNode.transform.FindChild("Mask").gameObject.SetActive(false);
			}
			listNewSpriteScene.Add(goNode);
			goNode.transform.FindChild("productPic").gameObject.AddComponent<MeshRenderer>();
			ImageLoadVisible oComponentImageLoadVisible;
			if ((oComponentImageLoadVisible = base.GetComponent<ImageLoadVisible>()) == null)
			{
				oComponentImageLoadVisible = goNode.transform.FindChild("productPic").gameObject.AddComponent<ImageLoadVisible>();
			}
			oComponentImageLoadVisible.path=listNewShowSceneStruct[i].ScenePic;
		}
		isUpdataPage=false;
	}
	/// <summary>
	/// Re-syncs the tiles with GlobalData. A tile whose scene ID is still in listCommonScenes stays
	/// and has its Mask refreshed from the download list; any other tile is destroyed but stays in
	/// the list.
	/// </summary>
	public void SetNewSpriteSceneState()
	{
		for(int i=0;i<listNewSpriteScene.Count;i++)
		{
			if(listNewSpriteScene[i]!=null)
			{
				if(IsHave(listNewShowSceneStruct[i].ID.ToString()))
				{
					
					if(IsDowning(listNewShowSceneStruct[i].ID.ToString()))
					{
						listNewSpriteScene[i].transform.FindChild("Mask").gameObject.SetActive(true);
					}
					else
					{
						listNewSpriteScene[i].transform.FindChild("Mask").gameObject.SetActive(false);
					}
					continue;
				}
			}
				
			if(listNewSpriteScene[i]!=null)
			{
				Destroy(listNewSpriteScene[i]);
			}
		}
	}
	
	
	/// <summary>
	/// Linear search comparing IDs as text. It runs once per tile, so cost grows with both lists.
	/// </summary>
	private bool IsHave(string value)
	{
		foreach(var node in GlobalData.listCommonScenes)
		{
			if(value==node.ID.ToString())
			{
				return true;
			}
		}
		return false;
	}
	private bool IsDowning(string value)
	{
		foreach(var node in GlobalData.listDownCommonScene)
		{
			if(value==node.ID.ToString())
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Records the chosen scene in static and global state, marks this panel as what the experience
	/// returns to, and shows loading. It then starts LoadScenes by name with the scene's Path and
	/// stores the start time in GlobalData.fListenScenceTime.
	/// </summary>
	public void OpenSceneExperience(CommonScenesStruct value)
	{

		ScreenType=value.ScreenType;

		MasterControl.senceid=value.ID;
		Debug.Log("value.path=" + value.ID + "value.path="+value.ScreenType);
		Debug.Log("da kai jia zai 2");
		GlobalData.sceneCurrentStruct=value;
		MasterControl.objSceneExperienceReturn=this.gameObject;
		MasterControl.StartLoading();
		MaterialOperation.ReleaseDelegate();
		GlobalData.fListenScenceTime=Time.time;//记录该场景加载时间
		StartCoroutine("LoadScenes",value.Path);
	}

	/// <summary>
	/// Frees unused assets and waits one frame. Only then does it resolve the path and destroy the
	/// previous scene, so that memory can be reclaimed before the download.
	/// </summary>
	IEnumerator LoadScenes(string path)
	{
		Resources.UnloadUnusedAssets();
		yield return 0;
		
		path=CommFuns.GetLoadPath(path);
		Debug.Log("path="+path);
		if(GlobalData.objNewScene!=null)
		{
			Destroy(GlobalData.objNewScene);
			System.GC.Collect();
		}


		System.GC.WaitForPendingFinalizers();
		
		var sceWWW = new WWW(path);
		// Waits until the WWW request completes, whether it succeeds or fails.
		yield return sceWWW;

		if (sceWWW.assetBundle != null && sceWWW.assetBundle.mainAsset != null)
		{

			sceWWW.assetBundle.LoadAsync("scene", typeof(GameObject));
		}
		else
		{
			// On failure the loading screen is closed here; the block below is then skipped and
			// nothing is instantiated.
			Debug.Log(sceWWW.error);
			MasterControl.LoadingFinish();
		}

		// The scene is instantiated from mainAsset; the LoadAsync request above is not waited on.
		// A failed download or a bundle without a main asset is not instantiated.
		if (sceWWW.assetBundle != null && sceWWW.assetBundle.mainAsset != null && (GlobalData.objNewScene = Instantiate(sceWWW.assetBundle.mainAsset) as GameObject) != null)
		{

			MasterControl.LoadingFinish();

			// Clears thumbnail sprites so their textures become unreferenced for the final
			// UnloadUnusedAssets. Tiles destroyed by SetNewSpriteSceneState stay in the list as
			// null and are skipped.
			foreach (var node in listNewSpriteScene)
			{
				if (node != null)
					node.transform.Find("productPic").GetComponent<UnityEngine.UI.Image>().sprite = null;
				
			}
			GameObject.Find("MasterControl").GetComponent<MasterControl>().OpenSceneExperience();

			// Unload(false) frees the bundle's data while keeping the instantiated scene.
			sceWWW.assetBundle.Unload(false);
		}

		// Dispose runs on both success and failure.
		sceWWW.Dispose();

		yield return Resources.UnloadUnusedAssets();
		
	}
	/// <summary>
	/// Children are collected into a list first and then destroyed. Unity destroys them at the end
	/// of the frame, so until then they sit beside any new children created in the same frame.
	/// </summary>
	private void DestroyChildObj(GameObject obj)
	{
		List<Transform> listNode=new List<Transform>();
		foreach(Transform childNode in obj.transform)
		{
			listNode.Add(childNode);
		}
		
		for(var i=0;i<listNode.Count;i++)
		{
			Destroy(listNode[i].gameObject);
		}
	}
}
