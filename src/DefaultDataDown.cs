/*
 * Downloads the default data in three phases. First a sequential chain of profile files is fetched
 * with LoadData, each request started from the previous one's callback; the chain is skipped when
 * its marker file already exists locally. Then a fixed chain of Read methods parses each profile
 * into GlobalData lists and queues on the shared DataDownTask each referenced file that is missing
 * under outerWritePath and whose path passes IsInsideWritePath. StartDownload runs that queue,
 * Update mirrors its progress into the sliders and text, and DownloadFinish opens the home page.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using FenmeLix;
public class DefaultDataDown : MonoBehaviour {
	public MasterControl masterControl;
	public Text info;
	/// <summary>
	/// Holds the current LoadData request. All chained requests share it, and they run one at a
	/// time because each one starts from the previous callback.
	/// </summary>
	WWW www;
	public Slider AllProgress;
	int intNewDown;//记录前面已经加载过的数
	//总共要加载的数
	private int intAllDownload = 9;
	public Slider Progress;
	DataDownTask dataDownTask;
	//打开默认数据下载
	public void OpenDefaultDataDown(){
		// The task component and its finish subscription are created only once. Later calls reuse
		// the component, so DownloadFinish is not subscribed twice.
		if (gameObject.GetComponent<DataDownTask> () == null) {
			dataDownTask = gameObject.AddComponent<DataDownTask>();
			dataDownTask.TackFinishEvent+=DownloadFinish;
		} else {
			dataDownTask = gameObject.GetComponent<DataDownTask> ();
		}
		gameObject.SetActive (true);
		//读取描述文件获取下载文件地址
		DownProfile ();
	}
    
	void DownProfile() {
		// The launch file is saved last in the chain below. Its presence means a previous run
		// completed every profile download, so the chain is skipped.
		if (File.Exists (GlobalData.outerWritePath + APIHelper.strProfileLaunchFile)) {
			DownDefaultDataProfile();
		}
		else{
		//加载提示描述文件
		StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfileHints, (byte[] data) => {
			// Hints, industry types and paves are overwritten on every pass. The other profiles
			// are written only when they are not yet on disk, so existing local copies are kept.
			CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfileHints, data);
			StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfileAllCommonScenes, (byte[] data1) => {
				if(!File.Exists(GlobalData.outerWritePath+APIHelper.strProfileAllCommonScenes)){
					CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfileAllCommonScenes, data1);
				}
				StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfileAllIndustryTypes, (byte[] data2) => {
					CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfileAllIndustryTypes, data2);
					StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfileAllCustomizeScenes, (byte[] data3) => {
						if(!File.Exists(GlobalData.outerWritePath+APIHelper.strProfileAllCustomizeScenes)){
							CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfileAllCustomizeScenes, data3);
						}
						StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfileAllCompanyInfo, (byte[] data4) => {
							if(!File.Exists(GlobalData.outerWritePath+APIHelper.strProfileAllCompanyInfo)){
								CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfileAllCompanyInfo, data4);
							}
							StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfileAllCompanyInfo, (byte[] data10) => {
								if(!File.Exists(GlobalData.outerWritePath+APIHelper.strProfileAllCompanyInfo)){
									CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfileAllCompanyInfo, data10);
								}
								StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfilePromotion, (byte[] data5) => {
									if(!File.Exists(GlobalData.outerWritePath+APIHelper.strProfilePromotion)){
										CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfilePromotion, data5);
									}
									StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfilePaves, (byte[] data6) => {
										CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfilePaves, data6);
										StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfileAllCompanyCulture, (byte[] data7) => {
											if(!File.Exists(GlobalData.outerWritePath+APIHelper.strProfileAllCompanyCulture)){
												CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfileAllCompanyCulture, data7);
											}
											StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfileLaunchFile, (byte[] data8) => {
												if(!File.Exists(GlobalData.outerWritePath+APIHelper.strProfileLaunchFile)){
													CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfileLaunchFile, data8);
												}
												DownDefaultDataProfile();
											}));
										}));
									}));
								}));
							}));
						}));
					}));	
				}));
			}));
		}));
		}
	}
		
	void DownDefaultDataProfile() {
		// This follows the DownProfile pattern: the company culture file is saved last in this
		// chain, so its existence marks the default profiles as complete.
		if (File.Exists (GlobalData.outerWritePath + APIHelper.strProfileCompanyCulture)) {
			ReadDefaultCommonScenesProfile ();
		}
		else{
			// Default server profiles are saved under the local profile names. For example, the
			// default common scenes become strProfileCommonScenes, which the Read stages below
			// parse.
			StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfileDefaultCommonScenes, (byte[] data) => {
				if(!File.Exists(GlobalData.outerWritePath+APIHelper.strProfileCommonScenes)){
					CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfileCommonScenes, data);
				}
				StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfileDefaultCompanyInfo, (byte[] data1) => {
					if(!File.Exists(GlobalData.outerWritePath+APIHelper.strProfileCompanyInfo)){
						CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfileCompanyInfo, data1);
					}
					StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfileDefaultCustomizeScenes, (byte[] data2) => {
						if(!File.Exists(GlobalData.outerWritePath+APIHelper.strProfileCustomizeScenes)){
							CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfileCustomizeScenes, data2);
						}
						StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfileDefaultIndustryTypes, (byte[] data3) => {
							CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfileIndustryTypes, data3);				
				StartCoroutine (LoadData (APIHelper.APIProfileURL + APIHelper.strProfileDefaultCompanyCulture, (byte[] data4) => {
					if(!File.Exists(GlobalData.outerWritePath+APIHelper.strProfileCompanyCulture)){
						CommFuns.SaveFile (GlobalData.outerWritePath + APIHelper.strProfileCompanyCulture, data4);
					}
					ReadDefaultCommonScenesProfile();
				}));
			}));
		}));	
			}));
		}));
		}
	}
	void ReadDefaultCommonScenesProfile() {
		// Fills GlobalData.listDownCommonScene from the saved profile. Each scene's file and
		// picture are queued only when missing locally and when their path cannot leave
		// outerWritePath.
		GlobalData.ReadCommonScenes (APIHelper.strProfileCommonScenes, ref GlobalData.listDownCommonScene);
		for (int i = 0; i < GlobalData.listDownCommonScene.Count; i++) {
			if (IsInsideWritePath(GlobalData.listDownCommonScene[i].Path) && !File.Exists(GlobalData.outerWritePath+GlobalData.listDownCommonScene[i].Path)){
				dataDownTask.AddTask (new DataDownTask.DataTackClass (APIHelper.APIScenesURL + GlobalData.listDownCommonScene [i].Path, GlobalData.outerWritePath + GlobalData.listDownCommonScene [i].Path, ""));
			}
			if (IsInsideWritePath(GlobalData.listDownCommonScene[i].ScenePic) && !File.Exists(GlobalData.outerWritePath+GlobalData.listDownCommonScene[i].ScenePic)){
				dataDownTask.AddTask (new DataDownTask.DataTackClass (APIHelper.APIScenesURL + GlobalData.listDownCommonScene [i].ScenePic, GlobalData.outerWritePath + GlobalData.listDownCommonScene [i].ScenePic, ""));	
			}
		}
		// The stages run in a fixed order, each calling the next when done: common scenes, company
		// info, per-company product files, products, customize scenes, paves, promotions, and then
		// StartDownload.
		ReadDefaultCommpanyInfoProfile();
	}

	void ReadDefaultCommpanyInfoProfile() {
		GlobalData.ReadCompanyInfo(APIHelper.strProfileCompanyInfo, ref GlobalData.listCompanyInfo);
		for (int i = 0; i < GlobalData.listCompanyInfo.Count; i++) {
			if (IsInsideWritePath(GlobalData.listCompanyInfo[i].LogoPicPath) && !File.Exists(GlobalData.outerWritePath+GlobalData.listCompanyInfo[i].LogoPicPath)){
				dataDownTask.AddTask(new DataDownTask.DataTackClass(APIHelper.APIScenesURL + GlobalData.listCompanyInfo[i].LogoPicPath,GlobalData.outerWritePath + GlobalData.listCompanyInfo[i].LogoPicPath,""));
			}
		}
		// Each company's product list must be on disk before the products are read, so the walk
		// over companies starts here at index 0.
		DefaultCommpantInfo (0);
	}
	/// <summary>
	/// Walks listCompanyInfo by index, one company per call. A company whose product XML already
	/// exists, or whose path is rejected, advances at once. Otherwise the XML is downloaded and the
	/// next index is reached from the callback. For example, with three companies where only
	/// company 1 lacks its file: 0 skips, 1 downloads, its callback calls 2, 2 skips, and 3 reaches
	/// the product stage.
	/// </summary>
	void DefaultCommpantInfo(int value){
		if (value >= GlobalData.listCompanyInfo.Count) {
			// Runs only after every company has been handled. It then queues each product's mini,
			// model, texture and effect-picture files.
			GlobalData.ReadAllProduct();
			for (int i = 0; i < GlobalData.listAllProduct.Count; i++) {
				if (IsInsideWritePath(GlobalData.listAllProduct[i].MiniPath) && !File.Exists(GlobalData.outerWritePath+GlobalData.listAllProduct[i].MiniPath)){
					dataDownTask.AddTask(new DataDownTask.DataTackClass(APIHelper.APIProductURL + GlobalData.listAllProduct[i].MiniPath, GlobalData.outerWritePath + GlobalData.listAllProduct[i].MiniPath, ""));
				}
				if (IsInsideWritePath(GlobalData.listAllProduct[i].ProductPath) && !File.Exists(GlobalData.outerWritePath+GlobalData.listAllProduct[i].ProductPath)){
					dataDownTask.AddTask(new DataDownTask.DataTackClass(APIHelper.APIProductURL + GlobalData.listAllProduct[i].ProductPath, GlobalData.outerWritePath + GlobalData.listAllProduct[i].ProductPath, ""));
				}
				if (IsInsideWritePath(GlobalData.listAllProduct[i].TexturePath) && !File.Exists(GlobalData.outerWritePath+GlobalData.listAllProduct[i].TexturePath)){
					dataDownTask.AddTask(new DataDownTask.DataTackClass(APIHelper.APIProductURL + GlobalData.listAllProduct[i].TexturePath, GlobalData.outerWritePath + GlobalData.listAllProduct[i].TexturePath, ""));
				}
				if (GlobalData.listAllProduct [i].EffectPicturePath.Length > 0) {
					for(int ii=0;ii<GlobalData.listAllProduct[i].EffectPicturePath.Length;ii++){
						if (IsInsideWritePath(GlobalData.listAllProduct[i].EffectPicturePath[ii]) && !File.Exists(GlobalData.outerWritePath+GlobalData.listAllProduct[i].EffectPicturePath[ii])){
							dataDownTask.AddTask(new DataDownTask.DataTackClass(APIHelper.APIProductURL + GlobalData.listAllProduct[i].EffectPicturePath[ii], GlobalData.outerWritePath + GlobalData.listAllProduct[i].EffectPicturePath[ii], ""));
						}
					}
				}
			}
			ReadHouseCustomizeProfile();
		} else {
			// The path is built as products/{CompanyNum}/{CompanyNum}_Product.xml, relative to
			// both the product URL and outerWritePath.
			if(!IsInsideWritePath ("products/" + GlobalData.listCompanyInfo [value].CompanyNum + "/" + GlobalData.listCompanyInfo [value].CompanyNum + "_Product.xml") || File.Exists (GlobalData.outerWritePath + "products/" + GlobalData.listCompanyInfo [value].CompanyNum + "/" + GlobalData.listCompanyInfo [value].CompanyNum + "_Product.xml")){
				DefaultCommpantInfo (value = value + 1);
			}else{
			// The lambda captures value, so the save path uses this company's index. The increment
			// inside the recursive call happens only after saving.
			StartCoroutine (LoadData (APIHelper.APIProductURL + "products/" + GlobalData.listCompanyInfo [value].CompanyNum + "/" + GlobalData.listCompanyInfo [value].CompanyNum + "_Product.xml", (byte[] data1) => {
				CommFuns.SaveFile (GlobalData.outerWritePath + "products/" + GlobalData.listCompanyInfo [value].CompanyNum + "/" + GlobalData.listCompanyInfo [value].CompanyNum + "_Product.xml", data1);
				DefaultCommpantInfo (value = value + 1);
			}));
			}
		}

	}

	void ReadHouseCustomizeProfile() {
		// One profile yields three lists, but only the house and scene lists are used to queue
		// files here.
		GlobalData.ReadCustomizeScenes (APIHelper.strProfileCustomizeScenes, ref GlobalData.listBuildCustomize, ref GlobalData.listHouseCustomize, ref GlobalData.listScenesCustomize);
		for (int i = 0; i < GlobalData.listHouseCustomize.Count; i++) {
			if (IsInsideWritePath(GlobalData.listHouseCustomize[i].PicPath) && !File.Exists(GlobalData.outerWritePath+GlobalData.listHouseCustomize[i].PicPath)){
				dataDownTask.AddTask(new DataDownTask.DataTackClass(APIHelper.APIProductURL + GlobalData.listHouseCustomize [i].PicPath, GlobalData.outerWritePath + GlobalData.listHouseCustomize [i].PicPath, ""));
			}
			if (IsInsideWritePath(GlobalData.listHouseCustomize[i].MiniPicPath) && !File.Exists(GlobalData.outerWritePath+GlobalData.listHouseCustomize[i].MiniPicPath)){
				dataDownTask.AddTask(new DataDownTask.DataTackClass(APIHelper.APIProductURL + GlobalData.listHouseCustomize [i].MiniPicPath, GlobalData.outerWritePath + GlobalData.listHouseCustomize [i].MiniPicPath, ""));
			}
		}
		for (int i = 0; i < GlobalData.listScenesCustomize.Count; i++) {
			if (IsInsideWritePath(GlobalData.listScenesCustomize[i].Path) && !File.Exists(GlobalData.outerWritePath+GlobalData.listScenesCustomize[i].Path)){
				dataDownTask.AddTask(new DataDownTask.DataTackClass(APIHelper.APIProductURL + GlobalData.listScenesCustomize [i].Path, GlobalData.outerWritePath + GlobalData.listScenesCustomize [i].Path, ""));	
			}
		}
		ReadPaveProfile ();

	}

	void ReadPaveProfile(){
		GlobalData.ReadPaves (APIHelper.strProfilePaves, ref GlobalData.listPaves);
		for (int i = 0; i < GlobalData.listPaves.Count; i++) {
			if (IsInsideWritePath(GlobalData.listPaves[i].seamPath) && !File.Exists(GlobalData.outerWritePath+GlobalData.listPaves[i].seamPath)){
				dataDownTask.AddTask(new DataDownTask.DataTackClass(APIHelper.APIProductURL + GlobalData.listPaves [i].seamPath, GlobalData.outerWritePath + GlobalData.listPaves [i].seamPath, ""));
			}
			if (IsInsideWritePath(GlobalData.listPaves[i].miniPath) && !File.Exists(GlobalData.outerWritePath+GlobalData.listPaves[i].miniPath)){
				dataDownTask.AddTask(new DataDownTask.DataTackClass(APIHelper.APIProductURL + GlobalData.listPaves [i].miniPath, GlobalData.outerWritePath + GlobalData.listPaves [i].miniPath, ""));
			}
			if (IsInsideWritePath(GlobalData.listPaves[i].path) && !File.Exists(GlobalData.outerWritePath+GlobalData.listPaves[i].path)){
				dataDownTask.AddTask(new DataDownTask.DataTackClass(APIHelper.APIProductURL + GlobalData.listPaves [i].path, GlobalData.outerWritePath + GlobalData.listPaves [i].path, ""));
			}
		}
		ReadPromotionProfile ();
	}

	void ReadPromotionProfile(){
		// Both the house and TC promotion lists queue their Path files from the product URL.
		GlobalData.ReadPromotionInfo (APIHelper.strProfilePromotion,ref GlobalData.listHousePromotion, ref GlobalData.listTCPromotion);
		for (int i = 0; i < GlobalData.listHousePromotion.Count; i++) {
			if (IsInsideWritePath(GlobalData.listHousePromotion[i].Path) && !File.Exists(GlobalData.outerWritePath+GlobalData.listHousePromotion[i].Path)){
				dataDownTask.AddTask(new DataDownTask.DataTackClass(APIHelper.APIProductURL + GlobalData.listHousePromotion [i].Path, GlobalData.outerWritePath + GlobalData.listHousePromotion [i].Path, ""));
			}
		}
		for (int i = 0; i < GlobalData.listTCPromotion.Count; i++) {
			if (IsInsideWritePath(GlobalData.listTCPromotion[i].Path) && !File.Exists(GlobalData.outerWritePath+GlobalData.listTCPromotion[i].Path)){
				dataDownTask.AddTask(new DataDownTask.DataTackClass(APIHelper.APIProductURL + GlobalData.listTCPromotion [i].Path, GlobalData.outerWritePath + GlobalData.listTCPromotion [i].Path, ""));
			}
		}
		StartDownload ();
	}
	/// <summary>
	/// 开始下载加载队列
	/// </summary>
	public void StartDownload(){
		// The queue count becomes the total only now, after every stage has finished adding tasks.
		intAllDownload =dataDownTask.listDataTask.Count;
		dataDownTask.StartDownData ();
	}
	/// <summary>
	/// 完成下载数据
	/// </summary>
	public void DownloadFinish(){
		PlayerPrefs.SetString ("AlreadyData", "");
		// Ends any LoadData still pending in this component before the home-page coroutine starts.
		StopAllCoroutines ();
		StartCoroutine (LoadHomePage ());

	}
	IEnumerator LoadHomePage(){
		yield return new WaitForSeconds (2f);
		// After the 2-second pause, the stored Version is set and the component is disabled.
		// Disabling it stops Update from touching the progress UI.
		PlayerPrefs.SetInt ("Version", MasterControl.intVersion);
		masterControl.OpenHomePage ();
		enabled = false;
	}

	IEnumerator LoadData(string url, System.Action<byte[]> cb) {
		// A URL whose last two characters contain a slash names a directory rather than a file.
		// For example, 'products/12/' is skipped while 'products/12/a.xml' is fetched. A skipped
		// URL makes no request and passes null to the callback, so the chain keeps going.
		if (url.Substring (url.Length - 2, 2).Contains ("/")) {//如果直接是路径，排除
			cb(null);
			yield return false;

		} else {
			// Progress is reset for each request. Update overwrites it while the task component
			// has a request.
			Progress.value = 0;
			www = new WWW (url);
			yield return www;
			Debug.Log ("加载!" + url);
			// On success the bytes go to the callback, which continues the chain.
			if (string.IsNullOrEmpty (www.error)) {
				cb (www.bytes);
			} else {
				// A failed request asks whether to restart the whole profile chain from the top
				// (ContinueDownload true) or to quit.
				MasterControl.OpenHint ("NETWORK_ERROR1", gameObject, "ContinueDownload");
				Debug.Log (www.error);	
            }
      }
	}

	/// <summary>
	/// Accepts a relative path only when it cannot point outside outerWritePath. 'scenes/a.png'
	/// passes, while '/a', '\a', 'C:a' and 'x/../../a' fail. An empty or null path passes, and
	/// callers then test File.Exists on the bare write path.
	/// </summary>
	static bool IsInsideWritePath(string relativePath) {
		if (string.IsNullOrEmpty (relativePath)) {
			return true;
		}
		if (relativePath[0] == '/' || relativePath[0] == '\\' || relativePath.IndexOf (':') >= 0) {
			return false;
		}
		foreach (string part in relativePath.Split ('/', '\\')) {
			if (part == "..") {
				return false;
			}
		}
		return true;
	}

    /// <summary>
    /// Called by name from the hint that LoadData opens. Files saved before the failure stay on
    /// disk, and those guarded by File.Exists are not rewritten.
    /// </summary>
    public void ContinueDownload(bool value) {
        if (value) {
            DownProfile();
        } else {
            Application.Quit();
        }
    }


	void Update(){
		// Only the current request's progress is shown. showInfo is copied only when non-empty, so
		// the last message stays on screen between tasks.
		if (dataDownTask.www != null) {
			Progress.value = dataDownTask.www.progress;
			AllProgress.value = dataDownTask.AllProgress;
			if (dataDownTask.showInfo != "") {
				info.text = dataDownTask.showInfo;
			}

		} else {
			Progress.value = 0;
		}

	}
}
