/*
 * Drives a product picker built from the shared GlobalData lists: a type tree of toggles and
 * buttons, and a paged grid of product thumbnails for the chosen leaf type. OpenScript selects the
 * first product's type, sizes two bool arrays that run parallel to GlobalData.listTypes (which
 * entries are shown and which are checked), and builds both views. ProductToggleClick either
 * expands a branch or switches the leaf and refills listNewProduct. ProductThumbClick sets the
 * current product and starts a coroutine that loads either a large texture or an asset bundle into
 * GlobalData. The boolInit flag keeps toggle callbacks out while the views are rebuilt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using FenmeLix;
using System;

public class ProductControl : MonoBehaviour
{

    /// <summary>
    /// Products of the selected type, or search hits. An index into this list is also an index into
    /// listNewSpriteNewProduct, because thumbnails are built from it in order, starting at 0.
    /// </summary>
    List<ProductShowStruct> listNewProduct = new List<ProductShowStruct> ();
    /// <summary>
    /// Ancestor IDs of the type last passed to SetParentID, filled while walking upward;
    /// IsParentType searches this list.
    /// </summary>
    private List<string> listParentID = new List<string> ();
    List<ProductTypesStruct> listNewShowType = new List<ProductTypesStruct> ();
    /// <summary>
    /// Both arrays have one slot per entry of GlobalData.listTypes, in the same order, and are
    /// allocated in OpenScript. Later methods index them and listTypes with the same index.
    /// </summary>
    private bool[] boolShowTypeArr;
    private bool[] boolSelectedTypeArr;
    public GameObject objSpriteNewProduct;
    public GameObject objSpriteNewProductParent;
    public Text textNewTypeName;
    public GameObject objSpriteTreeToggle;
    public GameObject objSpriteTreeButton;
    public GameObject objSpriteTreeParent;
    private List<GameObject> listNewSpriteNewProduct = new List<GameObject> ();

    /// <summary>
    /// Tree items in GlobalData.listTypes order, rebuilt by UpdateSpriteProductTypeArr.
    /// </summary>
    GameObject[] listNewObjProductType;
    /// <summary>
    /// ID of the leaf type whose products are listed; UpdateBoolSelectedType keeps its entry
    /// checked.
    /// </summary>
    string intNewSelectTypeID;
    public GameObject objProductWindow;
    public GameObject objInfoWindow;
    public Button buttonInfoWindow;
    public GameObject objTextInfo;
    public GameObject objSearchTex;
    public GameObject objMiniTex;
    /// <summary>
    /// True while OpenScript or ProductToggleClick rebuilds the views; ProductToggleClick returns
    /// at once while it is set.
    /// </summary>
    bool boolInit;
    public Listening listening;

    // Use this for initialization
    void Start ()
    {
    }

    public void ShowWindow ()
    {
        objProductWindow.GetComponent<UIiTween> ().OpenWindow ();
    }

    public void HiddenWindow ()
    {
        objProductWindow.GetComponent<UIiTween> ().CloseWindow ();
    }

    /// <summary>
    /// Parses the part after the first underscore, so "type_12" gives 12. With no underscore,
    /// IndexOf yields -1 and the whole string is parsed; text that is not an integer makes
    /// int.Parse throw. A result of 0 marks a root type throughout this class.
    /// </summary>
    private int StringToInt (string value)
    {
        return int.Parse (value.Substring (value.IndexOf ('_') + 1));
    }

    /// <summary>
    /// 根据当前列表的ID修改显示列表
    /// </summary>
    /// <param name="value">Value.</param>
    public void UpdateBoolShowType (string value)
    {
        listParentID.Clear ();
        SetParentID (value);
        // An entry is shown if it is a root, the given type itself, or a child of any collected
        // ancestor. This keeps the path from the root, and the siblings along it, visible.
        for (int j = 0; j < boolShowTypeArr.Length; j++) {
            if (StringToInt (FenmeLix.GlobalData.listTypes [j].ID) == 0 || FenmeLix.GlobalData.listTypes [j].ID == value || IsParentType (FenmeLix.GlobalData.listTypes [j].ParentID)) {
                boolShowTypeArr [j] = true;
            } else {
                boolShowTypeArr [j] = false;
            }
        }
        UpdateBoolSelectedType (value);
    }

    /// <summary>
    /// 遍历ID上级
    /// </summary>
    /// <param name="value">Value.</param>
    private void SetParentID (string value)
    {
        // Recursive: for each entry whose ID matches, its ParentID is appended and the walk
        // repeats from that ID, stopping at a type whose numeric part is 0. For a chain t_3 → t_2
        // → t_0, calling with "t_3" leaves [t_2, t_0]. Callers clear the list first.
        for (int i = 0; i < FenmeLix.GlobalData.listTypes.Count; i++) {
            if (FenmeLix.GlobalData.listTypes [i].ID == value) {
                if (StringToInt (FenmeLix.GlobalData.listTypes [i].ID) != 0) {
                    listParentID.Add (FenmeLix.GlobalData.listTypes [i].ParentID);
                    SetParentID (FenmeLix.GlobalData.listTypes [i].ParentID);
                } else {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// 修改要勾选的选项
    /// </summary>
    /// <param name="value">Value.</param>
    public void UpdateBoolSelectedType (string value)
    {
        // Chosen in this order: the given entry flips its checked state, so a second click on a
        // branch unchecks it; ancestors on listParentID are forced on; the current leaf
        // intNewSelectTypeID stays on; all others go off. listParentID must already be filled for
        // value.
        for (int i = 0; i < boolSelectedTypeArr.Length; i++) {

            if (FenmeLix.GlobalData.listTypes [i].ID == value) {
                boolSelectedTypeArr [i] = !boolSelectedTypeArr [i];
            } else if (IsParentType (FenmeLix.GlobalData.listTypes [i].ID)) {
                boolSelectedTypeArr [i] = true;
                Debug.Log (FenmeLix.GlobalData.listTypes [i].Name + "______true");
            } else if (intNewSelectTypeID == FenmeLix.GlobalData.listTypes [i].ID) {
                boolSelectedTypeArr [i] = true;
            } else {
                boolSelectedTypeArr [i] = false;
            }
        }
    }

    /// <summary>
    /// Linear search of listParentID; false when the list is empty.
    /// </summary>
    private bool IsParentType (string value)
    {
        for (int j = 0; j < listParentID.Count; j++) {
            if (listParentID [j] == value) {
                return true;
            }
        }
        return false;
    }

    void SetNewProductInfo (FenmeLix.ProductShowStruct value)
    {
        objTextInfo.GetComponent<Text> ().text = value.AllInformation;
    }

    /// <summary>
    /// Destroys both built views and empties the lists, so OpenScript must run again before the
    /// tree and grid are used.
    /// </summary>
    void OnDisable ()
    {
        DestroyChildObj (objSpriteNewProductParent);
        DestroyChildObj (objSpriteTreeParent);
        listNewProduct.Clear ();
        listNewShowType.Clear ();
        listNewSpriteNewProduct.Clear ();
        Resources.UnloadUnusedAssets ();
    }

    /// <summary>
    /// Starts from a 2x2 mipmapped texture that LoadImageIntoTexture resizes to the downloaded
    /// image. On success the texture may be widened by AddZF and becomes
    /// GlobalData.texCurrentProduct. PicSizeW and PicSizeH are filled only where they are still 0,
    /// then ProductLoadedFinish is sent up the hierarchy.
    /// </summary>
    IEnumerator LoadBigTex (string path)
    {
        Resources.UnloadUnusedAssets ();
        path = CommFuns.GetLoadPath (path);
        Texture2D tex = new Texture2D (2, 2, TextureFormat.ARGB32, true);
        tex.filterMode = FilterMode.Trilinear;
        tex.mipMapBias = -0.5f;
        tex.anisoLevel = 9;

        WWW productWWW = new WWW (path);
        yield return productWWW;
        if (productWWW.error == null) {
            productWWW.LoadImageIntoTexture (tex);
            // The gap is added only when ZFBool is non-zero and the cut-pave window of the
            // parent's SceneExperience is hidden, which requires a SceneExperience on the parent
            // transform.
            if (GlobalData.curentProductStruct.ZFBool != 0 && !transform.parent.GetComponent<SceneExperience> ().objCutPaveWindow.activeSelf) {
                AddZF (ref tex, 3, new Color (255.0f / 255, 254.0f / 255, 247.0f / 255, 1.0f));
            }
            GlobalData.texCurrentProduct = tex;
            if (GlobalData.curentProductStruct.PicSizeW == 0) {
                GlobalData.curentProductStruct.PicSizeW = tex.width;
            }
            if (GlobalData.curentProductStruct.PicSizeH == 0) {
                GlobalData.curentProductStruct.PicSizeH = tex.height;
            }
            SendMessageUpwards ("ProductLoadedFinish");
            Debug.Log ("DataControl.texCurrentProduct=" + path);
            MasterControl.intCMRFunID = 1;
        }
        productWWW.Dispose ();
        tex = null;
        Destroy (tex);
        // Reached on both the success and the error path, so the loading state ends either way. A
        // pending DropMe operation is then replayed with its stored event data and cleared.
        MasterControl.LoadingFinish ();
        if (DropMe.materialOperation != null) {
            DropMe.materialOperation.OnPointerDown (DropMe.materialOperationData);
            DropMe.materialOperation = null;
        }
        yield return Resources.UnloadUnusedAssets ();

    }

    /// <summary>
    /// Builds a texture gapWidth larger in each direction, paints a gapWidth-wide column at the
    /// left over the full height and a band of rows above the image, then copies the original at x
    /// offset gapWidth. For example, 100x80 with a gap of 3 gives 103x83: columns 0–2 and rows
    /// 80–82 get gapColor, and the image fills x 3–102, y 0–79. The ref argument is replaced by the
    /// new texture.
    /// </summary>
    void AddZF (ref Texture2D originalTexture, int gapWidth, Color gapColor)
    {
        Texture2D result = new Texture2D (originalTexture.width + gapWidth, originalTexture.height + gapWidth, TextureFormat.ARGB32, true);
        result.filterMode = FilterMode.Trilinear;
        result.mipMapBias = -0.5f;
        result.anisoLevel = 9;

        // With a gap of 0 the result has the original size and only the pixel copy runs.
        if (gapWidth != 0) {
            Debug.Log (1 + ":" + gapColor);
            // 左侧添加间隙
            for (int i = 0; i < gapWidth; i++) {
                for (int j = 0; j < originalTexture.height + gapWidth; j++) {
                    result.SetPixel (i, j, gapColor);
                }
            }
            Debug.Log (2 + ":" + gapColor);
            //上面添加间隙
            for (int i = originalTexture.height; i < originalTexture.height + gapWidth; i++) {
                for (int j = gapWidth; j < originalTexture.width + gapWidth; j++) {
                    result.SetPixel (j, i, gapColor);
                }
            }
        }

        // 替换原图像像素
        Color[] colors = originalTexture.GetPixels (0, 0, originalTexture.width, originalTexture.height);
        result.SetPixels (gapWidth, 0, originalTexture.width, originalTexture.height, colors);
        result.Apply ();
        originalTexture = result;
        result = null;
        colors = null;
    }

    /// <summary>
    /// Exact match on TypeID. Products keep their GlobalData.listProduct order, and the grid
    /// restarts at page 0.
    /// </summary>
    private void SetNewProduct (string value)
    {
        Debug.Log ("listProduct.Count=" + GlobalData.listProduct.Count);
        listNewProduct.Clear ();
        foreach (ProductShowStruct aValue in GlobalData.listProduct) {
            if (aValue.TypeID == value) {
                listNewProduct.Add (aValue);
            }
        }

        UpdateSpriteNewProductArr (0);
    }

    /// <summary>
    /// 依次删除objsprite的子物体
    /// </summary>
    /// <param name="obj">Object.</param>
    private void DestroyChildObj (GameObject obj)
    {

        // Children are gathered first and then destroyed. Destroy takes effect at the end of the
        // frame, so they still count as children until then.
        List<Transform> tempTrans = new List<Transform> ();
        foreach (Transform aTrans in obj.transform) {
            tempTrans.Add (aTrans);
        }
        for (int i = 0; i < tempTrans.Count; i++) {
            Destroy (tempTrans [i].gameObject);
        }
    }

    /// <summary>
    /// When GlobalData.listProduct is empty, the tree and grid are left untouched and only the
    /// windows are hidden. Otherwise the first product's type becomes the selection. The arrays are
    /// allocated before UpdateBoolShowType, SetNewProduct and UpdateSpriteProductTypeArr, which all
    /// index them; the tree is built last because it reads both arrays.
    /// </summary>
    public void OpenScript ()
    {
        gameObject.SetActive (true);
        enabled = true;
        boolInit = true;
        if (GlobalData.listProduct.Count > 0) {
            intNewSelectTypeID = GlobalData.listProduct [0].TypeID;
            textNewTypeName.text = parentName (GlobalData.listProduct [0].TypeID);
            boolShowTypeArr = new bool[GlobalData.listTypes.Count];
            boolSelectedTypeArr = new bool[GlobalData.listTypes.Count];
            objProductWindow.GetComponent<UIiTween> ().SetCloseWindow ();

            UpdateBoolShowType (intNewSelectTypeID);
            SetNewProduct (intNewSelectTypeID);
            UpdateSpriteProductTypeArr ();
        }
        objInfoWindow.SetActive (false);
        buttonInfoWindow.gameObject.SetActive (false);
        HiddenWindow ();

        boolInit = false;
    }

    /// <summary>
    /// Returns the Name of the type whose ID equals value, or null when no type matches.
    /// </summary>
    public string parentName (string value)
    {
        for (int i = 0; i < GlobalData.listTypes.Count; i++) {
            if (value == GlobalData.listTypes [i].ID) {
                return GlobalData.listTypes [i].Name;
            }
        }
        return null;
    }

    /// <summary>
    /// Paging state: UpdataPage items per page, NowUpdataPage is the last page built, and
    /// isUpdataPage is set while a page is being added.
    /// </summary>
    bool isUpdataPage;
    int UpdataPage = 20;
    int NowUpdataPage;

    /// <summary>
    /// Adds the next page only when pos.y is below 0.05, no page is being added, and the pages
    /// built so far are full. With 45 products, pages 0 and 1 show 0–19 and 20–39; 40 &lt;= 45
    /// allows page 2 with 40–44; then 60 &lt;= 45 fails and nothing more is added.
    /// </summary>
    public void AddSpriteProduct (Vector2 pos)
    {
        if ((NowUpdataPage + 1) * UpdataPage <= listNewProduct.Count && !isUpdataPage) {
            if (pos.y < 0.05f) {
                isUpdataPage = true;
                UpdateSpriteNewProductArr (NowUpdataPage += 1);
            } else {
                return;
            }
        } else {
            return;
        }
    }

    /// <summary>
    /// Page 0 clears the grid and listNewSpriteNewProduct, and other pages append. Pages must
    /// therefore be built in order to keep sprite and product indices aligned. endNumber is clamped
    /// to the list count, so page 2 of 45 covers 40–44.
    /// </summary>
    public void UpdateSpriteNewProductArr (int value)
    {
        NowUpdataPage = value;
        if (value == 0) {
            DestroyChildObj (objSpriteNewProductParent);
            listNewSpriteNewProduct.Clear ();
        }
        int startNumber = value * UpdataPage;
        int endNumber = ((value + 1) * UpdataPage) > listNewProduct.Count ? listNewProduct.Count : (value + 1) * UpdataPage;

        for (int i = startNumber; i < endNumber; i++) {
            GameObject aSprite = Instantiate (objSpriteNewProduct) as GameObject;
            aSprite.transform.SetParent (objSpriteNewProductParent.transform, false);
            aSprite.transform.SetAsLastSibling ();
            aSprite.name = listNewProduct [i].Name + listNewProduct [i].ID;
            // Index into listNewProduct, which is also the index this thumbnail takes in
            // listNewSpriteNewProduct.
            aSprite.transform.GetComponent<OnClickSetInfo> ().intProductNum = i;
            // Label: ProID alone when Name is empty; Name alone when ProID is empty or equals
            // Name; otherwise Name and ProID on two lines.
            if (listNewProduct [i].Name != string.Empty) {
                if (listNewProduct [i].ProID != string.Empty) {
                    if (listNewProduct [i].ProID != listNewProduct [i].Name) {
                        aSprite.transform.FindChild ("Text").GetComponent<Text> ().text = listNewProduct [i].Name + "\n" + listNewProduct [i].ProID;
                    } else {
                        aSprite.transform.FindChild ("Text").GetComponent<Text> ().text = listNewProduct [i].Name;
                    }
                } else {
                    aSprite.transform.FindChild ("Text").GetComponent<Text> ().text = listNewProduct [i].Name;
                }
            } else {
                aSprite.transform.FindChild ("Text").GetComponent<Text> ().text = listNewProduct [i].ProID;
            }
            // Thumbnails share the grid's ToggleGroup and start unchecked.
            aSprite.transform.GetComponent<Toggle> ().group = objSpriteNewProductParent.GetComponent<ToggleGroup> ();
            aSprite.transform.GetComponent<Toggle> ().isOn = false; 
            // Each thumbnail picture gets a DragMe tied to the ScrollRect on the grid's parent.
            var _drag = aSprite.transform.FindChild ("productPic").gameObject.AddComponent<DragMe> ();
            _drag._scrollRect = objSpriteNewProductParent.transform.parent.GetComponent<ScrollRect> (); 

            if (listNewProduct [i].IsNew == 1) {
                aSprite.transform.FindChild ("new").gameObject.SetActive (true);
            } else {
                aSprite.transform.FindChild ("new").gameObject.SetActive (false);
            }

            if (!aSprite.transform.FindChild ("productPic").gameObject.GetComponent<MeshRenderer> ()) {
                aSprite.transform.FindChild ("productPic").gameObject.AddComponent<MeshRenderer> ();
            }
            ImageLoadVisible imageLoadVisible;
            if ((imageLoadVisible = GetComponent<ImageLoadVisible> ()) == null) {
                imageLoadVisible = aSprite.transform.FindChild ("productPic").gameObject.AddComponent<ImageLoadVisible> ();
            }
            imageLoadVisible.path = listNewProduct [i].MiniPath;
            listNewSpriteNewProduct.Add (aSprite);
        }
        isUpdataPage = false;
    }
        
    /// <summary>
    /// 取消所有选择
    /// </summary>
    public void CancelSelectProduct ()
    {
        Debug.Log ("CancelSelectProduct!");
        foreach (GameObject aProductSprite in listNewSpriteNewProduct) {
            aProductSprite.GetComponent<Toggle> ().isOn = false;
        }
    }

    /// <summary>
    /// Only leaf items are touched. The one matching value is checked and locked, and the other
    /// leaves are unchecked and made clickable again. Null slots are skipped.
    /// </summary>
    public void UpdateSpriteProductTypeArrState (ProductTypesStruct value)
    {
        for (int i = 0; i < listNewObjProductType.Length; i++) {
            if (listNewObjProductType [i] != null) {
                if (listNewObjProductType [i].GetComponent<OnClickSetInfo> ()) {
                    if (!HaveChildType (listNewObjProductType [i].GetComponent<OnClickSetInfo> ().productTypeNode)) {
                        if (listNewObjProductType [i].GetComponent<OnClickSetInfo> ().productTypeNode.ID == value.ID) {
                            listNewObjProductType [i].gameObject.GetComponent<Toggle> ().isOn = true;
                            listNewObjProductType [i].gameObject.GetComponent<Toggle> ().interactable = false;
                        } else {
                            listNewObjProductType [i].gameObject.GetComponent<Toggle> ().isOn = false;
                            listNewObjProductType [i].gameObject.GetComponent<Toggle> ().interactable = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Visibility comes from boolShowTypeArr and the checked state from boolSelectedTypeArr. Leaf
    /// items are also made non-interactable while checked, so the current leaf cannot be clicked
    /// off. listNewObjProductType must already hold one item per type.
    /// </summary>
    public void UpdateSpriteProductTypeShow ()
    {
        for (int i = 0; i < boolShowTypeArr.Length; i++) {
            listNewObjProductType [i].SetActive (boolShowTypeArr [i]);
            if (HaveChildType (FenmeLix.GlobalData.listTypes [i])) {

                if (boolSelectedTypeArr [i]) {
                    listNewObjProductType [i].gameObject.GetComponent<Toggle> ().isOn = true;
                } else {
                    listNewObjProductType [i].gameObject.GetComponent<Toggle> ().isOn = false;
                }

                if (GlobalData.listTypes [i].IsNew == 1) {
                    listNewObjProductType [i].transform.FindChild ("new").gameObject.SetActive (true);
                } else {
                    listNewObjProductType [i].transform.FindChild ("new").gameObject.SetActive (false);
                }

            } else {
                if (GlobalData.listTypes [i].IsNew == 1) {
                    listNewObjProductType [i].transform.FindChild ("new").gameObject.SetActive (true);
                } else {
                    listNewObjProductType [i].transform.FindChild ("new").gameObject.SetActive (false);
                }
                if (boolSelectedTypeArr [i]) {
                    listNewObjProductType [i].gameObject.GetComponent<Toggle> ().isOn = true;
                    listNewObjProductType [i].gameObject.GetComponent<Toggle> ().interactable = false;
                } else {
                    listNewObjProductType [i].gameObject.GetComponent<Toggle> ().isOn = false;
                    listNewObjProductType [i].gameObject.GetComponent<Toggle> ().interactable = true;
                }
            }
        }
    }

    /// <summary>
    /// Background tint per tree depth, picked by Layer - 1, so Layer must lie between 1 and 6;
    /// deeper layers get darker.
    /// </summary>
    Color[] colorLayer = new[] {
        new Color (0, 0, 0, 0),
        new Color (0, 0, 0, 0.2f),
        new Color (0, 0, 0, 0.4f),
        new Color (0, 0, 0, 0.6f),
        new Color (0, 0, 0, 0.8f),
        new Color (0, 0, 0, 1f)
    };

    /// <summary>
    /// Rebuilds the tree with one item per type, in listTypes order: a toggle prefab for types that
    /// have children and a button prefab for leaves. Each label is indented by Layer spaces and
    /// uses size 17 at layer 1 and 15 below it. Each item keeps its type in OnClickSetInfo.
    /// </summary>
    public void UpdateSpriteProductTypeArr ()
    {
        DestroyChildObj (objSpriteTreeParent);
        listNewObjProductType = new GameObject[this.boolShowTypeArr.Length];
        for (int i = 0; i < this.boolShowTypeArr.Length; i++) {
            if (HaveChildType (FenmeLix.GlobalData.listTypes [i])) {
                listNewObjProductType [i] = Instantiate (objSpriteTreeToggle) as GameObject;
                listNewObjProductType [i].transform.SetParent (objSpriteTreeParent.transform, false);
                listNewObjProductType [i].gameObject.GetComponent<Toggle> ().interactable = true;
                listNewObjProductType [i].transform.SetAsLastSibling ();
                listNewObjProductType [i].name = FenmeLix.GlobalData.listTypes [i].Name;

                string strTemp = string.Empty;
                for (int j = 0; j < FenmeLix.GlobalData.listTypes [i].Layer; j++) {
                    strTemp += " ";
                }
                if (FenmeLix.GlobalData.listTypes [i].Layer > 1) {
                    listNewObjProductType [i].transform.FindChild ("Text").GetComponent<Text> ().fontSize = 15;
                } else {
                    listNewObjProductType [i].transform.FindChild ("Text").GetComponent<Text> ().fontSize = 17;
                }

                listNewObjProductType [i].transform.FindChild ("Text").GetComponent<Text> ().text = strTemp + FenmeLix.GlobalData.listTypes [i].Name;
                listNewObjProductType [i].transform.FindChild ("Background").GetComponent<Image> ().color = colorLayer [FenmeLix.GlobalData.listTypes [i].Layer - 1];
                listNewObjProductType [i].transform.GetComponent<OnClickSetInfo> ().productTypeNode = FenmeLix.GlobalData.listTypes [i];
            } else {
                listNewObjProductType [i] = Instantiate (objSpriteTreeButton) as GameObject;
                listNewObjProductType [i].transform.SetParent (objSpriteTreeParent.transform, false);
                listNewObjProductType [i].transform.SetAsLastSibling ();
                listNewObjProductType [i].name = FenmeLix.GlobalData.listTypes [i].Name;

                string strTemp = string.Empty;
                for (int j = 0; j < FenmeLix.GlobalData.listTypes [i].Layer; j++) {
                    strTemp += " ";
                }
                if (FenmeLix.GlobalData.listTypes [i].Layer > 1) {
                    listNewObjProductType [i].transform.FindChild ("Text").GetComponent<Text> ().fontSize = 15;
                } else {
                    listNewObjProductType [i].transform.FindChild ("Text").GetComponent<Text> ().fontSize = 17;
                }
                listNewObjProductType [i].transform.FindChild ("Text").GetComponent<Text> ().text = strTemp + FenmeLix.GlobalData.listTypes [i].Name;
                listNewObjProductType [i].transform.FindChild ("Background").GetComponent<Image> ().color = colorLayer [FenmeLix.GlobalData.listTypes [i].Layer - 1];
                listNewObjProductType [i].transform.GetComponent<OnClickSetInfo> ().productTypeNode = FenmeLix.GlobalData.listTypes [i];
            }
        }
        UpdateSpriteProductTypeShow ();

    }

    /// <summary>
    /// True when any type names value as its ParentID; each call scans all types.
    /// </summary>
    private bool HaveChildType (ProductTypesStruct value)
    {
        foreach (ProductTypesStruct aValue in FenmeLix.GlobalData.listTypes) {
            if (aValue.ParentID == value.ID) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uppercases the search text and keeps products whose Name or ProID contains it. Contains is
    /// case-sensitive, so a lower-case letter in a name or ID never matches a typed letter. An
    /// empty box leaves the list as it is.
    /// </summary>
    public void SearchProduct ()
    {
        string strTemp = objSearchTex.GetComponent<Text> ().text.ToUpper ();
        if (strTemp == string.Empty) {
            return;
        }
        List<ProductShowStruct> listOldProduct = new List<ProductShowStruct> (listNewProduct);
        listNewProduct.Clear ();
        foreach (ProductShowStruct aValue in FenmeLix.GlobalData.listProduct) {
            if (aValue.Name.Contains (strTemp) || aValue.ProID.Contains (strTemp)) {
                listNewProduct.Add (aValue);
            }
        }
        if (listNewProduct.Count > 0) {
            UpdateSpriteNewProductArr (0);
        } else {
            // 没有匹配时恢复原列表，与仍在显示的缩略图一致
            listNewProduct.AddRange (listOldProduct);
            MasterControl.OpenHint ("SEARCH_PRODUCTSHOW_IS_NULL", GeneralHint.YESONLY);
        }
    }
    //选择产品
    public void ProductThumbClick (int value)
    {
        // value indexes both listNewSpriteNewProduct and listNewProduct, so it must be the index
        // of a built thumbnail.
        GameObject.FindWithTag ("MasterControl").GetComponent<MasterControl> ().objSceneExperience.GetComponent<SceneExperience> ().RestoreToggle ();
        GlobalData.texMiniCurrentProduct = listNewSpriteNewProduct [value].transform.FindChild ("productPic").GetComponent<Image> ().sprite.texture;
        GlobalData.curentProductStruct = listNewProduct [value];
        listening.RecordProductUse (GlobalData.curentProductStruct.PicName);
        MasterControl.StartLoading ();
        // A path containing .unity3d is loaded as an asset bundle by LoadBaiJian, and any other
        // path as an image by LoadBigTex. Both coroutines are started by name, so renaming either
        // method breaks this call.
        if (listNewProduct [value].TexturePath.Contains (".unity3d")) {
            StartCoroutine ("LoadBaiJian", listNewProduct [value].TexturePath);
        } else {
            StartCoroutine ("LoadBigTex", listNewProduct [value].TexturePath);
        }
        SetNewProductInfo (listNewProduct [value]);
        objMiniTex.GetComponent<Image> ().sprite = listNewSpriteNewProduct [value].transform.FindChild ("productPic").GetComponent<Image> ().sprite;
        buttonInfoWindow.gameObject.SetActive (true);
    }

    /// <summary>
    /// Replaces the scene object in GlobalData.objBaiJian with the bundle's main asset. An existing
    /// object's position and forward are kept and the object is destroyed; otherwise the new one is
    /// placed at baiJianObjpotOffset raised by 1000 on y. The instance is parented under
    /// GlobalData.objNewScene, and the bundle is unloaded with false, which keeps loaded objects
    /// alive.
    /// </summary>
    IEnumerator LoadBaiJian (string path)
    {
        Resources.UnloadUnusedAssets ();
        yield return 0;
        path = CommFuns.GetLoadPath (path);

        Debug.Log ("path=" + path);
        System.GC.WaitForPendingFinalizers ();
        WWW sceWWW = new WWW (path);
        yield return sceWWW;
        // A failed download has no assetBundle, so the error is tested first and the else branch
        // logs it and ends the loading.
        if (sceWWW.error == null && sceWWW.assetBundle.mainAsset != null) {
            Vector3 temPot;
            Vector3 temRot;
            if (FenmeLix.GlobalData.objBaiJian != null) {
                temPot = FenmeLix.GlobalData.objBaiJian.transform.position;
                temRot = FenmeLix.GlobalData.objBaiJian.transform.forward;
                Destroy (FenmeLix.GlobalData.objBaiJian);
                Resources.UnloadUnusedAssets ();
                FenmeLix.GlobalData.objBaiJian = null;
                System.GC.Collect ();
                MasterControl.intCMRFunID = 5;
            } else {
                MasterControl.intCMRFunID = 4;
                temPot = MasterControl.baiJianObjpotOffset + new Vector3 (0, 1000.0f, 0); 
                temRot = new Vector3 (0.0f, 0.0f, 0.0f);
            }
            sceWWW.assetBundle.LoadAsync ("scene", typeof(GameObject));

            if ((FenmeLix.GlobalData.objBaiJian = Instantiate (sceWWW.assetBundle.mainAsset) as GameObject) != null) {
                FenmeLix.GlobalData.objBaiJian.transform.FindChild ("MX").GetComponent<DecorateControl> ().SelectState (true);
                FenmeLix.GlobalData.objBaiJian.transform.localPosition = temPot;
                FenmeLix.GlobalData.objBaiJian.transform.forward = temRot;
                FenmeLix.GlobalData.objBaiJian.transform.parent = FenmeLix.GlobalData.objNewScene.transform;
                MasterControl.LoadingFinish ();
                sceWWW.assetBundle.Unload (false);
            }
        } else {
            Debug.Log (sceWWW.error);
            MasterControl.LoadingFinish ();
        }
        // Same replay of a pending DropMe operation as in LoadBigTex, done on both paths.
        if (DropMe.materialOperation != null) {
            DropMe.materialOperation.OnPointerDown (DropMe.materialOperationData);
            DropMe.materialOperation = null;
        }
        sceWWW.Dispose ();
        yield return Resources.UnloadUnusedAssets ();
    }


    /// <summary>
    /// While boolInit is set, calls return at once, so toggles switched during the rebuild below do
    /// not start another rebuild. A branch type only expands or collapses its children. A leaf
    /// becomes the selection: its ancestors are recomputed, its products listed and the leaf items'
    /// states reset.
    /// </summary>
    public void ProductToggleClick (ProductTypesStruct value)
    {
        if (boolInit) {
            return;
        }
        boolInit = true;
        if (HaveChildType (value)) {
            SetBoolShowTypeArr (value.ID);
            UpdateSpriteProductTypeShow ();
        } else {
            intNewSelectTypeID = value.ID; 
            textNewTypeName.text = value.Name;
            listParentID.Clear ();
            SetParentID (value.ID);
            UpdateBoolSelectedType (value.ID); 
            SetBoolShowTypeArr (value.ID);
            SetNewProduct (value.ID);
            UpdateSpriteProductTypeShow ();
            UpdateSpriteProductTypeArrState (value);  
        }
        boolInit = false; 
    }

    /// <summary>
    /// Uses the same visibility rule as UpdateBoolShowType, plus direct children of value flip
    /// their shown state, which opens a collapsed branch and closes an open one. listNewShowType
    /// collects the entries that pass the first rule.
    /// </summary>
    private void SetBoolShowTypeArr (string value)
    {
        listParentID.Clear ();
        listNewShowType.Clear ();
        SetParentID (value);
        for (int j = 0; j < boolShowTypeArr.Length; j++) {
            if (StringToInt (FenmeLix.GlobalData.listTypes [j].ID) == 0 || FenmeLix.GlobalData.listTypes [j].ID == value || IsParentType (FenmeLix.GlobalData.listTypes [j].ParentID)) {
                listNewShowType.Add (FenmeLix.GlobalData.listTypes [j]);
                boolShowTypeArr [j] = true;
            } else if (FenmeLix.GlobalData.listTypes [j].ParentID == value) {
                boolShowTypeArr [j] = !boolShowTypeArr [j];
            } else {
                boolShowTypeArr [j] = false;
            }
        }
        UpdateBoolSelectedType (value);
    }
}
