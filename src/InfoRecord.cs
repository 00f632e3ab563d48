/*
 * Keeps one object's product record and shows or clears its texture. OnDoShow loads the image at
 * TexturePath through the LoadData coroutine. On success it publishes the texture and record to
 * GlobalData, applies them through MaterialOperation and opens the window of the SceneExperience
 * found by tag in Start. OnDoNotShow drops the texture and unloads unused assets.
 */
using UnityEngine;
using System.Collections;
using System;
using FenmeLix;

public class InfoRecord : MonoBehaviour
{
	private WWW www;

	//储存 商品属性
	public ProductShowStruct productShowStruct;

	private SceneExperience sceneExperience;

	public void Start ()
	{
		sceneExperience = GameObject.FindWithTag ("sceneExperience").GetComponent<SceneExperience>();
	}

	//判断是否保存过信息
	public bool isHave(){
		return productShowStruct.TexturePath!=null;
	}

	public void OnDoNotShow(){

		GetComponent<Renderer> ().material.mainTexture = null;
		Resources.UnloadUnusedAssets ();
	}

	/// <summary>
	/// Raises the do show event.
	/// </summary>
	public void OnDoShow(){
		
		// The renderer is hidden while loading, and every branch below enables it again.
		GetComponent<Renderer> ().enabled = false;
		Vector3 V3Scale = transform.localScale;
		
		if(productShowStruct.TexturePath==null) {
			GetComponent<Renderer> ().enabled = true;
			return;
		}

		
		this.StartCoroutine(LoadData(CommFuns.GetLoadPath(productShowStruct.TexturePath), data => {
			//失败
			if (data == null) {
				GetComponent<Renderer> ().enabled = true;
			}

			else{
				
				Texture2D tex = new Texture2D (2, 2, TextureFormat.ARGB4444, true){
					filterMode = FilterMode.Trilinear,
					mipMapBias = -0.5f,
					anisoLevel = 9
				};
				data.LoadImageIntoTexture(tex);
				
				GlobalData.texCurrentProduct = tex;
				//载入的产品信息赋值到全局值中
				GlobalData.curentProductStruct = productShowStruct;
				
				gameObject.GetComponent<MaterialOperation>().SetTextureControl();
				
				transform.localScale = V3Scale;
				
				GetComponent<Renderer> ().enabled = true;
				sceneExperience.OpenHPWindow();

			}
		}));
	}

	private IEnumerator LoadData(string url, Action<WWW> cb) {
		// When either of the last two characters of the resolved URL is '/', no request is made
		// and the callback gets null, as on a failed load.
		if(url.Substring(url.Length-2,2).Contains("/")){
			cb(null);
			yield return false;
			yield break;
		}
		www = new WWW(url);
		yield return www; 
		if (string.IsNullOrEmpty(www.error)) {
			cb(www); 
			yield return true;
		}
		else {
			Debug.LogError("加载!" + url + www.error);
			cb(null); 
			yield return false;
		}
	}
}
