/*
 * Fills a scrolling grid with one image per entry of GlobalData.listHousePromotion. Template
 * copies are made in list order and named by ID, then the images are loaded one after another,
 * each load's callback starting the next. Disabling the panel destroys the copies, so each open
 * rebuilds them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using FenmeLix;

public class HousePromotion : MonoBehaviour
{
	public GameObject objGrid;
	public GameObject objTemplate;
	public ScrollRect scrollRect;
	
	List<GameObject> listobjHousePromotion = new List<GameObject> ();
	// Use this for initialization
	void Start ()
	{
			
	}

	//控制活动的重载
	public void OpenFuntion (bool value)
	{
		this.gameObject.SetActive (value);
		// A value of 1 scrolls the view to its top, and this also happens when the panel closes.
		scrollRect.verticalNormalizedPosition = 1;
		if (value) {
			UpdateSpriteNewTemplate ();
		}
	}
	
	//更新模板布置
	public void UpdateSpriteNewTemplate ()
	{
		// Only references are dropped here; the objects themselves go away in OnDisable.
		listobjHousePromotion.Clear ();

		for (int i=0; i<GlobalData.listHousePromotion.Count; i++) {
			GameObject tempObj = (GameObject)Instantiate (objTemplate);//模板
			tempObj.transform.SetParent (objGrid.transform, false);
			tempObj.transform.SetAsLastSibling ();
			tempObj.name = GlobalData.listHousePromotion [i].ID.ToString ();
			listobjHousePromotion.Add (tempObj);
		}
		LoadTexControl (0);
	}
	
	//加载图片控制方法
	void LoadTexControl (int value)
	{
		
		// Ends the chain once every entry has been tried; with three entries, indexes 0, 1 and 2
		// load and the call with 3 returns.
		if (value >= GlobalData.listHousePromotion.Count) {
			return;
		}
		StartCoroutine (LoadTex (value, (x) => {
				
			// The callback also runs on failure, with null, so one missing file doesn't stop the
			// later images.
			LoadTexControl (value = value + 1);
		}));
	}
	
	IEnumerator LoadTex (int value, System.Action<byte[]> cb)
	{
		Resources.UnloadUnusedAssets ();
		string path;
		if (Application.platform == RuntimePlatform.OSXEditor) {
			path = "file://" + GlobalData.outerWritePath + GlobalData.listHousePromotion [value].Path;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			path = "file://" + GlobalData.outerWritePath + GlobalData.listHousePromotion [value].Path;
		} else {
			path = "file://" + GlobalData.outerWritePath + GlobalData.listHousePromotion [value].Path;
		}
		// A 2x2 placeholder; LoadImageIntoTexture replaces its size with the loaded image's size.
		Texture2D tex = new Texture2D (2, 2, TextureFormat.PVRTC_RGB2, false);
		tex.filterMode = FilterMode.Trilinear;
		tex.mipMapBias = -0.5f;
		tex.anisoLevel = 9;
		WWW productWWW = new WWW (path);
		yield return productWWW;
		if (productWWW.error == null) {
			productWWW.LoadImageIntoTexture (tex);
			// The same index addresses both lists because the copies were added in list order.
			listobjHousePromotion [value].GetComponent<Image> ().sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
			
			cb (productWWW.bytes);
		} else {
			cb (null);
		}
		tex = null;
		Destroy (tex);
		yield return Resources.UnloadUnusedAssets ();
	}
	
	
	//控制界面关闭的时候删除子节点
	void OnDisable ()
	{
		DestroyChildObj (objGrid);
	}
	
	//删除界面生成的物体脚本设置
	void DestroyChildObj (GameObject obj)
	{
		List<Transform> listTransformChild = new List<Transform> ();
		foreach (Transform tran in obj.transform) {
			listTransformChild.Add (tran);
		}
		for (int i=0; i<listTransformChild.Count; i++) {
			Destroy (listTransformChild [i].gameObject);
		}
	}
}
