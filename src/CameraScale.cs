/*
 * Fits 4:3 scene views onto any screen by shrinking camera viewports and setting the canvas scaler
 * match mode. Start compares the screen's height/width with 768/1024. Taller screens count as
 * narrow and get a full-width, 4:3-height viewport; the others count as broad and get a
 * full-height, 4:3-width one. Start stores the viewport fraction and its pixel size. Once
 * mAssetBundleRequest finishes, Update calls SelfAdaption, which gives every PictureOverlay camera
 * the same viewport and gives each of its FOVChange child cameras a new render texture of that
 * pixel size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraScale : MonoBehaviour
{

    private float height;
    /// <summary>
    /// Viewport height as a fraction of the screen; set only in the narrow case.
    /// </summary>
    private float H;
    private float width;
    /// <summary>
    /// Viewport width as a fraction of the screen; set only in the broad case.
    /// </summary>
    private float W;
    private bool isNarrow;
    private bool isBroad;
    private RenderTexture renderT;
    [HideInInspector]
    public AssetBundleRequest mAssetBundleRequest;
    public List<CanvasScaler> CS = new List<CanvasScaler>();
    public List<Camera> CA = new List<Camera>();
    [HideInInspector]
    public bool RunOneTime = true;

    void Start()
    {

        float CanvasWidth = 1024;    //将canves的宽度在这里设为常量，更改的话在这里改
        float CanvasHeight = 768;    //将canvas的高度在这里设为常量，更改的话在这里改

        float BackWidth = 0;      //最终背景图的高度
        // Example: a screen 1080 wide and 2340 high gives 2.17 > 0.75, so it is narrow. A screen
        // 2340 wide and 1080 high gives 0.46, so it is broad. An exact 4:3 screen is equal, not
        // greater, so it takes the broad branch with W = 1.
        if (Convert.ToSingle(Screen.height) / Screen.width > CanvasHeight / CanvasWidth) //如果手机的宽高比小于为设置的基础宽高比，则说明为窄屏
        {
            isNarrow = true;
            BackWidth = Mathf.RoundToInt(CanvasWidth / Screen.width * Screen.height);        //以Canvas的宽度固定值来设背景宽度，然后求背景的高度就显得很简单
            for (int i = 0; i < CS.Count; i++)        //将全部的cavasScales的宽度一致（UI宽度和长度一致）
            {
                CS[i].matchWidthOrHeight = 0;
            }
            // Example: 1080 wide × 2340 high gives height = 810 px and H ≈ 0.346. The spare 0.654
            // is split with two thirds below the viewport (y ≈ 0.436) and one third above.
            height = Screen.width * 3f / 4f;        //保持场景的宽度不变，长度等于宽度的长度除以固定的显示屏幕的比例1.333，这里的除4分之3其实就是和显示屏的比例对应，除以1.33333相当于乘以0.75
            H = height / Screen.height;

            for (int i = 0; i < CA.Count; i++)       //根据对应比例更改对应PSview的摄像机的大小
            {
                CA[i].rect = new Rect(0, (1 - H) * 2 / 3, 1, H); //例如1，0.446428571451，1， 0.107142857
            }
        }
        else    //同理为宽屏时
        {
            isBroad = true;
            BackWidth = CanvasHeight;    //为宽屏，则给UI设置为高度一致
            for (int i = 0; i < CS.Count; i++)  //设置UI的宽度和高度一致
            {
                CS[i].matchWidthOrHeight = 1;
            }
            // Example: 2340 × 1080 gives width = 1440 px, W ≈ 0.615 and x ≈ 0.256. Two thirds of
            // the spare width lies to the left of the viewport.
            width = Screen.height * 4f / 3f;  //对应的进行数值修改
            W = width / Screen.width;

            for (int i = 0; i < CA.Count; i++)
            {
                CA[i].rect = new Rect((1 - W) * 2 / 3, 0, W, 1);    //例如0.107142857,0， 0.107142857， 1
            }
        }
        print(isNarrow);
    }

    /// <summary>
    /// Relies on Start having set isNarrow or isBroad. Before that both are false and the call
    /// changes nothing.
    /// </summary>
    public void SelfAdaption()
    {
        if (isNarrow)
        {
            print("进入窄");
            PictureOverlay[] pos = GameObject.FindObjectsOfType<PictureOverlay>();

            if (pos != null)
            {
                for (int i = 0; i < pos.Length; i++)
                {
                    //修改摄像机rect
                    pos[i].GetComponent<Camera>().rect = new Rect(0, (1 - H) * 2 / 3, 1, H);

                    //修改反射和阴影
                    FOVChange[] fov = pos[i].GetComponentsInChildren<FOVChange>();
                    print("fov个数" + fov.Length);
                    for (int j = 0; j < fov.Length; j++)
                    {
                        RenderTexture.active = renderT;
                        // Each FOVChange camera gets its own new texture, sized to the viewport in
                        // pixels with a 24-bit depth buffer. The texture on a child named FSCamera
                        // is also stored as rTexture, and the one on YYCamera as sTexture. Each
                        // camera then renders once into its texture.
                        renderT = new RenderTexture(Screen.width, (int)height, 24);
                        fov[j].GetComponent<Camera>().targetTexture = renderT;
                        if (fov[j].gameObject.name == "FSCamera")
                        {
                            print("修改反射");
                            pos[i].rTexture = renderT;
                        }
                        if (fov[j].gameObject.name == "YYCamera")
                        {
                            print("修改阴影");
                            pos[i].sTexture = renderT;
                        }
                        fov[j].GetComponent<Camera>().Render();
                    }
                }
            }
        }
        if (isBroad)
        {
            print("进入宽");
            PictureOverlay[] pos = GameObject.FindObjectsOfType<PictureOverlay>();
            //修改摄像机rect
            if (pos != null)
            {
                for (int i = 0; i < pos.Length; i++)
                {
                    pos[i].GetComponent<Camera>().rect = new Rect((1 - W) * 2 / 3, 0, W, 1);

                    //修改反射和阴影

                    FOVChange[] fov = pos[i].GetComponentsInChildren<FOVChange>();
                    for (int j = 0; j < fov.Length; j++)
                    {
                        RenderTexture.active = renderT;
                        renderT = new RenderTexture((int)width, Screen.height, 24);
                        fov[j].GetComponent<Camera>().targetTexture = renderT;
                        if (fov[j].gameObject.name == "FSCamera")
                        {
                            pos[i].rTexture = renderT;
                        }
                        if (fov[j].gameObject.name == "YYCamera")
                        {
                            pos[i].sTexture = renderT;
                        }

                        fov[j].GetComponent<Camera>().Render();
                    }
                }
            }
        }
    }

    void Update()
    {
        // RunOneTime is cleared before the call, so SelfAdaption runs once per request. Setting it
        // back to true with a finished request runs it again. While the request is null, nothing
        // happens.
        if (mAssetBundleRequest != null && RunOneTime == true && mAssetBundleRequest.isDone)
        {
            RunOneTime = false;


            SelfAdaption();

        }


    }
}
