/*
 * Fills a cube template picture with the current product texture, one colour-coded region at a
 * time, and saves the result. OpenScript collects the type-1 paves, loads their thumbnails in
 * coroutines, waits for them and builds one button per template. A click selects a template and
 * loads its big picture together with a working copy. LoadBigTexFinish paints the region of the
 * remembered material slot in that copy with the tiled product texture. ApplyCube can first blend
 * in a seam picture, then saves a PNG and records its size and path in
 * GlobalData.curentProductStruct. The coroutines and handlers share the textures, templateID and
 * intReceive.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using FenmeLix;

public class PaveCubeFuntion : MonoBehaviour
{
    /// <summary>
    /// TEMPLATE_SIZE is the height added per pair of templates and TEMPLATE_OFFSET is a fixed extra
    /// amount; ShowTemplate uses both to stretch the scroll content.
    /// </summary>
    private const int TEMPLATE_SIZE = 55;
    private const int TEMPLATE_OFFSET = 23;
    /// <summary>
    /// Half-width of the blue-channel band that marks a material region: material n owns blue
    /// values from n*0.2-0.05 up to but not including n*0.2+0.05.
    /// </summary>
    private const float COLOR_OFFSET = 0.05f;
    //receive是当前被选中变更的材质的编码
    private int intReceive;
    //所选中模板的ID
    public int templateID;
    //贴图选择区core的RT和GO
    public RectTransform rectContent;
    public GameObject objContent;
    //资源prefab
    public GameObject objTemplate;
    /// <summary>
    /// objMaterials, objMaterialAdd and colorMaterials are indexed in parallel. resetObjMaterial
    /// reads colorMaterials[i] for every slot, so there can be at most six slots.
    /// </summary>
    public GameObject[] objMaterials, objMaterialAdd;
    public GameObject objMaterialGroup;
    //模板大图
    [SerializeField]
    public Image imageTemplateBig;
    public RectTransform objRectTemplateBig;
    //模板大小
    public Text textWidth, textHeight;
    /// <summary>
    /// Size recorded by ApplyPic. It is set from the selected pave and rescaled by InputWidth and
    /// InputHeight.
    /// </summary>
    int intTemplateWidth, intTemplateHeight;

    //所有模板数量：根据paves中有多少个cube图集用循环添加
    private List<Paves> listCubePaves = new List<Paves>();
    //模板对象
    private GameObject[] objTemplates;
    /// <summary>
    /// One slot per entry of listCubePaves, in the same order; a slot stays null when its load
    /// failed.
    /// </summary>
    private Texture2D[] texTemplateMini;
    //正在加载的mini图数量
    private int intMiniPicLoading;
    //上次打开时内容区加长的高度
    private int intContentGrow;
    /// <summary>
    /// Template as loaded. It is only read, to find each region, while painting goes into
    /// texNewTemplateBig.
    /// </summary>
    private Texture2D texTemplateBig;
    //质感细分后新的模板的贴图
    private Texture2D texNewTemplateBig;
    /// <summary>
    /// Seam overlay, loaded only when toggleAddZF is on and cleared again after blending.
    /// </summary>
    private Texture2D texSeamTemplateBig;
    //是否添加
    public Toggle toggleAddZF;
    //用于通过
    private int intWidth,intHeight;
    //宽高输入框
    public InputField inputWidth, inputHeight;

    #region *变量

    //R：255，G：66，B：0，A：255
    //R：255，G：255，B：51，A：255
    //R：0，G：212，B：102，A：255
    //R：255，G：0，B：153，A：255
    //R：76，G：0，B：204，A：255
    //R：0，G：170，B：255，A：255

    Color32[] colorMaterials ={new Color32 (255,66,0,255),
                               new Color32 (255,255,51,255),
                               new Color32 (0,212,102,255),
                               new Color32 (255,0,153,255),
                               new Color32 (76,0,204,255),
                               new Color32 (0,170,255,255)};

    #endregion
    #region *初始化
    void Start()
    {

    }

    //删除
    void UnloadAssets()
    {
        // Buttons and texture references are dropped first so that UnloadUnusedAssets can free the
        // textures no longer referenced.
        DestroyChildObj(objContent);
        imageTemplateBig.sprite = null;
        texTemplateMini = null;
        texTemplateBig = null;
        texNewTemplateBig = null;
        texSeamTemplateBig = null;
        Resources.UnloadUnusedAssets();
    }

    void OnDisable()
    {
        // Runs when ChooseCutPave disables this component or the object is deactivated, so
        // switching tools also clears the slots, textures and inputs.
        resetObjMaterial();
        UnloadAssets();
        ClearInput();
    }

    //删除所有子物体
    void DestroyChildObj(GameObject obj)
    {
        // The children are collected before destroying. Destroy is deferred to the end of the
        // frame, so the buttons remain in the hierarchy until then.
        List<Transform> tempObjChilds = new List<Transform>();
        foreach (Transform temp in obj.transform)
        {
            tempObjChilds.Add(temp);
        }
        for (int i = 0; i < tempObjChilds.Count; i++)
        {
            Destroy(tempObjChilds[i].gameObject);
        }
    }
    #endregion
    #region *按键触发换贴图和赋材质
    public void OpenScript()
    {
        // The list is rebuilt on every opening from GlobalData.listPaves, and only paves with type
        // 1 are kept.
        listCubePaves.Clear();

        foreach(Paves tempPaves in GlobalData.listPaves)
        {
            if(tempPaves.type ==1)
            {
                listCubePaves.Add(tempPaves);
            }
        }
        objMaterialGroup.SetActive(false);
        MasterControl.StartLoading();
        //加载图片
        LoadAllMiniPic();
        //监听加载是否完成
        StartCoroutine(ListenerPicLoad());

    }

    #region *关闭和确定
    public void CancelButton()
    {
        // Cancelling also drops the product texture, so nothing painted is handed on.
        GlobalData.texCurrentProduct = null;
        CloseWindow();
    }
    public void CloseWindow()
    {
        //还原选中图片
        for (int i = 0; i < listCubePaves.Count; i++)
        {
            objTemplates[i].GetComponent<RawImage>().color = Color.white;
        }
        resetObjMaterial();
        UnloadAssets();
        intReceive = 0;
        gameObject.SetActive(false);
        enabled = false;
    }

    public void ApplyCube()
    {
        // texTemplateBig is null until a selected template's big picture has loaded, and again
        // after a failed load.
        if (texTemplateBig == null)
        {
            MasterControl.OpenHint("FIRST_ADD_MOBANG", GeneralHint.YESONLY);
            return;
        }
        MasterControl.StartLoading();
        // With the seam toggle on, ApplyPic runs later from the seam coroutine; otherwise it runs
        // at once.
        if (toggleAddZF.isOn)
        {
            LoadSeamPic();
        }
        else
        {
            ApplyPic();
        }
    }

    public void ApplyPic()
    {
        GlobalData.curentProductStruct.PicSizeW = intTemplateWidth;
        GlobalData.curentProductStruct.PicSizeH = intTemplateHeight;

        // The working texture is copied into a new texture with mipmaps; this copy becomes
        // GlobalData.texCurrentProduct and is the one written to the PNG.
        Texture2D finalTexBig = new Texture2D(texNewTemplateBig.width, texNewTemplateBig.height, TextureFormat.ARGB32, true);
        //贴图过滤模式-三线性过滤  
        finalTexBig.filterMode = FilterMode.Trilinear;
        //MipMap等级偏移  
        finalTexBig.mipMapBias = -0.5f;
        //各向异性纹理的抗锯齿  
        finalTexBig.anisoLevel = 4;
        Color[] colorBuffer = null;
        colorBuffer = texNewTemplateBig.GetPixels(0, 0, texNewTemplateBig.width, texNewTemplateBig.height);
        finalTexBig.SetPixels(0, 0, texNewTemplateBig.width, texNewTemplateBig.height, colorBuffer);
        finalTexBig.Apply();

        GlobalData.texCurrentProduct = finalTexBig;
        // The file name is the running counter, e.g. a counter of 7 writes "7.png" in the undo
        // folder. The stored path is relative to outerWritePath, and the counter is raised
        // afterwards so the next apply writes a new file.
        CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper.strUndoSaveFolder + APIHelper.strSaveName.ToString() + ".png", finalTexBig.EncodeToPNG());
        GlobalData.curentProductStruct.TexturePath = APIHelper.strUndoSaveFolder + APIHelper.strSaveName.ToString() + ".png";
        GlobalData.curentProductStruct.ZFBool = 0;
        APIHelper.strSaveName++;
        finalTexBig = null;
        Destroy(finalTexBig);
        texNewTemplateBig = null;
        Destroy(texNewTemplateBig);
        colorBuffer = null;
        MasterControl.LoadingFinish();

        CloseWindow();
    }

    #endregion

    #region *调用其他函数
    //点击下方选择组
    void SelectedTemplate()
    {
        // Clears the chosen material and the slot images, greys only the clicked button and hides
        // the material group until LoadTemplateBigPic shows it again. The size fields are filled
        // from the pave while the picture is still loading.
        MasterControl.StartLoading();
        //还原
        intReceive = 0;
        resetObjMaterial();
        for (int i = 0; i < listCubePaves.Count; i++)
        {
            objTemplates[i].GetComponent<RawImage>().color = Color.white;
        }
        objTemplates[templateID].GetComponent<RawImage>().color = new Color32(128,128,128,255);
        objMaterialGroup.SetActive(false);
        LoadAllBigPic();

        intTemplateHeight = listCubePaves[templateID].height;
        intTemplateWidth = listCubePaves[templateID].width;
        textWidth.text = listCubePaves[templateID].width + string.Empty;
        textWidth.text = textWidth.text;
        textHeight.text = listCubePaves[templateID].height + string.Empty;
        textHeight.text = textHeight.text;
    }

    public void InputWidth()
    {
        if (imageTemplateBig.sprite == null)
        {
            return;
        }
        //用于解析数值
        if (int.TryParse(textWidth.text, out intWidth) && intWidth > 0)
        {
            intTemplateWidth = intWidth;
            intTemplateHeight = (int)(intWidth * (listCubePaves[templateID].height / (listCubePaves[templateID].width * 1f)));

            textWidth.text = intTemplateWidth + string.Empty;
            textWidth.text = textWidth.text;
            textHeight.text = intTemplateHeight + string.Empty;
            textHeight.text = textHeight.text;
        }
    }

    public void InputHeight()
    {
        if (imageTemplateBig.sprite == null)
        {
            return;
        }
        //用于解析数值
        if (int.TryParse(textHeight.text, out intHeight) && intHeight > 0)
        {
            intTemplateHeight = intHeight;
            // Example: a 400×300 pave and a height of 100 give (int)(100*1.3333) = 133; the
            // fraction is truncated.
            intTemplateWidth = (int)(intHeight *(listCubePaves[templateID].width/(listCubePaves[templateID].height * 1f)));
            Debug.Log("zs++++++++++++++F" + listCubePaves[templateID].width  / (listCubePaves[templateID].height * 1f)+":::"+ intHeight +"::" + intTemplateWidth);
            textWidth.text = intTemplateWidth + string.Empty;
            textWidth.text = textWidth.text;
            textHeight.text = intTemplateHeight + string.Empty;
            textHeight.text = textHeight.text;
        }
    }

    //调用
    public void SelectedMaterial(int _id)
    {
        // Only acts once a template is loaded. ShowProductWindow is sent up the hierarchy to pick
        // a product, and the slot is remembered only if it is below the pave's Count; otherwise
        // the previous slot stays.
        if (texTemplateBig != null)
        {
            SendMessageUpwards("ShowProductWindow");
            if (_id < listCubePaves[templateID].Count)
            {
                intReceive = _id;
            }
        }
    }
    #endregion
    //当加载完大图时
    public void LoadBigTexFinish()
    {
        // Expects GlobalData.texCurrentProduct and texMiniCurrentProduct to be set by the caller.
        // The guard skips the work when this tool is disabled or no template is shown.
        if (gameObject && enabled && imageTemplateBig.sprite != null)
        {
            //替换图片
            setObjMaterial(intReceive);
            //为模板贴图赋值
            StartCoroutine(SyntheticPic(GlobalData.texCurrentProduct.width, GlobalData.texCurrentProduct.height, intReceive));
        }
    }



    #region *材料组
    //材料刷新
    void resetObjMaterial()
    {
        // Each slot gets back its placeholder colour and add marker, and only the first Count
        // slots of the selected pave are shown, e.g. with a Count of 3, slots 0 to 2.
        for (int i = 0; i < objMaterials.Length; i++)
        {
            objMaterials[i].GetComponent<Image>().sprite = null;
            objMaterials[i].GetComponent<Image>().color = (Color)colorMaterials[i];
            objMaterialAdd[i].SetActive(true);
            if (i < listCubePaves[templateID].Count)
            {
                objMaterials[i].SetActive(true);
            }
            else
            {
                objMaterials[i].SetActive(false);
            }
        }
    }

    void setObjMaterial(int _id)
    {
        // The product's thumbnail fills the slot at full colour and the add marker is hidden.
        objMaterials[_id].GetComponent<Image>().sprite = Sprite.Create(GlobalData.texMiniCurrentProduct,
            new Rect(0, 0, GlobalData.texMiniCurrentProduct.width, GlobalData.texMiniCurrentProduct.height), new Vector2(0.5f, 0.5f));
        objMaterials[_id].GetComponent<Image>().color = Color.white;
        objMaterialAdd[_id].SetActive(false);
    }
    #endregion
    //清空数据
    void ClearInput()
    {
        inputHeight.text = string.Empty;
        inputHeight.text = inputHeight.text;
        inputWidth.text = string.Empty;
        inputWidth.text = inputWidth.text;
    }
    #endregion

    //选择使用物品贴图
    IEnumerator SyntheticPic(int _texSizeW, int _texSizeH, int _intMaterial)
    {
        // Regions are painted into texNewTemplateBig, which keeps its earlier changes, so several
        // materials can be filled in turn. Example: material 2 matches blue values from 0.35 to
        // below 0.45. The product texture is tiled by modulo, so with a product 100 wide, template
        // column 250 reads product column 50.
        imageTemplateBig.sprite = null;
        //遍历贴图上每一个像素，根据绘制贴图区域大小，找到模板贴图像素代表的坐标，然后改变颜色。
        for (int i = 0; i < texTemplateBig.width; i++)
        {
            for (int j = 0; j < texTemplateBig.height; j++)
            {
                if (texTemplateBig.GetPixel(i, j).b >= _intMaterial * 0.2 - COLOR_OFFSET)
                {
                    if (texTemplateBig.GetPixel(i, j).b < _intMaterial * 0.2 + COLOR_OFFSET)
                    {
                        texNewTemplateBig.SetPixel(i, j,
                            GlobalData.texCurrentProduct.GetPixel(i % _texSizeW, j % _texSizeH));
                    }
                }
            }
        }
        // Waits one frame before uploading the painted pixels and showing them.
        yield return 0;
        GlobalData.texCurrentProduct.anisoLevel = 9;
        texNewTemplateBig.Apply(false);

        imageTemplateBig.sprite = Sprite.Create(texNewTemplateBig, new Rect(0f, 0f,
                   texNewTemplateBig.width, texNewTemplateBig.height), new Vector2(0.5f, 0.5f));

        // The product texture is dropped after use, so each fill needs a new product from
        // LoadBigTexFinish's caller.
        GlobalData.texCurrentProduct = null;
        Resources.UnloadUnusedAssets();
    }

    void AddSeam()
    {
        // The loop runs over the template's size, so the seam picture must be at least as large.
        for (int i = 0; i < texTemplateBig.width; i++)
        {
            for (int j = 0; j < texTemplateBig.height; j++)
            {
                // Pixels with zero seam alpha stay as they are. The others are alpha-blended as
                // seam*a + current*(1-a) with the result opaque, e.g. seam red 0.2 at alpha 0.5
                // over red 0.8 gives 0.5.
                if (texSeamTemplateBig.GetPixel(i, j).a != 0)
                {
                    texNewTemplateBig.SetPixel(i, j,
                            new Color((texSeamTemplateBig.GetPixel(i, j).r * texSeamTemplateBig.GetPixel(i, j).a) + (texNewTemplateBig.GetPixel(i, j).r * (1 - texSeamTemplateBig.GetPixel(i, j).a)),
                             (texSeamTemplateBig.GetPixel(i, j).g * texSeamTemplateBig.GetPixel(i, j).a) + (texNewTemplateBig.GetPixel(i, j).g * (1 - texSeamTemplateBig.GetPixel(i, j).a)),
                              (texSeamTemplateBig.GetPixel(i, j).b * texSeamTemplateBig.GetPixel(i, j).a) + (texNewTemplateBig.GetPixel(i, j).b * (1 - texSeamTemplateBig.GetPixel(i, j).a)), 1f));
                }
            }
        }
        // Apply(true) also rebuilds the mipmaps before ApplyPic copies the pixels.
        texNewTemplateBig.Apply(true);
        texSeamTemplateBig = null;
        Destroy(texSeamTemplateBig);
        ApplyPic();
    }

    #region *加载图片
    //等待所有图片加载完
    IEnumerator ListenerPicLoad()
    {
        // Waits while thumbnail loads are still running; a failed load never fills its slot, so
        // the wait ends with the loads, not with the slots.
        for (int i = 0; i < listCubePaves.Count; i++)
        {
            if (texTemplateMini[i] != null)
            {
                continue;
            }
            while (intMiniPicLoading > 0)
            {
                yield return 0;
            }
        }
        // One more frame passes before the buttons are built.
        yield return 0;
        ShowTemplate();
    }

    //显示模板组
    void ShowTemplate()
    {
        Vector2 offsetMin = rectContent.offsetMin;
        // Grows the scroll content downward by one row of 55 per two templates plus 23, e.g. 5
        // templates give 2*55+23 = 133; the previous opening's growth is taken back first.
        offsetMin.y += intContentGrow;
        intContentGrow = listCubePaves.Count / 2 * TEMPLATE_SIZE + TEMPLATE_OFFSET;
        offsetMin.y -= intContentGrow;
        rectContent.offsetMin = offsetMin;

        // A new array is made on each opening; the old buttons were destroyed by UnloadAssets.
        objTemplates = new GameObject[listCubePaves.Count];
        for (int i = 0; i < listCubePaves.Count; i++)
        {
            CreateTemplate(i, listCubePaves.Count / 2 * TEMPLATE_SIZE + TEMPLATE_OFFSET);
        }
    }

    //创建下方模板组每个模块
    void CreateTemplate(int _id, float _rectContentHeight)
    {
        // The button's name holds its index, and the click handler parses it back into templateID
        // before selecting.
        objTemplates[_id] = Instantiate(objTemplate) as GameObject;
        objTemplates[_id].transform.SetParent(objContent.transform, false);
        objTemplates[_id].transform.SetAsLastSibling();
        //都会被传到下面
        objTemplates[_id].name = _id + string.Empty;
        objTemplates[_id].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(()=> {
            templateID = int.Parse(objTemplates[_id].name.ToString());
            SelectedTemplate();

        });

        if (objTemplates[_id] != null)
        {
            if (texTemplateMini[_id] != null)
            {
                // A template whose thumbnail failed keeps the prefab's own texture.
                objTemplates[_id].GetComponent<RawImage>().texture = texTemplateMini[_id];
            }
        }

        // Loading is reported finished once per template button created.
        MasterControl.LoadingFinish();
    }

    //一开始进来加载所有miniPic
    void LoadAllMiniPic()
    { 
        //另一智能手机测试时，用file:///被禁掉了
        texTemplateMini = new Texture2D[listCubePaves.Count];
        // Each load coroutine raises the counter before its first yield. StartCoroutine runs code
        // up to that yield at once, so the counter is already set when ListenerPicLoad first
        // checks it.
        intMiniPicLoading = 0;
        for (int i = 0; i < listCubePaves.Count; i++)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                StartCoroutine(LoadTemplateMiniPic("file://" + GlobalData.outerWritePath + listCubePaves[i].miniPath, i));
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                StartCoroutine(LoadTemplateMiniPic("file://" + GlobalData.outerWritePath + listCubePaves[i].miniPath, i));
            }
            else
            {
                StartCoroutine(LoadTemplateMiniPic("file://" + GlobalData.outerWritePath + listCubePaves[i].miniPath, i));
            }
        }
    }

    void LoadAllBigPic()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            StartCoroutine(LoadTemplateBigPic("file://" + GlobalData.outerWritePath + listCubePaves[templateID].path));
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            StartCoroutine(LoadTemplateBigPic("file://" + GlobalData.outerWritePath + listCubePaves[templateID].path));
        }
        else
        {
            StartCoroutine(LoadTemplateBigPic("file://" + GlobalData.outerWritePath + listCubePaves[templateID].path));
        }
    }

    //加载mini贴图组
    IEnumerator LoadTemplateMiniPic(string _pathStr, int _numMiniPic)
    {
        Debug.Log(_pathStr+"&&&&&&&&&&&&&&&&&&&&1");
        // Raised here and lowered after the request in both the success and the error branch, so
        // the counter returns to zero when every load ends.
        intMiniPicLoading++;
        Texture2D _tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
        //贴图过滤模式-三线性过滤  
        _tex.filterMode = FilterMode.Trilinear;
        //MipMap等级偏移  
        _tex.mipMapBias = -0.5f;
        //各向异性纹理的抗锯齿  
        _tex.anisoLevel = 4;
        WWW _productWWW = new WWW(_pathStr);
          yield return _productWWW;
        

        if (_productWWW.error == null)
        {
            // LoadImageIntoTexture resizes the 2×2 placeholder to the image's size.
            _productWWW.LoadImageIntoTexture(_tex);
            texTemplateMini[_numMiniPic] = _tex;
        }
        else {
            Debug.Log(_pathStr + "&&&&&&&&&&&&&&&&&&&&"+ _productWWW.error);
        }
        intMiniPicLoading--;

        _productWWW.Dispose();
        _tex = null;
        Destroy(_tex);
        yield return Resources.UnloadUnusedAssets();
    }

    //加载big贴图
    IEnumerator LoadTemplateBigPic(string _pathStr)
    {
        // The previous template's textures and sprite are dropped before the new one is loaded.
        texTemplateBig = null;
        texNewTemplateBig = null;
        texSeamTemplateBig = null;
        imageTemplateBig.sprite = null;
        Resources.UnloadUnusedAssets();

        texTemplateBig = new Texture2D(2, 2, TextureFormat.ARGB32, false);
        //贴图过滤模式-三线性过滤  
        texTemplateBig.filterMode = FilterMode.Trilinear;
        //MipMap等级偏移  
        texTemplateBig.mipMapBias = -0.5f;
        //各向异性纹理的抗锯齿  
        texTemplateBig.anisoLevel = 4;
        WWW _productWWW = new WWW(_pathStr);
        yield return _productWWW;

        if (_productWWW.error == null)
        {
            // A separate working copy is made because SyntheticPic reads regions from the original
            // while it paints into the copy.
            _productWWW.LoadImageIntoTexture(texTemplateBig);
            //为新创建同样大小贴图赋于传递进来的贴图贴图       
            texNewTemplateBig = new Texture2D(texTemplateBig.width, texTemplateBig.height, TextureFormat.ARGB32, false);
            //贴图过滤模式-三线性过滤  
            texNewTemplateBig.filterMode = FilterMode.Trilinear;
            //MipMap等级偏移  
            texNewTemplateBig.mipMapBias = -0.5f;
            //各向异性纹理的抗锯齿  
            texNewTemplateBig.anisoLevel = 4;
            Color[] colorBuffer = null;
            colorBuffer = texTemplateBig.GetPixels(0, 0, texTemplateBig.width, texTemplateBig.height);
            texNewTemplateBig.SetPixels(0, 0, texTemplateBig.width, texTemplateBig.height, colorBuffer);
            texNewTemplateBig.Apply();
            colorBuffer = null;
        }
        else {
            Debug.Log(_pathStr + "&&&&&&&&&&&&&&&&&&&&" + _productWWW.error);
            // No template is kept after a failed load, so ApplyCube asks for a template first.
            texTemplateBig = null;
        }

        _productWWW.Dispose();
        //加载到UI里
        if (texNewTemplateBig != null)
        {
            imageTemplateBig.sprite = Sprite.Create(texNewTemplateBig, new Rect(0f, 0f,
                texNewTemplateBig.width, texNewTemplateBig.height), new Vector2(0.5f, 0.5f));
        }
        // The material group is shown even after a failed load; SelectedMaterial then ignores
        // clicks because texTemplateBig is null.
        objMaterialGroup.SetActive(true);

        MasterControl.LoadingFinish();

        yield return Resources.UnloadUnusedAssets();
    }

    IEnumerator LoadSeamTemplateBigPic(string _pathStr)
    {

        // Loads the selected pave's seam picture and then always continues to either AddSeam or
        // ApplyPic.
        Texture2D _tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
        //贴图过滤模式-三线性过滤  
        _tex.filterMode = FilterMode.Trilinear;
        //MipMap等级偏移  
        _tex.mipMapBias = -0.5f;
        //各向异性纹理的抗锯齿  
        _tex.anisoLevel = 4;
        WWW _productWWW = new WWW(_pathStr);
        yield return _productWWW;

        if (_productWWW.error == null)
        {
            _productWWW.LoadImageIntoTexture(_tex);
            texSeamTemplateBig = _tex;
        }
        else {
            Debug.Log(_pathStr + "&&&&&&&&&&&&&&&&&&&&" + _productWWW.error);
        }
        _productWWW.Dispose();
        _tex = null;
        Destroy(_tex);
        // Without a seam picture the pattern is applied as it is.
        if (texSeamTemplateBig != null)
        {
            AddSeam();
        }
        else
        {
            ApplyPic();
        }
        yield return Resources.UnloadUnusedAssets();
    }

    void LoadSeamPic()
    {
        // Uses the seamPath of the selected template; all branches build the same URL.
        if (Application.platform == RuntimePlatform.Android)
        {
            StartCoroutine(LoadSeamTemplateBigPic("file://" + GlobalData.outerWritePath + listCubePaves[templateID].seamPath));
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            StartCoroutine(LoadSeamTemplateBigPic("file://" + GlobalData.outerWritePath + listCubePaves[templateID].seamPath));
        }
        else
        {
            StartCoroutine(LoadSeamTemplateBigPic("file://" + GlobalData.outerWritePath + listCubePaves[templateID].seamPath));
        }

    }
    #endregion

}
