/*
 * Downloads one company's product data for a single list row. StartDownload asks UserHelper for a
 * product server. GetProductServer receives the reply through EventDispatcher's APIEvent, keeps
 * the address, and fetches the company's product profile into GlobalData.outerWritePath and
 * GlobalData.listDownProductShow. SetDataDownTask then queues the files not yet on disk on the
 * DataDownTask component, whose finish event calls DownloadFinish. Finishing, deleting an active
 * row or a failed profile fetch each send "DownNextCompany" upward so the parent starts the next
 * row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FenmeLix;
using Object = UnityEngine.Object;
using VeldaTec.Common;

public class ProductDown : MonoBehaviour
{
	public Slider slider;
	public Slider Progress;
	public Text name;
	public Text textDownInfo;
	public Button buttonDelete;

	public CompanyInfoStruct companyInfoStruct;
	/// <summary>
	/// Stage: 0 waiting, 1 server address requested, 2 file tasks running, 3 finished.
	/// </summary>
	private int intDownProgress = 0;
	/// <summary>
	/// This row's index in the parent's list; the next row's index is this plus one.
	/// </summary>
	private int thisvalue;
	private WWW www;
	string ServerUrl;
	DataDownTask dataDownTask = null;
	private int intAllDownload = 2;

	void Start()
	{
		// An existing DataDownTask is reused, and only a newly added one gets the finish handler
		// here; OnEnable attaches it on later enables.
		if ((dataDownTask = gameObject.GetComponent<DataDownTask>()) == null) 
		{
			dataDownTask = gameObject.AddComponent<DataDownTask> ();
			dataDownTask.TackFinishEvent += DownloadFinish;
		}
		
		buttonDelete.onClick.AddListener (DeleteDownload);
	}

	public void WaitDownload()
	{
		intDownProgress = 0;
		slider.value = 0;
		slider.interactable = false;
		name.text = companyInfoStruct.Name;
	}

	void GetProductServer(string funName, bool bSucess, string resultTxt)
	{
		int resultType = 2;
		// Every enabled row hears every API reply, so the name and stage checks keep only the
		// reply this row is waiting for.
		if (funName == "GetProductServer"&&intDownProgress == 1) {
			if(!bSucess){
				return;
			}
			UserHelper.instance.ParseGetProductServer (resultTxt,ref resultType,ref ServerUrl);
			switch (resultType) {
			case (int)APIFunc.APIReturnCode.ApiReturn_Suess:
				if (ServerUrl != string.Empty) {
					DownProductProfile ();
				}
				break;
			case (int)APIFunc.APIReturnCode.ApiReturn_OtherError:
				Debug.LogError ("!!!!!");
				break;
			default:
				Debug.LogError ("!!!!!");
				break;
			}
		}
	}

	void DownProductProfile(){
		// CompanyNum 12 gives products/12/12_Product.xml, fetched from ServerUrl plus that path
		// and saved under outerWritePath plus that path.
		if (!IsInsideWritePath ("products/" + companyInfoStruct.CompanyNum + "/"+ companyInfoStruct.CompanyNum +"_Product.xml")) {
			return;
		}
		StartCoroutine (LoadData (ServerUrl + "products/" + companyInfoStruct.CompanyNum + "/"+ companyInfoStruct.CompanyNum +"_Product.xml",(byte[] wwwData) => {
			CommFuns.SaveFile(GlobalData.outerWritePath+ "products/" + companyInfoStruct.CompanyNum + "/"+ companyInfoStruct.CompanyNum +"_Product.xml",wwwData);
			if(DataManage.ReadProductProfile("products/" + companyInfoStruct.CompanyNum + "/"+ companyInfoStruct.CompanyNum +"_Product.xml",ref GlobalData.listDownProductShow))
			{
				SetDataNumber();
			}
		}));
	}

	void SetDataNumber(){
		SetDataDownTask ();
		intAllDownload = dataDownTask.listDataTask.Count;
		intDownProgress = 2;
		dataDownTask.StartDownData ();
	}

	/// <summary>
	/// Accepts relativePath only if outerWritePath joined with it resolves inside that folder. The
	/// trailing separator stops a base of /data/app from accepting /data/apple/x, and '../etc/x'
	/// under /data/ resolves to /etc/x and is refused. Resolution errors return false.
	/// </summary>
	private static bool IsInsideWritePath(string relativePath)
	{
		if (relativePath == null) {
			return false;
		}
		try {
			string basePath = GlobalData.outerWritePath;
			string root = Path.GetFullPath (string.IsNullOrEmpty (basePath) ? "." : basePath);
			root = root.TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath (basePath + relativePath);
			return full.StartsWith (root, System.StringComparison.Ordinal);
		} catch (System.Exception) {
			return false;
		}
	}

	void SetDataDownTask(){
		// Mini, product, texture and each effect picture path are queued unless already on disk,
		// so a repeated run fetches only what is missing.
		for (int i = 0; i < GlobalData.listDownProductShow.Count; i++) {
			if (IsInsideWritePath (GlobalData.listDownProductShow [i].MiniPath) && !File.Exists (GlobalData.outerWritePath + GlobalData.listDownProductShow [i].MiniPath)) {
				dataDownTask.AddTask (new DataDownTask.DataTackClass (ServerUrl + GlobalData.listDownProductShow [i].MiniPath, GlobalData.outerWritePath + GlobalData.listDownProductShow [i].MiniPath, string.Empty));
				
			}
			if (IsInsideWritePath (GlobalData.listDownProductShow [i].ProductPath) && !File.Exists (GlobalData.outerWritePath + GlobalData.listDownProductShow [i].ProductPath)) {
				dataDownTask.AddTask (new DataDownTask.DataTackClass (ServerUrl + GlobalData.listDownProductShow [i].ProductPath, GlobalData.outerWritePath + GlobalData.listDownProductShow [i].ProductPath, string.Empty));
				
			}
			if (IsInsideWritePath (GlobalData.listDownProductShow [i].TexturePath) && !File.Exists (GlobalData.outerWritePath + GlobalData.listDownProductShow [i].TexturePath)) {
				dataDownTask.AddTask (new DataDownTask.DataTackClass (ServerUrl + GlobalData.listDownProductShow [i].TexturePath, GlobalData.outerWritePath + GlobalData.listDownProductShow [i].TexturePath, string.Empty));
				
			}
			if (GlobalData.listDownProductShow [i].EffectPicturePath.Length > 0) {
				for (int a = 0; a < GlobalData.listDownProductShow [i].EffectPicturePath.Length; a++) {
					if (IsInsideWritePath (GlobalData.listDownProductShow [i].EffectPicturePath[a]) && !File.Exists (GlobalData.outerWritePath + GlobalData.listDownProductShow [i].EffectPicturePath[a])) {
						dataDownTask.AddTask (new DataDownTask.DataTackClass (ServerUrl + GlobalData.listDownProductShow [i].EffectPicturePath[a], GlobalData.outerWritePath + GlobalData.listDownProductShow [i].EffectPicturePath[a], string.Empty));
						
					}
				}
			}
		}
	}

	public void StartDownload(int value)
	{
		thisvalue = value;
		intDownProgress = 1;
		StartCoroutine (UserHelper.instance.GetProductServer(UserHelper.instance.sessionID, companyInfoStruct.CompanyNum));
	}

	public void DeleteDownload()
	{
		// Stages 1 and 2 mean this row is the chain's current one, so the next row is started
		// before removal; += also changes thisvalue.
		if (intDownProgress >= 1 && intDownProgress < 3) {
			GlobalData.DeleteCompanyInfo (companyInfoStruct);
			SendMessageUpwards("DownNextCompany", thisvalue+=1);
		}
		// The row is destroyed only when DataManage reports the company data removed.
		if (DataManage.DeleteCompanyData (companyInfoStruct)) {
			SendMessageUpwards ("SetSpriteProductState");
			Destroy (gameObject);
		}

	}

	public void DownloadFinish()
	{
		intDownProgress = 3;
		slider.value = 100;
		GlobalData.AddCompanyInfo (companyInfoStruct, APIHelper.strProfileCompanyInfo);
		DataManage.DeleteCompanyData (companyInfoStruct);
		SendMessageUpwards("DownNextCompany", thisvalue+=1);
		SendMessageUpwards ("SetSpriteProductState");
		// The row stays three seconds so the full bar remains visible.
		this.StartCoroutine(WaitDestroy(3.0f));
	}

	IEnumerator WaitDestroy(float value){
		yield return new WaitForSeconds(value);
		Destroy(gameObject);
	}

IEnumerator LoadData(string url, System.Action<byte[]> cb)
	{
		// A URL whose last two characters contain '/', such as one ending in '/' or '/a', is
		// treated as naming no file, and the callback gets null.
		if (url.Substring (url.Length - 2, 2).Contains ("/")) {
			cb (null);
			yield break;
		}
		Progress.value = 0;
		www = new WWW (url);
		yield return www;
		Debug.Log ("加载!" + url);
		if (string.IsNullOrEmpty(www.error))
		{
			cb(www.bytes);
			yield break;
		}
		//产品配置文件下载失败时回到等待状态, 下载下一个
		intDownProgress = 0;
		SendMessageUpwards("DownNextCompany", thisvalue + 1);
	}

	void Update()
	{
		// Bars update only while DataDownTask's www is set; an AllProgress of 0.42 shows as 42%.
		if (dataDownTask.www != null) {
			Progress.value = dataDownTask.www.progress*100.0f;
			slider.value = dataDownTask.AllProgress*100.0f;
			textDownInfo.text = slider.value+"%";
		}else
		{
			Progress.value = 0;
		}
	}

	void OnEnable()
	{
		EventDispatcher.instance.APIEvent += GetProductServer;
		//再次启用时重新订阅OnDisable取消的完成事件(首次由Start订阅)
		if (dataDownTask != null) {
			dataDownTask.TackFinishEvent += DownloadFinish;
		}
	}
	
	void OnDisable()
	{
		// Paired with OnEnable so a disabled row ignores API replies and task completion.
		EventDispatcher.instance.APIEvent -= GetProductServer;
		dataDownTask.TackFinishEvent -= DownloadFinish;
	}
}
