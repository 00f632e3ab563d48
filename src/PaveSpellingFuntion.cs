/*
 * Lets the user pick a tiling template, fill its colour-coded regions with product textures,
 * optionally overlay a seam picture, and save the result. OpenScript keeps the listPaves entries
 * of type 2, loads their thumbnails on Android and iOS, waits on a counter of running loads and
 * then builds one button per entry. A button click loads the template picture twice: one copy is
 * read as a mask and shown, and the other is painted. LoadBigTexFinish tiles
 * GlobalData.texCurrentProduct into the chosen slot's region of the mask. ApplyCube, after the
 * seam blend when toggled, copies the painted texture out, saves it as PNG and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using FenmeLix;

public class PaveSpellingFuntion : MonoBehaviour
{
	/// <summary>
	/// Row height of the two-column thumbnail list and a fixed extra height, used by ShowTemplate
	/// to grow the scroll content.
	/// </summary>
	private const int TEMPLATE_SIZE = 55;
	private const int TEMPLATE_OFFSET = 23;
	/// <summary>
	/// Tolerance on the blue channel when SyntheticPic matches a template pixel to a material slot.
	/// </summary>
	private const float COLOR_OFFSET = 0.05f;

	private WWW www;
	/// <summary>
	/// Index of the material slot that the next product texture goes into; set by SelectedMaterial
	/// and reset to 0 by CloseWindow.
	/// </summary>
	private int intReceive;
	/// <summary>
	/// Index into listCubePaves and objTemplates of the selected template; set from the clicked
	/// button's name.
	/// </summary>
	public int templateID;
	public RectTransform rectContent;
	public GameObject objContent;
	public GameObject objTemplate;
	public GameObject[] objMaterials;
	public GameObject[] objMaterialAdd;
	public GameObject objMaterialGroup;
	public Image imageTemplateBig;
	public RectTransform objRectTemplateBig;
	public Text textWidth;
	public Text textHeight;
	private int intTemplateWidth;
	private int intTemplateHeight;
	private GameObject[] objTemplates;
	private Texture2D[] texTemplateMini;
	//正在加载的mini图数量
	private int intMiniPicLoading;
	//上次打开时内容区加长的高度
	private int intContentGrow;
	/// <summary>
	/// The loaded template, read only as the mask; texNewTemplateBig is a second copy of the same
	/// picture that gets painted and saved, and texSeamTemplateBig holds the seam overlay.
	/// </summary>
	private Texture2D texTemplateBig;
	private Texture2D texNewTemplateBig;
	private Texture2D texSeamTemplateBig;
	public Toggle toggleAddZF;
	private int intWidth;
	private int intHeight;
	public InputField inputWidth;
	public InputField inputHeight;
	/// <summary>
	/// Entries of GlobalData.listPaves with type 2; their indices match objTemplates and
	/// texTemplateMini.
	/// </summary>
	private List<Paves> listCubePaves = new List<Paves>();
	/// <summary>
	/// Placeholder colour of each empty material slot, by slot index.
	/// </summary>
	Color32[] colorMaterials =
	{
		new Color32(255,66,0,255),
		new Color32(255,255,51,255),
		new Color32(0,212,102,255),
		new Color32(255,0,153,255),
		new Color32(76,0,204,255),
		new Color32(0,170,255,255)
	};

	void Start()
	{
	}

	//资源释放
	void UnloadAssets()
	{
		// References are dropped before UnloadUnusedAssets runs, since that call frees only assets
		// that nothing references any more.
		DestroyChildObj(objContent);
		imageTemplateBig.sprite = null;

		//释放模版贴
		texTemplateMini = null;
		texTemplateBig = null;
		texNewTemplateBig = null;
		texSeamTemplateBig = null;

		Resources.UnloadUnusedAssets();
	}

	void OnDisable()
	{
		resetObjMaterial();
		UnloadAssets();
		ClearInput();
	}

	//销毁子物体
	void DestroyChildObj(GameObject obj)
	{
		List<Transform> arrTransformChild = new List<Transform>();
		foreach (Transform child in obj.transform)
		{
			arrTransformChild.Add(child);
		}
		for (int i = 0; i < arrTransformChild.Count; i++)
		{
			Destroy(arrTransformChild[i].gameObject);
		}
	}

	public void OpenScript()
	{
		listCubePaves.Clear();
		// Rebuilt on every opening, so entries from an earlier opening do not pile up.
		for (int i = 0; i < GlobalData.listPaves.Count; i++)
		{
			if (GlobalData.listPaves [i].type == 2)
			{
				listCubePaves.Add (GlobalData.listPaves [i]);
			}
		}

		objMaterialGroup.SetActive(false);

		MasterControl.StartLoading();
		LoadAllMiniPic();
		// Each load raises intMiniPicLoading before its first yield, and StartCoroutine runs up to
		// that yield at once, so the counter is already set when this wait starts.
		StartCoroutine(ListenerPicLoad());
	}

	//取消按钮
	public void CancelButton()
	{
		GlobalData.texCurrentProduct = null;
		CloseWindow();
	}

	//关闭窗口
	public void CloseWindow()
	{
		for(int i = 0; i < listCubePaves.Count; i++)
		{
			// Clears the grey highlight that SelectedTemplate puts on the chosen thumbnail.
			objTemplates [i].GetComponent<RawImage>().color = Color.white;
		}
		resetObjMaterial();
		UnloadAssets();
		gameObject.SetActive(false);
		enabled = false;
		intReceive = 0;
	}

	//应用按钮
	public void ApplyCube()
	{
		// texTemplateBig stays null until a template picture has loaded, including while a load is
		// still running.
		if(texTemplateBig == null)
		{
			MasterControl.OpenHint("FIRST_ADD_MOBANG", GeneralHint.YESONLY);
			return;
		}
		MasterControl.StartLoading();

		// With the seam toggle on, the seam picture is loaded and blended first, and ApplyPic then
		// runs from LoadSeamPic.
		if(toggleAddZF.isOn)
		{
			LoadSeamPic();
		}
		else
		{
			ApplyPic();
		}
	}

	//应用贴图
	public void ApplyPic()
	{
		//拼贴的宽高和长宽等参数
		GlobalData.curentProductStruct.PicSizeW = intTemplateWidth;
		GlobalData.curentProductStruct.PicSizeH = intTemplateHeight;
		GlobalData.texCurrentProduct = new Texture2D(texNewTemplateBig.width, texNewTemplateBig.height,
			TextureFormat.RGBA32,true)
		{
			filterMode = FilterMode.Trilinear,
			mipMapBias = -0.5f,
			anisoLevel =4
		};
		Color32[] pixel = texNewTemplateBig.GetPixels32();
		// Reversing the row-major pixel array flips the image both horizontally and vertically,
		// which is a 180-degree turn.
		System.Array.Reverse(pixel);
		GlobalData.texCurrentProduct.SetPixels32(pixel);
		GlobalData.texCurrentProduct.Apply();
		MasterControl.LoadingFinish();
		// The file name comes from the counter strSaveName, which is raised after the path is
		// stored, so the next apply writes a new file.
		CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper.strUndoSaveFolder + APIHelper.strSaveName.ToString() + ".png",
						GlobalData.texCurrentProduct.EncodeToPNG());					
		GlobalData.curentProductStruct.TexturePath = APIHelper.strUndoSaveFolder + APIHelper.strSaveName.ToString() + ".png";
		GlobalData.curentProductStruct.ZFBool = 0;
		APIHelper.strSaveName++;
		pixel = null;

		DestroyChildObj(objContent);
		imageTemplateBig.sprite = null;

		//释放模版贴
		texTemplateMini = null;
		texTemplateBig = null;
		texNewTemplateBig = null;
		texSeamTemplateBig = null;

		Resources.UnloadUnusedAssets();

		CloseWindow();
	}

	//**************************右侧部分***********************
	//选中的模版
	void SelectedTemplate()
	{
		MasterControl.StartLoading();
		resetObjMaterial();
		for(int i = 0; i < listCubePaves.Count; i++)
		{
			objTemplates[i].GetComponent<RawImage>().color = Color.white;
		}
		//更改模版颜色
		objTemplates[templateID].GetComponent<RawImage>().color = new Color32(128,128,128,255);
		objMaterialGroup.SetActive (false);

		//加载对应模版;
		LoadAllBigPic ();
		intTemplateHeight = listCubePaves[templateID].height;
		intTemplateWidth = listCubePaves[templateID].width;
		textWidth.text = listCubePaves[templateID].width + string.Empty;
		textWidth.text = textWidth.text;
		textHeight.text = listCubePaves[templateID].height + string.Empty;
		textHeight.text = textHeight.text;
	}

	//设置宽
	public void InputWidth()
	{
		// Sizes can be edited only once a template picture is shown.
		if(imageTemplateBig.sprite == null)
		{
			return;
		}

		// Height follows width by the pave's aspect ratio and is truncated: for a 200x100 pave,
		// width 300 gives (int)(300*0.5) = 150. Text that is not a positive integer leaves both
		// values unchanged.
		if(int.TryParse(textWidth.text, out intWidth) && intWidth > 0)
		{
			intTemplateWidth = intWidth;
			intTemplateHeight = (int)(intWidth * (listCubePaves[templateID].height / (listCubePaves[templateID].width * 1.0f)));

			textWidth.text = intTemplateWidth + string.Empty;
			textWidth.text = textWidth.text;
			textHeight.text = intTemplateHeight + string.Empty;
			textHeight.text = textHeight.text;
		}

	}

	//设置高
	public void InputHeight()
	{
		if(imageTemplateBig.sprite == null)
		{
			return;
		}

		if(int.TryParse(textHeight.text, out intHeight) && intHeight > 0)
		{
			intTemplateHeight = intHeight;
			// The same ratio rule the other way round: for a 200x100 pave, height 75 gives width
			// 150.
			intTemplateWidth = (int)(intHeight * (listCubePaves[templateID].width / (listCubePaves[templateID].height * 1.0f)));
			Debug.Log("zs++++++++++++++F" + listCubePaves[templateID].width / (listCubePaves[templateID].height * 1.0f) + ":::"
											+ intHeight+ "::" + intTemplateWidth);
			textWidth.text = intTemplateWidth + string.Empty;
			textWidth.text = textWidth.text;
			textHeight.text = intTemplateHeight + string.Empty;
			textHeight.text = textHeight.text;
		}

	}

	//选中所需材料
	public void SelectedMaterial(int _id)
	{
		// Slots respond only after a template has loaded; an _id at or above the pave's Count
		// still opens the product window but keeps the previous slot.
		if(texTemplateBig != null)
		{
			SendMessageUpwards ("ShowProductWindow");
			if(_id < listCubePaves[templateID].Count)
			{
				intReceive = _id;
			}
		}
	}

	//BIG读取完成
	public void LoadBigTexFinish()
	{
		// Acts only while this window is active and enabled, and only once the template sprite is
		// shown.
		if(gameObject && enabled)
		{
			if (imageTemplateBig.sprite != null)
			{
				setObjMaterial (intReceive);
				StartCoroutine(SyntheticPic(GlobalData.texCurrentProduct.width,GlobalData.texCurrentProduct.height, intReceive));
			}
		}
	}

	//恢复物体
	void resetObjMaterial()
	{
		// Each slot gets its placeholder colour and add marker back; slots at or beyond the
		// selected pave's Count are hidden.
		for (int i = 0; i < objMaterials.Length; i++)
		{
			objMaterials[i].GetComponent<Image>().sprite = null;
			objMaterials[i].GetComponent<Image>().color = colorMaterials[i];
			objMaterialAdd[i].SetActive(true);
			if(i < listCubePaves[templateID].Count)
			{
				objMaterials[i].SetActive(true);
			}
			else
			{
				objMaterials[i].SetActive(false);
			}
		}
	}

	//变更物体
	void setObjMaterial(int _id)
	{
		// Shows the chosen product's thumbnail in the slot and hides its add marker.
		objMaterials[_id].GetComponent<Image>().sprite = Sprite.Create(GlobalData.texMiniCurrentProduct,
			new Rect(0,0,GlobalData.texMiniCurrentProduct.width,GlobalData.texMiniCurrentProduct.height),
			new Vector2(0.5f,0.5f));
		objMaterials[_id].GetComponent<Image>().color = Color.white;
		objMaterialAdd[_id].SetActive(false);
	}

	//清空输入
	void ClearInput()
	{
		inputHeight.text = string.Empty;
		inputHeight.text = inputHeight.text;
		inputWidth.text = string.Empty;
		inputWidth.text = inputWidth.text;
	}

	/// <summary>
	/// Slot n owns the template pixels whose blue lies in [n*0.2-0.05, n*0.2+0.05), so slot 2 takes
	/// blue from 0.35 up to 0.45. Those pixels copy the product texture tiled by modulo; with a
	/// product 64 pixels wide, x=130 reads x=2. Pixels of other slots keep what texNewTemplateBig
	/// already holds, so slots filled one after another add up.
	/// </summary>
	IEnumerator SyntheticPic(int _texSizeW, int _texSizeH, int _intMaterial)
	{
		for (int i = 0; i < texTemplateBig.width; i++)
		{
			for (int j = 0; j < texTemplateBig.height; j++)
			{
				if(texTemplateBig.GetPixel(i,j).b >= _intMaterial * 0.2 - COLOR_OFFSET && texTemplateBig.GetPixel(i,j).b < _intMaterial * 0.2 + COLOR_OFFSET)
				{
					texNewTemplateBig.SetPixel(i,j,
						GlobalData.texCurrentProduct.GetPixel(i % _texSizeW,j % _texSizeH)
					);
				}
			}
		}

		// Waits one frame, then uploads the painted pixels and shows them; afterwards the product
		// texture reference is released.
		yield return 0;
		GlobalData.texCurrentProduct.anisoLevel = 9;
		texNewTemplateBig.Apply(false);
		imageTemplateBig.sprite = Sprite.Create(texNewTemplateBig,
			new Rect(0,0,texNewTemplateBig.width,texNewTemplateBig.height),
			new Vector2(0.5f,0.5f));
		GlobalData.texCurrentProduct = null;
	}

	//添加拼缝
	void AddSeam()
	{
		// Where a seam pixel is not fully transparent, it is alpha-blended over the painted
		// texture and the result alpha is set to 1: seam red 1 at alpha 0.25 over red 0.2 gives
		// 0.25 + 0.15 = 0.4.
		for (int i = 0; i < texTemplateBig.width; i++)
		{
			for (int j = 0; j < texTemplateBig.height; j++)
			{
				if(texSeamTemplateBig.GetPixel(i,j).a != 0)
				{
					texNewTemplateBig.SetPixel(i,j,new Color(
						texSeamTemplateBig.GetPixel(i,j).r * texSeamTemplateBig.GetPixel(i,j).a + texNewTemplateBig.GetPixel(i,j).r * (1 - texSeamTemplateBig.GetPixel(i,j).a),
						texSeamTemplateBig.GetPixel(i,j).g * texSeamTemplateBig.GetPixel(i,j).a + texNewTemplateBig.GetPixel(i,j).g * (1 - texSeamTemplateBig.GetPixel(i,j).a),
						texSeamTemplateBig.GetPixel(i,j).b * texSeamTemplateBig.GetPixel(i,j).a + texNewTemplateBig.GetPixel(i,j).b * (1 - texSeamTemplateBig.GetPixel(i,j).a),
						1
					));
				}
			}
		}

		// Uploads the blended pixels with mipmaps before ApplyPic reads them.
		texNewTemplateBig.Apply(true);

		texSeamTemplateBig = null;
		Destroy(texSeamTemplateBig);

		ApplyPic();
	}
	//**************************右侧部分***********************



	//**************************滑动的部分***********************

	//监听图片读取
	private IEnumerator ListenerPicLoad()
	{
		// Filled slots pass straight through; the first empty one waits for all running loads, and
		// later empty slots then find the counter at 0 and do not wait.
		for (int i = 0; i < listCubePaves.Count; i++)
		{
			if(texTemplateMini[i] != null)
			{

			}
			else
			{
				// Waits while thumbnail loads are still running; a failed load never fills its
				// slot, so the wait ends with the loads, not with the slots.
				while (intMiniPicLoading > 0)
				{
					yield return 0;
				}
				continue;
			}
		}

		yield return 0;
		// Waits one more frame, then builds the buttons from whichever thumbnails loaded.
		ShowTemplate();
	}

	//显示模版列表
	void ShowTemplate()
	{
		Vector2 offsetMin = rectContent.offsetMin;
		// Thumbnails sit two per row, and the integer division drops a trailing odd one. For
		// example, 7 templates give 3*55+23 = 188 of extra content height. The previous
		// opening's growth is taken back first.
		offsetMin.y += intContentGrow;
		intContentGrow = listCubePaves.Count / 2 * TEMPLATE_SIZE + TEMPLATE_OFFSET;
		offsetMin.y -= intContentGrow;
		rectContent.offsetMin = offsetMin;

		objTemplates = new GameObject[listCubePaves.Count];
		for (int i = 0; i < listCubePaves.Count; i++)
		{
			CreateTemplate(i, listCubePaves.Count / 2 * TEMPLATE_SIZE + TEMPLATE_OFFSET);
		}
	}

	//创建模版实例
	void CreateTemplate(int _id, float _rectContentHeight)
	{
		// The button's name holds its index, and the click handler parses it back into templateID.
		objTemplates[_id] = Instantiate(objTemplate) as GameObject;
		objTemplates[_id].transform.SetParent(objContent.transform, false);
		objTemplates[_id].transform.SetAsLastSibling();
		objTemplates[_id].name = _id + string.Empty;
		objTemplates[_id].GetComponent<Button>().onClick.AddListener (delegate
			{
				templateID = int.Parse(objTemplates[_id].name);
				SelectedTemplate();
			}
		);

		// A template whose thumbnail did not load keeps the prefab's texture.
		if(objTemplates[_id] != null && texTemplateMini[_id] != null)
		{
			objTemplates[_id].GetComponent<RawImage>().texture = texTemplateMini[_id];
		}

		MasterControl.LoadingFinish();
	}

	//读取模版小图
	void LoadAllMiniPic()
	{
		texTemplateMini = new Texture2D[listCubePaves.Count];
		intMiniPicLoading = 0;
		for (int i = 0; i < listCubePaves.Count; i++)
		{
			// Thumbnails are requested only on Android and iOS; on other platforms none start, the
			// counter stays 0 and the list shows without them.
			if(Application.platform == RuntimePlatform.Android)
			{
				StartCoroutine(LoadTemplateMiniPic("file://" + GlobalData.outerWritePath + listCubePaves[i].miniPath,i));
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				StartCoroutine(LoadTemplateMiniPic("file://" + GlobalData.outerWritePath + listCubePaves[i].miniPath,i));
			}
		}
	}

	IEnumerator LoadTemplateMiniPic(string _pathStr, int _numMiniPic)
	{
		// The counter is raised before the request and lowered after it whether or not the request
		// failed, so ListenerPicLoad's wait ends once every request has finished.
		intMiniPicLoading++;
		Texture2D _tex = new Texture2D (2, 2, TextureFormat.RGBA32, false){
			filterMode = FilterMode.Trilinear,
			mipMapBias = -0.5f,
			anisoLevel =4
		};
		WWW _productWWW = new WWW(_pathStr);
		yield return _productWWW;
		if(_productWWW.error == null)
		{
			_productWWW.LoadImageIntoTexture(_tex);
			texTemplateMini[_numMiniPic] = _tex;
		}
		else
		{
			Debug.Log(_pathStr + "&&&&&&&&&&&&&&&&&&&&" + _productWWW.error);
		}
		intMiniPicLoading--;
		_productWWW.Dispose();
		_tex = null;
		Destroy(_tex);
		yield return Resources.UnloadUnusedAssets();
	}
	//**************************滑动的部分***********************


	//**************************通用***********************
	//读取大图
	void LoadAllBigPic()
	{
		// Clears all three textures first, so ApplyCube and SelectedMaterial see no template until
		// the new picture has loaded.
		texTemplateBig = null;
		texNewTemplateBig = null;
		texSeamTemplateBig = null;
		imageTemplateBig.sprite = null;

		//加载大图
		StartCoroutine(LoadData(CommFuns.GetLoadPath(listCubePaves[templateID].path),
			delegate(WWW data)
			{
				imageTemplateBig.sprite = null;
				// A failed load leaves no template (texTemplateBig stays null); only the loading
				// ends.
				if(data == null)
				{
					MasterControl.LoadingFinish();
					return;
				}
				Texture2D tex = new Texture2D (2, 2, TextureFormat.PVRTC_RGB2, false){
					filterMode = FilterMode.Trilinear,
					mipMapBias = -0.5f,
					anisoLevel =9
				};
				data.LoadImageIntoTexture(tex);
				imageTemplateBig.sprite = Sprite.Create(tex,
					new Rect(0,0,tex.width,tex.height),
					new Vector2(0.5f,0.5f));

				// This copy is only read as the mask; the second request below fills
				// texNewTemplateBig, which is the one painted.
				texTemplateBig = tex;
				texSeamTemplateBig = null;

				MasterControl.LoadingFinish();
				objMaterialGroup.SetActive (true);
	
				Resources.UnloadUnusedAssets();

			}));

		//加载源图
		StartCoroutine(LoadData(CommFuns.GetLoadPath(listCubePaves[templateID].path),
			delegate(WWW data)
			{
				texNewTemplateBig = null;
				if(data == null)
				{
					MasterControl.LoadingFinish();
					return;
				}
				Texture2D tex = new Texture2D (2, 2, TextureFormat.PVRTC_RGB2, false){
					filterMode = FilterMode.Trilinear,
					mipMapBias = -0.5f,
					anisoLevel =9
				};
				data.LoadImageIntoTexture(tex);
				texNewTemplateBig = tex;

				MasterControl.LoadingFinish();
				objMaterialGroup.SetActive (true);
				Resources.UnloadUnusedAssets();
			}));
	}
		
	//加载大图
	IEnumerator LoadData(string url, System.Action<WWW> cb) {

		// A URL whose last two characters contain a slash, such as one ending in "dir/", gets null
		// without any request.
		if (url.Substring(url.Length - 2, 2).Contains("/")) {
			cb(null);
			yield break;
		}

		www = new WWW(url);
		yield return www;

		// Callbacks get null on any failure, so each one must handle null.
		if(string.IsNullOrEmpty(www.error))
		{
			cb(www);
		}
		else
		{
			Debug.LogError("加载!" + url + www.error);
			cb(null);
		
		}
	}

	//读取拼缝纹理
	void LoadSeamPic()
	{
		//读取拼缝
		StartCoroutine(LoadData(CommFuns.GetLoadPath(listCubePaves[templateID].seamPath),
			delegate(WWW data)
			{
				texSeamTemplateBig = null;
				if(data!=null)
				{
					Texture2D tex = new Texture2D (2, 2, TextureFormat.PVRTC_RGB2, false){
						filterMode = FilterMode.Trilinear,
						mipMapBias = -0.5f,
					     anisoLevel =9
					};
					data.LoadImageIntoTexture(tex);
					texSeamTemplateBig = tex;
					AddSeam();
					Resources.UnloadUnusedAssets();
				}
				else
				{
					// Without a seam picture the pattern is applied as it is.
					ApplyPic();
				}
			}));
	}
}
