/*
 * Builds the my-house browser and loads the scenes chosen from it. For each building in
 * GlobalData.listBuildCustomize, it adds a title row and a grid holding a card for every house
 * whose BuildID matches. Clicking a house shows its picture with one button per scene of that
 * house, placed at stored points. Clicking a scene shows the loading mask, downloads its asset
 * bundle, replaces GlobalData.objNewScene with the bundle's main asset and opens the scene
 * experience. Lists are rebuilt on each call after the old children are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FenmeLix;

public class MyHouse : MonoBehaviour
{
	public GameObject objHousePicWindow ;
	public GameObject objSpriteParent;
	public GameObject objSpriteBuildName;
	public GameObject objGridHouse;
	public GameObject objSpriteCustomHouse;
	public Image imagePic;
	public GameObject objScenePoint;
	List<GameObject> listSpriteIndustryStrs = new List<GameObject> ();
	List<ScenesCustomizeStruct> listHouseScenes=new List<ScenesCustomizeStruct>();
	
	//控制我的户型界面打开之后的控制功能

	public void OpenFuntion (bool value)
	{
		Debug.Log ("该脚本用来控制展示我的户型模块" + value);
		objHousePicWindow.SetActive (false);
		SetNewSpriteShow (value);//设置每行显示内容
	}
	
	//设置户型的选中状态
	public void SetSpriteHouseState ()
	{
	}

	void SetNewSpriteShow (bool value)
	{
		// Old rows are cleared on every call, so a false value leaves the list empty.
		DestroyChildObj (objSpriteParent);
		if (value) {
			foreach (BuildCustomizeStruct tempStruct in GlobalData.listBuildCustomize) {
				GameObject tempBuildNameObj = (GameObject)Instantiate (objSpriteBuildName);
				tempBuildNameObj.SetActive (true);
				tempBuildNameObj.transform.SetParent (objSpriteParent.transform, false);
				tempBuildNameObj.transform.FindChild ("Text").GetComponent<Text> ().text = tempStruct.Name;
				GameObject tempGridObj = (GameObject)Instantiate (objGridHouse);
				tempGridObj.SetActive (true);
				tempGridObj.transform.SetParent (objSpriteParent.transform, false);
				// The grid takes the title copy's name, which Instantiate makes the template name
				// plus "(Clone)".
				tempGridObj.name = tempBuildNameObj.name;
				foreach (HouseCustomizeStruct tempStructHouse in GlobalData.listHouseCustomize) {
					if (tempStructHouse.BuildID == tempStruct.ID) {
						GameObject temoStyleObj = (GameObject)Instantiate (objSpriteCustomHouse);
						temoStyleObj.SetActive (true);
						temoStyleObj.transform.SetParent (tempGridObj.transform, false);
						temoStyleObj.transform.FindChild ("style").GetComponent<Text> ().text = tempStructHouse.StyleType;
						// Only an IsNew of 0 hides the badge; any other value keeps it.
						if (tempStructHouse.IsNew == 0) {
							temoStyleObj.transform.FindChild ("new").gameObject.SetActive (false);
						}
						temoStyleObj.transform.FindChild ("picture").gameObject.AddComponent<MeshRenderer> ();//测试MeshRenderer可视化脚本的作用，给物体添加可测试的组件脚本
						ImageLoadVisible tempLoadPic;
						if ((tempLoadPic = GetComponent<ImageLoadVisible> ()) == null) {
							tempLoadPic = temoStyleObj.transform.FindChild ("picture").gameObject.AddComponent<ImageLoadVisible> ();//用于加载图片，可以循环加载图片设置到显示为止
						}
						tempLoadPic.path = tempStructHouse.MiniPicPath;//加载图片路径设置
						// The house record is stored on the picture's OnClickSetInfo for use when
						// the card is clicked.
						temoStyleObj.transform.FindChild ("picture").gameObject.GetComponent<OnClickSetInfo> ().houseInfoNode = tempStructHouse;
						temoStyleObj.transform.FindChild ("name").gameObject.GetComponent<Text> ().text = tempStructHouse.Name;
					}
				}
			}
		}
	}
	
	
	//单击house的设置
	public void HouseOnClick (HouseCustomizeStruct value)
	{
		objHousePicWindow.SetActive (true);
		// The buttons appear at once; the picture replaces the old one only when its download
		// finishes.
		StartCoroutine (LoadTex (value.PicPath));
		SetSceneButton (value);
	}
	
	//场景的点击设置
	public void SceneCustomizeOnClick (ScenesCustomizeStruct value)
	{
		GlobalData.sceneCurrentStruct=new CommonScenesStruct(){Name=value.Name,ShowType=value.ShowType};//用于让左下角场景的名称可以进行切换
		MasterControl.objSceneExperienceReturn = this.transform.parent.gameObject;
		MasterControl.StartLoading ();//开启遮罩
		MaterialOperation.ReleaseDelegate ();//释放材质的委托
		Debug.Log("value.Path="+value.Path);
		StartCoroutine (LoadScenes (value.Path));
	}
	
	//场景具体的加载设置
	IEnumerator LoadScenes (string path)
	{
		Resources.UnloadUnusedAssets ();
		// Waits one frame after starting the unload before touching the previous scene.
		yield return 0;


		path=CommFuns.GetLoadPath (path);


		// The previous scene is destroyed before the new download, and a collection is forced only
		// when a previous scene existed.
		if (GlobalData.objNewScene != null) {
			Destroy (GlobalData.objNewScene);
			System.GC.Collect ();//强迫系统做一次垃圾回收
		}
		System.GC.WaitForPendingFinalizers ();//挂起当前线程，并  处理终结器队列
		WWW sceWWW = new WWW (path);
		yield return sceWWW;
		if (sceWWW.assetBundle != null && sceWWW.assetBundle.mainAsset != null) {
			sceWWW.assetBundle.LoadAsync ("scene", typeof(GameObject));
				
		} else {
			// A failed download logs its error and closes the mask, since no scene will be opened.
			Debug.Log (sceWWW.error);
			MasterControl.LoadingFinish ();//关闭遮罩
		}

		// Whether the scene is created depends on the main asset (a failed download has no bundle
		// and only closed the mask above), and Unload(false) frees the bundle data but keeps the
		// scene that was created from it.
		if (sceWWW.assetBundle != null && sceWWW.assetBundle.mainAsset != null && (GlobalData.objNewScene = Instantiate (sceWWW.assetBundle.mainAsset) as GameObject) != null) {
			MasterControl.LoadingFinish ();//关闭遮罩
			GameObject.Find ("MasterControl").GetComponent<MasterControl> ().OpenSceneExperience ();//控制场景体验界面
			sceWWW.assetBundle.Unload (false);
		}

		yield return Resources.UnloadUnusedAssets ();
	}

	IEnumerator WaitTime(float value)
	{
		yield return new WaitForSeconds (value);
			Screen.orientation = ScreenOrientation.AutoRotation;
	}
		
	//设置场景的按钮
	public void SetSceneButton (HouseCustomizeStruct value)
	{
		listHouseScenes.Clear();
		DestroyChildObj (imagePic.gameObject);
		foreach (ScenesCustomizeStruct tempstruct in GlobalData.listScenesCustomize) {
			// A scene belongs to the house only when both its HouseID and its BuildID match the
			// clicked house record.
			if (tempstruct.HouseID == value.ID && tempstruct.BuildID == value.BuildID) {
				listHouseScenes.Add (tempstruct);
			}
		}
		foreach (ScenesCustomizeStruct tempstruct in listHouseScenes) {
			GameObject tempObj = (GameObject)Instantiate (objScenePoint);
			tempObj.SetActive (true);
			tempObj.transform.SetParent (imagePic.transform, false);
			tempObj.name = tempstruct.Name;
			tempObj.transform.FindChild ("name").gameObject.GetComponent<Text> ().text = tempstruct.Name;
			RectTransform tempRect=tempObj.transform as RectTransform;
			// Points are local to the picture's pivot; PointX 100 and PointY -50 place a button
			// 100 units right of the pivot and 50 units below it.
			tempRect.localPosition=new Vector3(tempstruct.PointX,tempstruct.PointY,0);
			tempObj.GetComponent<OnClickSetInfo> ().sceneCustomizeInfoNode = tempstruct;
		}
	}
	
	//加载图片的控制
	IEnumerator LoadTex (string value)
	{   


		value=CommFuns.GetLoadPath (value);

		Debug.Log (value+"加载图片");
		Resources.UnloadUnusedAssets ();
		Texture2D tex = new Texture2D (2, 2, TextureFormat.PVRTC_RGB2, false);
		
		tex.filterMode = FilterMode.Trilinear;		
		tex.mipMapBias = -0.5f;
		tex.anisoLevel = 9;
		WWW productWWW = new WWW (value);
		yield return productWWW;
		// On error, the previous picture stays.
		if (productWWW.error == null) {
			productWWW.LoadImageIntoTexture (tex);
			imagePic.sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
			
		}
		tex = null;
		Destroy (tex);
		yield return Resources.UnloadUnusedAssets ();
	}
	
	//删除界面生成的物体脚本设置
	void DestroyChildObj (GameObject obj)
	{
		List<Transform> listTransformChild = new List<Transform> ();
		// Children are gathered first and then destroyed; Destroy takes effect at the end of the
		// frame, so they still exist until then.
		foreach (Transform tran in obj.transform) {
			listTransformChild.Add (tran);
		}
		for (int i=0; i<listTransformChild.Count; i++) {
			Destroy (listTransformChild [i].gameObject);
		}
	}
}
