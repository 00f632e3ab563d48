/*
 * Drives a product browser with three parts: a collapsible type tree built from
 * GlobalData.listProductTypes, a paged grid of thumbnails for the chosen type or a search, and a
 * large-image view with swipe paging, an info panel and an effect-picture preview. OpenFunction is
 * the entry point. It reloads the products, picks the first product's type, sizes the two bool
 * arrays to the type list, and builds the thumbnails and the tree; the tree methods assume this
 * has already happened. Index i in boolShowTypeArr, boolSelectedTypeArr, listNewObjProductShowType
 * and GlobalData.listProductTypes refers to the same type. Thumbnails store their index into
 * listNewProductShow, which the large view then uses.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using FenmeLix;

public class ProductShow : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    #region 变量
    /// <summary>
    /// Visibility flag per tree row, parallel to GlobalData.listProductTypes; allocated in
    /// OpenFunction, so the tree methods throw if they run before it.
    /// </summary>
    bool[] boolShowTypeArr;       //临时数组
    /// <summary>
    /// Selected flag per tree row, same length and order as boolShowTypeArr; it drives each row's
    /// Toggle.isOn.
    /// </summary>
    bool[] boolSelectedTypeArr;       //临时数组
    public GameObject objSpriteNewProductShow;      //父对象预制
    public GameObject objSpriteNewProductShowParent;   //产品图片数组父对象
    public GameObject objSpriteTreeToggle;    //产品图片全部列表
    public GameObject objSpriteTreeButton;
    public GameObject objSpriteTreeParent;
    /// <summary>
    /// Holds the selected type's string ID, for example "X_7". It starts as the first product's
    /// TypeID and changes only when a leaf type is clicked.
    /// </summary>
    string intNewSelectTypeID;      //选中类型
    string strProductShowInfo;   //存储根据选中类型获得的数组
    public GameObject objSearchTex;      //搜索内容
   
    /// <summary>
    /// Set while OpenFunction or ToggleClick is changing toggle states, so ToggleClick returns at
    /// once if it is reached again during that work.
    /// </summary>
    bool boolInit;    //判断是否Toggle响应是初始化触发

    /// <summary>
    /// Products behind the thumbnails, filled by type or by search; thumbnail indexes and
    /// intNewProductShowNum point into it.
    /// </summary>
    List<ProductShowStruct> listNewProductShow = new List<ProductShowStruct>();      //当前显示的产品列表

    /// <summary>
    /// Ancestor chain of the last type passed to SetParentID, nearest parent first; IsParentType
    /// searches it.
    /// </summary>
    List<string> listParentID = new List<string>();   //存储选中类型的父类型列表
    List<GameObject> listNewSpriteNewProductShow = new List<GameObject>();   //ProductShow父对象预制列表
    /// <summary>
    /// One tree row per type, created in UpdateSpriteProductShowTypeArr; rows for parent types come
    /// from the toggle prefab and rows for leaf types from the button prefab.
    /// </summary>
    GameObject[] listNewObjProductShowType;   //产品预制列表
    /// <summary>
    /// Background tint by Layer: a Layer of L uses entry L-1, so only Layers 1 to 6 are valid, and
    /// deeper levels get darker.
    /// </summary>
    Color[] colorLayer = new Color[] { new Color(0, 0, 0, 0.2F), new Color(0, 0, 0, 0.2F), new Color(0, 0, 0, 0.4F), new Color(0, 0, 0, 0.6F), new Color(0, 0, 0, 0.8F), new Color(0, 0, 0, 1F) };

    //大图界面
    public GameObject objBigProductShowInterface;   //大图父对象 
    public Toggle toggleShowInfo;    //显示或隐藏信息按钮
    public GameObject objInfoWindow;            //信息窗口
    public GameObject objEffectPictureShowInterface;    //效果图界面
    public GameObject objThumbProductShowInterface;   //小略图对象
    public GameObject objEffectMiniPictureShow;   //效果图查看按钮
    public Image imageEffectMiniPicture;    //效果图缩略图
    public EffectShow effectShow;         //效果图界面脚本对象

    public GameObject objBigProductShow;        //大图对象
    public GameObject objInfoShow;           //产品信息
    public Text textProductName;           //产品名称
    /// <summary>
    /// Index into listNewProductShow of the product shown in the large view.
    /// </summary>
    int intNewProductShowNum;              //当前大图显示的图片
    /// <summary>
    /// Page size: each scroll-driven load adds up to 30 thumbnails.
    /// </summary>
    int UpdataPage = 30;           //加载产品个数
    /// <summary>
    /// Zero-based number of the last page loaded.
    /// </summary>
    int NowUpdataPage;                   //当前加载页
    /// <summary>
    /// Blocks a second page load until UpdateSpriteNewProductShowArr has finished adding items.
    /// </summary>
    bool isUpdataPage;                   //是否正在加载

    /// <summary>
    /// Images whose longer side is below this value keep their own size in the large view; larger
    /// ones are shown in a 600 by 600 box.
    /// </summary>
    public float RestImage = 600f;              //小于600时进制放大
    RectTransform bigImageShowRectTransform;
    #endregion

    void Start()
    {
        // Every change of the info toggle, including ThumbClick setting it to false, goes through
        // ShowInfoFuntion.
        toggleShowInfo.onValueChanged.AddListener(ShowInfoFuntion);      //用来控制信息显示或隐藏
        // Starts as the large image's design size; LoadBigTex replaces it with the size chosen for
        // each loaded image.
        hw = objBigProductShow.transform.GetComponent<RectTransform>().sizeDelta;
        bigImageShowRectTransform = objBigProductShow.transform.GetComponent<RectTransform>();
    }
    Vector2 v2OnPorinterDown;
    Vector2 hw;
    public void OnPointerDown(PointerEventData data)
    {
        v2OnPorinterDown = data.position;
    }

    public void OnPointerUp(PointerEventData data)
    {
        // Swipes are ignored while the effect-picture view is open.
        if (effectShow.gameObject.activeSelf)
            return;
        // The horizontal drag must be more than 20 pixels. For example, pressing at x=300 and
        // releasing at x=250 gives 50, which shows the next product; releasing at x=350 gives -50,
        // which shows the previous one.
        if (v2OnPorinterDown.x - data.position.x > 20)
        {
            NextProductShow();
        }
        else if (v2OnPorinterDown.x - data.position.x < -20)
        {
            LastProductShow();
        }
    }

    //得到产品类型列表中与选中类型的父类型相同的bool数组，用于见证显示与否
    public void UpdateBoolShowType(string value)
    {
        // The ancestor chain is rebuilt first because IsParentType in the loop reads it.
        listParentID.Clear();
        SetParentID(value);
        for (int i = 0; i < boolShowTypeArr.Length; i++)
        {
            // A row is visible if its ID has the numeric part 0 (a root), if it is the type
            // itself, or if its parent is one of the type's ancestors. The selected type's own
            // children therefore stay hidden here.
            if ((StringToInt(GlobalData.listProductTypes[i].ID) == 0) || (GlobalData.listProductTypes[i].ID == value) || IsParentType(GlobalData.listProductTypes[i].ParentID))
            {
                boolShowTypeArr[i] = true;
            }
            else
            {
                boolShowTypeArr[i] = false;
            }
        }
    }
    int StringToInt(string value)
    {
        // Parses the text after the first underscore: "X_12" gives 12. A string without an
        // underscore is parsed whole, because IndexOf returns -1. Text that is not numeric throws
        // FormatException.
        return int.Parse(value.Substring(value.IndexOf('_') + 1));
    }
    //获得选中对象的父类型列表
    void SetParentID(string value)
    {
        // Walks up the tree by recursion. For types "X_0", "X_3" with parent "X_0", and "X_7" with
        // parent "X_3", calling SetParentID("X_7") adds "X_3", then "X_0", and stops at the root
        // because its numeric part is 0.
        for (int i = 0; i < GlobalData.listProductTypes.Count; i++)
        {
            if (GlobalData.listProductTypes[i].ID == value)
            {
                if (StringToInt(GlobalData.listProductTypes[i].ID) != 0)
                {
                    listParentID.Add(GlobalData.listProductTypes[i].ParentID);
                    SetParentID(GlobalData.listProductTypes[i].ParentID);
                }
                else
                {
                    return;
                }
            }
        }
    }
    //得到选中类型bool数组,用于显示toggle是否选中
    public void UpdateBoolSelectedType(string value)
    {
        // Depends on listParentID already holding the chain for value, so call it after
        // SetParentID or one of the show-array methods.
        for (int i = 0; i < boolSelectedTypeArr.Length; i++)
        {
            if (GlobalData.listProductTypes[i].ID == value)         //当点击的Toggle与带判断父类相同，则true
            {
                // The clicked row's flag is inverted rather than set, so two calls with the same
                // value in a row leave it unchanged; in OpenFunction the array is new, so it
                // becomes true.
                boolSelectedTypeArr[i] = !boolSelectedTypeArr[i];
            }
            else if (IsParentType(GlobalData.listProductTypes[i].ID))          //当点击的Toggle与带判断父类的父类相同，则true
            {
                // Ancestors of the clicked type are always marked selected.
                boolSelectedTypeArr[i] = true;
            }
            else if (intNewSelectTypeID == GlobalData.listProductTypes[i].ID)      //当带判断父类与选中类型相同，则true
            {
                boolSelectedTypeArr[i] = true;
            }
            else                                                              //其他情况不选择
            {
                boolSelectedTypeArr[i] = false;
            }
        }
    }

    /// <summary>
    /// Linear search of the ancestor chain; it is called once per type row, so a rebuild costs
    /// types times depth.
    /// </summary>
    bool IsParentType(string value)
    {
        for (int i = 0; i < listParentID.Count; i++)
        {
            if (listParentID[i] == value)
            {
                return true;
            }
        }
        return false;
    }

    //设置信息
    void SetNewProductShowInfo(ProductShowStruct value)
    {
        // value.EffectPicturePath must be an array, even if empty, because its Length is read.
        objInfoShow.GetComponent<Text>().text = value.AllInformation;
        if (value.EffectPicturePath.Length > 0)
        {
            // Started by name, so only the first effect picture is loaded, into
            // imageEffectMiniPicture.
            StartCoroutine("LoadMiniEffectTex", value.EffectPicturePath[0]);
        }
        // The name is taken from listNewProductShow[intNewProductShowNum], not from value, so
        // callers set the index first.
        textProductName.text = listNewProductShow[intNewProductShowNum].Name;
        objEffectMiniPictureShow.SetActive(value.EffectPicturePath.Length > 0);
    }

    //循环产品类型列表，显示或不显示信息
    public void ShowInfoFuntion(bool value)
    {
        objInfoWindow.SetActive(value);
        // Reads the current large-view product, so this throws if listNewProductShow is empty when
        // the toggle changes.
        objEffectMiniPictureShow.SetActive(listNewProductShow[intNewProductShowNum].EffectPicturePath.Length > 0);
    }

    //打开效果图界面
    public void OpenEffectShow()
    {
        effectShow.OpenFun(listNewProductShow[intNewProductShowNum]);
    }

    void OnDisable()
    {
        // Closing destroys all thumbnails and tree rows; OpenFunction builds them again next time.
        DestroyChildObj(objSpriteNewProductShowParent);    //kill子对象
        DestroyChildObj(objSpriteTreeParent);
        listNewProductShow.Clear();
        Resources.UnloadUnusedAssets();
    }

    //加载大图
    IEnumerator LoadBigTex(string path)
    {
        Debug.Log("path111="+path);
        Resources.UnloadUnusedAssets ();
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            path = "file://" + GlobalData.outerWritePath + path;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = "file://" + GlobalData.outerWritePath + path;
        }
        else
        {
            path = "file://" + GlobalData.outerWritePath + path;
        }
        Debug.Log("path=" + path);
        // A 2 by 2 placeholder; LoadImageIntoTexture replaces its size with the size of the
        // decoded image.
        Texture2D tex = new Texture2D(2, 2, TextureFormat.PVRTC_RGB2, false);
        tex.filterMode = FilterMode.Trilinear;
        tex.mipMapBias = -0.5f;
        tex.anisoLevel = 9;
        WWW productWWW = new WWW(path);
        yield return productWWW;
        // If the download fails, the sprite and size are left unchanged, so the previous image
        // stays on screen.
        if (productWWW.error == null)
        {
            productWWW.LoadImageIntoTexture(tex);
            Debug.Log("-----------------------" + CompareImageTex(tex) + tex.width + "," + tex.height);
            print("------------------ "+hw.x+","+hw.y);
           

            if (CompareImageTex(tex))
            {
                // hw only records the chosen size; the RectTransform resize below is what changes
                // the layout.
                hw = new Vector2(tex.width, tex.height);
            }
            else
            {
                hw = new Vector2(600f, 600f);
            }
            objBigProductShow.GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));

            // For example, 400x300 is below 600, so the image is shown at 400x300; 1200x800 is
            // not, so it is fitted into 600x600.
            if (CompareImageTex(tex))
            {
                bigImageShowRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tex.width);
                bigImageShowRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tex.height);
            }
            else
            {
                bigImageShowRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 600f);
                bigImageShowRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 600f);
            }
          
        }
        productWWW.Dispose();
        tex = null;
        Destroy(tex);
        yield return Resources.UnloadUnusedAssets();
    }

    bool CompareImageTex(Texture2D tex)
    {
        // Takes the longer side; for example, 300x900 gives 900.
        int AllCenti =( tex.height > tex.width) ?tex.height  : tex.width ;  

        if (AllCenti < RestImage)
        {
            return true;
        }
        return false;
    }

    //加载效果图
    IEnumerator LoadMiniEffectTex(string path)
    {
        Resources.UnloadUnusedAssets();
        // As in LoadBigTex, every platform reads the file under outerWritePath.
        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            path = "file://" + GlobalData.outerWritePath + path;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = "file://" + GlobalData.outerWritePath + path;
        }
        else
        {
            path = "file://" + GlobalData.outerWritePath + path;
        }
        Debug.Log("path=" + path);
        Texture2D tex = new Texture2D(2, 2, TextureFormat.PVRTC_RGB2, false);
        tex.filterMode = FilterMode.Trilinear;
        tex.mipMapBias = -0.5f;
        tex.anisoLevel = 9;
        WWW productWWW = new WWW(path);
        yield return productWWW;
        if (productWWW.error == null)
        {
            productWWW.LoadImageIntoTexture(tex);
            imageEffectMiniPicture.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
        tex = null;
        Destroy(tex);
        productWWW.Dispose();
        yield return Resources.UnloadUnusedAssets();
    }

    //将同类型的产品类型刷入产品类型列表中
    void SetNewProductShow(string value)
    {
        listNewProductShow.Clear();
        // Exact TypeID match: only products filed directly under that type are shown, not products
        // of its child types.
        foreach (ProductShowStruct mStruct in GlobalData.listProductShow)
        {
            if (mStruct.TypeID == value)
            {
                listNewProductShow.Add(mStruct);
            }
        }

       
        // Page 0 clears the old thumbnails before adding the first 30.
        UpdateSpriteNewProductShowArr(0);
    }

    //1.小略图界面返回按钮
    public void ReturnThumbInterface()
    {
        objBigProductShow.GetComponent<Image>().sprite = null;
        objThumbProductShowInterface.SetActive(true);
        objBigProductShowInterface.SetActive(false);
        Resources.UnloadUnusedAssets();
    }

    //2.大图界面下一个按钮
    public void NextProductShow()
    {
        // Stops at the last product; there is no wrap-around.
        if (intNewProductShowNum < (listNewProductShow.Count - 1))
        {
            intNewProductShowNum++;
            // Each step starts a new load without stopping an earlier one still running, so the
            // load that finishes last sets the image.
            StartCoroutine("LoadBigTex", listNewProductShow[intNewProductShowNum].ProductPath);
            SetNewProductShowInfo(listNewProductShow[intNewProductShowNum]);
        }
    }

    //3.大图界面上一个按钮
    public void LastProductShow()
    {
        // Stops at index 0; there is no wrap-around.
        if (intNewProductShowNum > 0)
        {
            intNewProductShowNum--;
            StartCoroutine("LoadBigTex", listNewProductShow[intNewProductShowNum].ProductPath);
            SetNewProductShowInfo(listNewProductShow[intNewProductShowNum]);
        }
    }

    //4.清空对象函数
    private void DestroyChildObj(GameObject obj)
    {
        // Children are copied into a list first and then destroyed in a second loop, so the
        // transform is not changed while it is being enumerated.
        List<Transform> childList = new List<Transform>();
        foreach (Transform trans in obj.transform)
        {
            childList.Add(trans);
        }
        for (int i = 0; i < childList.Count; i++)
        {
            Destroy(childList[i].gameObject);
        }
    }

    //5.打开产品关联共享界面按钮
    public void OpenFunction()
    {
        // Reloads the global product and type lists each time the browser opens.
        GlobalData.ReadAllProduct();
        this.gameObject.SetActive(true);
        objThumbProductShowInterface.SetActive(true);
        objBigProductShowInterface.SetActive(false);
        objEffectPictureShowInterface.SetActive(false);
        // Set before any toggle changes so the toggles' callbacks do nothing while the tree is
        // built.
        boolInit = true;
        if (GlobalData.listProductShow.Count == 0)
        {
            // With no products the tree and the bool arrays are never built, and boolInit stays
            // true, so ToggleClick does nothing.
            return;
        }
        intNewSelectTypeID = GlobalData.listProductShow[0].TypeID;
        Debug.Log("intNewSelectTypeID=" + intNewSelectTypeID);
        boolShowTypeArr = new bool[GlobalData.listProductTypes.Count];
        boolSelectedTypeArr = new bool[GlobalData.listProductTypes.Count];
        Debug.Log(boolShowTypeArr.Length);
        // Order matters: UpdateBoolShowType fills listParentID, which UpdateBoolSelectedType
        // reads; both arrays must be ready before UpdateSpriteProductShowShowTypeArr builds the
        // rows.
        UpdateBoolShowType(intNewSelectTypeID);
        UpdateBoolSelectedType(intNewSelectTypeID);
        SetNewProductShow(intNewSelectTypeID);
        UpdateSpriteProductShowTypeArr();
        boolInit = false;
    }

    public void AddSpriteSceneShow(Vector2 pos)
    {
        // Returns when no further full page exists or a load is running. With 70 products, page 0
        // loads 1 (60 is not more than 70), then page 2 (items 60 to 69); after that 90 > 70, so
        // no more loads.
        if (((NowUpdataPage + 1) * UpdataPage) > listNewProductShow.Count || isUpdataPage == true)
        {
            return;
        }

        // Only a position near the bottom (y below 0.05) loads the next page.
        if (pos.y < 0.05f)
        {
            isUpdataPage = true;
            UpdateSpriteNewProductShowArr(NowUpdataPage += 1);
        }
        else
        {
            return;
        }
    }

    //*****************************产品类型列表*******************************开始
    //6.产品图片列表切换
    public void UpdateSpriteNewProductShowArr(int value)
    {
        NowUpdataPage = value;
        if (value == 0)
        {
            DestroyChildObj(objSpriteNewProductShowParent);    //kill子对象
            listNewSpriteNewProductShow.Clear();
        }
        // Page p covers items p*30 up to (p+1)*30-1, clamped to the list. For example, page 1 of
        // 45 products covers items 30 to 44.
        int startIndex = (value) * UpdataPage;
        int endIndex = ((value + 1) * UpdataPage) > listNewProductShow.Count ? listNewProductShow.Count : ((value + 1) * UpdataPage);


        for (int i = startIndex; i < endIndex; i++)
        {
            GameObject gameObjectShow = Instantiate(objSpriteNewProductShow) as GameObject;    //创建预制对象
            //再设置父对象
            gameObjectShow.transform.SetParent(objSpriteNewProductShowParent.transform, false);
            gameObjectShow.transform.SetAsLastSibling();
            gameObjectShow.name = listNewProductShow[i].Name;
            // ThumbClick later receives this index; it is only valid while listNewProductShow
            // keeps its current content.
            gameObjectShow.transform.GetComponent<OnClickSetInfo>().intProductShowNum = i;

            //设置产品名
            if (listNewProductShow[i].Name != string.Empty)
            {
                if (listNewProductShow[i].ProID != string.Empty)
                {
                    if (listNewProductShow[i].Name != listNewProductShow[i].ProID)
                    {
                        gameObjectShow.transform.FindChild("Text").GetComponent<Text>().text = listNewProductShow[i].Name + "\n" + listNewProductShow[i].ProID;
                    }
                    else
                    {
                        gameObjectShow.transform.FindChild("Text").GetComponent<Text>().text = listNewProductShow[i].Name;
                    }
                }
                else
                {
                    gameObjectShow.transform.FindChild("Text").GetComponent<Text>().text = listNewProductShow[i].Name;
                }
            }
            else
            {
                gameObjectShow.transform.FindChild("Text").GetComponent<Text>().text = listNewProductShow[i].ProID;
            }

            //设置产品是否为新
            if (listNewProductShow[i].IsNew == 1)
            {
                gameObjectShow.transform.FindChild("new").gameObject.SetActive (true);
            }
            else
            {
                gameObjectShow.transform.FindChild("new").gameObject.SetActive (false);
                
            }
            gameObjectShow.transform.FindChild("productPic").gameObject.AddComponent<MeshRenderer>();
            // Looks for ImageLoadVisible on this component's own object; a new one is added to the
            // thumbnail's productPic child only when none is found there.
            ImageLoadVisible imageLoadVisible = GetComponent<ImageLoadVisible>();
            if(imageLoadVisible == null)
            {
                imageLoadVisible = gameObjectShow.transform.FindChild("productPic").gameObject.AddComponent<ImageLoadVisible>();
            }
            imageLoadVisible.path = listNewProductShow[i].MiniPath;    //设置图片

            listNewSpriteNewProductShow.Add(gameObjectShow);   //将产品预制传到产品预制列表中
        }
        // Lets AddSpriteSceneShow start the next page.
        isUpdataPage = false;
    }

    //7、更新产品类型列表的is On值   ToggleClick事件触发更新
    public void UpdateSpriteProductShowTypeArrState(ProductTypesStruct value)
    {
        for (int i = 0; i < listNewObjProductShowType.Length; i++)
        {
            // Touches only leaf rows (types without children); parent rows keep the state set by
            // UpdateSpriteProductTypeShow.
            if (listNewObjProductShowType[i] != null && listNewObjProductShowType[i].GetComponent<OnClickSetInfo>() && !HaveChildType(listNewObjProductShowType[i].GetComponent<OnClickSetInfo>().productShowTypeNode))
            {
                if (listNewObjProductShowType[i].GetComponent<OnClickSetInfo>().productShowTypeNode.ID == value.ID)//当值等于选中值，返回toggle is on=true；
                {
                    // The chosen leaf is turned on and locked, so clicking it again cannot clear
                    // the selection; every other leaf is turned off and unlocked.
                    listNewObjProductShowType[i].gameObject.GetComponent<Toggle>().isOn = true;
                    listNewObjProductShowType[i].gameObject.GetComponent<Toggle>().interactable = false;
                }
                else
                {
                    listNewObjProductShowType[i].gameObject.GetComponent<Toggle>().isOn = false;
                    listNewObjProductShowType[i].gameObject.GetComponent<Toggle>().interactable = true;
                }

            }
        }
    }

    //8、更新产品类型列表的active和选中状态
    public void UpdateSpriteProductTypeShow()
    {
        // Assumes listNewObjProductShowType was built from the same type list; if they differ in
        // length, this throws.
        for (int i = 0; i < boolShowTypeArr.Length; i++)
        {
            listNewObjProductShowType[i].SetActive(boolShowTypeArr[i]);
            if (HaveChildType(GlobalData.listProductTypes[i]))
            {
                // Parent rows take isOn from the selected flags but stay interactable, so they can
                // always be clicked to expand or collapse.
                if (boolSelectedTypeArr[i])
                {
                    listNewObjProductShowType[i].gameObject.GetComponent<Toggle>().isOn = true;
                }
                else
                {
                    listNewObjProductShowType[i].gameObject.GetComponent<Toggle>().isOn = false;
                }

                //显示NEW
                if (GlobalData.listProductTypes[i].IsNew == 1)
                {
                    listNewObjProductShowType[i].transform.FindChild("new").gameObject.SetActive(true);
                }
                else
                {
                    listNewObjProductShowType[i].transform.FindChild("new").gameObject.SetActive(false);
                }
                         
            }
            else
            {
                //显示NEW
                if (GlobalData.listProductTypes[i].IsNew == 1)
                {
                    listNewObjProductShowType[i].transform.FindChild("new").gameObject.SetActive(true);
                }
                else
                {
                    listNewObjProductShowType[i].transform.FindChild("new").gameObject.SetActive(false);
                }   
                
                // A selected leaf is locked, as in UpdateSpriteProductShowTypeArrState.
                if (boolSelectedTypeArr[i])
                {
                    listNewObjProductShowType[i].gameObject.GetComponent<Toggle>().isOn = true;
                    listNewObjProductShowType[i].gameObject.GetComponent<Toggle>().interactable = false;
                }
                else
                {
                    listNewObjProductShowType[i].gameObject.GetComponent<Toggle>().isOn = false;
                    listNewObjProductShowType[i].gameObject.GetComponent<Toggle>().interactable = true;
                }
            }
        }
    }

    //9.产品类型列表初始化函数
    public void UpdateSpriteProductShowTypeArr()
    {
        // Rebuilds every row; all existing rows are destroyed first.
        DestroyChildObj(objSpriteTreeParent);    //kill子对象
        listNewObjProductShowType = new GameObject[boolShowTypeArr.Length];  //初始化产品预制列表大小
        for (int i = 0; i < boolShowTypeArr.Length; i++)
        {
            if (HaveChildType(GlobalData.listProductTypes[i]))
            {
                listNewObjProductShowType[i] = Instantiate(objSpriteTreeToggle) as GameObject;    //创建父对象预制                                                                    
                listNewObjProductShowType[i].transform.SetParent(objSpriteTreeParent.transform, false);    //设置父对象   
                listNewObjProductShowType[i].gameObject.GetComponent<Toggle>().interactable = true;
                listNewObjProductShowType[i].transform.SetAsLastSibling();
                listNewObjProductShowType[i].name = GlobalData.listProductTypes[i].Name;
                
                //显示一级目录的字体稍微大点
                string ss = string.Empty;
                int untiNum = 0;
                // Two spaces of indent per Layer: Layer 3 gives six spaces, font size 15 and the
                // background tint with alpha 0.4.
                while (untiNum < GlobalData.listProductTypes[i].Layer)
                {
                    ss += "  ";
                    untiNum ++;
                }
                if (GlobalData.listProductTypes[i].Layer > 1)
                {
                    listNewObjProductShowType[i].transform.FindChild("Text").GetComponent<Text>().fontSize = 15;
                }
                else
                {
                    listNewObjProductShowType[i].transform.FindChild("Text").GetComponent<Text>().fontSize = 17;
                }
                //设置目录项目的名字
                listNewObjProductShowType[i].transform.FindChild("Text").GetComponent<Text>().text = ss + GlobalData.listProductTypes[i].Name;

                //设置子对象背景层次显示
                listNewObjProductShowType[i].transform.FindChild("Background").GetComponent<Image>().color = this.colorLayer[GlobalData.listProductTypes[i].Layer - 1];
                //将两个脚本整合 用来存储实际数据库中的
                listNewObjProductShowType[i].transform.GetComponent<OnClickSetInfo>().productShowTypeNode = GlobalData.listProductTypes[i];

            }
            else
            {
                // Leaf types use the button prefab; its text, font and tint are set the same way
                // as for toggles.
                listNewObjProductShowType[i] = Instantiate(objSpriteTreeButton) as GameObject;    //创建父对象预制                                                                    
                listNewObjProductShowType[i].transform.SetParent(objSpriteTreeParent.transform, false);    //设置父对象
                listNewObjProductShowType[i].transform.SetAsLastSibling();
                listNewObjProductShowType[i].name = GlobalData.listProductTypes[i].Name;

                //显示一级目录的字体稍微大点
                string ss = string.Empty;
                int untiNum = 0;
                while (untiNum < GlobalData.listProductTypes[i].Layer)
                {
                    ss += "  ";
                    untiNum ++;
                }
                if (GlobalData.listProductTypes[i].Layer > 1)
                {
                    listNewObjProductShowType[i].transform.FindChild("Text").GetComponent<Text>().fontSize = 15;
                }
                else
                {
                    listNewObjProductShowType[i].transform.FindChild("Text").GetComponent<Text>().fontSize = 17;
                }
                //设置目录项目的名字
                listNewObjProductShowType[i].transform.FindChild("Text").GetComponent<Text>().text = ss + GlobalData.listProductTypes[i].Name;

                //设置子对象背景层次显示
                listNewObjProductShowType[i].transform.FindChild("Background").GetComponent<Image>().color = this.colorLayer[GlobalData.listProductTypes[i].Layer - 1];
                //将两个脚本整合 用来存储实际数据库中的
                listNewObjProductShowType[i].transform.GetComponent<OnClickSetInfo>().productShowTypeNode = GlobalData.listProductTypes[i];
            }
        }

        UpdateSpriteProductTypeShow();   //初始化;
    }

    //搜索后判断此类型是否有子类型
    private bool HaveChildType(ProductTypesStruct value)
    {
        // Scans the whole type list, so the tree build costs the square of the type count.
        foreach (ProductTypesStruct mySemi in GlobalData.listProductTypes)
        {
            if (mySemi.ParentID == value.ID)
            {
                return true;
            }
        }

        return false;
    }

    //*****************************产品类型列表******************************  结束


    //*********************产品类型搜索***************************** 开始
    //搜索后的类型也相应发生改变，不能点击方向改变

    //名字标签搜索按钮响应函数
    public void SearchProductShow()
    {
        // The search text is uppercased, but Contains compares case-sensitively, so only uppercase
        // characters in Name or ProID can match.
        string newSearchName = objSearchTex.GetComponent<Text>().text.ToUpper(); //获得要搜索的产品名称
        if (newSearchName == string.Empty)   //若要搜索的产品名称为空，返回
        {
            return;
        }
        // The old list is cleared before matching, so when nothing matches the thumbnails are
        // cleared as well and none is left pointing into the empty list.
        listNewProductShow.Clear();   //清空产品类型列表
        foreach (ProductShowStruct mStruct in GlobalData.listProductShow)
        {
            if (mStruct.Name.Contains(newSearchName) || mStruct.ProID.Contains(newSearchName))
            {
                listNewProductShow.Add(mStruct);

            }
        }
        
        // Both branches rebuild page 0; with no match, this empties the grid before the hint is
        // shown.
        if (listNewProductShow.Count > 0)
        {
            UpdateSpriteNewProductShowArr(0);   //改变预制
        }
        else
        {
            UpdateSpriteNewProductShowArr(0);   //清空预制
            MasterControl.OpenHint("SEARCH_PRODUCTSHOW_IS_NULL", GeneralHint.YESONLY);
        }
    }

    //产品图片类型按钮响应函数,点击后跳转至大图预览界面
    public void ThumbClick(int value)
    {
        
        // value is the thumbnail's index into listNewProductShow, stored when the thumbnail was
        // created.
        intNewProductShowNum = value;
        objThumbProductShowInterface.SetActive(false);
        objBigProductShowInterface.SetActive(true);
        // Setting isOn calls ShowInfoFuntion only if the value changes, so the window is also
        // hidden on the next line.
        toggleShowInfo.isOn = false;
        objInfoWindow.SetActive(false);
        StartCoroutine("LoadBigTex", listNewProductShow[value].ProductPath);
        textProductName.text = listNewProductShow[value].Name;
        SetNewProductShowInfo(listNewProductShow[value]);
    }

    //类型按钮响应函数,其实就是点击搜索的思路
    public void ToggleClick(ProductTypesStruct value)
    {
        if (boolInit == true)
        {
            return;
        }
        boolInit = true;
        // Clicking a parent only expands or collapses its children; the product list and the
        // selected leaf stay as they were.
        if (HaveChildType(value))
        {
            SetBoolShowTypeArr(value.ID);
            UpdateSpriteProductTypeShow();
        }
        else
        {
            intNewSelectTypeID = value.ID;    //得到选择的类型
            listParentID.Clear();
            SetParentID(value.ID);
            // For a leaf, the clicked flag is inverted here and again inside SetBoolShowTypeArr.
            // UpdateSpriteProductShowTypeArrState then turns the clicked leaf's toggle on
            // directly.
            UpdateBoolSelectedType(value.ID);
            SetBoolShowTypeArr(value.ID);
            SetNewProductShow(value.ID);    //设置产品类型列表
            UpdateSpriteProductTypeShow();   //改变产品类型列表响应
            UpdateSpriteProductShowTypeArrState(value);
        }
        boolInit = false;
    }
    void SetBoolShowTypeArr(string value)
    {
        listParentID.Clear();
        SetParentID(value);
        for (int i = 0; i < boolShowTypeArr.Length; i++)
        {
            // Same base rule as UpdateBoolShowType: roots, the type itself, and children of its
            // ancestors are shown.
            if ((StringToInt(GlobalData.listProductTypes[i].ID) == 0) 
                || (GlobalData.listProductTypes[i].ID == value) 
                || IsParentType(GlobalData.listProductTypes[i].ParentID))
            {
                boolShowTypeArr[i] = true;
            }
            else if (GlobalData.listProductTypes[i].ParentID == value)
            {
                // Direct children of the clicked type flip between shown and hidden, so each click
                // expands or collapses one level. Deeper descendants fall to the last branch and
                // are hidden.
                boolShowTypeArr[i] = !boolShowTypeArr[i];
            }
            else
            {
                boolShowTypeArr[i] = false;
            }
        }
        UpdateBoolSelectedType(value);
    }
    //*********************产品类型搜索***************************** 结束
}
