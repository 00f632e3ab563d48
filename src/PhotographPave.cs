/*
 * Runs the photo-picking flow: OpenPhotographPaveFun activates this object and asks native code to
 * pick a photo, and native code later calls onGetData with a scale string. GetData loads ph1.jpg
 * from outerWritePath and keeps a PNG copy under a numbered name in the undo folder. It then fills
 * the current product record in GlobalData from that image and deactivates the object again; a
 * failed load is only logged.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using FenmeLix;
using System;

public class PhotographPave :MonoBehaviour
{
	[DllImport("__Internal", EntryPoint = "SelectPhotoImg")]
	private static extern void SelectPhotoImg(string storyboard);

	static int photoImgName=1;

	void Start ()
	{

	}

	void Update ()
	{

	}

	/// <summary>
	/// 打开相册选择照片
	/// </summary>
	public void OpenPhotographPaveFun (){
		gameObject.SetActive (true);
		enabled=true;
		MasterControl.CallXCodeFun ();
		SelectPhotoImg("ph"+photoImgName);
		
	}

	/// <summary>   
	/// Ons the get data.接受选择结果
	/// </summary>
	/// <param name="_sStrData">_s string data.</param>
	public void onGetData(string _sStrData)
	{   
		Debug.Log ("CS1");
		enabled = true;
		// Classify becomes 255 (binary 11111111) on every call, even when the string is empty and
		// nothing is loaded.
		GlobalData.curentProductStruct.Classify =Convert.ToByte ("11111111",2);
		if(_sStrData!=string.Empty)
		{   
			Debug.Log ("CS2");
			StartCoroutine (GetData(_sStrData));
		}
		
	}
	
	private IEnumerator GetData(string _sStrData)
	{
		Resources.UnloadUnusedAssets ();
		Texture2D tex = new Texture2D (2, 2, TextureFormat.ARGB4444, true){
			filterMode = FilterMode.Trilinear,
			mipMapBias = -0.5f,
			anisoLevel = 9
		};

		string path ="file://"+GlobalData.outerWritePath + "ph1.jpg";
		WWW wwwTexture = new WWW(path);
		yield return wwwTexture;
		if (wwwTexture.error == null) {

			Debug.Log("CS4");
			wwwTexture.LoadImageIntoTexture(tex);
			GlobalData.texCurrentProduct = tex;
			//先保存一个版本
			CommFuns.SaveFile (GlobalData.outerWritePath+APIHelper.strUndoSaveFolder+APIHelper.strSaveName.ToString()+".png",GlobalData.texCurrentProduct.EncodeToPNG());	
			//将图片信息 存入 结构体
			GlobalData.curentProductStruct.TexturePath = APIHelper.strUndoSaveFolder+APIHelper.strSaveName.ToString()+".png";
			GlobalData.curentProductStruct.ZFBool = 0;//（0 正反 1 正）
			GlobalData.curentProductStruct.Reflect=50;
			// The counter advances only after the copy is saved, so each successful load gets its
			// own file name, e.g. 0.png then 1.png.
			APIHelper.strSaveName ++;

			//加载结束后，产品位置开始复位
			MasterControl.intCMRFunID = 1;
			
			// The string must parse as an invariant-culture float; e.g. a 1000×800 image with
			// "0.5" gives PicSizeW 500 and PicSizeH 400, with fractions truncated.
			GlobalData.curentProductStruct.PicSizeH = (int)(GlobalData.texCurrentProduct.height*float.Parse(_sStrData, System.Globalization.CultureInfo.InvariantCulture));
			GlobalData.curentProductStruct.PicSizeW = (int)(GlobalData.texCurrentProduct.width*float.Parse(_sStrData, System.Globalization.CultureInfo.InvariantCulture));

			Debug.Log("CS3");
			gameObject.SetActive (false);

			
		}

		else {

			Debug.Log(path+"&&&&&&&&&&&&&&&&&&&&"+ wwwTexture.error);
			
		}
		
		wwwTexture.Dispose ();
		tex = null;
		Destroy(tex);
		yield return Resources.UnloadUnusedAssets ();

	}
}
