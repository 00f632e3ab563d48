/*
 * Shows the first launch ad from GlobalData.listLaunch, or hides itself when the list is empty.
 * The image loads in the background, and the enter button appears once loading ends, whether or
 * not it succeeded. An optional link area is placed from the entry's position and size. The screen
 * fades out over half a second, either after DelayTime or when CloseFun is called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using FenmeLix;

public class LaunchAdFuntion : MonoBehaviour
{
	public Image adImage;
	public OpenUrl openUrl;
	public Button enterButton;
	CanvasGroup canvasGroup;
	// Use this for initialization
	void Start ()
	{
		
	}

	public void OpenFun ()
	{
		// The fade writes to a CanvasGroup's alpha, so one is added if it is missing.
		if ((canvasGroup = GetComponent<CanvasGroup> ()) == null) {
			canvasGroup = gameObject.AddComponent<CanvasGroup> ();
		}
		if (GlobalData.listLaunch.Count > 0) {
			gameObject.SetActive (true);
			enterButton.gameObject.SetActive (false);
			canvasGroup.alpha = 1f;
			StartCoroutine (LoadAdTex (GlobalData.listLaunch [0].Path));
			if (GlobalData.listLaunch [0].Url != string.Empty)
			{
				RectTransform rect = openUrl.GetComponent<RectTransform> ();
				// Top-left pivot and anchors make PosX and PosY offsets from the parent's top-left
				// corner, so a spot below the top needs a negative PosY.
				rect.pivot=new Vector2(0.0f,1.0f);
				rect.anchorMin = new Vector2 (0f, 1f);
				rect.anchorMax = new Vector2 (0f, 1f);
				rect.anchoredPosition=new Vector2(GlobalData.listLaunch [0].PosX,GlobalData.listLaunch [0].PosY);
				rect.sizeDelta=new Vector2(GlobalData.listLaunch [0].PosW,GlobalData.listLaunch [0].PosH);
				openUrl.Path = GlobalData.listLaunch [0].Url;
			} else {
				openUrl.gameObject.SetActive (false);
			}

			// A DelayTime of 0 leaves the ad up until CloseFun is called.
			if (GlobalData.listLaunch [0].DelayTime != 0) {
				StartCoroutine (WaitDestroy (GlobalData.listLaunch [0].DelayTime));
			}
		} else {
			gameObject.SetActive (false);
		}
	}

	IEnumerator WaitDestroy (float value)
	{
		
		yield return new WaitForSeconds (value);
		CloseFun ();

	}
	
	public void CloseFun ()
	{
		iTween.ValueTo (gameObject, iTween.Hash ("from", 1.0f, "to", 0.0f, "time", 0.5f, "onupdate", "OnUpdateTween", "oncomplete", "OnTowardsEnd", "onupdatetarget", gameObject));
	}
	
	void OnTowardsEnd ()
	{
		// Dropping the sprite lets the unload that follows free the texture.
		adImage.sprite = null;
		Resources.UnloadUnusedAssets ();
		gameObject.SetActive (false);
	}
	
	void OnUpdateTween (float value)
	{
		canvasGroup.alpha = value;
	}
	
	IEnumerator LoadAdTex (string path)
	{
		Resources.UnloadUnusedAssets ();
		path=CommFuns.GetLoadPath (path);
		Debug.Log ("path="+path);
		Texture2D tex = new Texture2D (2, 2, TextureFormat.PVRTC_RGB2, false);		
		tex.filterMode = FilterMode.Trilinear;
		tex.mipMapBias = -0.5f;
		tex.anisoLevel = 9;
		WWW adWWW = new WWW (path);
		yield return adWWW;
		if (adWWW.error == null) {
			adWWW.LoadImageIntoTexture (tex);
			adImage.sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
				
		}
		// The button is shown even when the download failed, so the user can always move on.
		enterButton.gameObject.SetActive (true);
		adWWW.Dispose ();
		tex = null;
		Destroy (tex);
		yield return Resources.UnloadUnusedAssets ();
	}
}
