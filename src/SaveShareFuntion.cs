/*
 * Captures the screen as a PNG and hands it to native code for saving, and triggers native sharing
 * on iOS; both entry points first call MasterControl.CallXCodeFun.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

public class SaveShareFuntion : MonoBehaviour
{
	public static bool isSave=false;
	[DllImport("__Internal", EntryPoint = "gotoImagePage")]
	private static extern void gotoImagePage(byte[]byteImage,int dataLenth);

	[DllImport("__Internal", EntryPoint = "gotoShare")] 
	private static extern void gotoShare();


	void Start (){

	}

	public void OpenSaveFun(){
		isSave = true;
		MasterControl.CallXCodeFun ();
		// The coroutine is started by name, so renaming SaveScreenToImage breaks this call without
		// a compile error.
		StartCoroutine ("SaveScreenToImage");
	}

	public void OpenShareFun(){
		MasterControl.CallXCodeFun ();
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			gotoShare();
		}
	}

	//截屏 用于IOS保存到系统相册
	private IEnumerator SaveScreenToImage() 
	{
		int curAA = QualitySettings.antiAliasing;
		QualitySettings.antiAliasing = 0;
		yield return 0.2f;

		// ReadPixels waits for the end of the frame so the rendered image is complete;
		// antialiasing stays off for this capture and is restored after the native call.
		yield return new WaitForEndOfFrame (); 
		Texture2D tex = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, false);
		tex.ReadPixels (new Rect (0,  0, Screen.width, Screen.height), 0, 0);
		tex.Apply ();
		
		//将图片信息编码为字节信息   
		byte[] byteImage ;   
		yield return byteImage = tex.EncodeToPNG();   
		tex = null;
		Destroy (tex);
		Debug.Log (byteImage.Length);
		gotoImagePage(byteImage,byteImage.Length);
		
		byteImage=null;
		Resources.UnloadUnusedAssets ();
		QualitySettings.antiAliasing = curAA;
	}

}
