/*
 * Drives the culture album window in two modes chosen by toggles. Local management lists installed
 * companies from GlobalData.listCompanyCulture with checkboxes for deletion. Download mode lists
 * the catalogue in GlobalData._listCompanyCulture with a download toggle per company. Either mode
 * rebuilds the industry filter list, filters companies by the chosen industry and draws them in
 * pages of 60, adding a page when the scroll position nears the bottom. A download click checks
 * that nothing is installed or pending, may ask for a password checked against an MD5 hash, and
 * adds the company to the pending store. SetShowCompanyState then rereads the company files and
 * updates every drawn item.
 */
using UnityEngine;
using FenmeLix;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.IO;

//Create data:2017年3月23日
//Description:文化文件下载管理脚本
public class CompanyCultureManage : MonoBehaviour {

    /// <summary>
    /// Source list for filtering. Assigning it makes it refer to one of the GlobalData lists,
    /// chosen by mode.
    /// </summary>
    public List<CompanyInfoStruct> listNewAllCompany = new List<CompanyInfoStruct>();
    /// <summary>
    /// This label is both the first filter entry and the value that means no filtering in
    /// FilterCompany.
    /// </summary>
    public string allType;
    public Button buttonDelete;
    public Button buttonCancel;
    public Toggle toggleNewDown;
    public Toggle toggleLocalCompanyCultureManage;
    public Toggle toggleDownloadCompanyCultureManage;
    private List<string> listIndustryStrs = new List<string>();
    private List<GameObject> listObjShowCompany = new List<GameObject>();
    /// <summary>
    /// Filtered companies in source order; pages are slices of this list.
    /// </summary>
    public List<CompanyInfoStruct> listNewShowCompanyStruct = new List<CompanyInfoStruct>();
    private List<GameObject> listSpriteIndustryStrs = new List<GameObject>();
    private string strIndustrySelect;

    public GameObject objSpriteClassifyStrs;
    public GameObject objIndustrySelectParent;
    public GameObject objSpriteCompanyParent;
    public GameObject objSpriteCompany;

    public GameObject objPasswordWindow;
    public InputField inputPassword;
    public Button buttonCancelPassword;
    public Button buttonConfirmPassword;


    /// <summary>
    /// Company waiting for a password or confirmation. CompanyDownOnClick sets it, and the password
    /// buttons read it.
    /// </summary>
    private CompanyInfoStruct companyInfoOnClick;

    /// <summary>
    /// Zero-based page last drawn. With UpdataPage at 60, page 2 covers items 120 to 179.
    /// </summary>
    private int NowUpdataPage;
    private int UpdataPage = 60;
    //滑动条滑动到底下后开启绘制下一页
    private bool isUpdataPage;

    /// <summary>
    /// Companies ticked for deletion in local mode. The list is cleared when page 0 is redrawn or
    /// after a confirmed deletion.
    /// </summary>
    public List<CompanyInfoStruct> listSelectDeleteCompany = new List<CompanyInfoStruct>();

    void Start()
    {
        toggleLocalCompanyCultureManage.onValueChanged.AddListener(LocalCompanyCultureManage);
        toggleDownloadCompanyCultureManage.onValueChanged.AddListener(DownloadCompanyCulture);
        buttonDelete.onClick.AddListener(DeleteCompany);
        buttonCancel.onClick.AddListener(CancelCompany);
        buttonCancelPassword.onClick.AddListener(ButtonCancelPassword);
        buttonConfirmPassword.onClick.AddListener(ButtonConfirmPassword);
    }

    /// <summary>
    /// 下载的时候返回键
    /// </summary>
    void ButtonCancelPassword()
    {
        inputPassword.text = string.Empty;
        // Adds nothing, but AffirmCompanyDown still refreshes the states, so the clicked download
        // toggle returns to its real state.
        AffirmCompanyDown(false);
        objPasswordWindow.SetActive(false);
    }

    void ButtonConfirmPassword()
    {
        // The MD5 of the typed text is compared with the stored hash as strings. A mismatch keeps
        // the window open and shows a hint.
        if (VeldaTec.Common.Crypt.MD5Hash(inputPassword.text) == companyInfoOnClick.Password)
        {
            AffirmCompanyDown(true);
            objPasswordWindow.SetActive(false);
        }
        else
        {
            MasterControl.OpenHint("COMPANY_PASSWORD_ERROR",1);
        }
    }

    /// <summary>
    /// 关闭该窗口释放内存
    /// </summary>
    void OnDisable()
    {
        if (toggleNewDown.isOn)
        {
            // The new-download toggle is turned off when the window closes, and Unity is then
            // asked to unload assets nothing references.
            toggleNewDown.isOn = false;
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 打开该界面的功能
    /// </summary>
    /// <param name="value">True为下载  false为管理</param>
    public void OpenFun(bool value)
    {
        gameObject.SetActive(true);
        objPasswordWindow.SetActive(false);
        inputPassword.text = string.Empty;
        if (value)
        {
            // Setting isOn raises no change event if the toggle is already on, so the handler is
            // also called directly to make sure the list is built.
            toggleDownloadCompanyCultureManage.isOn = true;
            DownloadCompanyCulture(true);
        }
        else
        {
            toggleLocalCompanyCultureManage.isOn = true;
            LocalCompanyCultureManage(true);
        }
    }

    public void DeleteCompany()
    {
        if(listSelectDeleteCompany.Count == 0)
        {
            MasterControl.OpenHint("SELECT_DELETE_IS_ZERO",GeneralHint.YESONLY);
        }
        else
        {
            // This object and DeleteCompanyAffirm are named as the handler for the user's answer.
            MasterControl.OpenHint("SELECT_DELETE_AFFIRM",gameObject,"DeleteCompanyAffirm");       
        }
    }

    public void CancelCompany()
    {
        SetShowCompanyState();
    }

    /// <summary>
    /// 删除的选择
    /// </summary>
    /// <param name="value"></param>
    public void DeleteCompanyAffirm(bool value)
    {
        if (value)
        {
            // A result hint is requested for each selected company.
            for (int i = 0; i < listSelectDeleteCompany.Count; i++)
            {
                if (!GlobalData.DeleteCompanyCulture(listSelectDeleteCompany[i]))
                {
                    MasterControl.OpenHint("DELETE_File_REEOR", GeneralHint.YESONLY);
                }
                else
                {
                    MasterControl.OpenHint("DELETE_File_SUCCESS", GeneralHint.YESONLY);
                }
            }
            listSelectDeleteCompany.Clear();
            // Removes the deleted companies' items and unticks the rest.
            SetShowCompanyState();
        }
    }
    /// <summary>
    /// 设置行业列表
    /// </summary>
    private void SetIndustryList()
    {
        // Rebuilds the filter entries from listIndustryStrs, whose first entry is allType.
        listSpriteIndustryStrs.Clear();
        DestroyChildObj(objIndustrySelectParent);

        for (int i = 0; i < listIndustryStrs.Count; i++)
        {
            GameObject objNew = Instantiate(objSpriteClassifyStrs) as GameObject;
            objNew.SetActive(true);
            objNew.transform.SetParent(objIndustrySelectParent.transform, false);
            objNew.transform.SetAsLastSibling();        
            objNew.name = listIndustryStrs[i];
            if (i == 0)
            {
                // Only the first entry starts switched on, so the unfiltered list is the default.
                // Its label also gets a LanguageChange with node 152.
                objNew.GetComponent<Toggle>().isOn = true;
                LanguageChange _languageChange = objNew.transform.Find("Label").GetComponent<LanguageChange>();
                if (_languageChange == null)
                {
                    _languageChange = objNew.transform.Find("Label").gameObject.AddComponent<LanguageChange>();
                }
                _languageChange.intNodeID = 152;
            }
            else
            {
                objNew.GetComponent<Toggle>().isOn = false;
            }
            // The shared ToggleGroup keeps a single filter on at a time.
            objNew.GetComponent<Toggle>().group = objIndustrySelectParent.GetComponent<ToggleGroup>();
            objNew.transform.FindChild("Label").GetComponent<Text>().text = listIndustryStrs[i];
            // Stores the industry name in the entry's OnClickSetInfo data.
            objNew.GetComponent<OnClickSetInfo>().strFunStyArr[0] = listIndustryStrs[i];
            listSpriteIndustryStrs.Add(objNew);
        }
    }

    public void LocalCompanyCultureManage(bool value)
    {
        if (value)
        {
            buttonDelete.gameObject.SetActive(true);
            buttonCancel.gameObject.SetActive(true);
            toggleNewDown.gameObject.SetActive(false);
            if (toggleNewDown.isOn)
            {
                toggleNewDown.isOn = false;
            }
            // Local mode lists installed companies, and its items show delete checkboxes.
            listNewAllCompany = GlobalData.listCompanyCulture;
            CalculateClassCount(GlobalData.listIndustryTypes, GlobalData.listCompanyCulture);
            strIndustrySelect = allType;
            FilterCompany();
        }
    }

    public void DownloadCompanyCulture(bool value)
    {
        if (value)
        {
            // When ExamineNetwork returns 0, a hint appears and the local toggle is switched on,
            // whose listener draws the local list instead.
            if (CommFuns.ExamineNetwork()==0)
            {
                MasterControl.OpenHint("NETWORK_ERROR1", GeneralHint.YESONLY);
                toggleLocalCompanyCultureManage.isOn = true;
            }
            else
            {
                buttonDelete.gameObject.SetActive(false);
                buttonCancel.gameObject.SetActive(false);
                toggleNewDown.gameObject.SetActive(true);
                if (toggleNewDown.isOn)
                {
                    toggleNewDown.isOn = false;
                }
                // The catalogue lists are used here; SetShowCompanyState refills them from file.
                listNewAllCompany = GlobalData._listCompanyCulture;
                CalculateClassCount(GlobalData._listIndustryTypes, GlobalData._listCompanyCulture);
                strIndustrySelect = allType;
                FilterCompany();
            }
        }
    }

    /// <summary>
    /// 公司行业的类计算
    /// </summary>
    /// <param name="Templist1"></param>
    /// <param name="Templist2"></param>
    private void CalculateClassCount(List<IndustryTypesStruct> Templist1,List<CompanyInfoStruct> Templist2)
    {
        listIndustryStrs.Clear();
        // allType always comes first, so index 0 of the filter is the unfiltered choice.
        listIndustryStrs.Add(allType);
        foreach (IndustryTypesStruct m_s in Templist1)
        {
            listIndustryStrs.Add(m_s.Name);
        }
        SetIndustryList();
    }

    /// <summary>
    /// 公司行业的筛选
    /// </summary>
    public void FilterOnClick(string[] value)
    {
        // An empty name leaves the current filter in place.
        if (value[0] != string.Empty)
        {
            strIndustrySelect = value[0];
            FilterCompany();
        }
    }

    /// <summary>
    /// 滑动到底部时加载下一页公司
    /// </summary>
    /// <param name="pos"></param>
    public void AddSpriteCompanyShow(Vector2 pos)
    {
        // For example, with 150 companies and page 1 drawn, (1+1)*60 = 120 is not above 150, so
        // page 2 is drawn. After that, (2+1)*60 = 180 stops further pages. isUpdataPage blocks a
        // second request while a page is being built.
        if ((NowUpdataPage+1) * UpdataPage > listNewShowCompanyStruct.Count || isUpdataPage)
        {
            return;
        }

        // A y below 0.05 counts as the bottom of the list.
        if (pos.y < 0.05f)
        {
            isUpdataPage = true;
            SetNewSpriteCompanyShow(NowUpdataPage += 1);
        }
        else return;
    }

    /// <summary>
    /// 设置
    /// </summary>
    /// <param name="value">行数</param>
    private void SetNewSpriteCompanyShow(int value)
    {
        NowUpdataPage = value;
        // Page 0 replaces every drawn item; later pages append.
        if (value==0)
        {
            listObjShowCompany.Clear();
            DestroyChildObj(objSpriteCompanyParent);
        }

        int firstvalue = value * UpdataPage;
        // For example, page 2 of 150 companies gives start 120 and end min(180, 150) = 150, so 30
        // items.
        int endvalue = (value + 1) * UpdataPage > listNewShowCompanyStruct.Count ? listNewShowCompanyStruct.Count : (value + 1) * UpdataPage;

        for (int i = firstvalue; i < endvalue; i++)
        {
            GameObject objNew = Instantiate(objSpriteCompany) as GameObject;
            objNew.SetActive(true);
            listObjShowCompany.Add(objNew);
            objNew.transform.SetParent(objSpriteCompanyParent.transform, false);
            objNew.transform.SetAsLastSibling();

            // The object name holds the company ID, which IsHave and IsDowning later match by
            // string.
            objNew.name = listNewShowCompanyStruct[i].ID.ToString();
            objNew.transform.FindChild("Text").GetComponent<Text>().text = listNewShowCompanyStruct[i].Name;
            if (listNewShowCompanyStruct[i].IsNew == 1)
            {
                objNew.transform.FindChild("new").gameObject.SetActive(true);
            }
            else
            {
                objNew.transform.FindChild("new").gameObject.SetActive(false);
            }
            objNew.transform.FindChild("productPic").gameObject.AddComponent<MeshRenderer>();
            ImageLoadVisible _imageLoadVisible = objNew.transform.FindChild("productPic").gameObject.GetComponent<ImageLoadVisible>();
            if (_imageLoadVisible == null)
            {
                _imageLoadVisible = objNew.transform.FindChild("productPic").gameObject.AddComponent<ImageLoadVisible>();
            }
            // The logo path is passed to the picture's ImageLoadVisible component.
            _imageLoadVisible.path = listNewShowCompanyStruct[i].LogoPicPath;
            //判断是否选中
            GameObject thisSelect = objNew.transform.FindChild("Select").gameObject;
            // The checkbox shows only in local mode and starts unticked with no mask.
            thisSelect.SetActive(toggleLocalCompanyCultureManage.isOn);
            thisSelect.GetComponent<Toggle>().isOn = false;
            objNew.transform.FindChild("Mask").gameObject.SetActive(false);
            thisSelect.GetComponent<OnClickSetInfo>().companyInfoNode = listNewShowCompanyStruct[i];

            //判断是否点击下载
            GameObject thisDown = objNew.transform.FindChild("Down").gameObject;
            // In download mode the toggle shows only for companies that are not installed, and it
            // is disabled for pending ones. continue skips the hide below.
            if (toggleDownloadCompanyCultureManage.isOn)
            {
                if (!IsHave(listNewShowCompanyStruct[i].ID.ToString()))
                {
                    thisDown.SetActive(true);
                    if (IsDowning(listNewShowCompanyStruct[i].ID.ToString()))
                    {
                        thisDown.GetComponent<Toggle>().interactable = false;
                    }
                    thisDown.GetComponent<OnClickSetInfo>().companyInfoNode = listNewShowCompanyStruct[i];
                    continue;
                }
            }
            thisDown.SetActive(false);

        }

        // Cleared after the page is built so the next scroll to the bottom can add a page.
        isUpdataPage = false;

        if (value==0)
        {
            // Page 0 created fresh unticked checkboxes, so the old selection is dropped.
            listSelectDeleteCompany.Clear();
        }
    }

    /// <summary>
    /// 设置公司是否已下载的状态  以及如果下载完成则删除itempool
    /// </summary>
    public void SetShowCompanyState()
    {
        //刷新本地数据
        GlobalData.ReadCompanyInfo(APIHelper.strProfileCompanyCulture, ref GlobalData.listCompanyCulture);
        // If the file named by _strProfileAllCompanyCulture exists under the write path it is
        // read; otherwise the one named by strProfileAllCompanyCulture is read.
        if (File.Exists(GlobalData.outerWritePath + APIHelper._strProfileAllCompanyCulture))
        {
            GlobalData.ReadCompanyInfo(APIHelper._strProfileAllCompanyCulture, ref GlobalData._listCompanyCulture);
        }
        else
        {
            GlobalData.ReadCompanyInfo(APIHelper.strProfileAllCompanyCulture, ref GlobalData._listCompanyCulture);
        }
        //刷新itempool数据
        DataManage.ReadCompanyCultureData();
        // Local mode destroys items that are no longer installed and unticks the rest.
        if (toggleLocalCompanyCultureManage.isOn)
        {
            foreach (GameObject tmp in listObjShowCompany)
            {
                if (tmp != null)
                {
                    if (!IsHave(tmp.name))
                    {
                        Destroy(tmp);
                    }
                    else
                    {
                        //判断是否选中
                        tmp.transform.FindChild("Select").GetComponent<Toggle>().isOn = false;
                        tmp.transform.FindChild("Mask").gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            // Download mode gives each item one of three states: hidden if installed, shown on and
            // locked if pending, otherwise shown off and clickable.
            foreach (GameObject tmp in listObjShowCompany)
            {
                if (tmp != null)
                {
                    if (IsHave(tmp.name))
                    {
                        tmp.transform.FindChild("Down").gameObject.SetActive(false);
                    }
                    else if (IsDowning(tmp.name))
                    {
                        tmp.transform.FindChild("Down").gameObject.SetActive(true);
                        tmp.transform.FindChild("Down").GetComponent<Toggle>().isOn = true;
                        tmp.transform.FindChild("Down").GetComponent<Toggle>().interactable = false;
                    }
                    else
                    {
                        tmp.transform.FindChild("Down").gameObject.SetActive(true);
                        tmp.transform.FindChild("Down").GetComponent<Toggle>().isOn = false;
                        tmp.transform.FindChild("Down").GetComponent<Toggle>().interactable = true;
                    }
                }
            }
        }
    }

    private bool IsHave(string value)
    {
        // Compares IDs as strings because item objects are named by ID.
        foreach (CompanyInfoStruct s in GlobalData.listCompanyCulture)
        {
            if(value == s.ID.ToString())
            {
                return true;
            }
        }
        return false;
    }

    private bool IsDowning(string value)
    {
        // Same match against the pending list, so a company in both lists counts in each check.
        foreach (CompanyInfoStruct s in GlobalData.listDownCompanyCulture)
        {
            if (value == s.ID.ToString())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 取消选择的公司
    /// </summary>
    /// <param name="value"></param>
    public void CompanyCancelOnClick(CompanyInfoStruct value)
    {
        // Takes the company out of the deletion selection; nothing happens if it was not selected.
        listSelectDeleteCompany.Remove(value);
    }

    /// <summary>
    /// 选择的公司
    /// </summary>
    /// <param name="value"></param>
    public void CompanySelectOnClick(CompanyInfoStruct value)
    {
        // Adds to the selection that DeleteCompanyAffirm later deletes.
        listSelectDeleteCompany.Add(value);
    }

    /// <summary>
    /// 点击下载函数
    /// </summary>
    /// <param name="value"></param>
    public void CompanyDownOnClick(CompanyInfoStruct value)
    {
        companyInfoOnClick = value;
        //判断是否已经有文化画册了  如果有不让下  必须全款删除以后ItemPool中的值才能应该等于0.
        if (GlobalData.listDownCompanyCulture.Count>0 || GlobalData.listCompanyCulture.Count>0)
        {
            MasterControl.OpenHint("IS_HAVE_CULTURE",GeneralHint.YESONLY);
            // The refresh turns off the toggle the user just clicked.
            SetShowCompanyState();
        }
        //判断是否需要输入密码
        else if (value.Password == string.Empty || VeldaTec.Common.Crypt.MD5Hash(string.Empty) == value.Password)
        {
            // No password is needed when the stored hash is empty or equals the MD5 of an empty
            // string.
            AffirmCompanyDown(true);
        }
        else
        {
            // The download continues in ButtonConfirmPassword or stops in ButtonCancelPassword.
            objPasswordWindow.SetActive(true);
        }
    }

    /// <summary>
    /// 点击下载的确定
    /// </summary>
    public void AffirmCompanyDown(bool value)
    {
        if (value)
        {
            // Adds the company to the pending store. The refresh then shows its toggle on and
            // locked.
            DataManage.AddCompanyCultureData(companyInfoOnClick);
        }
        SetShowCompanyState();
    }

    /// <summary>
    /// 筛选公司
    /// </summary>
    public void FilterCompany()
    {
        listNewShowCompanyStruct.Clear();

        for (int i = 0; i < listNewAllCompany.Count; i++)
        {
            // Matching is a substring test, so the filter "Food" matches an IndustryName of
            // "Food,Retail".
            if (strIndustrySelect == allType || listNewAllCompany[i].IndustryName.Contains(strIndustrySelect))
            {
                listNewShowCompanyStruct.Add(listNewAllCompany[i]);
            }
        }
        // Redraws from page 0, which also resets paging and the deletion selection.
        SetNewSpriteCompanyShow(0);
    }

    /// <summary>
    /// 销毁GameObject物体里所有的子物体
    /// </summary>
    /// <param name="obj"></param>
    private void DestroyChildObj(GameObject obj)
    {
        // Children are collected first, and Destroy takes effect at the end of the frame.
        List<Transform> objs = new List<Transform>();
        foreach (Transform tmp in obj.transform)
        {
            objs.Add(tmp);
        }
        for (int i = 0; i < objs.Count; ++i)
        {
            Destroy(objs[i].gameObject);
        }
    }
}
