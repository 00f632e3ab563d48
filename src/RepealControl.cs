/*
 * Manages undo and redo of texture changes and of showing or hiding an object, using two lists
 * whose index 0 holds the newest entry. The Undo and Redo buttons are interactable only while
 * their list has entries. Undo takes listUndo[0], reverses it, pushes the opposite action onto
 * listRedo through AddAction and removes the entry; Redo is the mirror image into listUndo.
 * Texture entries reload the stored image asynchronously, so the entry is removed and the reverse
 * action recorded only after a successful load. Start must run first: it resets state and sets the
 * static instance that AddAction uses.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using FenmeLix;
using UnityEngine.UI;
using System;

public class RepealControl : MonoBehaviour
{
	public List<OperationInfoStruct> listUndo;
	public List<OperationInfoStruct> listRedo;

	//撤销按钮
	public Button buttonUndo;
	//重做按钮
	public Button buttonRedo;
	private SceneExperience sceneExperience;
	
	/// <summary>
	/// Set in Start; AddAction is static and calls AddUndo or AddRedo on this instance, so calling
	/// it before Start fails.
	/// </summary>
	private static RepealControl repealControl;


	public  void Start (){
		sceneExperience = GameObject.FindWithTag ("sceneExperience").GetComponent<SceneExperience>();
		//列表初始化
		Reduction();
		//监听点击撤销按钮
		buttonUndo.onClick.AddListener(Undo);
		//监听点击重做按钮
		buttonRedo.onClick.AddListener(Redo);
		repealControl = gameObject.GetComponent<RepealControl>();
	}
	/// <summary>
	/// 按钮和列表初始化
	/// </summary>
	public void Reduction(){
		//初始化列表
		listUndo = new List<OperationInfoStruct>();
		listRedo = new List<OperationInfoStruct>();
		//关闭按钮
		buttonUndo.interactable=false;
		buttonRedo.interactable=false;
		
		// Clearing the history also deletes the saved images in the undo folder and restarts file
		// numbering at 0, so later saves reuse names from 0 upward.
		if (Directory.Exists (GlobalData.outerWritePath + APIHelper.strUndoSaveFolder)) {
			CommFuns.DeleteFile (GlobalData.outerWritePath + APIHelper.strUndoSaveFolder);
		}
		APIHelper.strSaveName = 0;
	}


	//函数：增加一个undo动作
	public void AddUndo(OperationInfoStruct value)
	{

		// Contains uses the element type's equality, so an entry equal to one already listed is
		// not added again; the button is still enabled whenever the list is non-empty.
		if (!listUndo.Contains(value)) 
		{
			//添加的是被修改对象的信息
			//添加到首层，以后在进行取出首层值
			listUndo.Insert(0, value);

		}
		if (listUndo.Count > 0) 
		{
			//打开撤销按钮
			buttonUndo.interactable = true;
		}
	}



	//函数：去掉一个Undo动作
	public void SubUndo(OperationInfoStruct value)
	{ 

		if (listUndo.Contains(value)) 
		{
			//去除的动作
			listUndo.Remove(value);
		}
		if (listUndo.Count <= 0) 
		{
			//关闭撤销按钮 不可用
			buttonUndo.interactable = false;
		}
	}



	//函数：增加一个redo动作
	public void AddRedo(OperationInfoStruct value)
	{

		if (!listRedo.Contains(value)) 
		{
			//添加的是被修改对象的信息
			listRedo.Insert(0, value);

		}
		if (listRedo.Count > 0)
		{
			//打开重做按钮
			buttonRedo.interactable = true;
		}
	}



	//函数：去掉一个Redo动作
	public void SubRedo(OperationInfoStruct value)
	{ 

		if (listRedo.Contains(value)) 
		{
			//去除的动作
			listRedo.Remove(value);
		}
		if (listRedo.Count <= 0) 
		{
			//关闭重做按钮
			buttonRedo.interactable = false;
		}
	}


	/// <summary>
	/// 执行undo 操作后清除 redo 操作
	/// </summary>
	public void CleanRedo(){
		listRedo.Clear ();
		buttonRedo.interactable = false;
	}


	//更改贴图的撤销add
	public static void AddAction(OperationClassify operClassify, GameObject obj, ProductShowStruct productShow = default(ProductShowStruct), bool isGroup = false, Vector3 v3UV = default(Vector3), Vector3 v3Obj = default(Vector3), bool isUndo = true)
	{	
		
		// Packs the arguments into one entry; isUndo true pushes it to listUndo, false to
		// listRedo, and omitted arguments leave their fields at default values.
		OperationInfoStruct undoTemp=new OperationInfoStruct();
		undoTemp.operationClassify = operClassify;
		undoTemp.targetObj = obj;
		undoTemp.changeProductShow=productShow;
		undoTemp.IsGroup = isGroup;
		undoTemp.V3UV = v3UV;
		undoTemp.V3Obj = v3Obj;
		if(isUndo){
			repealControl.AddUndo(undoTemp);
		}
		else{
			repealControl.AddRedo(undoTemp);
		}
	}




	/// <summary>
	/// 撤销Undo
	/// </summary>
	public void Undo()
	{
		//获取撤销队列的首
		OperationInfoStruct oper = listUndo [0];

		//先让按钮不可点击，知道撤销图片全部替换完
		buttonUndo.interactable=false;
		// The entry was read from index 0 above, which needs a non-empty list; the button is
		// disabled whenever the list empties.
		switch (oper.operationClassify) {
			case OperationClassify.ChangeTexture:

			//取出当前贴图 存入结构体
			GlobalData.curentProductStruct = oper.changeProductShow;
				// The global record is set before loading so the border check and size defaults
				// below use the restored record; on a failed load the entry stays in listUndo and
				// can be tried again.
				StartCoroutine (LoadBigTex (oper.changeProductShow.TexturePath, www => {
					
					if (www != null) {
						Texture2D tex = new Texture2D (2, 2, TextureFormat.ARGB4444, true){
							filterMode = FilterMode.Trilinear,
							mipMapBias = -0.5f,
							anisoLevel = 9
						};
						www.LoadImageIntoTexture(tex);
						
						//旧版本 先做处理
						if (GlobalData.curentProductStruct.ZFBool != 0&&!transform.parent.GetComponent<SceneExperience>().objCutPaveWindow.activeSelf )
						{
							// A record with a nonzero ZFBool gets a 3-pixel border, except while
							// the cut window is open.
							AddZF(ref tex,3,new Color(1f,0.99607843f,0.96862745f,1f));
						}
						GlobalData.texCurrentProduct = tex;
						//保存版本作重新调整重置
						if(GlobalData.curentProductStruct.PicSizeW==0){
							// A zero size is replaced by the loaded image's own size, e.g. a
							// 640×480 image gives PicSizeW 640 and PicSizeH 480.
							GlobalData.curentProductStruct.PicSizeW = tex.width; 
						}
						if(GlobalData.curentProductStruct.PicSizeH==0){
							GlobalData.curentProductStruct.PicSizeH = tex.height; 
						}
						// The redo entry recorded below takes the target's InfoRecord record as it
						// is at this moment, so Redo can reload that image later.
						MasterControl.intCMRFunID = 1;
						
						tex=null;
						Destroy(tex);
						www.Dispose();
						MasterControl.LoadingFinish();
						//作为redo 动作储存
						AddAction (OperationClassify.ChangeTexture, oper.targetObj, oper.targetObj.GetComponent<InfoRecord>().productShowStruct, MasterControl.isGroupPave,new Vector3(),new Vector3(),false);	
						//直接赋值 调用函数
						sceneExperience.SetBreakupFun(oper.IsGroup);

						//对相对材质 添加反射球
						oper.targetObj.GetComponent<MaterialOperation>().SetTextureControl();
						//做完undo 去除该动作
						SubUndo(oper);
					}
					//贴图加载完（或失败）后才重新打开撤销按钮
					buttonUndo.interactable = listUndo.Count > 0;
					
				}));

				return;
			case OperationClassify.CreatHP:

			//回退上一步是 创建 redo 加入删除动作
			AddAction(OperationClassify.DeleteHP,oper.targetObj, oper.targetObj.GetComponent<InfoRecord>().productShowStruct,MasterControl.isGroupPave,new Vector3(),new Vector3(),false);
			//同时执行删除动作
			oper.targetObj.GetComponent<InfoRecord>().OnDoNotShow();
			// Undoing a creation clears the texture and deactivates the object without destroying
			// it, so the DeleteHP entry can activate it again.
			oper.targetObj.SetActive(false);
			
			Resources.UnloadUnusedAssets ();
			//资源删除
			sceneExperience.CloseHPWindow();
			//做完undo 去除该动作
			SubUndo(oper);
			break;
			case OperationClassify.DeleteHP:
			//回退上一步是 删除 redo 加入创建动作
			oper.targetObj.SetActive(true);
			//同时执行创建动作
			oper.targetObj.GetComponent<InfoRecord>().OnDoShow();
			GlobalData.objHPGameObject = oper.targetObj;
			sceneExperience.OpenHPWindow();
			// The reverse CreatHP entry carries an empty record, since undoing a creation only
			// hides the object.
			AddAction(OperationClassify.CreatHP,GlobalData.objHPGameObject, new ProductShowStruct(),false,new Vector3(),new Vector3(),false);
			//做完undo 去除该动作
			SubUndo(oper);
			break;


		}
		// A texture undo returns above and enables the button again only once its load ends.
		buttonUndo.interactable=true;
		if (listUndo.Count <= 0)
		{
			//关闭撤销按钮 不可用
			buttonUndo.interactable=false;
		}
		

	}

	/// <summary>
	/// 恢复Redo
	/// </summary>
	public void Redo(){

		//获取恢复队列的首
		OperationInfoStruct oper = listRedo [0];
		//先让按钮不可点击，知道撤销图片全部替换完
		buttonRedo.interactable=false;	
		// Each case applies listRedo[0] and records the reverse action in listUndo.
		switch (oper.operationClassify ) {
		case OperationClassify.ChangeTexture:
			//存入结构体
			GlobalData.curentProductStruct = oper.changeProductShow;
			// On success the reverse ChangeTexture entry goes to listUndo; on failure the entry
			// stays in listRedo and only the button state is refreshed.
			StartCoroutine (LoadBigTex (oper.changeProductShow.TexturePath, www => {
				
				if (www != null) {
					Texture2D tex = new Texture2D (2, 2, TextureFormat.ARGB4444, true){
						filterMode = FilterMode.Trilinear,
						mipMapBias = -0.5f,
						anisoLevel = 9
					};
					www.LoadImageIntoTexture(tex);
					
					//旧版本 先做处理
					if (GlobalData.curentProductStruct.ZFBool != 0 && !transform.parent.GetComponent<SceneExperience>().objCutPaveWindow.activeSelf) {
						AddZF (ref tex,3,new Color(1f,0.99607843f,0.96862745f,1f));
					}
					
					GlobalData.texCurrentProduct = tex;
					//保存版本作重新调整重置
					if (GlobalData.curentProductStruct.PicSizeW == 0) {
						GlobalData.curentProductStruct.PicSizeW = tex.width; 
					}
					if (GlobalData.curentProductStruct.PicSizeH == 0) {
						GlobalData.curentProductStruct.PicSizeH = tex.height; 
					}
					MasterControl.intCMRFunID = 1;
					
					tex=null;
					Destroy(tex);
					www.Dispose();
					MasterControl.LoadingFinish();
					//作为undo 动作储存
					AddAction (OperationClassify.ChangeTexture, oper.targetObj, oper.targetObj.GetComponent<InfoRecord>().productShowStruct, MasterControl.isGroupPave ,new Vector3(),new Vector3(),true);	
					//直接赋值 调用函数
					sceneExperience.SetBreakupFun(oper.IsGroup);
					//对相对材质 添加反射球
					oper.targetObj.GetComponent<MaterialOperation>().SetTextureControl ();
					//做完redo 去除该动作
					SubRedo(oper);
				}
				//贴图加载完（或失败）后才重新打开重做按钮
				buttonRedo.interactable = listRedo.Count > 0;
				
			}));
			return;
			
			
		case OperationClassify.DeleteHP:		
			//回退上一步是 创建 redo 加入创建动作
			//同时执行创建动作
			oper.targetObj.SetActive(true);
			oper.targetObj.GetComponent<InfoRecord>().OnDoShow();
			GlobalData.objHPGameObject = oper.targetObj;
			sceneExperience.OpenHPWindow();
			AddAction(OperationClassify.CreatHP,GlobalData.objHPGameObject, new ProductShowStruct(),false,new Vector3(),new Vector3(),true);
			//做完redo 去除该动作
			SubRedo(oper);
			break;
			
			
		case OperationClassify.CreatHP:
			//回退上一步是 删除 加入创建redo动作
			AddAction(OperationClassify.DeleteHP,oper.targetObj, oper.targetObj.GetComponent<InfoRecord>().productShowStruct,MasterControl.isGroupPave,new Vector3(),new Vector3(),true);
			//同时执行删除动作
			oper.targetObj.GetComponent<InfoRecord>().OnDoNotShow();
			oper.targetObj.SetActive(false);
			Resources.UnloadUnusedAssets ();
			//资源删除
			sceneExperience.CloseHPWindow();
			//做完redo 去除该动作
			SubRedo(oper);
			break;



		}
		buttonRedo.interactable=true;
		if (listRedo.Count <= 0)
		{
			//关闭重做按钮 不可用
			buttonRedo.interactable=false;
		}

	}


	//异步加载大图
	private IEnumerator LoadBigTex(string path,Action<WWW> cb) {
		//释放内存
		Resources.UnloadUnusedAssets ();
		
		if (Application.platform == RuntimePlatform.OSXEditor) {
			path ="file://"+GlobalData.outerWritePath + path;
		}
		else if(Application.platform == RuntimePlatform.IPhonePlayer){
			path ="file://"+GlobalData.outerWritePath + path;
		}
		
		WWW productWWW = new WWW(path);
		yield return productWWW;
		// The callback gets the WWW on success and null on error; Undo and Redo dispose it after
		// use.
		if (productWWW.error == null) {
			cb(productWWW);
			yield return true;
		}
		else{
			cb(null);
			yield return Resources.UnloadUnusedAssets ();
		}
	}


	//增加周围装饰
	private void AddZF(ref Texture2D originalTexture,int gapWidth,Color gapColor)
	{
		
		// Builds a copy gapWidth pixels wider and taller: e.g. 100×80 with gap 3 gives 103×83,
		// columns 0-2 and rows 80-82 take gapColor, and the original fills x 3-102, y 0-79, so the
		// border lies on the left and top edges only.
		Texture2D tex = new Texture2D (originalTexture.width + gapWidth, originalTexture.height + gapWidth, TextureFormat.ARGB4444, true){
			filterMode = FilterMode.Trilinear,
			mipMapBias = -0.5f,
			anisoLevel = 9
		};
		//第一个 左垂直条
		if (gapWidth != 0) {
			Debug.Log(1+":"+gapColor);
			// Here y runs over the x coordinate and x over the y coordinate, as the SetPixel
			// argument order shows.
			for (int y = 0; y < gapWidth; y++) {
				for (int x = 0; x < originalTexture.height + gapWidth; x++) {
					tex.SetPixel (y, x, gapColor);
				}
			}
			//第二个 上水平条
			Debug.Log(2+":"+gapColor);
			for (int y = originalTexture.height; y < originalTexture.height + gapWidth; y++) {
				for (int x = gapWidth; x < originalTexture.width + gapWidth; x++) {
					tex.SetPixel (x, y, gapColor);
				}
			}
		}
		Color[] col = originalTexture.GetPixels(0, 0, originalTexture.width, originalTexture.height);
		tex.SetPixels (gapWidth, 0, originalTexture.width, originalTexture.height, col);
		
		tex.Apply ();
		// The caller's texture variable is replaced through ref with the bordered copy.
		originalTexture = tex;
		tex=null;
		col=null;
	}
}
