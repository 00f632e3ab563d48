/*
 * Company management panel with two modes set by toggles. Local mode lists installed companies
 * from GlobalData.listCompanyInfo with select-and-delete. Download mode lists server companies
 * from GlobalData._listCompanyInfo, with a Down toggle on each company not yet installed. Entering
 * either mode rebuilds the industry filter toggles, filters companies into
 * listNewShowCompanyStruct and builds tiles in pages of UpdataPage, adding a page as the list
 * nears its bottom. A Down click passes a password check before DataManage.AddCompanyData, and
 * SetShowCompanyState rereads the company files and updates the existing tiles in place.
 */
using UnityEngine;
using FenmeLix;
using System.Collections.Generic;
using UnityEngine.UI;
using VeldaTec.Common;
using System.IO;
using System;

public class ProductManage : MonoBehaviour {

	/// <summary>
	/// Label for all industries: the first filter entry, and the selection that keeps every
	/// company.
	/// </summary>
	public string allType;
	public Button buttonDelete;
	public Button buttonCancel;
	public Toggle toggleNewDown;
	public Toggle toggleLocalProductManage;
	public Toggle toggleDownloadProductManage;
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
	/// Holds a reference to the current mode's GlobalData list, not a copy.
	/// </summary>
	public List<CompanyInfoStruct> listNewAllCompany = new List<CompanyInfoStruct>();
	public List<CompanyInfoStruct> listNewShowCompanyStruct = new List<CompanyInfoStruct>();
	private List<string> listIndustryStrs = new List<string>();
	private List<GameObject> listObjShowCompany = new List<GameObject>();
	private List<GameObject> listSpriteIndustryStrs = new List<GameObject>();

	/// <summary>
	/// Filled by tile select toggles; cleared on a page-0 rebuild and after deletion.
	/// </summary>
	public List<CompanyInfoStruct> listSelectDeleteCompany = new List<CompanyInfoStruct>();
	private CompanyInfoStruct companyInfoOnClick;
	/// <summary>
	/// Tiles per page; NowUpdataPage is the last page built, and isUpdataPage blocks a second page
	/// request while one is being built.
	/// </summary>
	private int UpdataPage = 60;
	private int NowUpdataPage = 0;
	private bool isUpdataPage = false;
	void Start () {
		toggleLocalProductManage.onValueChanged.AddListener(LocalProductManage);
		toggleDownloadProductManage.onValueChanged.AddListener(DownloadProduct);
		buttonDelete.onClick.AddListener (DeleteCompany);
		buttonCancel.onClick.AddListener (CancelCompany);
		buttonCancelPassword.onClick.AddListener (ButtonCancelPassword);
		buttonConfirmPassword.onClick.AddListener (ButtonConfirmPassword);
	}

	void ButtonCancelPassword(){
		inputPassword.text = string.Empty;
		// Passing false adds nothing but still refreshes tile states.
		AffirmCompanyDown (false);
		objPasswordWindow.SetActive (false);
	}

	void ButtonConfirmPassword(){
		// The stored Password is an MD5 hash, so the typed text is hashed before comparing; a
		// mismatch keeps the window open.
		if (VeldaTec.Common.Crypt.MD5Hash(inputPassword.text) == companyInfoOnClick.Password) {
			AffirmCompanyDown(true);
			objPasswordWindow.SetActive(false);
		} else {
			MasterControl.OpenHint("COMPANY_PASSWORD_ERROR", 1);
		}
	}

	void OnDisable()
	{
		if(toggleNewDown.isOn)
		{
			toggleNewDown.isOn = false;
		}
		Resources.UnloadUnusedAssets ();
	}

	public void OpenFun(bool value)
	{
		this.gameObject.SetActive (true);
		objPasswordWindow.SetActive (false);
		inputPassword.text = string.Empty;
		// The handler is also called directly because setting isOn to its current value does not
		// raise onValueChanged.
		if (value) {
			toggleDownloadProductManage.isOn = true;
			DownloadProduct (true);
		} else {
			toggleLocalProductManage.isOn = true;
			LocalProductManage (true);
		}
	}



	public void DeleteCompany(){
		if (listSelectDeleteCompany.Count == 0) {
			MasterControl.OpenHint ("SELECT_DELETE_IS_ZERO", GeneralHint.YESONLY);
			return;
		}
		MasterControl.OpenHint ("SELECT_DELETE_AFFIRM",gameObject,"DeleteCompanyAffirm");
	}
	public void CancelCompany()
	{
		SetShowCompanyState ();
	}

	public void DeleteCompanyAffirm(bool value)
	{
		if (value) {
			Debug.Log ("que ren shang chu ");
			for(int i=0;i<listSelectDeleteCompany.Count;i++){
				// One hint is shown per selected company, for either success or failure.
				if(!GlobalData.DeleteCompanyInfo(listSelectDeleteCompany[i]))
				{
					MasterControl.OpenHint("DELETE_File_REEOR",GeneralHint.YESONLY);
				}else
				{
					MasterControl.OpenHint("DELETE_File_SUCCESS",GeneralHint.YESONLY);
				}
			}
			listSelectDeleteCompany.Clear ();
			SetShowCompanyState ();
		}
	}

	private void SetIndustryList(){
		listSpriteIndustryStrs.Clear();
		DestroyChildObj(objIndustrySelectParent);
		Debug.Log (listIndustryStrs.Count);
		for(int i=0;i<listIndustryStrs.Count;i++)
		{
			GameObject sprite = GameObject.Instantiate(objSpriteClassifyStrs) as GameObject;
			sprite.SetActive(true);
			sprite.transform.SetParent(objIndustrySelectParent.transform, false);
			sprite.transform.SetAsLastSibling();
			sprite.name = listIndustryStrs[i];
			// The first toggle, allType, starts on; the shared ToggleGroup keeps at most one on.
			if(i == 0 )
			{
				sprite.GetComponent<Toggle>().isOn = true;
				LanguageChange languageChange;
				if((languageChange = sprite.transform.Find("Label").GetComponent<LanguageChange>())== null)
				{
					languageChange = sprite.transform.Find("Label").gameObject.AddComponent<LanguageChange>();
				}
				languageChange.intNodeID = 152;
			}else{
				sprite.GetComponent<Toggle>().isOn = false;
			}
			sprite.GetComponent<Toggle>().group = objIndustrySelectParent.GetComponent<ToggleGroup>();
			sprite.transform.FindChild("Label").GetComponent<Text>().text = listIndustryStrs[i];
			sprite.GetComponent<OnClickSetInfo>().strFunStyArr[0]= listIndustryStrs[i];
			listSpriteIndustryStrs.Add(sprite);
		}
	}

	public void LocalProductManage(bool value)
	{
		// Only the toggle turning on rebuilds; the call with false from the toggle turning off
		// does nothing.
		if (value) {
			buttonDelete.gameObject.SetActive(true);
			buttonCancel.gameObject.SetActive(true);
			toggleNewDown.gameObject.SetActive(false);
			if(toggleNewDown.isOn)
			{
				toggleNewDown.isOn = false;
			}
			listNewAllCompany = GlobalData.listCompanyInfo;
			CalculateClassCount(GlobalData.listIndustryTypes,GlobalData.listCompanyInfo);
			strIndustrySelect = allType;
			FilterCompany ();
		}
	}

	public void DownloadProduct(bool value)
	{
		if (value) {
			// Without network it falls back to local mode; when the local toggle turns on, its
			// listener runs LocalProductManage.
			if(CommFuns.ExamineNetwork()==0)
			{
				MasterControl.OpenHint("NETWORK_ERROR1",GeneralHint.YESONLY);
				toggleLocalProductManage.isOn = true;
				return;
			}
			buttonDelete.gameObject.SetActive(false);
			buttonCancel.gameObject.SetActive(false);
			toggleNewDown.gameObject.SetActive(true);
			if(toggleNewDown.isOn)
			{
				toggleNewDown.isOn = false;
			}
			listNewAllCompany = GlobalData._listCompanyInfo;
			CalculateClassCount(GlobalData._listIndustryTypes,GlobalData._listCompanyInfo);
			strIndustrySelect = allType;
			FilterCompany ();
		}
	}

	void CalculateClassCount(List<IndustryTypesStruct> Templist1, List<CompanyInfoStruct> Templist2){
		// Filter names are allType followed by each industry in order, so types A and B give
		// allType, A, B.
		listIndustryStrs.Clear ();
		listIndustryStrs.Add (allType);
		foreach(var tInfo in Templist1)
		{
			listIndustryStrs.Add(tInfo.Name);
		}
		SetIndustryList ();
	}

	public void FilterOnClick(string[] value)
	{
		if (value [0] != string.Empty) {
			strIndustrySelect = value [0];
			Debug.Log("strIndustrySelect="+strIndustrySelect);
			FilterCompany();
		}
	}

	public void AddSpriteCompanyShow(Vector2 pos)
	{
		// Stops once the built pages reach the end: with 150 companies, pages 1 and 2 load, and at
		// page 2 the check (2+1)*60 = 180 > 150 ends paging.
		if ((NowUpdataPage + 1) * UpdataPage > listNewShowCompanyStruct.Count) 
		{
			return;
		}
		// Loads only near the bottom (y under 0.05) and when no page build is under way.
		if (pos.y < 0.05f && !isUpdataPage) {
			isUpdataPage = true;
			SetNewSpriteCompanyShow (NowUpdataPage+=1);
		}
	}
	
	private void SetNewSpriteCompanyShow(int value)
	{
		NowUpdataPage = value;
		// Page 0 starts over by clearing old tiles; later pages append.
		if (value == 0) {
			listObjShowCompany.Clear ();
			DestroyChildObj (objSpriteCompanyParent);
		}
		int thisStartIndex = value * UpdataPage;
		// The end index is capped at the list size, so page 2 of 130 companies builds indices 120
		// to 129.
		int thisFinishIndex = (value + 1) * UpdataPage > listNewShowCompanyStruct.Count ? listNewShowCompanyStruct.Count : (value + 1) * UpdataPage;
		for(int i= thisStartIndex; i< thisFinishIndex;i++)
		{
			GameObject objShowCompany = GameObject.Instantiate(objSpriteCompany) as GameObject;
			objShowCompany.SetActive(true);
			listObjShowCompany.Add(objShowCompany);
			objShowCompany.transform.SetParent(objSpriteCompanyParent.transform, false);
			objShowCompany.transform.SetAsLastSibling();
			// The tile is named by company ID; IsHave, IsDowning and SetShowCompanyState match
			// tiles by this name.
			objShowCompany.name = listNewShowCompanyStruct[i].ID.ToString();
			objShowCompany.transform.FindChild("Text").GetComponent<Text>().text = listNewShowCompanyStruct[i].Name;
			
			if (listNewShowCompanyStruct [i].IsNew == 1) {
				objShowCompany.transform.FindChild("new").gameObject.SetActive(true);
			}else{
				objShowCompany.transform.FindChild("new").gameObject.SetActive(false);
			}
			objShowCompany.transform.FindChild("productPic").gameObject.AddComponent<MeshRenderer>();
			ImageLoadVisible ImageLoadInfo = null;
			if((ImageLoadInfo = objShowCompany.transform.FindChild("productPic").gameObject.GetComponent<ImageLoadVisible>()) == null)
			{
				ImageLoadInfo = objShowCompany.transform.FindChild("productPic").gameObject.AddComponent<ImageLoadVisible>();
			}
			ImageLoadInfo.path = listNewShowCompanyStruct[i].LogoPicPath;
			GameObject objSelect = objShowCompany.transform.FindChild("Select").gameObject; 
			// Select toggles appear only in local mode.
			objSelect.SetActive(toggleLocalProductManage.isOn);
			objSelect.GetComponent<Toggle>().isOn = false;
			objShowCompany.transform.FindChild("Mask").gameObject.SetActive(false);
			objSelect.GetComponent<OnClickSetInfo>().companyInfoNode = listNewShowCompanyStruct[i];
			GameObject ObjDown =  objShowCompany.transform.FindChild("Down").gameObject;
			if (toggleDownloadProductManage.isOn) {
				// In download mode a Down toggle shows for each company not installed, locked if
				// already queued in listDownCompanyInfo; continue skips the hide below.
				if(!IsHave(listNewShowCompanyStruct[i].ID.ToString()))
				{
					ObjDown.SetActive(true);
					if(IsDowning(listNewShowCompanyStruct[i].ID.ToString()))
					{
						ObjDown.GetComponent<Toggle>().interactable = false;
					}
					ObjDown.GetComponent<OnClickSetInfo>().companyInfoNode = listNewShowCompanyStruct[i];
					continue;
				}
			}
			ObjDown.SetActive(false);
		}
		// Cleared after the build so the next scroll can request another page.
		isUpdataPage = false;
		if (value == 0) {
			listSelectDeleteCompany.Clear ();
		}
	}

	public void SetShowCompanyState(){
		// Rereads installed, server and pending company data, then updates existing tiles without
		// rebuilding them. The server list comes from the copy under outerWritePath when that file
		// exists.
		GlobalData.ReadCompanyInfo(APIHelper.strProfileCompanyInfo, ref GlobalData.listCompanyInfo);
		if (File.Exists (GlobalData.outerWritePath + APIHelper._strProfileAllCompanyInfo)) {
			GlobalData.ReadCompanyInfo (APIHelper._strProfileAllCompanyInfo, ref GlobalData._listCompanyInfo);
		}else{
			GlobalData.ReadCompanyInfo (APIHelper.strProfileAllCompanyInfo, ref GlobalData._listCompanyInfo);
			GlobalData.ReadCompanyInfo (APIHelper.strProfileAllCompanyInfo, ref GlobalData._listCompanyInfo);
		}
		DataManage.ReadCompanyData ();
		if (toggleLocalProductManage.isOn) {
			foreach(var go in listObjShowCompany)
			{
				if(go!=null)
				{
					if(!IsHave(go.name))
					{
						// Destroyed tiles stay in listObjShowCompany as Unity-null entries, which
						// the null check skips.
						Destroy(go);
					}else
					{
						go.transform.FindChild("Select").GetComponent<Toggle>().isOn = false;
						go.transform.FindChild("Mask").gameObject.SetActive(false);
					}
				}
			}
		} else {
			foreach(var go in listObjShowCompany)
			{
				if(go!=null)
				{
					if(IsHave(go.name))
					{
						go.transform.FindChild("Down").gameObject.SetActive(false);
					}else{
						// Queued companies show a checked, locked Down toggle; others get a fresh
						// clickable one.
						if(IsDowning(go.name))
						{
							go.transform.FindChild("Down").gameObject.SetActive(true);
							go.transform.FindChild("Down").GetComponent<Toggle>().isOn = true;
							go.transform.FindChild("Down").GetComponent<Toggle>().interactable = false;
						}else
						{
							go.transform.FindChild("Down").gameObject.SetActive(true);
							go.transform.FindChild("Down").GetComponent<Toggle>().isOn = false;
							go.transform.FindChild("Down").GetComponent<Toggle>().interactable = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Matches by ID text against installed companies with a linear scan.
	/// </summary>
	bool IsHave(string value){
		foreach (CompanyInfoStruct d in GlobalData.listCompanyInfo) {
			if(value == d.ID.ToString())
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Same match against companies queued for download.
	/// </summary>
	bool IsDowning(string value){
		foreach (CompanyInfoStruct d in GlobalData.listDownCompanyInfo) {
			if(value == d.ID.ToString())
			{
				return true;
			}
		}
		return false;
	}


	public void CompanyCancelOnClick(CompanyInfoStruct value)
	{
		// Remove drops the first entry equal to value.
		listSelectDeleteCompany.Remove(value);
	}

	public void CompanySelectOnClick(CompanyInfoStruct value)
	{
		listSelectDeleteCompany.Add(value);
	}

	public void CompanyDownOnClick(CompanyInfoStruct value)
	{
		companyInfoOnClick = value;
		// An empty password, or the hash of an empty string, counts as no password, so the
		// download is confirmed at once.
		if (value.Password == string.Empty || Crypt.MD5Hash (string.Empty) == value.Password) {
			AffirmCompanyDown(true);
		} else {
			objPasswordWindow.SetActive(true);
		}
	}

	public void AffirmCompanyDown(bool value)
	{
		if(value)
		{
			DataManage.AddCompanyData (companyInfoOnClick);
		}
		// The refresh runs whether or not a company was added.
		SetShowCompanyState ();
	}

	public void FilterCompany()
	{
		listNewShowCompanyStruct.Clear ();
		for (int i = 0; i < listNewAllCompany.Count; i++) {
			// Contains is a substring test, so selecting Tile also keeps a company whose
			// IndustryName is Floor Tile.
			if(strIndustrySelect != allType)
			{
				if(!listNewAllCompany[i].IndustryName.Contains(strIndustrySelect))
				{
					continue;
				}
			}
			listNewShowCompanyStruct.Add (listNewAllCompany[i]);
		}
		SetNewSpriteCompanyShow (0);
		Debug.Log("listNewShowCompanyStruct="+listNewShowCompanyStruct.Count);
	}

	private void DestroyChildObj(GameObject obj){
		// Children are collected first, then each is destroyed; removal takes effect at frame end.
		List<Transform> tempTransforms = new List<Transform>();
		foreach(Transform child in obj.transform)
		{
			tempTransforms.Add(child);
		}
		for(int i=0;i<tempTransforms.Count;i++){
			Destroy(tempTransforms[i].gameObject);
		}
	}
}
