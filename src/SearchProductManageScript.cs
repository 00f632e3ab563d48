/*
 * Drives a company browsing panel in two modes. Local mode lists companies already held on the
 * device and allows deleting them. Download mode lists the downloadable catalogue and offers a
 * download button per entry. Opening a mode picks the matching GlobalData lists, rebuilds the
 * industry toggles, resets the filter to allType and calls FilterCompany, which fills
 * listNewShowCompanyStruct and draws the first page; further pages of 60 are appended as the list
 * is scrolled. Download clicks pass an optional password check before DataManage.AddCompanyData,
 * and each add, cancel or delete ends in SetShowCompanyState, which rereads the company files and
 * refreshes each entry's download button.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using FenmeLix;
using VeldaTec.Common;
using UnityEngine.UI;

public class SearchProductManageScript : MonoBehaviour
{
    public string allType;
    /// <summary>
    /// Source list for filtering and searching; in local mode it is the same list object as
    /// GlobalData.listCompanyInfo, in download mode GlobalData._listCompanyInfo.
    /// </summary>
    public List<CompanyInfoStruct> listNewAllCompany = new List<CompanyInfoStruct>();
    /// <summary>
    /// Companies passing the current industry filter or name search; the grid shows them in pages
    /// of UpdataPage entries.
    /// </summary>
    public List< CompanyInfoStruct> listNewShowCompanyStruct = new List<CompanyInfoStruct>();

    /// <summary>
    /// Industry labels for the filter toggles, with allType always first.
    /// </summary>
    private List<string> listIndustryStrs = new List<string>();
    private List<GameObject> listObjShowCompany = new List<GameObject>();
    private List<GameObject> listSpriteIndustryStrs = new List<GameObject>();
    /// <summary>
    /// Companies whose select toggle is on; DeleteCompanyAffirm deletes these.
    /// </summary>
    public List<CompanyInfoStruct> listSelectDeleteCompany = new List<CompanyInfoStruct>();

    public GameObject objSpriteClassifyStrs;
    public GameObject objSpriteCompanyParent;
    public GameObject objSpriteCompany;

    public Toggle toggleNewDown;
    public Button buttonDelete;
    public bool isDownLoad;

    /// <summary>
    /// Entries created per page; NowUpdataPage is the index of the last page drawn, and
    /// isUpdataPage blocks a second load while one is being built.
    /// </summary>
    private int UpdataPage =60;
    private int NowUpdataPage = 0;
    private bool isUpdataPage;
    /// <summary>
    /// Last text passed to SearchProduct, reused to redraw the results after a deletion; the empty
    /// start value matches every name.
    /// </summary>
    private string searchInfo = string.Empty;

    private string strIndustrySelect;

    public GameObject objPasswordWindow;
    public InputField inputPassword;
    public Button buttonCancelPassword;
    public Button buttonConfirmPassword;
    /// <summary>
    /// Company whose download button was clicked, kept so the password dialog's buttons know which
    /// company to add.
    /// </summary>
    private CompanyInfoStruct companyInfoOnClick;

    void Start()
    {
        buttonCancelPassword.onClick.AddListener(ButtonCancelPassword);
        buttonConfirmPassword.onClick.AddListener(ButtonConfirmPassword);

        buttonDelete.onClick.AddListener(DeleteCompany);
    }

    /// <summary>
    /// Cancelling clears the typed text and refreshes the button states without adding the company.
    /// </summary>
    private void ButtonCancelPassword()
    {
        inputPassword.text = string.Empty;
        AffirmCompanyDown( false );

        objPasswordWindow.SetActive(false);
    }

    private void ButtonConfirmPassword()
    {
        // The stored password is compared with the MD5 hash of the typed text; on a mismatch the
        // dialog stays open for another try.
        if (Crypt.MD5Hash(inputPassword.text) == companyInfoOnClick.Password)
        {
            AffirmCompanyDown(true);
            objPasswordWindow.SetActive(false);
        }
        else
        {
            MasterControl.OpenHint("COMPANY_PASSWORD_ERROR", 1);
        }
    }

    void OnDisable()
    {
        // Leaves the toggle off whenever the panel is hidden, then releases assets no longer
        // referenced.
        if (toggleNewDown.isOn)
        {
            toggleNewDown.isOn = false;
        }

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Shows the panel: true opens download mode, false local mode; the password dialog is hidden
    /// and cleared in both cases.
    /// </summary>
    public void OpenFun( bool value)
    {
         
        this.gameObject.SetActive(true);

        objPasswordWindow.SetActive(false);
        inputPassword.text = string.Empty;

        if (value)
        {
            isDownLoad = true;
            DownloadProduct(true);
        }
        else
        {
            LocalProductManage(true);
        }
    }

    public void DeleteCompany()
    {
        // Asks for confirmation only when something is selected; the confirm hint is handed this
        // object and the name DeleteCompanyAffirm to deliver the answer.
        if (listSelectDeleteCompany.Count == 0)
        {
            MasterControl.OpenHint("SELECT_DELETE_IS_ZERO", GeneralHint.YESONLY);
        }
        else
        {
            MasterControl.OpenHint("SELECT_DELETE_AFFIRM", this.gameObject, "DeleteCompanyAffirm");
        }
    }

    public void CancelCompany(  )
    {
        SetShowCompanyState();
    }

    public void DeleteCompanyAffirm( bool value)
    {
        // A false answer does nothing. Each selected company is deleted in turn and gets its own
        // success or error hint, so three selections open three hints. The lists are then reread
        // and the grid redrawn through SearchProduct with the last search text, which, when
        // anything matches, redraws from page 0 and so clears the selection.
        if (value)
        {
            Debug.Log("que ren shang chu ");

            for (int i = 0; i < listSelectDeleteCompany.Count; i++)
            {
                if ( !GlobalData.DeleteCompanyInfo(listSelectDeleteCompany[i]) )
                {
                    MasterControl.OpenHint("DELETE_File_REEOR", GeneralHint.YESONLY);
                }
                else
                {
                    MasterControl.OpenHint("DELETE_File_SUCCESS", GeneralHint.YESONLY);
                }
            }

            SetShowCompanyState();
            SearchProduct(searchInfo);
        }
    }

    private void SetIndustryList()
    {
        // Old toggle clones are destroyed, then one clone of objSpriteClassifyStrs per label is
        // placed beside the template, in list order.
        foreach (GameObject oldObj in listSpriteIndustryStrs)
        {
            Destroy(oldObj);
        }
        listSpriteIndustryStrs.Clear();

        Debug.Log(listIndustryStrs.Count);
        for (int i = 0; i < listIndustryStrs.Count; i++)
        {
            GameObject newObj = Instantiate(objSpriteClassifyStrs) as GameObject;
            newObj.SetActive(true);
            newObj.transform.SetParent(objSpriteClassifyStrs.transform.parent, false);
            newObj.transform.SetAsLastSibling();
            newObj.name = listIndustryStrs[i];
            // The first toggle is the allType entry and starts on, matching the strIndustrySelect
            // reset done by the callers; its label also gets a LanguageChange component with node
            // 152.
            if (i == 0)
            {
                newObj.GetComponent<Toggle>().isOn = true;

                LanguageChange label = newObj.transform.Find("Label").GetComponent<LanguageChange>();
                if (label == null)
                {
                    label = newObj.transform.Find("Label").gameObject.AddComponent<LanguageChange>();
                }
                label.intNodeID = 152;
            }
            else
            {
                newObj.GetComponent<Toggle>().isOn = false;
            }

            newObj.transform.FindChild("Label").GetComponent<Text>().text = listIndustryStrs[i];
            // The label is stored as the first entry of the clone's OnClickSetInfo array.
            newObj.GetComponent<OnClickSetInfo>().strFunStyArr[0] = listIndustryStrs[i];

            listSpriteIndustryStrs.Add(newObj);
        }
    }
    
    /// <summary>
    /// 本地下载的产品分类
    /// </summary>
    public void LocalProductManage(bool value)
    {
        // Local mode shows the delete button and hides and switches off the new-download toggle; a
        // false value changes nothing.
        if (value)
        {
            this.buttonDelete.gameObject.SetActive(true);
            this.toggleNewDown.gameObject.SetActive(false);
            if (toggleNewDown.isOn)
            {
                toggleNewDown.isOn = false;
            }

            listNewAllCompany = GlobalData.listCompanyInfo;
            CalculateClassCount(GlobalData.listIndustryTypes, GlobalData. listCompanyInfo);
            strIndustrySelect = allType;
            FilterCompany();
        }
    }

    /// <summary>
    /// 下载的产品分类
    /// </summary>
    public void DownloadProduct(bool value)
    {
        if (value)
        {
            // A result of 0 from the network check stops here with a hint, leaving the previous
            // lists and grid untouched.
            if (CommFuns.ExamineNetwork() == 0)
            {
                MasterControl.OpenHint("NETWORK_ERROR1", GeneralHint.YESONLY);
                return;
            }
            else
            {
                // Download mode reads the underscore-prefixed catalogue lists instead of the held
                // ones.
                listNewAllCompany = GlobalData._listCompanyInfo;
                CalculateClassCount(GlobalData._listIndustryTypes, GlobalData._listCompanyInfo);
                strIndustrySelect = allType;
                FilterCompany();
            }
        }
    }

    private void CalculateClassCount(List<IndustryTypesStruct> Templist1,List<CompanyInfoStruct >Templist2)
    {
       // The label list is built from the industry types only, with allType first, then the
       // toggles are redrawn.
       listIndustryStrs.Clear();
       listIndustryStrs.Add(allType);

       foreach (IndustryTypesStruct tempNode in Templist1)
       {
           listIndustryStrs.Add(tempNode.Name);
       }

        SetIndustryList();
    }

    public void FilterOnClick(string[] value)
    {
        // An empty first element is ignored, so the current filter and grid stay as they are.
        if (value[0] != string.Empty)
        {
            strIndustrySelect = value[0];
            Debug.Log("strIndustrySelect="+ strIndustrySelect);
            FilterCompany();
        }
    }
    
    public void AddSpriteCompanyShow(Vector2 pos)
    {
        // Loading stops once the pages drawn reach the end of the list. With 130 entries: page 0
        // shows 0–59; then 60 > 130 fails, so page 1 shows 60–119; 120 > 130 fails again, so page
        // 2 shows 120–129; then 180 > 130 returns.
        if ( (NowUpdataPage + 1) * UpdataPage > listNewShowCompanyStruct.Count || isUpdataPage)
        {
            return;
        }
     
        // Only a pos.y under 0.05 triggers a load; the flag is set first so repeated calls return
        // while the page is built.
        if (pos.y < 0.05f)
        {
            isUpdataPage = true;
            SetNewSpriteCompanyShow(++NowUpdataPage);
        }
        else
        {
            return;
        }
    }
    /// <summary>
    /// 在下拉的时候调用
    /// </summary>
    /// <param name="value">Value.</param>
    private void SetNewSpriteCompanyShow( int value)
    {
        // Page 0 means a fresh list: the entry objects are forgotten and the parent's children
        // destroyed before drawing.
        NowUpdataPage = value;

        if (value == 0)
        {
            listObjShowCompany.Clear();
            DestroyChildObj(objSpriteCompanyParent);
        }

        // Covers entries from value*UpdataPage up to the next page boundary, clipped to the list
        // length; for value 2 and 130 entries that is 120 to 129.
        int start = value * UpdataPage;
        int end ;
        if ((value + 1) * UpdataPage > listNewShowCompanyStruct.Count)
        {
            end = listNewShowCompanyStruct.Count;
        }
        else
        {
            end = (value + 1) * UpdataPage;
        }

        for (int i = start; i < end; i++)
        {
            GameObject newObj = Instantiate(objSpriteCompany) as GameObject;
            newObj.SetActive(true);
            listObjShowCompany.Add(newObj);
        
            newObj.transform.SetParent(objSpriteCompanyParent.transform, false);
            newObj.transform.SetAsLastSibling();

            CompanyInfoStruct companyNode = listNewShowCompanyStruct[i];
            // The object is named with the company ID so IsHave, IsDowning and SetShowCompanyState
            // can match it later.
            newObj.name = companyNode.ID.ToString();
            newObj.transform.FindChild("Text").GetComponent<Text >().text = listNewShowCompanyStruct[i].Name;

			if(listNewShowCompanyStruct[i].IsNew == 1 )
			{
				newObj.transform.FindChild("new").gameObject.SetActive(true);
			}
			else
			{
				newObj.transform.FindChild("new").gameObject.SetActive(false);
			}

            newObj.transform.FindChild("productPic").gameObject.AddComponent<MeshRenderer>();
            ImageLoadVisible image = newObj.transform.FindChild("productPic").gameObject.GetComponent<ImageLoadVisible>();
            if (image == null)
            {
                image = newObj.transform.FindChild("productPic").gameObject.AddComponent<ImageLoadVisible>();
            }

            // The logo path goes to ImageLoadVisible, which is added when the template lacks it.
            image.path = listNewShowCompanyStruct[i].LogoPicPath;

            // New entries start unselected with the mask hidden.
            GameObject selectToggle = newObj.transform.FindChild("Select").gameObject;
            selectToggle.GetComponent< Toggle>().isOn = false;
            newObj.transform.FindChild("Mask").gameObject.SetActive(false);

            selectToggle.GetComponent<OnClickSetInfo>().companyInfoNode = listNewShowCompanyStruct[i];

            GameObject DownButton = newObj.transform.FindChild("Down").gameObject;

            // The download button is hidden for companies already held; for the rest it is shown,
            // disabled while the company is in the download list, and told which company it
            // belongs to.
            if (!IsHave(listNewShowCompanyStruct[i].ID.ToString()))
            {
                DownButton.SetActive(true);

                if (IsDowning(listNewShowCompanyStruct[i].ID.ToString()))
                {
                    DownButton.GetComponent<Toggle>().interactable = false;
                }

                DownButton.GetComponent<OnClickSetInfo>().companyInfoNode = listNewShowCompanyStruct[i];
            }
            else
            {
                DownButton.SetActive(false);
            }
        }

        isUpdataPage = false;

        // The selection is cleared only on a fresh page 0, since all select toggles were just
        // recreated off; appending pages keeps earlier selections.
        if (value == 0)
        {
             listSelectDeleteCompany.Clear();
        }
    }

    public void SetShowCompanyState( )
    {
        // Rereads the held company list, the catalogue from the outer write path when that file
        // exists or else from the other profile, then DataManage's company data. Each live entry's
        // download button is then set from its name: held hides it, downloading shows it on and
        // locked, otherwise it is shown off and clickable.
        GlobalData.ReadCompanyInfo(APIHelper.strProfileCompanyInfo, ref GlobalData.listCompanyInfo);
        if (File.Exists(GlobalData.outerWritePath + APIHelper._strProfileAllCompanyInfo))
        {
            GlobalData.ReadCompanyInfo(APIHelper._strProfileAllCompanyInfo, ref GlobalData._listCompanyInfo);
        }
        else
        {
            GlobalData.ReadCompanyInfo(APIHelper.strProfileAllCompanyInfo, ref GlobalData._listCompanyInfo);
            GlobalData.ReadCompanyInfo(APIHelper.strProfileAllCompanyInfo, ref GlobalData._listCompanyInfo);
        }
        
        DataManage.ReadCompanyData();
        foreach (GameObject tempObj in listObjShowCompany)
        {
            // Unity reports destroyed objects as null, so entries removed by a redraw are skipped.
            if (tempObj != null)
            {
                if (IsHave(tempObj.name))
                {
                    tempObj.transform.FindChild("Down").gameObject.SetActive(false);
                }
                else if (IsDowning(tempObj.name))
                {
                    tempObj.transform.FindChild("Down").gameObject.SetActive(true);

                    tempObj.transform.FindChild("Down").GetComponent<Toggle>().isOn = true;
                    tempObj.transform.FindChild("Down").GetComponent<Toggle>().interactable = false;
                }
                else
                {
                    tempObj.transform.FindChild("Down").gameObject.SetActive(true);

                    tempObj.transform.FindChild("Down").GetComponent<Toggle>().isOn = false;
                    tempObj.transform.FindChild("Down").GetComponent<Toggle>().interactable = true;
                }
            }
        }
    }

    bool IsHave(string value)
    {
        // Linear scan comparing each ID's string form with value, since entry objects carry the ID
        // only in their name.
        foreach (CompanyInfoStruct tempListStruct in FenmeLix.GlobalData.listCompanyInfo)
        {
            if (value == tempListStruct.ID.ToString())
            {
                return true;
            }
        }

        return false;
    }

    bool IsDowning(string value)
    {
        // Same match as IsHave, against the list of companies being downloaded.
        foreach (CompanyInfoStruct tempListStruct in GlobalData.listDownCompanyInfo)
        {
            if (value == tempListStruct.ID.ToString())
            {
                return true;
            }
        }
        return false;
    }

    public void CompanyCancelOnClick(CompanyInfoStruct value)
    {
        // Remove drops the first equal entry; CompanySelectOnClick adds without checking for
        // duplicates.
        listSelectDeleteCompany.Remove(value);
    }

    public void CompanySelectOnClick(CompanyInfoStruct value)
    {
        listSelectDeleteCompany.Add(value);
    }

    public void CompanyDownOnClick(CompanyInfoStruct value)
    {
        companyInfoOnClick = value;

        // No password is asked when the stored value is empty or equals the MD5 of an empty
        // string; otherwise the dialog opens and its confirm or cancel button finishes the action.
        if (value.Password == string.Empty|| Crypt.MD5Hash( string.Empty) ==value.Password )
        {
            AffirmCompanyDown(true );
        }
        else
        {
            objPasswordWindow.SetActive(true);
        }
    }

    public void AffirmCompanyDown( bool value)
    {
        // Adds the stored company only when value is true; the refresh runs either way.
        if (value )
        {
            DataManage.AddCompanyData(companyInfoOnClick);
        }
        SetShowCompanyState();
    }
    private void DestroyChildObj(GameObject obj)
    {

        List<Transform> dtlist = new List<Transform>();

        foreach (Transform t in obj.transform)
        {
            dtlist.Add(t);
        }

        for (int i = 0; i < dtlist.Count; i++)
        {
            GameObject.Destroy(dtlist[i].gameObject);
        }
    }

    public void FilterCompany()
    {
        listNewShowCompanyStruct.Clear();

        for (int i = 0; i < listNewAllCompany.Count; i++)
        {
            // A selection other than allType keeps a company only when its IndustryName contains
            // the selection as a substring, so Food matches Food,Drink.
            if ( strIndustrySelect != allType)
            {
                if ( !listNewAllCompany[i].IndustryName.Contains( strIndustrySelect))
                {
                    continue;
                }
            }

            listNewShowCompanyStruct.Add(listNewAllCompany[i]);
        }
        // Always redraws from page 0, even when nothing matched, which leaves the grid empty.
        SetNewSpriteCompanyShow(0);
    }

    public void SearchProduct(string info)
    {
        // Name search over the whole source list, ignoring the industry filter; the match is a
        // case-sensitive substring test.
        searchInfo = info;
        listNewShowCompanyStruct.Clear();
        foreach ( CompanyInfoStruct tempNode in listNewAllCompany)
        {
            if (tempNode.Name.Contains(info))
            {
                listNewShowCompanyStruct.Add(tempNode);
            }
        }
        
        // With no match the hint opens and the grid is not redrawn, so the previous entries stay
        // on screen while listNewShowCompanyStruct is empty.
        if (listNewShowCompanyStruct.Count > 0)
        {
            SetNewSpriteCompanyShow(0);
        }
        else
        {
            MasterControl.OpenHint( "SEARCH_PRODUCTSHOW_IS_NULL",1 );
        }
    }

}
