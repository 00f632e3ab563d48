/*
 * Shows house layouts grouped by building, taken either from the local GlobalData lists or from
 * the full downloadable lists. OpenFun picks the source. LocalHouseManage or DownloadHouse then
 * points listNewAllHouse and listNewAllBuild at that source, builds one category toggle per
 * building through CalculateClassCount and SetBuildList, and calls FilterBuild, which fills the
 * shown lists and rebuilds the layout tiles. SetShowHouseState rereads both profiles and sets each
 * tile's Down, Downing, Delete and Mask children from whether its BuildID_ID key is in the local
 * list and in the download queue. The public handlers select, queue, delete, preview or load a
 * layout's scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


using System.IO;
using FenmeLix;

public class MyHouseManage : MonoBehaviour
{


    /// <summary>
    /// Shown only in download mode; it is switched off whenever either mode opens and when this
    /// object is disabled, so each visit starts with it off.
    /// </summary>
    public Toggle toggleNewDown;
    /// <summary>
    /// Category names: index 0 is always allType, followed by each building name in source order,
    /// with duplicates kept.
    /// </summary>
    private List<string> listBuildStrs = new List<string>();
    /// <summary>
    /// Current category filter; allType means no filtering, any other value is matched as a
    /// substring in FilterBuild.
    /// </summary>
    private string strBuildSelect;
    
    
    /// <summary>
    /// Template cloned once per entry of listBuildStrs by SetBuildList.
    /// </summary>
    [HideInInspector]
    public GameObject objSpriteClassifyStrs;
   
    /// <summary>
    /// Parent of the category toggles; it must carry a ToggleGroup, which SetBuildList assigns to
    /// every toggle.
    /// </summary>
    [HideInInspector]
    public GameObject objBuildSelectParent;



    private List<GameObject> listObjShowBuild = new List<GameObject>();//显示的分类按钮

    
    /// <summary>
    /// Large picture window opened by HouseOnClick.
    /// </summary>
    public GameObject objHousePicWindow;
    /// <summary>
    /// Holds the layout tiles; all of its children are destroyed on every rebuild.
    /// </summary>
    public GameObject objSpriteParent;
   
    /// <summary>
    /// Header template for one building, used only by the grouped layout in SetNewSpriteHouseShow.
    /// </summary>
    [HideInInspector]
    public GameObject objSpriteBuildName;
   
    /// <summary>
    /// Grid template that receives the tiles of one building in SetNewSpriteHouseShow.
    /// </summary>
    [HideInInspector]
    public GameObject objGridHouse;
    /// <summary>
    /// Tile template; the code looks up children named style, new, picture, name, Select, Mask,
    /// Down, Delete and Downing by name, so each must exist.
    /// </summary>
    public GameObject objSpriteCustomHouse;
    /// <summary>
    /// Each tile is named BuildID_ID, the key that SetShowHouseState passes to IsHave and
    /// IsDowning.
    /// </summary>
    private List<GameObject> listObjShowHouse    = new List<GameObject>();//显示的户型按钮

    /// <summary>
    /// Receives the loaded picture and parents the scene point markers, which SetSceneButton
    /// destroys and recreates.
    /// </summary>
    public Image imagePic;
    public string allType = "全部";
    /// <summary>
    /// Assigned the GlobalData list object itself by the mode methods, so FilterBuild reads the
    /// source list without copying it.
    /// </summary>
    public List<HouseCustomizeStruct> listNewAllHouse = new List<HouseCustomizeStruct>();//不分类的所有户型
    public List<HouseCustomizeStruct> listNewShowHouseStruct = new List<HouseCustomizeStruct>();//显示的户型
    public List<BuildCustomizeStruct> listNewAllBuild = new List<BuildCustomizeStruct>();//不分类的所有楼盘
    public List<BuildCustomizeStruct> listNewShowBuildStruct = new List<BuildCustomizeStruct>();//显示的楼盘


    /// <summary>
    /// Add and Remove come from the select handlers; the list is cleared whenever the tiles are
    /// rebuilt, because every Select toggle is reset off.
    /// </summary>
    public List<HouseCustomizeStruct> listSelectDeleteHouse = new List<HouseCustomizeStruct>();//将要单个删除的户型
    /// <summary>
    /// Snapshot of the layouts awaiting the delete confirmation; DeleteHouseAffirm works only on
    /// this list.
    /// </summary>
    private List<HouseCustomizeStruct> listDeleteAffirm = new List<HouseCustomizeStruct>();
    /// <summary>
    /// SetSceneButton fills this with the scenes whose HouseID and BuildID match the clicked
    /// layout.
    /// </summary>
    private List<ScenesCustomizeStruct> listHouseScenes = new List<ScenesCustomizeStruct>();//将要单个删除的户型的情景



    /// <summary>
    /// Marker template cloned for each scene of the previewed layout.
    /// </summary>
    public GameObject objScenePoint;

    // Use this for initialization
    void Start()
    {
      
    }

 

    /// <summary>
    /// Resets the download toggle so the next open starts with it off, then asks Unity to free
    /// assets no longer referenced.
    /// </summary>
    void OnDisable()
    {
        if (toggleNewDown.isOn)
        {
            toggleNewDown.isOn = false;
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// true opens the downloadable list, false the local list; the object is activated first so the
    /// rebuilt UI is live.
    /// </summary>
    public void OpenFun(bool value)
    {
        gameObject.SetActive(true);
        if (value)
        {
            DownloadHouse(true);
        }
        else
        {
            LocalHouseManage(true);
            
        }
        

    }
    /// <summary>
    /// A false value does nothing; the toggle is hidden because local mode has no download view.
    /// </summary>
    public void LocalHouseManage(bool value)
    {
        if (value)
        {
            toggleNewDown.gameObject.SetActive(false);
            if (toggleNewDown.isOn)
            {
                toggleNewDown.isOn = false;
            }
            listNewAllHouse = GlobalData.listHouseCustomize;
            listNewAllBuild = GlobalData.listBuildCustomize;

            CalculateClassCount(GlobalData.listBuildCustomize, GlobalData.listHouseCustomize);
            // Resetting to allType makes FilterBuild show everything, which matches the first
            // category toggle that SetBuildList turns on.
            strBuildSelect = allType;
            FilterBuild();
        }
    }
    public void DownloadHouse(bool value)
    {
        if (value)
        {
            toggleNewDown.gameObject.SetActive(true);
            if (toggleNewDown.isOn)
            {
                toggleNewDown.isOn = false;
            }

            // The underscore lists are the full set read from strProfileAllCustomizeScenes in
            // SetShowHouseState, rather than the local set.
            listNewAllHouse = GlobalData._listHouseCustomize;
            listNewAllBuild = GlobalData._listBuildCustomize;

            CalculateClassCount(GlobalData._listBuildCustomize, GlobalData._listHouseCustomize);
            strBuildSelect = allType;
            FilterBuild();

        }
    }
    //计算使用分类
    private void CalculateClassCount(List<BuildCustomizeStruct> Templist1, List<HouseCustomizeStruct> Templist2)
    {
        // Rebuilt from scratch; for buildings A and B the list becomes [allType, A, B], giving
        // three toggles.
        listBuildStrs.Clear();
        listBuildStrs.Add(allType);
        foreach (var item in Templist1)
        {
            listBuildStrs.Add(item.Name);
        }
        SetBuildList();
    }

    /// <summary>
    /// Grouped layout: for each shown building it adds a header and a grid, then clones a tile for
    /// every shown layout whose BuildID equals that building's ID. Layouts whose BuildID matches no
    /// shown building get no tile, and the nested loops cost buildings times layouts comparisons.
    /// </summary>
    private void SetNewSpriteHouseShow()
    {
         listObjShowHouse.Clear();
        // Destroy is deferred to the end of the frame, so the old children are still under the
        // parent while the new ones are added.
        DestroyChildObj(objSpriteParent);

        foreach (var item in listNewShowBuildStruct)
        {
            GameObject tempBuildNameObj = Instantiate(objSpriteBuildName) as GameObject;
            tempBuildNameObj.SetActive(true);
            tempBuildNameObj.transform.SetParent(objSpriteParent.transform, false);
            tempBuildNameObj.transform.FindChild("Text").GetComponent<Text>().text = item.Name;
            tempBuildNameObj.name = item.Name;

            GameObject tempGridObj = Instantiate(objGridHouse) as GameObject;
            tempGridObj.SetActive(true);
            tempGridObj.transform.SetParent(objSpriteParent.transform, false);
            tempGridObj.name = item.Name + "Grid";

            foreach (var itemHouse in listNewShowHouseStruct)
            {
                if (itemHouse.BuildID == item.ID)
                {
                    GameObject obj = Instantiate(objSpriteCustomHouse) as GameObject;
                    obj.SetActive(true);
                    obj.name = itemHouse.BuildID + "_" + itemHouse.ID;
                    listObjShowHouse.Add(obj);
                    obj.transform.SetParent(tempGridObj.transform, false);
                    obj.transform.FindChild("style").GetComponent<Text>().text = itemHouse.StyleType;

                    // Only IsNew equal to 0 hides the badge; any other value leaves the template's
                    // state.
                    if (itemHouse.IsNew == 0)
                    {
                        obj.transform.FindChild("new").gameObject.SetActive(false);
                    }

                    GameObject imagePicture = obj.transform.FindChild("picture").gameObject;
                 
                    if (imagePicture.AddComponent<MeshRenderer>() == null)
                    {
                        imagePicture.AddComponent<MeshRenderer>();
                    }

                    ImageLoadVisible tempVisible;
                    if ((tempVisible = imagePicture.GetComponent<ImageLoadVisible>()) == null)
                    {
                        tempVisible = imagePicture.AddComponent<ImageLoadVisible>();
                    }
                    tempVisible.path = itemHouse.MiniPicPath;

                    imagePicture.GetComponent<OnClickSetInfo>().houseInfoNode = itemHouse;

                    obj.transform.FindChild("name").gameObject.GetComponent<Text>().text = itemHouse.Name;
                    GameObject selectObj = obj.transform.FindChild("Select").gameObject;
                    selectObj.SetActive(false);

                    selectObj.GetComponent<Toggle>().isOn = false;

                    obj.transform.FindChild("Mask").gameObject.SetActive(false);


                    selectObj.GetComponent<OnClickSetInfo>().houseInfoNode = itemHouse;
                    GameObject downObj = obj.transform.FindChild("Down").gameObject;

                    // The Down button appears only for layouts missing from the local list, and is
                    // made non-interactive while that layout is already in the download queue.
                    if (!IsHave(itemHouse.BuildID + "_" + itemHouse.ID))
                    {
                        downObj.SetActive(true);

                        if (IsDowning(itemHouse.BuildID + "_" + itemHouse.ID))
                        {
                            downObj.GetComponent<Toggle>().interactable = false;
                        }
                        downObj.GetComponent<OnClickSetInfo>().houseInfoNode = itemHouse;
                    }
                    else
                    {
                        downObj.SetActive(false);
                    }
                }
            }
        }
        // The selection is dropped because every Select toggle was just reset off.
        listSelectDeleteHouse.Clear();
    }
    /// <summary>
    /// Flat layout used by FilterBuild: one tile per shown layout directly under objSpriteParent,
    /// ignoring listNewShowBuildStruct.
    /// </summary>
    private void SetNewSpriteHouseShow2()
    {
        listObjShowHouse.Clear();
        DestroyChildObj(objSpriteParent);
        foreach (var item in listNewShowHouseStruct)
        {

            GameObject obj = Instantiate(objSpriteCustomHouse) as GameObject;
            obj.SetActive(true);
            // Key format shared with IsHave and IsDowning; BuildID 3 and ID 12 give "3_12".
            obj.name = item.BuildID + "_" + item.ID;
            listObjShowHouse.Add(obj);
            obj.transform.SetParent(objSpriteParent.transform, false);
            obj.transform.FindChild("style").GetComponent<Text>().text = item.StyleType;

            if (item.IsNew == 0)
            {
                obj.transform.FindChild("new").gameObject.SetActive(false);
            }

            GameObject imagePicture = obj.transform.FindChild("picture").gameObject;
            if (imagePicture.AddComponent<MeshRenderer>() == null)
            {
                imagePicture.AddComponent<MeshRenderer>();
            }

            ImageLoadVisible tempVisible;
            if ((tempVisible = imagePicture.GetComponent<ImageLoadVisible>()) == null)
            {
                tempVisible = imagePicture.AddComponent<ImageLoadVisible>();
            }

            tempVisible.path = item.MiniPicPath;
          
            imagePicture.GetComponent<OnClickSetInfo>().houseInfoNode = item;

            obj.transform.FindChild("name").gameObject.GetComponent<Text>().text = item.Name;
            GameObject selectObj = obj.transform.FindChild("Select").gameObject;
            selectObj.SetActive(false);

            selectObj.GetComponent<Toggle>().isOn = false;

            obj.transform.FindChild("Mask").gameObject.SetActive(false);


            selectObj.GetComponent<OnClickSetInfo>().houseInfoNode = item;
            GameObject downObj = obj.transform.FindChild("Down").gameObject;
            downObj.GetComponent<OnClickSetInfo>().houseInfoNode = item;

            GameObject DeleteObj = obj.transform.FindChild("Delete").gameObject;
            DeleteObj.GetComponent<OnClickSetInfo>().houseInfoNode = item;

            // Sets a first state from the local and queue lists; SetShowHouseState runs at the end
            // of this method and sets the same children again after rereading the profiles.
            if (IsHave(item.BuildID + "_" + item.ID))
            {
                if (IsDowning(item.BuildID + "_" + item.ID))
                {
                    downObj.SetActive(true);
                    downObj.GetComponent<Toggle>().interactable = false;
                }
                else
                {
                    DeleteObj.SetActive(true);
                    downObj.SetActive(false);
                }
                obj.transform.FindChild("Mask").gameObject.SetActive(false);
            }
            else
            {
                DeleteObj.SetActive(false);
                downObj.SetActive(true);
                downObj.GetComponent<Toggle>().interactable = true;
                obj.transform.FindChild("Mask").gameObject.SetActive(true);
            }
        }
        listSelectDeleteHouse.Clear();

        // An EnhanceProManager must exist under this object; GetComponentInChildren returning null
        // would throw here.
        transform.GetComponentInChildren<EnhanceProManager>().manualUpdate = true;
        SetShowHouseState();
    }
    //对显示的每个户型设定状态  
    public void SetShowHouseState()
    {
        //重新检查户型，包含试用刷新本地，下载刷新下载的全数据列表
        GlobalData.ReadCustomizeScenes(APIHelper.strProfileCustomizeScenes, ref GlobalData.listBuildCustomize,
            ref GlobalData.listHouseCustomize, ref GlobalData.listScenesCustomize);

        // Both reads pass the GlobalData lists by ref, so they may be replaced; they run before
        // the tile loop because IsHave and IsDowning read those lists.
        GlobalData.ReadCustomizeScenes(APIHelper.strProfileAllCustomizeScenes, ref GlobalData._listBuildCustomize,
          ref GlobalData._listHouseCustomize, ref GlobalData._listScenesCustomize);

        DataManage.ReadHouseData();

        print(listObjShowHouse.Count);
        // Four cases by (in local list, in queue): local and queued shows Downing with a disabled
        // Down; local only shows Delete; missing and queued shows Downing with a disabled Down;
        // missing and not queued shows an enabled Down. Delete stays hidden whenever the layout is
        // missing.
        foreach (var item in listObjShowHouse)
        {
            // Destroyed tiles compare equal to null in Unity, so entries destroyed since the last
            // rebuild are skipped.
            if (item != null)
            {
                if (IsHave(item.name))
                {
                    item.transform.FindChild("Select").GetComponent<Toggle>().isOn = false;

                    item.transform.FindChild("Mask").gameObject.SetActive(false);
                    print(1);
                    if (IsDowning(item.name))
                    {
                        print(2 + "本地且正在下载");
                        item.transform.FindChild("Downing").gameObject.SetActive(true);

                        item.transform.FindChild("Down").gameObject.SetActive(true);
                        item.transform.FindChild("Down").GetComponent<Toggle>().interactable = false;

                        item.transform.FindChild("Delete").gameObject.SetActive(false);

                    }
                    else
                    {
                        print(3 + "本地存在且下载完成");

                        item.transform.FindChild("Downing").gameObject.SetActive(false);
                        item.transform.FindChild("Down").gameObject.SetActive(false);

                        item.transform.FindChild("Delete").gameObject.SetActive(true);

                    }
                }
                else
                {
                    // Down is reset off and enabled here, and the queue check below may make it
                    // non-interactive again.
                    item.transform.FindChild("Down").GetComponent<Toggle>().isOn = false;
                    item.transform.FindChild("Down").gameObject.SetActive(true);

                    item.transform.FindChild("Down").GetComponent<Toggle>().interactable = true;

                    item.transform.FindChild("Mask").gameObject.SetActive(true);

                    

                    if (IsDowning(item.name))
                    {
                        print("本地不存在且正在下载");

                        item.transform.FindChild("Downing").gameObject.SetActive(true);

                        item.transform.FindChild("Down").gameObject.SetActive(true);
                        item.transform.FindChild("Down").GetComponent<Toggle>().interactable = false;

                        item.transform.FindChild("Delete").gameObject.SetActive(false);
                    }
                    else
                    {
                        print("本地不存在且没有正在下载");

                        item.transform.FindChild("Downing").gameObject.SetActive(false);
                    }

                    item.transform.FindChild("Delete").gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Creates one toggle per listBuildStrs entry in order; SetAsLastSibling keeps the on-screen
    /// order equal to the list order.
    /// </summary>
    private void SetBuildList()
    {
        listObjShowBuild.Clear();
        DestroyChildObj(objBuildSelectParent);
        Debug.Log(listBuildStrs.Count);
        for (int i = 0; i < listBuildStrs.Count; i++)
        {
            GameObject obj = Instantiate(objSpriteClassifyStrs) as GameObject;
            obj.SetActive(true);
            obj.transform.SetParent(objBuildSelectParent.transform, false);


            obj.transform.SetAsLastSibling();
            obj.name = listBuildStrs[i];
            // Only the first entry, allType, starts on. Its Label gets a LanguageChange component,
            // added if missing, with intNodeID set; the other labels keep the plain name.
            if (i == 0)
            {
                obj.GetComponent<Toggle>().isOn = true;
                LanguageChange lan;
                if ((lan = obj.transform.Find("Label").GetComponent<LanguageChange>()) == null)
                {
                    lan = obj.transform.Find("Label").gameObject.AddComponent<LanguageChange>();
                }
                lan.intNodeID = 152;
            }
            else
            {
                obj.GetComponent<Toggle>().isOn = false;
            }

            // All toggles share the parent's ToggleGroup, so choosing one category turns the
            // previous one off.
            obj.GetComponent<Toggle>().group = objBuildSelectParent.GetComponent<ToggleGroup>();
            obj.transform.FindChild("Label").GetComponent<Text>().text = listBuildStrs[i];
            // The toggle's OnClickSetInfo carries the category name that FilterBuildOnClick
            // receives as a string.
            obj.GetComponent<OnClickSetInfo>().buildName = listBuildStrs[i];

            listObjShowBuild.Add(obj);
        }

    }

    //使用分类筛选全部户型
    public void FilterBuild()
    {
        // Layouts are matched on BuildName and buildings on Name, both by substring. With
        // strBuildSelect "A", a building named "AB" also passes, while allType skips the check
        // entirely.
        listNewShowHouseStruct.Clear();
        listNewShowBuildStruct.Clear();

        for (int i = 0; i < listNewAllHouse.Count; i++)
        {
            if (strBuildSelect != allType)
            {
                if (!listNewAllHouse[i].BuildName.Contains(strBuildSelect))
                {
                    continue;
                }

            }
            listNewShowHouseStruct.Add(listNewAllHouse[i]);
        }

        for (int j = 0; j < listNewAllBuild.Count; j++)
        {
            if (strBuildSelect != allType)
            {
                if (!listNewAllBuild[j].Name.Contains(strBuildSelect))
                {
                    continue;
                }

            }
            listNewShowBuildStruct.Add(listNewAllBuild[j]);
        }

        SetNewSpriteHouseShow2();
        Debug.Log("listNewShowCompanyStruct=" + listNewShowHouseStruct.Count);
    }

    //选中要删除的户型
    public void HouseSelectOnClick(HouseCustomizeStruct value)
    {

        // List.Add accepts duplicates, and Remove in HouseCancelOnClick drops only the first
        // matching entry.
        listSelectDeleteHouse.Add(value);
        Debug.Log("listSelectDeleteScene" + listSelectDeleteHouse.Count);
    }
    //取消选中的户型
    public void HouseCancelOnClick(HouseCustomizeStruct value)
    {

        listSelectDeleteHouse.Remove(value);
        Debug.Log("listSelectDeleteScene" + listSelectDeleteHouse.Count);
    }
    //点击下载
    public void HouseDownOnClick(HouseCustomizeStruct value)
    {
        // The checks run in order: network first, then storage, then AddHouse; each failing check
        // shows a hint and returns before anything is queued.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MasterControl.OpenHint("NETWORK_ERROR1",GeneralHint.YESONLY);
            return;
        }

        // A CheckStorage component must exist in the scene, because FindObjectOfType returning
        // null would throw here.
        if (!FindObjectOfType<CheckStorage>().IsStorageEnough)
        {
            //空间不足
            MasterControl.OpenHint("STORAGE_WARNING", GeneralHint.YESONLY);
            return;
        }

        Debug.Log("点击下载户型！");

        // Only a true result from AddHouse queues the layout and refreshes the tiles; a false
        // result changes nothing and shows no hint.
        if (GlobalData.AddHouse(value, APIHelper.strProfileCustomizeDownFile))
        {
            Debug.Log("添加下载户型成功！");
            GlobalData.listDownHouse.Add(value);
            DataManage.staticMyHouseDownControl.AddNewSpriteHouseDown(value);
            SetShowHouseState();
        }
    }
    //点击取消
    public void CancelHouse()
    {
        Debug.Log("OnClick CancelHouse!");
        SetShowHouseState();
    }

    //删除单个户型
    public void DeleteHouseOnClick(HouseCustomizeStruct value)
    {
        // A fresh one-item list, so later select or cancel clicks cannot change the pending single
        // delete.
        listDeleteAffirm = new List<HouseCustomizeStruct> { value };
        DeleteHouseSingle();
    }
    //询问删除单个户型
    private void DeleteHouseSingle()
    {
        // The hint is given this object and the string "DeleteHouseAffirm", so that string must
        // match the confirm method's name.
        MasterControl.OpenHint("SELECT_DELETE_AFFIRM", gameObject, "DeleteHouseAffirm");
    }

    //批量删除户型
    public void DeleteHouse()
    {
        if (listSelectDeleteHouse.Count == 0)
        {
            MasterControl.OpenHint("SELECT_DELETE_IS_ZERO",GeneralHint.YESONLY);
            return;
        }

        // A copy of the selection, so select and cancel clicks made while the hint is open do not
        // change the batch being confirmed.
        listDeleteAffirm = new List<HouseCustomizeStruct>(listSelectDeleteHouse);
        MasterControl.OpenHint("SELECT_DELETE_AFFIRM", gameObject, "DeleteHouseAffirm");
    }
    //确认删除户型
    public void DeleteHouseAffirm(bool value)
    {
        if (value)
        {
            // FindAll calls DeleteHouse on every item and collects the ones that returned false; a
            // single failure skips every file deletion.
            Debug.Log("que ren shang chu ");

            // listDeleteAffirm holds the single layout or the batch selected in DeleteHouse.
            // The profile entries are removed before the files, so the files are kept when a
            // profile update fails.
            if (listDeleteAffirm.FindAll(item => !GlobalData.DeleteHouse(item, APIHelper.strProfileCustomizeScenes)).Count > 0)
            {
                MasterControl.OpenHint("DELETE_File_REEOR", GeneralHint.YESONLY);
            }
            else
            {
                listDeleteAffirm.ForEach(item => GlobalData.DeleteHouseFile(item));
                MasterControl.OpenHint("DELETE_File_SUCCESS", GeneralHint.YESONLY);
            }
            // Tiles are refreshed whether or not the deletion succeeded.
            SetShowHouseState();
        }
    }

    /// <summary>
    /// Entry point for the category toggles; any string other than allType filters by substring.
    /// </summary>
    public void FilterBuildOnClick(string value)
    {
        strBuildSelect = value;
        FilterBuild();
    }

    //本地是否存在某户型
    private bool IsHave(string value)
    {
        // Linear scan of the local list, building the same BuildID_ID key used for the tile names.
        foreach (var item in GlobalData.listHouseCustomize)
        {
            if (value == (item.BuildID + "_" + item.ID).ToString())
            {
                return true;
            }

        }
        return false;
    }
    //下载中是否存在某户型
    private bool IsDowning(string value)
    {
        // Same scan over the download queue that HouseDownOnClick adds to.
        foreach (var item in GlobalData.listDownHouse)
        {
            if (value == (item.BuildID + "_" + item.ID).ToString())
            {
                return true;
            }

        }
        return false;
    }


    /// <summary>
    /// Children are first copied into a list and then destroyed one by one; the actual removal
    /// happens at the end of the frame.
    /// </summary>
    private void DestroyChildObj(GameObject obj)
    {
        List<Transform> listChild = new List<Transform>();
        foreach (Transform child in obj.transform)
        {
            listChild.Add(child);
        }
        for (int i = 0; i < listChild.Count; i++)
        {
            Destroy(listChild[i].gameObject);
        }
    }



    /// <summary>
    /// The scene points are built at once, while the picture is loaded by a coroutine and appears
    /// later.
    /// </summary>
    public void HouseOnClick(HouseCustomizeStruct value)
    {
        objHousePicWindow.SetActive(true);
        StartCoroutine(LoadTex(value.PicPath));


        SetSceneButton(value);
      
    }

    /// <summary>
    /// Records the chosen scene and the parent object to return to, shows the loading screen, then
    /// loads the bundle at value.Path.
    /// </summary>
    public void SceneCustomizeOnClick(ScenesCustomizeStruct value)
    {
        GlobalData.sceneCurrentStruct = new CommonScenesStruct
        {
            Name = value.Name,
            ShowType = value.ShowType
        };
       
       

        MasterControl.objSceneExperienceReturn = transform.parent.gameObject;


        MasterControl.StartLoading();
        MaterialOperation.ReleaseDelegate();

        Debug.Log("value.Path=" + value.Path);
        StartCoroutine(LoadScenes(value.Path));
    }
    /// <summary>
    /// Frees unused assets and waits one frame, then destroys any previous scene before downloading
    /// the new bundle.
    /// </summary>
    IEnumerator LoadScenes(string path)
    {
        Resources.UnloadUnusedAssets();
        yield return 0;
        path = CommFuns.GetLoadPath(path);

        if (GlobalData.objNewScene != null)
        {
            Destroy(GlobalData.objNewScene);
            System.GC.Collect();
        }


        System.GC.WaitForPendingFinalizers();

        WWW sceWWW = new WWW(path);
        yield return sceWWW;

        // When the download fails or the bundle has no main asset, the error is logged and the
        // loading screen is closed.
        if (sceWWW.assetBundle != null && sceWWW.assetBundle.mainAsset != null)
        {
            sceWWW.assetBundle.LoadAsync("scene", typeof(GameObject));
        }
        else
        {
            Debug.Log(sceWWW.error);
            MasterControl.LoadingFinish();
        }

        // The walkthrough is opened only when the instantiate gave a GameObject; a failed download
        // or a bundle without a main asset only closed the loading screen above. Unload(false)
        // frees the bundle's compressed data but keeps the instantiated scene.
        if (sceWWW.assetBundle != null && sceWWW.assetBundle.mainAsset != null && (GlobalData.objNewScene = Instantiate(sceWWW.assetBundle.mainAsset) as GameObject) != null)
        {

            MasterControl.LoadingFinish();

            GameObject.Find("MasterControl").GetComponent<MasterControl>().OpenSceneExperience();

            sceWWW.assetBundle.Unload(false);
        }



        // Final unload after the bundle was processed, to release assets no longer referenced.
        yield return Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Waits the given number of seconds, then allows the screen to rotate freely.
    /// </summary>
    IEnumerator WaitTime(float value)
    {
        yield return new WaitForSeconds(value);
        Screen.orientation = ScreenOrientation.AutoRotation;
    }


    //漫游界面的设定
    public void SetSceneButton(HouseCustomizeStruct value)
    {
        // Scenes are matched on both HouseID and BuildID, the same pair that forms a tile key.
        listHouseScenes.Clear();
        DestroyChildObj(imagePic.gameObject);
        foreach (var item in GlobalData.listScenesCustomize)
        {
            if (item.HouseID == value.ID && item.BuildID == value.BuildID)
            {
                listHouseScenes.Add(item);
            }
        }

        foreach (var item in listHouseScenes)
        {
            GameObject obj = Instantiate(objScenePoint) as GameObject;
            obj.SetActive(true);
            obj.transform.SetParent(imagePic.transform, false);
            obj.name = item.Name;
            obj.transform.FindChild("name").gameObject.GetComponent<Text>().text = item.Name;


            RectTransform pointRect = obj.transform as RectTransform;
            // PointX and PointY become the marker's local position, relative to imagePic's pivot.
            pointRect.localPosition = new Vector3(item.PointX, item.PointY, 0);

            obj.GetComponent<OnClickSetInfo>().sceneCustomizeInfoNode = item;
        }


    }

    /// <summary>
    /// The 2x2 texture is only a starting point: LoadImageIntoTexture replaces its size and
    /// contents with the downloaded image. The sprite then covers the whole texture with a centred
    /// pivot. On a download error the previous sprite stays in place.
    /// </summary>
    private IEnumerator LoadTex(string value)
    {
        value = CommFuns.GetLoadPath(value);
        Debug.Log(value + "加载图片");

        Resources.UnloadUnusedAssets();
        Texture2D tex = new Texture2D(2, 2, TextureFormat.PVRTC_RGB2, false);
        tex.filterMode = FilterMode.Trilinear;
        tex.mipMapBias = -0.5f; //设置mipmaps 采样bias,减少mipmaps由于过度压缩而出现的模糊
        tex.anisoLevel = 9; //开启各向异性过滤并设置等级，使过滤更精细
        WWW productWWW = new WWW(value);
        yield return productWWW;

        if (productWWW.error == null)
        {
            productWWW.LoadImageIntoTexture(tex);

            imagePic.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
        tex = null;
        Destroy(tex);
        yield return Resources.UnloadUnusedAssets();
    }
}
