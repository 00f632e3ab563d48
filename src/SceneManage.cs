/*
 * Drives a scene browser panel. It picks a source list of scenes (local, downloadable, or not yet
 * downloaded), builds industry, style and function filter menus from that list, filters it into
 * listNewShowSceneStruct and instantiates one card per scene in pages of 15. Card buttons report
 * back through SceneSelectOnClick, SceneDownOnClick and the delete methods, and each of these that
 * changes a scene's state ends in SetShowSceneState, which reloads the scene lists and resets each
 * card's Down, Delete, Downing and Mask children. The three filter strings and the page counter
 * are shared state: each source switch resets all three filters to allType before FilterScene
 * runs. Opening a scene stores it in GlobalData and loads its asset bundle in a coroutine.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Entitys;
using FenmeLix;
using LitJson;

public class SceneManage : MonoBehaviour
{
    /// <summary>
    /// Badge toggle whose "num" child shows the count of listSelectDownScene; it is visible only in
    /// the download view and is switched off on each view change and on disable.
    /// </summary>
    public Toggle toggleNewDown;
    /// <summary>
    /// Colour of a card's Downing image, read from each newly built card and reused by
    /// SetShowSceneState to restore that image.
    /// </summary>
    private Color OriginColor_Downing;

    /// <summary>
    /// Filter value meaning no restriction; it is the first entry of each filter menu and the value
    /// each filter string is reset to.
    /// </summary>
    public string allType;
    /// <summary>
    /// Source list being filtered; it is assigned by reference to a GlobalData list or to noneDown,
    /// so it is not a copy.
    /// </summary>
    public List<CommonScenesStruct> listNewAllScene = new List<CommonScenesStruct>();
    /// <summary>
    /// Filtered result; its order decides card order and paging.
    /// </summary>
    public List<CommonScenesStruct> listNewShowSceneStruct = new List<CommonScenesStruct>();
    private List<string> listIndustryStrs = new List<string>();
    private List<string> listFunStrs = new List<string>();
    private List<string> listStyleStrs = new List<string>();
    /// <summary>
    /// Cards built since the last page-0 rebuild, across all loaded pages; SetShowSceneState walks
    /// this list.
    /// </summary>
    private List<GameObject> listObjShowScene = new List<GameObject>();
    private List<GameObject> listSpriteIndustryStrs = new List<GameObject>();
    private List<GameObject> listSpriteFunStrs = new List<GameObject>();
    private List<GameObject> listSpriteStyStrs = new List<GameObject>();
    /// <summary>
    /// Scenes ticked through a card's Select toggle; cleared on each page-0 rebuild and copied by
    /// DeleteScene.
    /// </summary>
    public List<CommonScenesStruct> listSelectDeleteScene = new List<CommonScenesStruct>();
    public List<CommonScenesStruct> listSelectDownScene = new List<CommonScenesStruct>();
    /// <summary>
    /// Current filter values, each either allType or a menu entry received through FilterOnClick.
    /// </summary>
    private string strIndustrySelect;
    private string strFunSelect;
    private string strStySelect;

    public GameObject objSpriteClassifyStrs;
    public GameObject objIndustrySelectParent;
    public GameObject objFunctionSelectParent;
    public GameObject objStyleSelectParent;
    public GameObject objSpriteScene;
    public GameObject objSpriteSceneParent;
    /// <summary>
    /// Index of the last page of cards built; paging adds one to it and SetNewSpriteSceneShow(0)
    /// resets it.
    /// </summary>
    private int NowUpdataPage;
    /// <summary>
    /// Page size: cards built per page.
    /// </summary>
    int UpdataPage = 15;
    /// <summary>
    /// Set while a page is being appended so that repeated scroll events do not start another one.
    /// </summary>
    private bool isUpdataPage;

    /// <summary>
    ///屏幕的类型，0 表示支持VR，1表示不支持VR
    /// </summary>
    public static int ScreenType = 0;

    void Start()
    {
    
    }

    /// <summary>
    /// Switching the toggle off before hiding leaves the panel in its default state for the next
    /// open; unloading frees assets no longer referenced, such as released card images.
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
    /// Activates the panel first; true then shows the downloadable list and false shows the local
    /// list.
    /// </summary>
    public void OpenFun(bool value)
    {
        this.gameObject.SetActive(true);
        if (value == true)
        {
            DownloadScene(true);
        }
        else
        {
            LocalSceneManage(true);
        }
    }

    /// <summary>
    /// Local view: hides the download badge, uses GlobalData.listCommonScenes both as source and
    /// for the menus, and clears all filters before rebuilding from page 0. A false argument does
    /// nothing.
    /// </summary>
    public void LocalSceneManage(bool value)
    {
        if (value == true)
        {
            toggleNewDown.gameObject.SetActive(false);
            if (toggleNewDown.isOn == true)
            {
                toggleNewDown.isOn = false;
            }
            listNewAllScene = GlobalData.listCommonScenes;
            CalculateClassCount(GlobalData.listIndustryTypes, GlobalData.listCommonScenes);
            strIndustrySelect = allType;
            strFunSelect = allType;
            strStySelect = allType;
            FilterScene();
        }
    }
    /// <summary>
    /// Download view: same steps as the local view, but on the underscore-prefixed GlobalData lists
    /// and with the badge shown.
    /// </summary>
    public void DownloadScene(bool value)
    {
        if (value == true)
        {
            toggleNewDown.gameObject.SetActive(true);
            if (toggleNewDown.isOn == true)
            {
                toggleNewDown.isOn = false;
            }
            listNewAllScene = GlobalData._listCommonScenes;
            CalculateClassCount(GlobalData._listIndustryTypes, GlobalData._listCommonScenes); //获取筛选菜单内容列表
            strIndustrySelect = allType;
            strFunSelect = allType;
            strStySelect = allType;
            FilterScene();
        }
    }

    /// <summary>
    /// 筛选按钮被点击，回调
    /// </summary>
    /// <param name="value">选中的筛选条件：行业、风格、功能</param>
    public void FilterOnClick(string[] value)
    {
        // An array of three empty strings changes nothing and skips the rebuild.
        if ((value[0] != string.Empty || value[1] != string.Empty || value[2] != string.Empty))
        {
            // Only the first non-empty entry is applied, in the order industry, style, function;
            // these indexes match the strFunStyArr slots written by the menu builders, so each
            // menu click fills one slot.
            if (value[0] != string.Empty)
            {
                strIndustrySelect = value[0];
            }
            else if (value[1] != string.Empty)
            {
                strStySelect = value[1];
            }
            else if (value[2] != string.Empty)
            {
                strFunSelect = value[2];
            }
            Debug.Log("------------筛选回调--------------" + strIndustrySelect + "  " + strStySelect + "  " + strFunSelect);
            FilterScene();
        }

    }

    /// <summary>
    /// Applies the function, style and industry filters in three passes, then rebuilds the cards
    /// from page 0. Example: with function "A", style allType and industry "B", a scene needs
    /// FunctionType "A" and an IndustryType equal to or containing "B".
    /// </summary>
    public void FilterScene()
    {
        listNewShowSceneStruct.Clear();
        List<CommonScenesStruct> listTMP1 = new List<CommonScenesStruct>();
        List<CommonScenesStruct> listTMP2 = new List<CommonScenesStruct>();
        for (int a = 0; a < listNewAllScene.Count; a++)
        {
            if (strFunSelect != allType)
            {
                if (listNewAllScene[a].FunctionType != strFunSelect)
                {
                    continue;
                }
            }
            listTMP1.Add(listNewAllScene[a]);
        }
        for (int b = 0; b < listTMP1.Count; b++)
        {
            if (strStySelect != allType)
            {
                if (listTMP1[b].StyleType != strStySelect)
                {
                    continue;
                }
            }
            listTMP2.Add(listTMP1[b]);
        }
        // Exact industry matches are added first.
        for (int a = 0; a < listTMP2.Count; a++)
        {
            if (strIndustrySelect != allType)
            {
                if (listTMP2[a].IndustryType != strIndustrySelect)
                {
                    continue;
                }
            }
            listNewShowSceneStruct.Add(listTMP2[a]);
        }
        // Second industry pass adds scenes whose IndustryType contains the selected text without
        // equalling it, so they follow the exact matches; the two conditions exclude each other,
        // so no scene is added twice. With allType selected this pass adds nothing.
        for (int a = 0; a < listTMP2.Count; a++)
        {
            if (strIndustrySelect != allType)
            {
                if (listTMP2[a].IndustryType != strIndustrySelect)
                {
                    if (listTMP2[a].IndustryType.Contains(strIndustrySelect))
                    {
                        listNewShowSceneStruct.Add(listTMP2[a]);
                    }
                }
            }
        }
        // An empty result shows the hint and still rebuilds page 0, which clears the old cards.
        if(listNewShowSceneStruct.Count==0)
        {
            MasterControl.OpenHint("FILTERSCENE_IS_ZERO", 0);
        }
        SetNewSpriteSceneShow(0);
        listTMP1.Clear();
    }
    /// <summary>
    /// Reloads the local and full scene lists from their profile files and reloads the download
    /// data. It then sets every built card from two checks on its name, which is the scene ID:
    /// whether the scene is local and whether it is in the download queue.
    /// </summary>
    public void SetShowSceneState()
    {
        GlobalData.ReadCommonScenes(APIHelper.strProfileCommonScenes, ref GlobalData.listCommonScenes);
        GlobalData.ReadCommonScenes(APIHelper.strProfileAllCommonScenes, ref GlobalData._listCommonScenes);
        DataManage.ReadSceneData();
       
        print(listObjShowScene.Count);
        foreach (GameObject item in listObjShowScene)
        {
            if (item != null)
            {
                // Local card: Select is unticked and the Mask hidden. If the scene is still
                // queued, Downing shows full with the stored colour and Down stays visible but
                // disabled; otherwise Downing is reset and hidden and only Delete is offered.
                if (IsHave(item.name))
                {
                    item.transform.FindChild("Select").GetComponent<Toggle>().isOn = false;
                    item.transform.FindChild("Mask").gameObject.SetActive(false);
                    print(1);
                    if (IsDowning(item.name))
                    {
                        print(2+"本地且正在下载");
                        item.transform.FindChild("Downing").gameObject.SetActive(true);
                        item.transform.FindChild("Downing").GetComponent<Image>().color = OriginColor_Downing;
                        item.transform.FindChild("Downing").GetComponent<Image>().fillAmount = 1;

                        item.transform.FindChild("Down").gameObject.SetActive(true);
                        item.transform.FindChild("Down").GetComponent<Toggle>().interactable = false;
                        item.transform.FindChild("Delete").gameObject.SetActive(false);
                    }
                    else
                    {
                        print(3+"本地存在且下载完成");
                        item.transform.FindChild("Downing").GetComponent<Image>().fillAmount = 0;
                        item.transform.FindChild("Downing").GetComponent<Image>().color = new Color(OriginColor_Downing.r, OriginColor_Downing.g, OriginColor_Downing.b, 1);
                        item.transform.FindChild("Downing").gameObject.SetActive(false);

                        item.transform.FindChild("Down").gameObject.SetActive(false);
                        item.transform.FindChild("Delete").gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Not local: Down is unticked, shown and enabled, and the Mask is shown; a
                    // queued scene additionally shows a full Downing image and disables Down.
                    item.transform.FindChild("Down").GetComponent<Toggle>().isOn = false;
                    item.transform.FindChild("Down").gameObject.SetActive(true);
                    item.transform.FindChild("Down").GetComponent<Toggle>().interactable = true;
                    item.transform.FindChild("Mask").gameObject.SetActive(true);
                    if (IsDowning(item.name))
                    {
                        print("本地不存在且正在下载");
                        item.transform.FindChild("Downing").gameObject.SetActive(true);
                        item.transform.FindChild("Downing").GetComponent<Image>().color = OriginColor_Downing;
                        item.transform.FindChild("Downing").GetComponent<Image>().fillAmount = 1;

                        item.transform.FindChild("Down").gameObject.SetActive(true);
                        item.transform.FindChild("Down").GetComponent<Toggle>().interactable = false;
                        item.transform.FindChild("Delete").gameObject.SetActive(false);
                    }
                    else
                    {
                        print("本地不存在且没有正在下载");
                        item.transform.FindChild("Downing").gameObject.SetActive(false);
                    }
                    // Delete is hidden for any scene not held locally, whether or not it is
                    // queued.
                    item.transform.FindChild("Delete").gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Linear search of GlobalData.listCommonScenes that compares value with each ID as text; card
    /// names are set to that same text, which is how cards are matched to scenes.
    /// </summary>
    private bool IsHave(string value)
    {
        foreach (CommonScenesStruct item in GlobalData.listCommonScenes)
        {
            if (value == item.ID.ToString())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same search over GlobalData.listDownCommonScene, the download queue.
    /// </summary>
    private bool IsDowning(string value)
    {
        foreach (CommonScenesStruct item in GlobalData.listDownCommonScene)
        {
            if (value == item.ID.ToString())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Scroll callback that appends the next page when pos.y is under 0.05. Example with 40 scenes:
    /// page 0 shows indices 0..14, page 1 shows 15..29 and page 2 shows 30..39; at page 2 the check
    /// 45 &gt; 40 stops further paging.
    /// </summary>
    public void AddSpriteSceneShow(Vector2 pos)
    {
        // With exactly 30 scenes on page 1, the check 30 > 30 is false, so page 2 is requested
        // with start and end both 30; no card is built, but the state refresh still runs.
        if ((NowUpdataPage + 1) * UpdataPage > listNewShowSceneStruct.Count ||  isUpdataPage)
        {
            return;
        }
        if (pos.y < 0.05f)
        {
            isUpdataPage = true;
            // The counter is incremented before the call, so NowUpdataPage and the built page stay
            // equal.
            SetNewSpriteSceneShow(NowUpdataPage+=1);
        }
        else
        {
            return;
        }

    }
    /// <summary>
    /// Builds one page of cards. Page 0 first empties listObjShowScene and destroys the old cards;
    /// later pages append to them. Indices run from value*15 up to the smaller of (value+1)*15 and
    /// the result count.
    /// </summary>
    public void SetNewSpriteSceneShow(int value)
    {
        NowUpdataPage = value;
        if (value == 0)
        {
            listObjShowScene.Clear();
            // Destroy takes effect at the end of the frame, so the old cards remain children until
            // then, although they are no longer in listObjShowScene.
            DestroyChildObj(objSpriteSceneParent);
        }
        int startIndex = value * UpdataPage;
        int endIndex = (value + 1) * UpdataPage > listNewShowSceneStruct.Count ? listNewShowSceneStruct.Count : (value + 1) * UpdataPage;
        for (int a = startIndex; a < endIndex; a++)
        {
            GameObject obj = Instantiate(objSpriteScene) as GameObject;
            obj.SetActive(true);
            listObjShowScene.Add(obj);
            obj.transform.SetParent(objSpriteSceneParent.transform, false);
            obj.transform.SetAsLastSibling();
            // The name carries the scene ID; IsHave, IsDowning and SetShowSceneState rely on it.
            obj.name = listNewShowSceneStruct[a].ID.ToString();
            obj.transform.GetComponent<OnClickSetInfo>().sceneInfoNode = listNewShowSceneStruct[a];
            obj.transform.FindChild("Text").GetComponent<Text>().text = listNewShowSceneStruct[a].Name;
            obj.transform.FindChild("ID").GetComponent<Text>().text = listNewShowSceneStruct[a].ID.ToString();
            if (listNewShowSceneStruct[a].IsNew == 1)
            {
                obj.transform.FindChild("Grid").FindChild("new").gameObject.SetActive(true);
            }
            else
            {
                obj.transform.FindChild("Grid").FindChild("new").gameObject.SetActive(false);
            }

            // ScreenType 0 marks a VR-capable scene and shows the VR badge.
            if (listNewShowSceneStruct[a].ScreenType == 0)
            {
                obj.transform.FindChild("Grid").FindChild("VR").gameObject.SetActive(true);
            }
            else
            {
                obj.transform.FindChild("Grid").FindChild("VR").gameObject.SetActive(false);
            }

            obj.transform.FindChild("productPic").gameObject.AddComponent<MeshRenderer>();
            // Reuses an ImageLoadVisible already present on the template copy, or else adds one;
            // its path receives the scene picture.
            ImageLoadVisible ilv = obj.transform.FindChild("productPic").gameObject.GetComponent<ImageLoadVisible>();
            if (ilv == null)
            {
                ilv = obj.transform.FindChild("productPic").gameObject.AddComponent<ImageLoadVisible>();
            }
            ilv.path = listNewShowSceneStruct[a].ScenePic;
            GameObject objSelect = obj.transform.FindChild("Select").gameObject;
            objSelect.GetComponent<Toggle>().isOn = false;
            objSelect.GetComponent<OnClickSetInfo>().sceneInfoNode = listNewShowSceneStruct[a];
            GameObject objDelete = obj.transform.FindChild("Delete").gameObject;
            objDelete.GetComponent<OnClickSetInfo>().sceneInfoNode = listNewShowSceneStruct[a];
            EventTriggerListener.Get(objDelete).onEnter = objDeleteOnMouseOver;
            EventTriggerListener.Get(objDelete).onExit = objDeleteOnMouseExit;
            GameObject objDown = obj.transform.FindChild("Down").gameObject;
            objDown.GetComponent<OnClickSetInfo>().sceneInfoNode = listNewShowSceneStruct[a];
            // Each card overwrites the stored Downing colour; all cards come from one template, so
            // the value is the template's.
            OriginColor_Downing = obj.transform.FindChild("Downing").GetComponent<Image>().color;
            obj.transform.FindChild("Downing").gameObject.SetActive(false);
            // Initial button state from the current lists; SetShowSceneState at the end applies
            // the full rules again after reloading.
            if (IsHave(listNewShowSceneStruct[a].ID.ToString()))
            {
                if (IsDowning(listNewShowSceneStruct[a].ID.ToString()))
                {
                    objDown.SetActive(true);
                    objDown.GetComponent<Toggle>().interactable = false;
                }
                else
                {
                    objDelete.SetActive(true);
                    objDown.SetActive(false);
                }
                obj.transform.FindChild("Mask").gameObject.SetActive(false);
            }
            else
            {
                objDelete.SetActive(false);
                objDown.SetActive(true);
                objDown.GetComponent<Toggle>().interactable = true;
                obj.transform.FindChild("Mask").gameObject.SetActive(true);
            }
        }
        // Clears the paging guard set by AddSpriteSceneShow once the page is built.
        isUpdataPage = false ;
        if (value == 0)
        {
            // Only a full rebuild drops ticked scenes; appended pages keep them.
            listSelectDeleteScene.Clear();
        }
        SetShowSceneState();
    }
    /// <summary>
    /// Hover state for one Delete button at a time: the hovered Background image, its colour on
    /// entry, and that colour at full alpha.
    /// </summary>
    bool isEnter=false;
    private void objDeleteOnMouseOver(GameObject go)
    {
        isEnter = true;
        // Each enter replaces the stored image, so only the most recently hovered button fades.
        colorChange = go.transform.FindChild("Background").GetComponent<Image>();
        origin = colorChange.color;
        target = new Color(origin.r, origin.g, origin.b, 1);
    }
    private void objDeleteOnMouseExit(GameObject go)
    {
        // Restores the entry colour at once, which stops the fade.
        colorChange.color = origin;
        isEnter = false;
    }
    Color origin;
    Color target;
    Image colorChange;
    /// <summary>
    /// While a button is hovered, moves its colour toward full alpha by a fraction of 2*deltaTime
    /// each frame. At 60 fps that is about 3% of the remaining gap per frame, so the colour
    /// approaches the target without a fixed end.
    /// </summary>
    void Update()
    {
        if (isEnter)
        {
            colorChange.color = Color.Lerp(colorChange.color, target, 2 * Time.deltaTime);
        }
    }

    //============================筛选菜单
    private void CalculateClassCount(List<IndustryTypesStruct> Templist1, List<CommonScenesStruct> Templist2)
    {

        // Builds the three menu string lists, each starting with allType. Industries come from
        // Templist1 as given; functions and styles are the distinct values found in the scenes, in
        // first-seen order. Example: scenes with FunctionType A, B, A give allType, A, B.
        listIndustryStrs.Clear();
        listFunStrs.Clear();
        listStyleStrs.Clear();
        bool isListed = false;
        listIndustryStrs.Add(allType);
        listFunStrs.Add(allType);
        listStyleStrs.Add(allType);

        foreach (IndustryTypesStruct a in Templist1)
        {
            listIndustryStrs.Add(a.Name);
        }

        foreach (CommonScenesStruct a in Templist2)
        {
            isListed = false;
            for (int b = 0; b < listFunStrs.Count; b++)
            {
                if (listFunStrs[b] == a.FunctionType)
                {
                    isListed = true;
                    break;
                }
            }
            if (isListed == false)
            {
                listFunStrs.Add(a.FunctionType);
            }
        }

        foreach (CommonScenesStruct a in Templist2)
        {
            isListed = false;
            for (int b = 0; b < listStyleStrs.Count; b++)
            {
                if (listStyleStrs[b] == a.StyleType)
                {
                    isListed = true;
                    break;
                }
            }
            if (isListed == false)
            {
                listStyleStrs.Add(a.StyleType);
            }
        }
        // Each builder destroys and recreates its menu from these lists.
        SetIndustryList();
        SetStyleList();
        SetFuntionList();
    }

    /// <summary>
    /// Rebuilds the industry menu with one toggle per entry in a shared ToggleGroup. The first
    /// toggle (allType) is switched on and given a LanguageChange with node ID 152, and each
    /// entry's text is stored in strFunStyArr slot 0 for FilterOnClick.
    /// </summary>
    private void SetIndustryList()
    {
      
        listSpriteIndustryStrs.Clear();
        DestroyChildObj(objIndustrySelectParent);
        for (int a = 0; a < listIndustryStrs.Count; a++)
        {
            GameObject obj = Instantiate(objSpriteClassifyStrs) as GameObject;
            obj.SetActive(true);
            obj.transform.SetParent(objIndustrySelectParent.transform, false);
            obj.transform.SetAsLastSibling();
            obj.name = listIndustryStrs[a];
            if (a == 0)
            {
                obj.GetComponent<Toggle>().isOn = true;
                LanguageChange languageChange = obj.transform.Find("Label").GetComponent<LanguageChange>();
                if (languageChange == null)
                {
                    languageChange = obj.transform.Find("Label").gameObject.AddComponent<LanguageChange>();
                }
                languageChange.intNodeID = 152;
                
            }
            else
            {
                obj.GetComponent<Toggle>().isOn = false;
            }
            obj.GetComponent<Toggle>().group = objIndustrySelectParent.GetComponent<ToggleGroup>();
            obj.transform.FindChild("Label").GetComponent<Text>().text = listIndustryStrs[a];
            obj.GetComponent<OnClickSetInfo>().strFunStyArr[0] = listIndustryStrs[a];
            listSpriteIndustryStrs.Add(obj);
        }
    }
    /// <summary>
    /// Style menu, built with the same steps, writing slot 1.
    /// </summary>
    private void SetStyleList()
    {
       
        listSpriteStyStrs.Clear();
        DestroyChildObj(objStyleSelectParent);
        for (int a = 0; a < listStyleStrs.Count; a++)
        {
            GameObject obj = Instantiate(objSpriteClassifyStrs) as GameObject;
            obj.SetActive(true);
            obj.transform.SetParent(objStyleSelectParent.transform, false);
            obj.transform.SetAsLastSibling();
            obj.name = listStyleStrs[a];
            if (a == 0)
            {
                obj.GetComponent<Toggle>().isOn = true;
                LanguageChange languageChange = obj.transform.Find("Label").GetComponent<LanguageChange>();
                if (languageChange == null)
                {
                    languageChange = obj.transform.Find("Label").gameObject.AddComponent<LanguageChange>();
                }
                languageChange.intNodeID = 152;
                
            }
            else
            {
                obj.GetComponent<Toggle>().isOn = false;
            }
            obj.GetComponent<Toggle>().group = objStyleSelectParent.GetComponent<ToggleGroup>();
            obj.transform.FindChild("Label").GetComponent<Text>().text = listStyleStrs[a];
            obj.GetComponent<OnClickSetInfo>().strFunStyArr[1] = listStyleStrs[a];
            listSpriteStyStrs.Add(obj);
        }
    }
    /// <summary>
    /// Function menu, built with the same steps, writing slot 2.
    /// </summary>
    private void SetFuntionList()
    {
       
        listSpriteFunStrs.Clear();
        DestroyChildObj(objFunctionSelectParent);
        for (int a = 0; a < listFunStrs.Count; a++)
        {
            GameObject obj = Instantiate(objSpriteClassifyStrs) as GameObject;
            obj.SetActive(true);
            obj.transform.SetParent(objFunctionSelectParent.transform, false);
            obj.transform.SetAsLastSibling();
            obj.name = listFunStrs[a];
            if (a == 0)
            {
                obj.GetComponent<Toggle>().isOn = true;
                LanguageChange languageChange = obj.transform.Find("Label").GetComponent<LanguageChange>();
                if (languageChange == null)
                {
                    languageChange = obj.transform.Find("Label").gameObject.AddComponent<LanguageChange>();
                }
                languageChange.intNodeID = 152;
               
            }
            else
            {
                obj.GetComponent<Toggle>().isOn = false;
            }
            obj.GetComponent<Toggle>().group = objFunctionSelectParent.GetComponent<ToggleGroup>();
            obj.transform.FindChild("Label").GetComponent<Text>().text = listFunStrs[a];
            obj.GetComponent<OnClickSetInfo>().strFunStyArr[2] = listFunStrs[a];
            listSpriteFunStrs.Add(obj);
        }
    }

   
    /// <summary>
    /// Scenes awaiting the delete confirmation; each request replaces the list rather than adding
    /// to it.
    /// </summary>
    List<CommonScenesStruct> listDeleteAffirm = new List<CommonScenesStruct>();
    /// <summary>
    /// Deletion of a single scene. The scene is stored in listDeleteAffirm, and the confirmation hint
    /// later calls DeleteSceneAffirm on this object.
    /// </summary>
    public void DeleteSceneOnClick(CommonScenesStruct value)
    {
        listDeleteAffirm = new List<CommonScenesStruct> { value };
        DeleteSceneSingle();
    }
    /// <summary>
    /// The hint receives this object and the method name, so the answer arrives in
    /// DeleteSceneAffirm.
    /// </summary>
    private void DeleteSceneSingle()
    {
        MasterControl.OpenHint("SELECT_DELETE_AFFIRM", this.gameObject, "DeleteSceneAffirm");
    }
    /// <summary>
    /// Adds on each call, so a scene ticked twice without unticking appears twice; Remove drops
    /// only the first occurrence.
    /// </summary>
    public void SceneSelectOnClick(CommonScenesStruct value)
    {
        listSelectDeleteScene.Add(value);
    }
    public void SceneCancelOnClick(CommonScenesStruct value)
    {
        listSelectDeleteScene.Remove(value);
    }
    /// <summary>
    /// Queues the scene for download, then refreshes so the card shows as downloading.
    /// </summary>
    public void SceneDownOnClick(CommonScenesStruct value)
    {
        DataManage.AddSceneDownData(value);
        SetShowSceneState();
    }
    public void SetDownNum()
    {
        // A count of zero shows empty text instead of 0.
        toggleNewDown.transform.FindChild("num").GetComponent<Text>().text = listSelectDownScene.Count > 0 ? listSelectDownScene.Count.ToString() : string.Empty;
    }
    public void DeleteScene()
    {
        // With nothing ticked, only an informational hint appears.
        if (listSelectDeleteScene.Count == 0)
        {
            MasterControl.OpenHint("SELECT_DELETE_IS_ZERO", GeneralHint.YESONLY);
        }
        else
        {
            // Copies the selection, so changes to the ticks while the hint is open do not change
            // what gets deleted.
            listDeleteAffirm = new List<CommonScenesStruct>(listSelectDeleteScene);
            MasterControl.OpenHint("SELECT_DELETE_AFFIRM", this.gameObject, "DeleteSceneAffirm");
        }
    }
    /// <summary>
    /// Acts on listDeleteAffirm: the single scene or the selected scenes. Declining the confirmation
    /// does nothing.
    /// </summary>
    public void DeleteSceneAffirm(bool value)
    {
        if (value== true)
        {
            Debug.Log("que ren shang chu ");
            // FindAll calls DeleteCommonScenes on every pending scene without stopping at a
            // failure and collects those that returned false; one or more failures give the error
            // hint.
            if (listDeleteAffirm.FindAll(item => !GlobalData.DeleteCommonScenes(item)).Count > 0)
            {
                MasterControl.OpenHint("DELETE_File_REEOR", GeneralHint.YESONLY);
            }
            else
            {
                MasterControl.OpenHint("DELETE_File_SUCCESS", GeneralHint.YESONLY);
            }
            // The refresh reloads the lists from disk, so deleted scenes show as not local.
            SetShowSceneState();
        }
    }

    /// <summary>
    /// Resets card states from disk without deleting anything.
    /// </summary>
    public void CancelScene()
    {
        SetShowSceneState();

    }
    /// <summary>
    /// Children are copied to a list before any Destroy call; their removal is deferred until the
    /// end of the frame.
    /// </summary>
    private void DestroyChildObj(GameObject obj)
    {
        List<Transform> listTransform = new List<Transform>();
        foreach (Transform item in obj.transform)
        {
            listTransform.Add(item);
        }
        for (int a = 0; a < listTransform.Count; a++)
        {
            Destroy(listTransform[a].gameObject);
        }
    }

    /// <summary>
    /// 开启场景
    /// </summary>
    /// <param name="value">value.path=场景数据的相对路径 value.ScreenType 0表示支持VR，1表示不支持VR</param>
    public void OpenSceneExperience(CommonScenesStruct value)
    {
        // Sets statics read elsewhere, shows the loading screen and records the start time. It
        // then starts the coroutine by name, which also lets it be stopped by name.
        SceneManage.ScreenType = value.ScreenType;
        MasterControl.senceid = value.ID;

        Debug.Log("value.path=" + value.ID + "value.path=" + value.ScreenType);
        Debug.Log("da kai jia zai 2");

        GlobalData.sceneCurrentStruct = value;
        MasterControl.objSceneExperienceReturn = this.gameObject;
        MasterControl.StartLoading();
        MaterialOperation.ReleaseDelegate();
        GlobalData.fListenScenceTime = Time.time;

        StartCoroutine("LoadScenes", value.Path);

    }

    IEnumerator LoadScenes(string path)
    {
        // Frees unused assets and waits one frame before loading.
        Resources.UnloadUnusedAssets();
        yield return 0;

        path = CommFuns.GetLoadPath(path);
        Debug.Log("path=" + path);
        // The previous scene root is destroyed and a collection is requested before the new bundle
        // downloads.
        if (GlobalData.objNewScene != null)
        {
            Destroy(GlobalData.objNewScene);
            System.GC.Collect();
        }
        System.GC.WaitForPendingFinalizers();
        WWW sceWWW = new WWW(path);
        yield return sceWWW;

        // A bundle with a main asset starts an asynchronous load of the asset named "scene",
        // handed to the CameraScale in the scene; otherwise the error is logged and the loading
        // screen closed.
        if (sceWWW.assetBundle != null && sceWWW.assetBundle.mainAsset != null)
        {
            AssetBundleRequest req = sceWWW.assetBundle.LoadAsync("scene", typeof(GameObject));
            FindObjectOfType<CameraScale>().mAssetBundleRequest = req;
            FindObjectOfType<CameraScale>().RunOneTime = true;
        }
        else
        {
            Debug.Log(sceWWW.error);
            MasterControl.LoadingFinish();
        }
        // Instantiation and the assignment to GlobalData.objNewScene happen in one condition.
        // A failed download or a bundle without a main asset is not instantiated; its loading
        // screen was closed above. Otherwise loading finishes only if the result is a GameObject.
        if (sceWWW.assetBundle != null && sceWWW.assetBundle.mainAsset != null && (GlobalData.objNewScene = Instantiate(sceWWW.assetBundle.mainAsset) as GameObject) != null)
        {
          
            MasterControl.LoadingFinish();

            // Drops the sprite reference of every card image, so the cards no longer hold those
            // sprites when unused assets are unloaded at the end.
            foreach (GameObject item in listObjShowScene)
            {
                item.transform.Find("productPic").GetComponent<Image>().sprite = null;
            }

            GameObject.Find("MasterControl").GetComponent<MasterControl>().OpenSceneExperience();
            // Unload(false) frees the bundle but keeps assets already loaded from it, including
            // the new scene.
            sceWWW.assetBundle.Unload(false);
        }
        // The WWW is disposed whether or not the load succeeded.
        sceWWW.Dispose();
         yield return Resources.UnloadUnusedAssets();
    }
    //读取已下载项目列表
    public void AlreadyDownloadOnClick()
    {
        // Local list used as source and for the menus, with filters reset; same steps as
        // LocalSceneManage, but the badge is left as it is.
        listNewAllScene = GlobalData.listCommonScenes;
        CalculateClassCount(GlobalData.listIndustryTypes, GlobalData.listCommonScenes);
        strIndustrySelect = allType;
        strFunSelect = allType;
        strStySelect = allType;
        FilterScene();
    }
    List<CommonScenesStruct> noneDown = new List<CommonScenesStruct>();
    //读取未下载项目列表
    public void NoneDownloadOnClick()
    {
        // listNewAllScene may already point at noneDown, so clearing it empties the current source
        // until it is refilled below.
        noneDown.Clear();
        for (int i= 0; i < GlobalData._listCommonScenes.Count; i++)
        {
            CommonScenesStruct cst = GlobalData._listCommonScenes[i];
            // Keeps scenes from the full list whose ID is not in the local list; the menus use the
            // local industry types.
            if (!IsHave(cst.ID.ToString()))
            {
                noneDown.Add(GlobalData._listCommonScenes[i]);
            }
        }
        listNewAllScene = noneDown;
        CalculateClassCount(GlobalData.listIndustryTypes, noneDown);
        strIndustrySelect = allType;
        strFunSelect = allType;
        strStySelect = allType;
        FilterScene();       
    }
    public void showAllProOnClick()
    {
        // Full list used as source and for the menus; same steps as DownloadScene, without the
        // badge handling.
        listNewAllScene = GlobalData._listCommonScenes;
        CalculateClassCount(GlobalData._listIndustryTypes, GlobalData._listCommonScenes); //获取筛选菜单内容列表
        strIndustrySelect = allType;
        strFunSelect = allType;
        strStySelect = allType;
        FilterScene();
    }
}
