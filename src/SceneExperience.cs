/*
 * Runs the experience module's function toolbar. Start wires each Toggle to a handler. The
 * handlers switch the shared camera-function id in MasterControl, open or close the product,
 * cut-pave, HP, photograph-pave and save windows, and return the other toggles to their idle state
 * through Restore. Sharing takes one of two paths, chosen by SceneManage.ScreenType. For type 0,
 * the path last passed to FxPath is sent by SMS to the number in txt. For other types, the screen
 * is captured, halved, PNG-encoded and uploaded, and the name the server returns is sent by SMS.
 * Waist-line (腰线) height steps go to a static MaterialOperation that OpenUpDown registers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using FenmeLix;
using UnityEngine;
using UnityEngine.UI;

public class SceneExperience : MonoBehaviour
{
    /// <summary>
    /// Share dialog. The SMS coroutines hide it once a send result arrives, and a failed upload,
    /// fenxguanbi and OpenFuntion also hide it.
    /// </summary>
    public GameObject fenxck;
    /// <summary>
    /// Phone number entered by the user. It is URL-escaped into the smsMob parameter of both SMS
    /// requests.
    /// </summary>
    public InputField txt;
    private Texture2D fenxiangtu;
    //开启相机响应
    public GameObject objCameraResponse;
    //功能开关
    public Toggle toggleAllFuntion;
    public Toggle toggleMoveFuntion;
    public Toggle toggleRotateFuntion;
    public Toggle toggleBreakupFuntion;
    public Toggle toggleHPFuntion;
    public Toggle toggleCutPaveFuntion;
    public Toggle toggleShootingFuntion;
    public Toggle toggleSaveFuntion;
    public Toggle fenXiang;
    //商品窗口
    public GameObject objProductWindow;
    //切铺窗口
    public GameObject objCutPaveWindow;
    //化片窗口
    public GameObject objHPWindow;
    //保存窗口
    public GameObject objSaveScreen;
    //拍铺窗口
    public GameObject objPhotographPave;
    //腰线控制
    public GameObject objYaoXianControl;
    //撤销脚本
    public RepealControl repealControl;
    /// <summary>
    /// These bind native share functions from the player binary itself, through the "__Internal"
    /// library name.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "shareWithImage")]
    private static extern void shareWithImage(Byte[] byteImage, int dataLenth);
    [DllImport("__Internal", EntryPoint = "shareWithPath")]
    private static extern void shareWithPath(String dataPath);
	// Use this for initialization
	void Start ()
	{
	    //全部开启关闭 监听
        toggleAllFuntion.onValueChanged.AddListener(SetAllFuntion);
        //移动
        toggleMoveFuntion.onValueChanged.AddListener(SetMoveFun);
        //旋转
        toggleRotateFuntion.onValueChanged.AddListener(SetRotateFun);
        //打散
        toggleBreakupFuntion.onValueChanged.AddListener(SetBreakupFun);
        //化片
        toggleHPFuntion.onValueChanged.AddListener(SetHPFun);
        //切铺
        toggleCutPaveFuntion.onValueChanged.AddListener(SetCutPaveFun);
        //拍铺
        toggleShootingFuntion.onValueChanged.AddListener(SetShootingFun);
        //保存
        toggleSaveFuntion.onValueChanged.AddListener(SetSaveFun);
        //分享
        fenXiang.onValueChanged.AddListener(Fxduanx);
        //关闭相机响应
        objCameraResponse.SetActive(false);
	}

    /// <summary>
    /// Holds whatever FxPath last received; shareWithPathwin appends it to the SMS text when
    /// ScreenType is 0.
    /// </summary>
    public string fxpath;
    //功能按钮面板
    public GameObject gnank;
    //通知分享上传图片成功
    public void FxPath(string path)
    {
        fxpath = path;
        // Ends the loading state that fxann started before asking SnapshotPro1 for the image.
        MasterControl.LoadingFinish();
    }
    public void Fxduanx(bool vule)
    {
        // Only the switch-on edge starts a share; turning the toggle off does nothing, and
        // SetAllFuntion forces it off when all functions close.
        if (vule)
        {
            fxann();
        }
    }
    //分享点击确认执行的方法，点击确认后判断当前拍照或是样板间
    public void Fxqr()
    {
        // An empty number makes the confirm do nothing, with no hint shown.
        if (!txt.text.Equals(string.Empty))
        {
            if (SceneManage.ScreenType == 0)
            {
                StartCoroutine(shareWithPathwin(fxpath));
            }
            else
            {
                // SetSaveFun ignores false, so this only clears the toggle; the capture starts
                // after MasterControl.CallXCodeFun.
                toggleSaveFuntion.isOn = false;
                MasterControl.CallXCodeFun();
                StartCoroutine(FXSaveScreenToImage());
            }
        }
    }

    //发送短信
    private IEnumerator shareWithPathwin(string values)
    {
        string duanx = "http://utf8.sms.webchinese.cn/?Uid=YOUR_SMS_UID&Key=YOUR_SMS_KEY&smsMob=" + WWW.EscapeURL(txt.text) +
                 "&smsText=%E6%8F%90%E7%A4%BA%E4%BD%A0%E4%B8%8A%E4%BC%A0%E7%9A%84%E5%9B%BE%E7%89%87%E4%BD%8D%E7%BD%AE%E4%B8%BA%EF%BC%9A" + values;
        WWW wwwdx = new WWW(duanx);

        //发送短信
        Debug.Log("sx4");
        // Suspends the coroutine until the GET request finishes; error is non-null when the
        // request failed.
        yield return wwwdx;
        if (wwwdx.error != null)
        {
            fenxck.SetActive(false);
            MasterControl.LoadingFinish();
            // The hint joins the error text, the marker "222" and the typed number.
            MasterControl.OpenHint(wwwdx.error + "222" + txt.text, 2);
            Debug.Log("短信发送错误");
        }
        else
        {
            Debug.Log(wwwdx.text);
            // The gateway body is read as an integer. A positive value counts as sent and shows
            // the BCTP_CG hint; zero or a negative value shows the raw body as the hint.
            int it = int.Parse(wwwdx.text);
            if (it > 0)
            {
                fenxck.SetActive(false);
                MasterControl.LoadingFinish();
                MasterControl.OpenHint("BCTP_CG",GeneralHint.YESONLY);
                Debug.Log("短信已发送" + values);
            }
            else
            {
                fenxck.SetActive(false);
                MasterControl.LoadingFinish();
                MasterControl.OpenHint(wwwdx.text, 2);
                Debug.Log("短信发送错误");
            }
        }
    }

    //取消发送短信
    public void fenxguanbi()
    {
        fenxck.SetActive(false);
    }

    public void fxann()
    {
        // Only ScreenType 0 does work here: loading starts and SnapshotPro1 on this GameObject
        // runs JTVR. For other types the capture happens later in Fxqr.
        if (SceneManage.ScreenType == 0)
        {
            MasterControl.StartLoading();
            gameObject.GetComponent<SnapshotPro1>().JTVR();
        }
        Debug.Log(SceneManage.ScreenType+"=SceneManage.ScreenType");
    }


    //屏幕截屏保存到图片中
    private IEnumerator FXSaveScreenToImage()
    {
        //如果开启了抗锯齿，截取屏幕时关闭
        int n = QualitySettings.antiAliasing;
        // n keeps the previous level so it can be restored after ReadPixels; zeroing it here takes
        // effect on the frames rendered before the capture.
        QualitySettings.antiAliasing = 0;

        // Unity treats a yielded float as an ordinary object and resumes on the next frame.
        yield return 0.2f;
        //等到渲染结束后再开始截图
        yield return new WaitForEndOfFrame();

        //生成图片
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // ReadPixels copies the whole screen from (0,0) into tex; it must follow WaitForEndOfFrame
        // so the frame is fully drawn.
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        yield return tex;
        //上传截图并发短信，SC 压缩编码后销毁截图
        StartCoroutine(SC(tex));
        tex = null;
        //恢复之前的抗锯齿程度
        QualitySettings.antiAliasing = n;

        // Makes the static canvas fully visible again after the capture.
        MasterControl.objStaticCanvas.GetComponent<CanvasGroup>().alpha = 1;
    }

    //压缩图片，上传图片服务器
    private IEnumerator SC(Texture2D fenxiangtu)
	{
        MasterControl.StartLoading();
	    // Halves both sides in place with bilinear filtering; for example, 1920x1080 becomes
	    // 960x540, and integer division turns an odd 1081 into 540.
	    TextureScale.Bilinear(fenxiangtu, fenxiangtu.width/2, fenxiangtu.height/2);
		byte[] bs = fenxiangtu.EncodeToPNG();
        // Only the PNG bytes are needed for the upload, so the texture is destroyed right after
        // encoding.
        Destroy(fenxiangtu);
        fenxiangtu = null;
        WWWForm form = new WWWForm();
        // The PNG goes into the multipart field "file2"; on success the response body is handed to
        // FX.
        form.AddBinaryData("file2", bs);

        WWW www = new WWW("http://203.0.113.10:8080/uploadservice/shangchuan.do", form);
        bs = null;
        Debug.Log("sx2" + www.url);
        yield return www;

        if (www.error != null)
        {
            fenxck.SetActive(false);
            // A failed upload ends loading and shows the error with the marker "111", and no SMS
            // is sent.
            MasterControl.LoadingFinish();
            MasterControl.OpenHint(www.error+"111",GeneralHint.YESONLY);
            Debug.Log(www.error);
        }
        else
        {
            MasterControl.LoadingFinish();
            StartCoroutine(FX(www.text));
            Debug.Log("sx1" + www.text);
        }
    }
    private IEnumerator FX(string values)
    {
        Debug.Log("sx3");
        string[] value = values.Split('@');

        string dx = "http://www.tileshare.example/upload/fenxiangtupian/" + value[1];
        if (value[0].Equals("1"))
        {
            string duanx = "http://utf8.sms.webchinese.cn/?Uid=YOUR_SMS_UID&Key=YOUR_SMS_KEY&smsMob=" + WWW.EscapeURL(txt.text) +
                         "&smsText=%E6%8F%90%E7%A4%BA%E4%BD%A0%E4%B8%8A%E4%BC%A0%E7%9A%84%E5%9B%BE%E7%89%87%E4%BD%8D%E7%BD%AE%E4%B8%BA%EF%BC%9A" + dx;
            WWW wwwdx = new WWW(duanx);


            //发送短信
            Debug.Log("sx4");
            yield return wwwdx;
            if (wwwdx.error != null)
            {
                fenxck.SetActive(false);
                MasterControl.LoadingFinish();
                MasterControl.OpenHint(wwwdx.error + "222" + txt.text, 2);
                Debug.Log("短信发送错误");
            }
            else
            {
                Debug.Log(wwwdx.text);
                // Same result handling as shareWithPathwin: positive means sent, anything else
                // shows the raw body.
                int it = int.Parse(wwwdx.text);
                if (it > 0)
                {
                    fenxck.SetActive(false);
                    MasterControl.LoadingFinish();
                    MasterControl.OpenHint("BCTP_CG", GeneralHint.YESONLY);
                    Debug.Log("短信已发送" + dx);
                }
                else
                {
                    fenxck.SetActive(false);
                    MasterControl.LoadingFinish();
                    MasterControl.OpenHint(wwwdx.text, 2);
                    Debug.Log("短信发送错误");
                }
            }
        }
    }

    //取消选中商品
    public void CancelSelectProduct()
    {
        objProductWindow.GetComponent<ProductControl>().CancelSelectProduct();
    }

    //商品大图加载完成
    public void ProductLoadedFinish()
    {
        // All four cut and pave scripts on the cut-pave window are told that the large product
        // texture has loaded, so each must be present on that object.
        objCutPaveWindow.GetComponent<CutFuntion>().LoadBigTexFinish();
        objCutPaveWindow.GetComponent<PaveCubeFuntion>().LoadBigTexFinish();
        objCutPaveWindow.GetComponent<PaveSpellingFuntion>().LoadBigTexFinish();
        objCutPaveWindow.GetComponent<PaveTheShopIsStuckFuntion>().LoadBigTexFinish();
    }

    //全部功能开启关闭
    public void SetAllFuntion(bool value)
    {
        // The camera-response object is active exactly when all functions are off.
        objCameraResponse.SetActive(!value);
        if (value)
        {
            gnank.SetActive(true);
            ShowProductWindow();
        }
        else
        {
            Debug.Log("jinlaile`1122");
            HiddenProductWindow();
            CloseHPWindow();
            // Setting isOn fires each handler only if the value changes. Move and rotate reset
            // intCMRFunID, HP closes the HP function, and cut-pave hides its window; shooting,
            // save and share ignore false.
            toggleMoveFuntion.isOn = false;
            toggleRotateFuntion.isOn = false;
            toggleHPFuntion.isOn = false;
            toggleCutPaveFuntion.isOn = false;
            toggleShootingFuntion.isOn = false;
            toggleSaveFuntion.isOn = false;
            fenXiang.isOn = false;
            gnank.SetActive(false);
            Restore();
        }
    }

    //关闭体验模块时将物体与状态恢复到初始值
    private void OnDisable()
    {
        //删除新场景
        DestroyObject(GlobalData.objNewScene);
        // Releases assets that lost their last reference when the new scene object was destroyed.
        Resources.UnloadUnusedAssets();

    }

    //每次打开体验模块时执行的更新
    public void OpenFuntion()
    {
        gameObject.SetActive(true);
        //切铺关闭更新
        if (objCutPaveWindow != null)
        {
            // Each window is checked for null before being reset, so an unassigned window is
            // skipped rather than reset.
            objCutPaveWindow.SetActive(false);
        }
        //化片关闭更新
        if (objHPWindow != null)
        {
            objHPWindow.SetActive(false);
        }
        //保存窗口显示
        if (objSaveScreen != null)
        {
            objSaveScreen.SetActive(true);
        }
        //拍铺关闭更新
        if (objPhotographPave != null)
        {
            objPhotographPave.SetActive(false);
        }

        //初始化撤销脚本
        repealControl.Reduction();
        //关闭腰线
        objYaoXianControl.SetActive(false);
        //分享窗口关闭更新
        fenxck.SetActive(false);
        //开启商品脚本
        OpenProduct();
        //每次重新打开体验模块时重新显示商品窗口
        ShowProductWindow();
    }

    //设置腰线控制
    public void SetYaoxianControl(bool value)
    {
        objYaoXianControl.SetActive(value);
    }

    //显示商品窗口
    public void ShowProductWindow()
    {
        
        // If the master toggle was off, this fires SetAllFuntion(true), which activates gnank and
        // calls back here. The nested call finds the toggle already on, so it goes straight to
        // ShowWindow, and ShowWindow then runs once more here.
        toggleAllFuntion.isOn = true;
        objProductWindow.GetComponent<ProductControl>().ShowWindow();
    }

    //隐藏商品窗口
    public void HiddenProductWindow()
    {
        objProductWindow.GetComponent<ProductControl>().HiddenWindow();
    }

    //开启商品脚本
    public void OpenProduct()
    {
        objProductWindow.GetComponent<ProductControl>().OpenScript();
    }

    //关闭商品脚本
    public void CloseProduct()
    {
        //初始化功能按钮状态
        Restore();
        //关闭商品窗口
        objProductWindow.SetActive(false);
    }

    //初始化功能按钮状态
    public void Restore()
    {
        Debug.Log("asdadadasda");
        // 0 is the idle camera function; SetMoveFun uses 2 and SetRotateFun uses 3.
        MasterControl.intCMRFunID = 0;
        RestoreToggle();
        CancelSelectProduct();
        // Clearing the current product texture means no product stays applied after a reset.
        GlobalData.texCurrentProduct = null;
        objYaoXianControl.SetActive(false);
    }

    //初始化功能按钮状态
    public void RestoreToggle()
    {

        // Turning these off runs their handlers, which set intCMRFunID to 0 again.
        toggleMoveFuntion.isOn = false;
        toggleRotateFuntion.isOn = false;
    }

    //设置物体移动功能
    public void SetMoveFun(bool value)
    {
        if (value)
        {
            // Move and rotate exclude each other. Turning rotate off fires SetRotateFun(false),
            // which writes 0 before the next line writes 2, so this order must be kept.
            toggleRotateFuntion.isOn = false;
            //切换相机功能类型
            MasterControl.intCMRFunID = 2;
        }
        else
        {
            //切换相机功能类型
            MasterControl.intCMRFunID = 0;
        }
    }

    //设置物体旋转功能
    public void SetRotateFun(bool value)
    {
        if (value)
        {
            // Same exclusion as in SetMoveFun: the move handler writes 0 first, then 3 is written.
            toggleMoveFuntion.isOn = false;
            //切换相机功能类型
            MasterControl.intCMRFunID = 3;
        }
        else
        {
            //切换相机功能类型
            MasterControl.intCMRFunID = 0;
        }
    }

    //设置打散开关
    public void SetBreakupFun(bool value)
    {
        // The breakup toggle maps directly onto MasterControl.isGroupPave.
        MasterControl.isGroupPave = value;
    }

    //化片
    public void SetHPFun(bool value)
    {
        if (value)
        {
            // Each switch-on flips boolHPButton. The Toggle component is enabled only while the
            // flag is true, and the HP object reference is cleared so that CreateHP registers a
            // fresh quad.
            MasterControl.boolHPButton = !MasterControl.boolHPButton;
            GlobalData.objHPGameObject = null;
            toggleHPFuntion.enabled = MasterControl.boolHPButton;
            if (MasterControl.boolHPButton)
            {
                objHPWindow.GetComponent<HPFuntion>().OpenHPFuntion();
                CloseHPWindow();
            }
            // Restore runs whichever way the flag flipped.
            Restore();
        }
        else
        {
            MasterControl.boolHPButton=false;
            objHPWindow.GetComponent<HPFuntion>().CloseHPFuntion();
        }
    }

    //切铺
    public void SetCutPaveFun(bool value)
    {

       
        // On switch-on the toggle is reset to false, which re-enters this method and deactivates
        // the window again. OpenCutPaveWindow is therefore called after that deactivation.
        objCutPaveWindow.SetActive(value);
        if (value)
        {
            Restore();
            toggleCutPaveFuntion.isOn = false;
            objCutPaveWindow.GetComponent<CutPaveControl>().OpenCutPaveWindow();
        }
    }

    //拍铺
    public void SetShootingFun(bool value)
    {
        if (value)
        {
            //清除测试数据
            GlobalData.curentProductStruct = new ProductShowStruct();
            GlobalData.texCurrentProduct = null;
            Restore();
            //开启拍铺窗口
            objPhotographPave.GetComponent<PhotographPave>().OpenPhotographPaveFun();
            // Resetting the toggle makes it behave like a button; the false event that follows is
            // ignored.
            toggleShootingFuntion.isOn = false;
        }
    }

    //保存
    public void SetSaveFun(bool value)
    {
        //保存功能
        if (value)
        {
            //初始化功能按钮状态
            Restore();
            //正在保存时不执行操作
            if (!SaveShareFuntion.isSave)
            {
                objSaveScreen.GetComponent<SaveShareFuntion>().OpenSaveFun();
            }
            toggleSaveFuntion.isOn = false;
        }
    }

    //化片方法
    public void OpenHPWindow()
    {
        objHPWindow.GetComponent<HPFuntion>().OpenHPWindow();
       
    }
    public void CloseHPWindow()
    {
        objHPWindow.SetActive(false);
    }
    //腰线窗口
    private static MaterialOperation materialOperation;
    /// <summary>
    /// The field is static, so every SceneExperience shares the last MaterialOperation registered;
    /// the log prints the previous one before it is replaced.
    /// </summary>
    public void OpenUpDown(MaterialOperation materialOperation)
    {
        Debug.Log("zs++++++++++Q"+SceneExperience.materialOperation);
        SceneExperience.materialOperation = materialOperation;
    }
    //腰线按钮
    public void YaoXianUP()
    {
        // Each press moves the rect by 0.01 through nowChangeRectY; OpenUpDown must have
        // registered a MaterialOperation first.
        materialOperation.nowChangeRectY(0.01f);
    }
    public void YaoXianDown()
    {
        materialOperation.nowChangeRectY(-0.01f);
    }
    
    //创建一个HP窗口
    public void CreateHP(Vector3 V3Position,Vector3 V3Normal,bool isHP,int HPWidth,int HPHeight)
    {
        // The SceneExperience held by the object tagged MasterControl gets its HP toggle cleared
        // below. When that is this instance, the later assignment at the end fires nothing.
        GameObject objSceneExperience =GameObject.FindWithTag("MasterControl").GetComponent<MasterControl>().objSceneExperience;

        GameObject objNewObject = GameObject.CreatePrimitive(PrimitiveType.Quad);
        objNewObject.renderer.material.shader = Shader.Find("Transparent/Cutout/Diffuse");
        objNewObject.transform.parent = GlobalData.objNewScene.transform;
        objNewObject.tag = "HP";
        // Position is in objNewScene's local space and is pushed 0.015 along the normal so the
        // quad sits just off the surface; for example, (1,0,2) with normal (0,0,-1) becomes
        // (1,0,1.985).
        objNewObject.transform.localPosition = V3Position + V3Normal * 0.015f;
        // A Unity quad's visible side faces its local -Z, so setting forward to the inverse normal
        // turns that side along the normal.
        objNewObject.transform.forward = -V3Normal;
        objNewObject.AddComponent<MaterialOperation>();
        MaterialOperation materialOperation = objNewObject.GetComponent<MaterialOperation>();
        // isHP selects the huapian classify model; otherwise the model is all.
        if (isHP)
        {
            materialOperation.classify_model = FenmeLix.Classify_Model.huapian;
        }
        else
        {
            materialOperation.classify_model = FenmeLix.Classify_Model.all;
        }
        materialOperation.width = HPWidth;
        materialOperation.height = HPHeight;
        // Registered as the current HP object, which SetHPFun clears on its next switch-on.
        GlobalData.objHPGameObject = objNewObject;
        objSceneExperience.GetComponent<SceneExperience>().toggleHPFuntion.isOn = false;

        toggleHPFuntion.isOn = false;
        OpenHPWindow();
    }
}
