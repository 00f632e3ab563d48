/*
作用:
  当前产品设计面的交互

*/


using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// Drives the crop-and-decorate panel for the current product picture. LoadBigTexFinish shows the
/// global texture, fits it into a 300×300 edit area and sizes the crop rectangle, and
/// SetLengthAddWidth turns the two typed sizes into that rectangle, either as one piece or as a
/// grid of equal tiles. Three scales are kept in shared fields: texture pixels, design units (the
/// product's PicSizeW/H) and UI units, linked by fRealToZoomWidth/Height and fZoomToUi. ApplyCut
/// maps the rectangle back to pixels, crops the global texture, paints the chosen edge decoration
/// on each tile with AddZF, saves a PNG and updates the product record. The colour, size, type and
/// direction setters only store values that ApplyCut reads later, and CloseWindow resets and hides
/// the panel.
/// </summary>
public class CutFuntion : MonoBehaviour
{
    /*编辑区域大小(默认300*300)*/
    private const int N_OBJ_PIC_WIDTH = 300;
    private const int N_OBJ_PIC_HEIGHT = 300;
    private int nRealPicWidth;      //子片儿真实宽
    private int nRealPicHeight;     //子片儿真实高
    /// <summary>
    /// Design size of the picture, taken from PicSizeW/H or, when that is 0, from the texture's
    /// pixel size; input limits and tile counts are in these units.
    /// </summary>
    private int nZoomPicWidth;      //子片儿编辑宽
    private int nZoomPicHeight;     //子片儿编辑高

    private RectTransform rectObjProductPic;                //子片儿编辑区域
    private RectTransform rectObjCut;                       //裁剪区域
    public RectTransform rectObjPanel;                      //裁剪区域的父容器(大小与rectObjProductPic体积相等)
    public DragPanel dragPanel;                             //拖动脚本  

    /// <summary>
    /// Texture pixels per design unit, e.g. a 2400-pixel texture with PicSizeW 1200 gives 2; it is
    /// 1 when PicSizeW is 0.
    /// </summary>
    private float fRealToZoomWidth;             //真实宽度与编辑Panel宽度比值
    private float fRealToZoomHeight;            //真实高度与编辑Panel高度比值
    private bool IsZoomWidth;					//是否宽度为缩放图的最大边
    /// <summary>
    /// UI units per design unit: 300 divided by the longer design side, so the picture fits the
    /// 300×300 area.
    /// </summary>
    private float fZoomToUi;					//缩放宽度到UI上的比例
    private Vector2 vUiPicSize;					//UI上图片的实际大小
    /// <summary>
    /// Offset that centres the fitted picture along its shorter side; it is also given to
    /// dragPanel.vOffset and subtracted again in ApplyCut.
    /// </summary>
    private Vector2 vUiPicPos;					//UI上图片的实际坐标

    /// <summary>
    /// Width in design units, read from inputLength and clamped in SetLengthAddWidth; the height
    /// comes from inputWidth.
    /// </summary>
    private int nInputVelueW;                    //长度接受赋值变量
    private int nInputVelueH;                    //宽度接受赋值变量

    /// <summary>
    /// Tiles across and down, 1×1 outside multi-tile mode; ApplyCut passes them to AddZF to split
    /// the cropped texture into tiles.
    /// </summary>
    private int nZoomPicNumW;                       //实时子片数量宽
    private int nZoomPicNumH;                       //实时子片数量高

    private int nZoomPicCutWidth;                   //子片最终裁剪宽度
    private int nZoomPicCutHeight;                  //子片最终裁剪高度


    /// <summary>
    /// UI size of the multi-tile crop rectangle, truncated to int; SetCuttingLine places grid lines
    /// with it, and it is only updated in multi-tile mode.
    /// </summary>
    private int nCutWidthMoreSlise;                 //子片数量变化过程中裁剪的宽度
    private int nCutHeightMoreSlise;                //子片数量变化过程中裁剪的高度


    private bool boolMoreSlise;                     //判断是否多子片模式


    public InputField inputLength;                                               //输入长度
    public InputField inputWidth;                                                //输入宽度

    public GameObject objLinePlace;                                              //绘制线用的父容器
    public GameObject objLine;                                                   //绘制的线

    public Toggle toggleMoreSlise;                                               //切换为多子片模式开关



    public GameObject objProductPic;                                             //图片显示
    public GameObject objCut;                                                    //裁剪区

    private Color colorZF;                                                         //用于切换子片额颜色
    /// <summary>
    /// Index into colors of the current decoration colour; OnDisable restores colorZF from it.
    /// </summary>
    private int nColor;                                                             //用于记录颜色序号
    /// <summary>
    /// Decoration type read by AddZF: 0 plain border, 1 two-tone border, 2 raised edge; any other
    /// value leaves the pixels unchanged.
    /// </summary>
    private int intZFType;                                                          //用于记录子片装饰类型
    private int intZFSize = 3;                                                         //子片装饰大小
	/// <summary>
	/// Edge direction for AddZF: 0 horizontal bands, 1 vertical bands, 2 all four edges.
	/// </summary>
	private int intZFAnyway = 2;													//子片装饰方向


    /*颜色体系*/
    private Color[] colors = new Color[5] {
        new Color(1, 0.98f, 0.94f,1),
        new Color(1, 0.784f, 0.392f,1),
        new Color(0.45f, 0.294f, 0.176f,1),
        new Color(0.745f, 0.745f, 0.745f,1),
        new Color(0.196f, 0.196f, 0.196f,1),
    };




    /// <summary>
    /// Clears both size inputs each time the panel is shown; the child Text label is set too, so
    /// the displayed text matches the empty value at once.
    /// </summary>
    void OnEnable()
    {

        inputWidth.text = string.Empty;
        inputWidth.transform.FindChild("Text").GetComponent<Text>().text = inputWidth.text;
        inputLength.text = string.Empty;
        inputLength.transform.FindChild("Text").GetComponent<Text>().text = inputLength.text;

    }
    // Use this for initialization    
    void Start()
    {
        // Cached transforms; LoadBigTexFinish fetches them again, so they are set even when it
        // runs before Start.
        rectObjCut = objCut.transform.GetComponent<RectTransform>();
        rectObjProductPic = objProductPic.transform.GetComponent<RectTransform>();


        // Starts in single-piece mode.
        toggleMoreSlise.isOn = false;




        /*初始化子片的颜色 装饰类型 和 大小*/
        colorZF = colors[1];
        // Default decoration colour is colors[1]; nColor has to match so OnDisable restores the
        // same colour.
        nColor = 1;
        objCut.GetComponent<Image>().color = colorZF;

        intZFSize = 3;
    }


    public void OnDisable()
    {
        // Reapplies the selected colour and removes the grid lines, so the next opening starts
        // without old lines.
        colorZF = colors[nColor];


        DestroyChildObj(objLinePlace);
        objCut.GetComponent<Image>().color = colorZF;

        // Frees assets no longer referenced, such as a texture just dropped from the preview.
        Resources.UnloadUnusedAssets();
    }



    // Update is called once per frame
    void Update()
    {

    }




    /*关闭当前编辑产品面*/
    public void CloseWindow()
    {
        /*释放图片对应资源*/
        objProductPic.GetComponent<RawImage>().texture = null;


        /*重设编辑面板大小*/
        rectObjProductPic.sizeDelta = new Vector2(N_OBJ_PIC_WIDTH, N_OBJ_PIC_HEIGHT);
        // Restores the 300×300 defaults and centres the crop rectangle; LoadBigTexFinish resizes
        // them for the next picture.
        rectObjCut.sizeDelta = new Vector2(N_OBJ_PIC_WIDTH, N_OBJ_PIC_HEIGHT);
        rectObjCut.localPosition = new Vector3(0, 0, 0);

        DestroyChildObj(objLinePlace);


        /*取消多子片*/
        toggleMoreSlise.isOn = false;


        // Deactivating the object also runs OnDisable.
        this.gameObject.SetActive(false);
        Resources.UnloadUnusedAssets();
    }


    /*调用添加选择产品小窗口*/
    public void AddProductContolButton()
    {
        // Sends ShowProductWindow to components on this object and its parents.
        SendMessageUpwards("ShowProductWindow");
    }

    /*图片切图成功后调用的方法*/
    public void LoadBigTexFinish()
    {

        // Skips everything while this component is disabled.
        if (this.enabled)   //如果当前对象自身在激活状态
        {
            /*获取需要预览的图*/
            objProductPic.GetComponent<RawImage>().texture = FenmeLix.GlobalData.texCurrentProduct;

            rectObjCut = objCut.transform.GetComponent<RectTransform>();
            rectObjProductPic = objProductPic.transform.GetComponent<RectTransform>();



            /*读取图片真实的长*/
            nRealPicWidth = FenmeLix.GlobalData.texCurrentProduct.width;
            nRealPicHeight = FenmeLix.GlobalData.texCurrentProduct.height;
            // A PicSizeW/H of 0 means no design size is stored, so the texture's pixel size is
            // used and the ratios below become 1.
            if (FenmeLix.GlobalData.curentProductStruct.PicSizeW == 0)
            {
                nZoomPicWidth = FenmeLix.GlobalData.texCurrentProduct.width;
            }
            else
            {
                nZoomPicWidth = FenmeLix.GlobalData.curentProductStruct.PicSizeW;
            }
            if (FenmeLix.GlobalData.curentProductStruct.PicSizeH == 0)
            {
                nZoomPicHeight = FenmeLix.GlobalData.texCurrentProduct.height;
            }
            else
            {
                nZoomPicHeight = FenmeLix.GlobalData.curentProductStruct.PicSizeH;
            }



            UnityEngine.Debug.Log(nZoomPicWidth + ":" + nZoomPicHeight);
            UnityEngine.Debug.Log(nRealPicWidth + ":" + nRealPicHeight);


            /*计算真的的长宽与编辑面积上设计图的长宽比例*/
            fRealToZoomWidth = nRealPicWidth * 1.0f / nZoomPicWidth;
            fRealToZoomHeight = nRealPicHeight * 1.0f / nZoomPicHeight;
            UnityEngine.Debug.Log(fRealToZoomWidth + ":" + fRealToZoomHeight);


            /*根据图片的尺寸重设编辑区域大小(UNITY上最大300*300,如果设计图长宽一致最好放一模一样的图，否则会出现裁剪时选择区域问题*/
            if (nZoomPicWidth > nZoomPicHeight)
            {
                // Wider than tall: the width fills 300. E.g. design 1200×600 gives fZoomToUi 0.25,
                // UI size 300×150 and position (0, 75), centring the picture vertically.
                IsZoomWidth = true;
                fZoomToUi = N_OBJ_PIC_WIDTH * 1.0f / nZoomPicWidth;
                vUiPicSize.x = N_OBJ_PIC_WIDTH;
                vUiPicSize.y = nZoomPicHeight * fZoomToUi;
                vUiPicPos.x = 0;
                vUiPicPos.y = (N_OBJ_PIC_WIDTH - vUiPicSize.y) / 2f;
            }
            else
            {
                // Tall or square: the height fills 300, e.g. design 400×800 gives 0.375, UI size
                // 150×300 and position (75, 0). Square pictures take this branch.
                IsZoomWidth = false;
                fZoomToUi = N_OBJ_PIC_HEIGHT * 1.0f / nZoomPicHeight;
                vUiPicSize.x = nZoomPicWidth * fZoomToUi;
                vUiPicSize.y = N_OBJ_PIC_HEIGHT;
                vUiPicPos.x = (N_OBJ_PIC_HEIGHT - vUiPicSize.x) / 2f;
                vUiPicPos.y = 0;
            }

            // The drag container, preview and crop rectangle all get the fitted size, so the crop
            // starts out covering the whole picture.
            rectObjPanel.sizeDelta = vUiPicSize;
            rectObjPanel.localPosition = vUiPicPos;
            rectObjProductPic.sizeDelta = vUiPicSize;
            rectObjCut.sizeDelta = vUiPicSize;
            rectObjCut.localPosition = vUiPicPos;
            dragPanel.vOffset = vUiPicPos;

            /*刚刚开始未赋值前显示默认长初始值*/
            inputWidth.text = string.Empty;
            inputWidth.transform.FindChild("Text").GetComponent<Text>().text = inputWidth.text;
            inputLength.text = string.Empty;
            inputLength.transform.FindChild("Text").GetComponent<Text>().text = inputLength.text;

            if (rectObjCut != null)
            {
                // Sizes the crop rectangle from the just-cleared inputs, which falls back to the
                // full design size and writes it into both fields.
                SetLengthAddWidth();
            }
        }





    }


    /*设置为多子片*/
    public void MoreSlice()
    {

        // Mirrors the toggle into boolMoreSlise, then recomputes the crop rectangle and grid
        // lines.
        if (toggleMoreSlise.isOn)
        {
            boolMoreSlise = true;

        }
        else
        {
            boolMoreSlise = false;
        }
        if (rectObjCut != null)
        {
            SetLengthAddWidth();
        }


    }


    /*更改装饰面积大小*/
    public void ZFSize(int value)
    {
        // Stored only; ApplyCut passes it to AddZF, where 0 skips decoration and other values are
        // a band width in design units.
        intZFSize = value;


    }


    /*更改装饰面积样式*/
    public void SetZFType(int Value)
    {
        // Stored only; read by ApplyCut when decorating.
        intZFType = Value;

    }
	public void SetZFAnyway (int Value)
	{
		intZFAnyway = Value;
	}


    /*更改装饰面积颜色*/
    public void ZFColor(int value)
    {
        // value indexes the five-entry colors array, so it has to be 0 to 4; the crop rectangle
        // and grid lines take the new colour at once.
        nColor = value;
        colorZF = colors[value];
        objCut.GetComponent<Image>().color = colorZF;

        SetCuttingLine();
    }

    /*取消设计面板上的选择*/
    public void CancelCut()
    {
        // Drops the global texture before closing, so ApplyCut shows its hint until a new picture
        // is loaded.
        FenmeLix.GlobalData.texCurrentProduct = null;
        CloseWindow();
    }

    /*打开产品的脚本*/
    public void OpenScript()
    {
        // Clears only the preview texture; ApplyCut then stops early, because it checks the
        // preview as well.
        objProductPic.GetComponent<RawImage>().texture = null;
    }

    /*确认切图*/
    public void ApplyCut()
    {
        // Both the preview and the global texture have to be set; otherwise the FIRST_ADD_PRODUCT
        // hint is opened and nothing changes.
        if (objProductPic.GetComponent<RawImage>().texture == null || FenmeLix.GlobalData.texCurrentProduct == null)
        {
            MasterControl.OpenHint("FIRST_ADD_PRODUCT", GeneralHint.YESONLY);
            return;
        }

        // UI to design to pixels: subtract the centring offset, divide by fZoomToUi, multiply by
        // the real/design ratio, then truncate. E.g. texture 2400×1200 with design 1200×600
        // (fZoomToUi 0.25, ratio 2, offset (0,75)) and a crop at (50,75) of size 200×150 give
        // start (400,0) and size 1600×1200.
        int nCutPosX = (int)((rectObjCut.localPosition.x - dragPanel.vOffset.x) * (1 / fZoomToUi) * fRealToZoomWidth);                 //子片裁剪的开始X坐标
        int nCutPosY = (int)((rectObjCut.localPosition.y - dragPanel.vOffset.y) * (1 / fZoomToUi) * fRealToZoomHeight);                 //子片裁剪的开始Y坐标
        int nCutWidth = (int)(rectObjCut.sizeDelta.x * (1 / fZoomToUi) * fRealToZoomWidth);                                                   //裁剪总宽度
        int nCutHeight = (int)(rectObjCut.sizeDelta.y * (1 / fZoomToUi) * fRealToZoomHeight);                                                 //裁剪总高度

        Color[] colorPic = null;

        /*新建Texture2D用于储存裁剪的图片*/
        Texture2D TextureCut = new Texture2D(nCutWidth, nCutHeight, TextureFormat.RGBA32, true);
        TextureCut.filterMode = FilterMode.Trilinear;
        TextureCut.mipMapBias = -0.5f;
        TextureCut.anisoLevel = 4;
        // GetPixels reads a block measured from the texture's bottom-left corner; the block has to
        // lie inside the texture.
        colorPic = FenmeLix.GlobalData.texCurrentProduct.GetPixels(nCutPosX, nCutPosY, nCutWidth, nCutHeight);

        /*储存裁剪颜色*/
        TextureCut.SetPixels(0, 0, nCutWidth, nCutHeight, colorPic);
        // Apply uploads the pixels; without it the new texture would not show the crop.
        TextureCut.Apply();

        /*裁剪图储存到设计类*/
        FenmeLix.GlobalData.texCurrentProduct = null;
        // From here on the global texture is the crop; AddZF and the PNG save both read it.
        FenmeLix.GlobalData.texCurrentProduct = TextureCut;

        TextureCut = null;
        colorPic = null;
        UnityEngine.Object.Destroy(TextureCut);


        /*通过计算真实比例得到裁剪图片在UNITY上的大小并储存*/
        FenmeLix.GlobalData.curentProductStruct.PicSizeW = (int)((nCutWidth) * (1 / fRealToZoomWidth));
        // The new design size is the crop size divided by the ratio, e.g. 1600×1200 pixels at
        // ratio 2 give 800×600, so a later load of this product keeps ratio 2.
        FenmeLix.GlobalData.curentProductStruct.PicSizeH = (int)((nCutHeight) * (1 / fRealToZoomHeight));
        UnityEngine.Debug.Log(fRealToZoomHeight + ":" + fRealToZoomWidth + ":" + nCutWidth + ":" + nCutHeight);

        // Decoration runs after the crop so the tile counts apply to the cropped texture, and
        // before the save so the PNG includes it.
        AddZF(intZFSize, colorZF, nZoomPicNumW, nZoomPicNumH, intZFType, intZFAnyway);                      /*添加装饰*/


        // The file name comes from the strSaveName counter; TexturePath stores the same name
        // without outerWritePath, and the counter is then incremented so the next save gets a new
        // name.
        FenmeLix.CommFuns.SaveFile(FenmeLix.GlobalData.outerWritePath + FenmeLix.APIHelper.strUndoSaveFolder + FenmeLix.APIHelper.strSaveName.ToString() + ".png", FenmeLix.GlobalData.texCurrentProduct.EncodeToPNG());

        /*改变产品贴图路径和ZF的状态*/
        FenmeLix.GlobalData.curentProductStruct.TexturePath = FenmeLix.APIHelper.strUndoSaveFolder + FenmeLix.APIHelper.strSaveName.ToString() + ".png";
        FenmeLix.GlobalData.curentProductStruct.ZFBool = 0;

        FenmeLix.APIHelper.strSaveName++;
        CloseWindow();
    }

    /*设置切图裁剪区域长宽*/
    public void SetLengthAddWidth()
    {
        // Without a preview texture nothing is sized.
        if (objProductPic.GetComponent<RawImage>().texture == null)
        {
            return;
        }
        // Width from inputLength is clamped first to the design width, then to at least 50, so a
        // design width under 50 still ends at 50. Empty or non-numeric text takes the full design
        // width. Any change is written back to the field.
        if (int.TryParse(inputLength.text, out nInputVelueW))                //尝试转换为int类型输入的长
        {
            if (nInputVelueW > nZoomPicWidth)
            {
                nInputVelueW = nZoomPicWidth;
                inputLength.text = nInputVelueW.ToString();
                inputLength.transform.FindChild("Text").GetComponent<Text>().text = inputLength.text;


            }
            if (nInputVelueW < 50)
            {
                nInputVelueW = 50;
                inputLength.text = nInputVelueW.ToString();
                inputLength.transform.FindChild("Text").GetComponent<Text>().text = inputLength.text;


            }

        }
        else
        {
            nInputVelueW = nZoomPicWidth;
            inputLength.text = nInputVelueW.ToString();
            inputLength.transform.FindChild("Text").GetComponent<Text>().text = inputLength.text;
        }

        // Height from inputWidth follows the same rules against nZoomPicHeight.
        if (int.TryParse(inputWidth.text, out nInputVelueH))                //尝试转换为int类型输入的宽
        {
            if (nInputVelueH > nZoomPicHeight)
            {
                nInputVelueH = nZoomPicHeight;
                inputWidth.text = nInputVelueH.ToString();
                inputWidth.transform.FindChild("Text").GetComponent<Text>().text = inputWidth.text;

            }
            if (nInputVelueH < 50)
            {
                nInputVelueH = 50;
                inputWidth.text = nInputVelueH.ToString();
                inputWidth.transform.FindChild("Text").GetComponent<Text>().text = inputWidth.text;

            }
        }
        else
        {
            nInputVelueH = nZoomPicHeight;
            inputWidth.text = nInputVelueH.ToString();
            inputWidth.transform.FindChild("Text").GetComponent<Text>().text = inputWidth.text;
        }

        // Multi-tile: as many whole tiles as fit, remainder dropped. E.g. design width 1200 and
        // input 500 give 2 tiles, crop width 1000, UI width 1000 × 0.25 = 250.
        if (boolMoreSlise)                                                       //多图模式
        {
            nZoomPicNumW = nZoomPicWidth / nInputVelueW;
            nZoomPicNumH = nZoomPicHeight / nInputVelueH;
            nZoomPicCutWidth = nZoomPicNumW * nInputVelueW;
            nZoomPicCutHeight = nZoomPicNumH * nInputVelueH;


            // Moved back to vUiPicPos, the position LoadBigTexFinish gives it, which discards any
            // earlier drag.
            rectObjCut.localPosition = vUiPicPos;
            rectObjCut.sizeDelta = new Vector2(nZoomPicCutWidth * fZoomToUi, nZoomPicCutHeight * fZoomToUi);

            nCutWidthMoreSlise = (int)rectObjCut.sizeDelta.x;
            nCutHeightMoreSlise = (int)rectObjCut.sizeDelta.y;


        }
        else
        {
            // Single piece: one tile, and the rectangle is exactly the input size in UI units.
            nZoomPicNumW = 1;
            nZoomPicNumH = 1;
            UnityEngine.Debug.Log(vUiPicPos);
            rectObjCut.localPosition = vUiPicPos;
            rectObjCut.sizeDelta = new Vector2(nInputVelueW * fZoomToUi, nInputVelueH * fZoomToUi);
        }

        // Grid lines are redrawn after every resize.
        SetCuttingLine();
    }


    /*用于添加装饰效果*/
    private void AddZF(int _intZFSize, Color _colorZF, int intLengthNum, int intWidthNum, int _ZFType,int _ZFAnyway)
    {


        // A size of 0 means no decoration and leaves the texture untouched.
        if (_intZFSize == 0)
        {
            return;
        }
        // Band width converted from design units to pixels with the width ratio and rounded up,
        // e.g. 3 at ratio 2 gives 6, and at ratio 1.5 gives 5.
        _intZFSize = (Mathf.CeilToInt(_intZFSize * fRealToZoomWidth));
        /*获取需要进行操作的图片的颜色数组*/
        Color[] colorPic = FenmeLix.GlobalData.texCurrentProduct.GetPixels();
        // Pixels are row-major: index = row × width + column, with rows counted from the bottom as
        // GetPixels returns them.
        int nZHeight = FenmeLix.GlobalData.texCurrentProduct.height;
        int nZWidth = FenmeLix.GlobalData.texCurrentProduct.width;


        // Tile size in pixels by integer division, e.g. 1000 pixels over 2 tiles gives 500, so
        // column 730 is column 230 of its tile; every modulo test below works in these in-tile
        // coordinates.
        int nZFWidth = nZWidth / intLengthNum;                                                //装饰示范区单子片的宽度
        int nZFHeight = nZHeight / intWidthNum;                                               //装饰示范区单子片的高度

        switch (_ZFType)
        {
            // Plain border: pixels in the band along a tile edge are replaced by the decoration
            // colour.
            case 0:                                                         //边框修饰

				// Direction 0 paints the lowest rows of each tile, 1 the leftmost columns, and 2
				// both, which draws a grid between tiles.
				if(_ZFAnyway == 0)
				{
					for (int i = 0; i < nZHeight; i++)
					{
						for (int j = 0; j < nZWidth; j++)
						{
							int num = i * nZWidth + j;
							if (i % nZFHeight < _intZFSize)
							{
								colorPic[num] = _colorZF;
							}

						}

					}
				}
				else if(_ZFAnyway == 1)
				{
					for (int i = 0; i < nZHeight; i++)
					{
						for (int j = 0; j < nZWidth; j++)
						{
							int num = i * nZWidth + j;
							if (j % nZFWidth < _intZFSize)
							{
								colorPic[num] = _colorZF;
							}

						}

					}
				}
				else if(_ZFAnyway ==2)
				{
					for (int i = 0; i < nZHeight; i++)
					{
						for (int j = 0; j < nZWidth; j++)
						{
							int num = i * nZWidth + j;
							if (i % nZFHeight < _intZFSize||j% nZFWidth<_intZFSize)
							{
								colorPic[num] = _colorZF;
							}

						}

					}
				}

				
                break;

            // Two-tone border: colours are multiplied instead of replaced and alpha is kept;
            // factors below 1 darken, those above 1 brighten.
            case 1:                                                          //双色边框修饰
                float nLFactor = 0.5f;
                float nRFactor = 1.2f;
                float nLFactor_Y = 0.7f;
                float nRFactor_Y = 1.4f;
                int nZFRange = _intZFSize;

				// Horizontal: the lowest band of each tile is multiplied by 0.5, the highest by
				// 1.2.
				if(_ZFAnyway == 0)
				{
					for (int i = 0; i < nZHeight; i++)
					{
						for (int j = 0; j < nZWidth; j++)
						{
							int num = i * nZWidth + j;
							if (i % nZFHeight < nZFRange)
							{
								colorPic[num] = new Color(colorPic[num].r * nLFactor, colorPic[num].g * nLFactor, colorPic[num].b * nLFactor, colorPic[num].a);
							}
							if (i % nZFHeight >= nZFHeight - nZFRange)
							{
								colorPic[num] = new Color(colorPic[num].r * nRFactor, colorPic[num].g * nRFactor, colorPic[num].b * nRFactor, colorPic[num].a);
							}
						}

					}
				}

				// Vertical: the left band is multiplied by 0.7, the right by 1.4.
				if(_ZFAnyway == 1)
				{
					for (int i = 0; i < nZHeight; i++)
					{
						for (int j = 0; j < nZWidth; j++)
						{
							int num = i * nZWidth + j;
							if (j % nZFWidth < nZFRange)
							{
								colorPic[num] = new Color(colorPic[num].r * nLFactor_Y, colorPic[num].g * nLFactor_Y, colorPic[num].b * nLFactor_Y, colorPic[num].a);
							}
							if (j % nZFWidth >= nZFWidth - nZFRange)
							{
								colorPic[num] = new Color(colorPic[num].r * nRFactor_Y, colorPic[num].g * nRFactor_Y, colorPic[num].b * nRFactor_Y, colorPic[num].a);
							}
						}

					}
				}

				// All four edges: the extra row and column tests compare against the tile's
				// diagonals, so each corner square is split between the two meeting edges like a
				// mitre. E.g. in a 100×100 tile with band 10, pixel (row 3, column 7) passes the
				// bottom test (3 ≤ 7) and fails the left one (3 > 7 is false).
				if(_ZFAnyway == 2)
				{
					for (int i = 0; i < nZHeight; i++)
					{
						for (int j = 0; j < nZWidth; j++)
						{
							int num = i * nZWidth + j;
							if (i % nZFHeight < nZFRange && ((i % nZFHeight <= j % nZFWidth) && (i % nZFHeight + j % nZFWidth) < nZFWidth))
							{
								colorPic[num] = new Color(colorPic[num].r * nLFactor, colorPic[num].g * nLFactor, colorPic[num].b * nLFactor, colorPic[num].a);
							}
							if (i % nZFHeight >= nZFHeight - nZFRange && ((i % nZFHeight >= j % nZFWidth - nZFWidth + nZFHeight) && (i % nZFHeight + j % nZFWidth) >= nZFHeight))
							{
								colorPic[num] = new Color(colorPic[num].r * nRFactor, colorPic[num].g * nRFactor, colorPic[num].b * nRFactor, colorPic[num].a);
							}

							if (j % nZFWidth < nZFRange && (i % nZFHeight > j % nZFWidth && (i % nZFHeight + j % nZFWidth) < nZFHeight))
							{
								colorPic[num] = new Color(colorPic[num].r * nLFactor_Y, colorPic[num].g * nLFactor_Y, colorPic[num].b * nLFactor_Y, colorPic[num].a);
							}
							if (j % nZFWidth >= nZFWidth - nZFRange && (i % nZFHeight <= j % nZFWidth - nZFWidth + nZFHeight) && (i % nZFHeight + j % nZFWidth) >= nZFWidth)
							{
								colorPic[num] = new Color(colorPic[num].r * nRFactor_Y, colorPic[num].g * nRFactor_Y, colorPic[num].b * nRFactor_Y, colorPic[num].a);
							}
						}

					}
				}

                break;
			// Raised edge: the band is five times the size, split into an outer strip of half the
			// band, rounded up, dimmed by 0.9 and a 3-pixel line just inside it shaded like the
			// two-tone border. E.g. size 6 gives band 30, strip 15, and the low line at rows 15 to
			// 17.
			case 2:                         //立体边
				 nLFactor = 0.5f;
                 nRFactor = 1.2f;
                 nLFactor_Y = 0.7f;
                 nRFactor_Y = 1.4f;
				float factor = 0.9f;

				nZFRange = _intZFSize*5;
				int outerWidth = Mathf.CeilToInt(nZFRange/2f);
				int innerWidth = 3;

				if(_ZFAnyway == 0)
				{
					for (int i = 0; i < nZHeight; i++)
					{
						for (int j = 0; j < nZWidth; j++)
						{

							int num = i * nZWidth + j;
							// Horizontal: the strips at both tile edges are dimmed, the dark line
							// sits just inside the low strip and the bright line just inside the
							// high one.
							if(i %nZFHeight < outerWidth || i %nZFHeight > nZFHeight-outerWidth)
							{
								colorPic[num] = new Color(colorPic[num].r * factor, colorPic[num].g * factor, colorPic[num].b * factor, colorPic[num].a);
							}
							if(i %nZFHeight >= outerWidth && i % nZFHeight < outerWidth + innerWidth)
							{
								colorPic[num] = new Color(colorPic[num].r * nLFactor, colorPic[num].g * nLFactor, colorPic[num].b * nLFactor, colorPic[num].a);
							}

							if(i %nZFHeight > nZFHeight-(outerWidth+innerWidth) && i % nZFHeight <= nZFHeight-outerWidth)
							{
								colorPic[num] = new Color(colorPic[num].r * nRFactor, colorPic[num].g * nRFactor, colorPic[num].b * nRFactor, colorPic[num].a);
							}
						 }

					 }
				}

				// Vertical version of the same, with the 0.7 and 1.4 factors.
				if(_ZFAnyway == 1)
				{
					for (int i = 0; i < nZHeight; i++)
					{
						for (int j = 0; j < nZWidth; j++)
						{

							int num = i * nZWidth + j;
							if(j %nZFWidth < outerWidth || j %nZFWidth > nZFWidth-outerWidth)
							{
								colorPic[num] = new Color(colorPic[num].r * factor, colorPic[num].g * factor, colorPic[num].b * factor, colorPic[num].a);
							}
							if(j %nZFWidth >= outerWidth && j % nZFWidth < outerWidth + innerWidth)
							{
								colorPic[num] = new Color(colorPic[num].r * nLFactor_Y, colorPic[num].g * nLFactor_Y, colorPic[num].b * nLFactor_Y, colorPic[num].a);
							}

							if(j %nZFWidth > nZFWidth-(outerWidth+innerWidth) && j % nZFWidth <= nZFWidth-outerWidth)
							{
								colorPic[num] = new Color(colorPic[num].r * nRFactor_Y, colorPic[num].g * nRFactor_Y, colorPic[num].b * nRFactor_Y, colorPic[num].a);
							}
						 }

					 }
				}

				// All four edges: a dimmed frame on every side, then four inner lines limited by
				// the same diagonal tests as the two-tone case, so they meet at mitred corners.
				if(_ZFAnyway == 2)
				{
					for (int i = 0; i < nZHeight; i++)
					{
						for (int j = 0; j < nZWidth; j++)
						{
							int num = i * nZWidth + j;
						
							if(j %nZFWidth < outerWidth || j %nZFWidth > nZFWidth-outerWidth || i %nZFHeight < outerWidth || i %nZFHeight > nZFHeight-outerWidth)
							{
								colorPic[num] = new Color(colorPic[num].r * factor, colorPic[num].g * factor, colorPic[num].b * factor, colorPic[num].a);
							}

							
							if(i %nZFHeight < outerWidth +innerWidth && i %nZFHeight >= outerWidth &&  (i %nZFHeight <= j %nZFWidth && (i %nZFHeight + j %nZFWidth) < nZFWidth))
							{
								colorPic[num] = new Color(colorPic[num].r * nLFactor, colorPic[num].g * nLFactor, colorPic[num].b * nLFactor, colorPic[num].a);
							}
							if(i %nZFHeight >= nZFHeight -(outerWidth +innerWidth) && i %nZFHeight < nZFHeight - outerWidth &&  (i %nZFHeight >= j %nZFWidth - nZFWidth + nZFHeight && (i %nZFHeight + j %nZFWidth) >= nZFHeight))
							{
								colorPic[num] = new Color(colorPic[num].r * nRFactor, colorPic[num].g * nRFactor, colorPic[num].b * nRFactor, colorPic[num].a);
							}

							if(j %nZFWidth < outerWidth +innerWidth && j %nZFWidth >= outerWidth && (i %nZFHeight > j %nZFWidth  && (i %nZFHeight + j %nZFWidth) < nZFHeight ))
							{
								colorPic[num] = new Color(colorPic[num].r * nLFactor_Y, colorPic[num].g * nLFactor_Y, colorPic[num].b * nLFactor_Y, colorPic[num].a);
							}
							if(j %nZFWidth >= nZFWidth -(outerWidth +innerWidth) && j %nZFWidth < nZFWidth - outerWidth && (i %nZFHeight <= j %nZFWidth - nZFWidth + nZFHeight) && (i %nZFHeight + j %nZFWidth) >= nZFWidth)
							{
								colorPic[num] = new Color(colorPic[num].r * nRFactor_Y, colorPic[num].g * nRFactor_Y, colorPic[num].b * nRFactor_Y, colorPic[num].a);
							}

					 }

					 }
				}

				break;
        }




        /*储存数据进产品类*/
        FenmeLix.GlobalData.texCurrentProduct.SetPixels(colorPic);
        // Writes the whole array back and uploads it; this also happens for an unknown type,
        // leaving the pixels as they were.
        FenmeLix.GlobalData.texCurrentProduct.Apply();
    }

    /*销毁对象的所有子物体*/
    private void DestroyChildObj(GameObject obj)
    {
        // Children are collected first, then removed with Destroy, which in Unity takes effect at
        // the end of the frame, so they still exist until then.
        List<Transform> listTransforms = new List<Transform>();
        foreach (Transform transChlid in obj.transform)
        {
            listTransforms.Add(transChlid);
        }
        for (int i = 0; i < listTransforms.Count; i++)
        {
            Destroy(listTransforms[i].gameObject);
        }

    }

    /*在图片上绘制白线*/
    private void SetCuttingLine()
    {
        // Old lines are removed and the container resized to the crop rectangle; in single-piece
        // mode no new lines are drawn.
        DestroyChildObj(objLinePlace);

        if (objLinePlace !=null && rectObjCut != null)
        {
            objLinePlace.transform.GetComponent<RectTransform>().sizeDelta = rectObjCut.sizeDelta;
        }

        if (boolMoreSlise)
        {
            // nZoomPicNumW − 1 vertical lines, 2 UI units wide, at equal steps across the cut
            // width and shifted left by half that width. E.g. width 250 with 2 tiles gives one
            // line at 125 − 125 = 0.
            for (int i = 0; i < nZoomPicNumW - 1; i++)
            {
                GameObject objNewLine = Instantiate(objLine) as GameObject;
                objNewLine.transform.SetParent(objLinePlace.transform, false);
                objNewLine.transform.SetAsLastSibling();
                // Lines take the decoration colour, which is why ZFColor redraws them.
                objNewLine.gameObject.GetComponent<Image>().color = colorZF;

                objNewLine.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(2, nCutHeightMoreSlise);
                objNewLine.transform.GetComponent<RectTransform>().localPosition = new Vector3(nCutWidthMoreSlise * 1.0f / nZoomPicNumW * (i + 1) - nCutWidthMoreSlise / 2f, 0, 0);
            }

            // Horizontal lines, spaced by the same rule along the cut height.
            for (int i = 0; i < nZoomPicNumH - 1; i++)
            {
                GameObject objNewLine = Instantiate(objLine) as GameObject;
                objNewLine.transform.SetParent(objLinePlace.transform, false);
                objNewLine.transform.SetAsLastSibling();
                objNewLine.gameObject.GetComponent<Image>().color = colorZF;
                objNewLine.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(nCutWidthMoreSlise, 2);
                objNewLine.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, nCutHeightMoreSlise * 1.0f / nZoomPicNumH * (i + 1) - nCutHeightMoreSlise / 2f, 0);
            }

        }
    }
}
