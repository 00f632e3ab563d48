/*
 * Builds a tiled cube-pattern picture from product images. It lists the type-3 paves as thumbnail
 * buttons, loads the chosen pave's region map, and paints each picked product into the map regions
 * whose blue channel carries a region code. OpenScript fills listCubePaves and starts the
 * thumbnail loads; a button click sets templateID and loads the map into texTemplateBig and a copy
 * into the canvas texNewTemplateBig. SelectedMaterial picks the slot intReceive, and
 * LoadBigTexFinish reads GlobalData.texCurrentProduct, checks its size against the limits set by
 * slot 0, chooses region codes into num and starts SyntheticPic to paint them. ApplyCube
 * optionally overlays a seam image, and ApplyPic makes the canvas the current product, saves it as
 * PNG and closes the window. The methods share templateID, intReceive, the limit sizes and the
 * canvas as fields, so their calls depend on this order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenmeLix;

public class PaveTheShopIsStuckFuntion : MonoBehaviour
{
	/// <summary>
	/// Height in UI units of one row of template buttons in the scroll content; ShowTemplate counts
	/// one row per two templates.
	/// </summary>
	const int TEMPLATE_SIZE = 55;
	/// <summary>
	/// Fixed margin added to the content growth on top of the rows.
	/// </summary>
	const int TEMPLATE_OFFSET = 23;
	/// <summary>
	/// Half-width of the blue-channel band that marks a region in the template map: region code c
	/// matches blue values from c*0.1-0.05 up to, but not including, c*0.1+0.05, so code 3 takes
	/// 0.25 to 0.35.
	/// </summary>
	const float COLOR_OFFSET = 0.05f;
	/// <summary>
	/// Paves of type 3 from GlobalData.listPaves, kept in their original order; templateID indexes
	/// this list and the button array built from it.
	/// </summary>
	List<Paves> listCubePaves = new List<Paves>();
	/// <summary>
	/// Write cursor into testStr while RandomInt fills it; it is reset to 0 before each new
	/// permutation.
	/// </summary>
	int testStrs;
	public Text limitText;

	/// <summary>
	/// Index of the material slot picked in SelectedMaterial; LoadBigTexFinish and SyntheticPic use
	/// it to choose which size rule and which regions apply to the incoming picture. CloseWindow
	/// sets it back to 0.
	/// </summary>
	int intReceive;

	/// <summary>
	/// Zero-based index into listCubePaves, set from the clicked button's name. LoadBigTexFinish
	/// raises it by one for its own checks and lowers it again at the end, so it is one-based only
	/// inside that method and in the SyntheticPic runs it starts.
	/// </summary>
	public int templateID;
	public RectTransform rectContent;
	public GameObject objContent, objTemplate, objMaterialGroup;
	/// <summary>
	/// Parallel per-slot arrays: objMaterials shows the slot picture or its tint, and
	/// objMaterialAdd is the marker hidden once the slot holds a picture. Both are indexed by slot
	/// number, as is colorMaterials, so neither can be longer than six.
	/// </summary>
	public GameObject[] objMaterials, objMaterialAdd;
	public Image imageTemplateBig;
	public RectTransform objRectTemplateBig;
	/// <summary>
	/// Pixel size of the finished picture. SelectedTemplate takes it from the pave, SyntheticPic
	/// recomputes it from the product when code 0 is painted, and ApplyPic stores it in PicSizeW
	/// and PicSizeH.
	/// </summary>
	int intTemplateWidth, intTemplateHeight;
	GameObject[] objTemplates;
	/// <summary>
	/// One thumbnail per entry of listCubePaves; an entry stays null when its load failed.
	/// </summary>
	Texture2D[] texTemplateMini;
	//正在加载的mini图数量
	int intMiniPicLoading;
	//上次打开时内容区加长的高度
	int intContentGrow;
	/// <summary>
	/// texTemplateBig is the region map read for blue codes, texNewTemplateBig is the canvas that
	/// is painted and shown, and texSeamTemplateBig is the optional overlay used by AddSeam.
	/// </summary>
	Texture2D texTemplateBig, texNewTemplateBig, texSeamTemplateBig;
	public Toggle toggleAddZF;
	/// <summary>
	/// Preview picture loaded from the pave's miniPath when a template is selected; it keeps its
	/// old value if that load fails.
	/// </summary>
	public Texture2D userTemplateBig;
	int intWidth, intHeight;

	/// <summary>
	/// Size of the picture accepted into slot 0, set by FirstBlock and cleared to 0 whenever a new
	/// template starts loading; later slots are measured against it.
	/// </summary>
	int limitWidth;
	int limitHeight;

	/// <summary>
	/// Tints for empty slots, one per slot index, applied by resetObjMaterial.
	/// </summary>
	Color32[] colorMaterials = {
		new Color32(255,66,0,255),
		new Color32(255,255,25,255),
		new Color32(0,212,51,255),
		new Color32(255,0,76,255),
		new Color32(076,0,102,255),
		new Color32(0,170,127,255)
	};
	Texture2D[] globalDatatexCurrentProduct;

	int[][] intReceiveNum;

	/// <summary>
	/// Set active by SyntheticPic whenever it paints template 10, and hidden on each new template
	/// load, on close and when the six-picture set restarts.
	/// </summary>
	public GameObject Random1;

	/// <summary>
	/// Gate for RandomInt: a new permutation is drawn only while this is 1, and drawing one raises
	/// it to 2. Random sets it back to 1 just before drawing.
	/// </summary>
	int limit = 1;
	/// <summary>
	/// Permutation of 0 to 5 drawn by RandomInt; entry k is the region code given to the picture of
	/// slot k in template 10.
	/// </summary>
	int[] testStr = new int[6];
	/// <summary>
	/// Region codes that the next SyntheticPic run paints, one pass per entry. Null means nothing
	/// is painted; LoadBigTexFinish clears it at the start of every template except the six-picture
	/// one.
	/// </summary>
	private int[] num = new int[6];

	/// <summary>
	/// Snapshot of the template-11 canvas after slots 0 and 1 are painted, used as the backdrop
	/// when slot 2 is blended in.
	/// </summary>
	Texture2D GlobalDatatexCurrentProduct11;
	/// <summary>
	/// Second copy of the template map, made only for template 11, so slots 0 and 1 paint into it
	/// without touching the shown canvas.
	/// </summary>
	Texture2D texNewTemplateBig11;
	public GameObject zhuanFeng;

	void Start()
	{
		
		// Random1 stays hidden until a template-10 picture has been painted.
		Random1.SetActive(false);
	}

	/// <summary>
	/// Drops the template buttons and the big textures; the references are cleared first so
	/// Resources.UnloadUnusedAssets can reclaim those textures.
	/// </summary>
	void UnloadAssets()
	{
		this.DestroyChildObj(objContent);
		imageTemplateBig.sprite = null;
		texTemplateMini = null;
		texTemplateBig = null;
		texNewTemplateBig = null;
		texSeamTemplateBig = null;
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Disabling the component by any route resets the slots and releases the textures, the same
	/// cleanup CloseWindow runs.
	/// </summary>
	void OnDisable()
	{
		resetObjMaterial();
		UnloadAssets();
	}

	/// <summary>
	/// The child transforms are copied to a list first, so the Transform enumeration is complete
	/// before any child is destroyed.
	/// </summary>
	void DestroyChildObj(GameObject obj)
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform child in obj.transform)
		{
			list.Add(child);
		}
		for (int i = 0; i < list.Count; i++)
		{
			UnityEngine.Object.Destroy(list[i].gameObject);
		}
	}

	/// <summary>
	/// Opens the window: rebuilds listCubePaves from the type-3 paves, shows the loading state and
	/// starts one thumbnail load per pave. ListenerPicLoad has to start after LoadAllMiniPic, since
	/// it reads the array and the counter that call sets up.
	/// </summary>
	public void OpenScript()
	{
		listCubePaves.Clear();
		foreach (Paves pave in GlobalData.listPaves)
		{
			if(pave.type == 3)
			{
				listCubePaves.Add(pave);
			}
		}
		// The slot group stays hidden until a template's map or preview has finished loading.
		objMaterialGroup.SetActive(false);
		MasterControl.StartLoading();
		LoadAllMiniPic();

		StartCoroutine(ListenerPicLoad());
	}

	/// <summary>
	/// Unlike ApplyPic, cancelling leaves GlobalData.texCurrentProduct null before the shared
	/// close.
	/// </summary>
	public void CancelButton()
	{
		GlobalData.texCurrentProduct = null;
		this.CloseWindow();
	}

	/// <summary>
	/// Shared exit for cancel and apply. It untints the template buttons, restores both toggled
	/// objects, empties the slots, releases the textures, and clears the slot index and the
	/// template-11 textures. imgList becomes null here, and LoadTemplateBigPic makes a new one when
	/// template index 9 loads.
	/// </summary>
	public void CloseWindow()
	{
		for(int i = 0; i < listCubePaves.Count; i ++)
		{
			objTemplates[i].GetComponent<RawImage>().color = Color.white;
		}
		zhuanFeng.SetActive(true);

		Random1.SetActive(false);

		this.resetObjMaterial();
		UnloadAssets();
		intReceive = 0;
		GlobalDatatexCurrentProduct11 = null;
		texNewTemplateBig11 = null;

		imgList = null;

		// Deactivating the object also triggers OnDisable while the component is enabled, so the
		// slot reset and the unload run a second time.
		this.gameObject.SetActive(false);
		this.enabled = false;
	}

	/// <summary>
	/// Needs a loaded template map, and shows a hint without one. With the seam toggle on, the seam
	/// image loads first and AddSeam overlays it before ApplyPic; otherwise ApplyPic runs at once.
	/// </summary>
	public void ApplyCube()
	{
		if(texTemplateBig == null)
		{
			MasterControl.OpenHint("FIRST_ADD_MOBANG", GeneralHint.YESONLY);
		}else{
			MasterControl.StartLoading();
			imageTemplateBig.sprite = null;
			if(toggleAddZF.isOn)
			{
				LoadSeamPic();
			}else{
				ApplyPic();
			}
		}
	}

	/// <summary>
	/// Finishes the picture: copies all canvas pixels into a new mipmapped texture, makes it the
	/// current product, saves it as PNG under the undo folder and records its relative path.
	/// strSaveName is incremented after each save, so the next apply writes to a new file name.
	/// </summary>
	public void ApplyPic()
	{
		GlobalData.curentProductStruct.PicSizeW = intTemplateWidth;
		GlobalData.curentProductStruct.PicSizeH = intTemplateHeight;

		// The copy is created with a mip chain (last argument true), unlike the canvas, and Apply
		// builds its mip levels.
		Texture2D newTex = new Texture2D (texNewTemplateBig.width, texNewTemplateBig.height, TextureFormat.ARGB32, true);
		newTex.filterMode = FilterMode.Trilinear;
		newTex.mipMapBias = -0.5f;
		newTex.anisoLevel = 4;

		Color[] tempColor = null;
		tempColor = texNewTemplateBig.GetPixels (0, 0, texNewTemplateBig.width, texNewTemplateBig.height);
		newTex.SetPixels(0, 0, texNewTemplateBig.width, texNewTemplateBig.height, tempColor);
		newTex.Apply ();

		GlobalData.texCurrentProduct = newTex;
		newTex = null;
		Destroy (newTex);

		texNewTemplateBig = null;
		Destroy (texNewTemplateBig);

		tempColor = null;
		MasterControl.LoadingFinish();

		// The PNG path is outerWritePath plus the relative path that is stored in TexturePath on
		// the next line.
		CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper.strUndoSaveFolder + APIHelper.strSaveName + ".png",GlobalData.texCurrentProduct.EncodeToPNG());
		GlobalData.curentProductStruct.TexturePath = APIHelper.strUndoSaveFolder + APIHelper.strSaveName + ".png";
		GlobalData.curentProductStruct.ZFBool = 0;
		APIHelper.strSaveName++;
		this.CloseWindow();
	}

	/// <summary>
	/// Runs when a template button is clicked. It resets the slots for the new pave's slot count
	/// and starts both the map load and the preview load. The pave's own width and height are
	/// stored now and can be replaced by SyntheticPic once slot 0 is painted.
	/// </summary>
	void SelectedTemplate()
	{
		MasterControl.StartLoading();
		this.resetObjMaterial();
		for(int i = 0; i < listCubePaves.Count; i ++)
		{
			objTemplates[i].GetComponent<RawImage>().color = Color.white;
		}

		// Gray 128 marks the chosen template; every button was set back to white just before.
		objTemplates[templateID].GetComponent<RawImage>().color = new Color32(128, 128, 128,255);

		objMaterialGroup.SetActive(false);
		print(templateID+"///");

		LoadAllBigPic();
		LoadAllUsreBigPic();

		intTemplateHeight = listCubePaves[templateID].height;
		intTemplateWidth = listCubePaves[templateID].width;

	}

	public void InputWidth()
	{
		if(imageTemplateBig.sprite == null)
		{
			return;
		}
	}

	public void InputHeight()
	{
		if(imageTemplateBig.sprite == null)
		{
			return;
		}
	}

	/// <summary>
	/// Takes effect only once a template map is loaded. It sends ShowProductWindow up the
	/// hierarchy, and keeps the slot index only when it is below the pave's Count; otherwise
	/// intReceive keeps its previous slot.
	/// </summary>
	public void SelectedMaterial(int _id)
	{
		if(texTemplateBig != null)
		{
			SendMessageUpwards("ShowProductWindow");
			if(_id < listCubePaves[templateID].Count)
			{
				intReceive = _id;
			}
		}
	}

	/// <summary>
	/// Reshuffles the six-picture template: a fresh permutation replaces num, and SyntheticPic
	/// repaints with the pictures already in imgList. templateID is zero-based here, so 1 is added
	/// to reach the one-based case 10.
	/// </summary>
	public void Random()
	{
		limit = 1;
		this.RandomInt ();
		num = new []{testStr [0], testStr [1], testStr [2], testStr [3], testStr [4], testStr [5]};
		StartCoroutine(SyntheticPic(GlobalData.texCurrentProduct.width,GlobalData.texCurrentProduct.height,templateID + 1,num,intReceive,numList));
	}

	/// <summary>
	/// Records the slot-0 picture size as the limit for later slots; any other slot leaves the
	/// limits unchanged.
	/// </summary>
	public void FirstBlock(int GlobalDataTexCurrentProductWidth, int GlobalDataTexCurrentProductHeight)
	{
		if (intReceive == 0) 
		{
			limitWidth = GlobalDataTexCurrentProductWidth;
			limitHeight = GlobalDataTexCurrentProductHeight;
		}
	}

	/// <summary>
	/// Runs after each template branch of LoadBigTexFinish. For a slot above 0 while no limits are
	/// recorded, num is blanked: for template 10 to six zeros, so the array stays usable, and for
	/// the others to null, so nothing is painted. For templates 10 and 11, a picture matching the
	/// limits is shown in its slot here. The label is gray when an accepted picture cleared its
	/// text, and red otherwise.
	/// </summary>
	public void SpreadLimitation()
	{
		if (intReceive != 0) {
			if (limitWidth == 0 || limitHeight == 0) {
				if (templateID == 10) {
					num = new int[6];
				}
				if (templateID != 10) {
					num = null;
				}
			}
		}
		if (templateID == 10) {
			if (GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight) {
				setObjMaterial (intReceive);
			}
		}
		if (templateID == 11) {
			if (GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight) {
				setObjMaterial (intReceive);
			}
		}
		if (limitText.text.Equals (string.Empty) || limitText.text == null) {
			limitText.color = Color.gray;
		} else {
			limitText.color = Color.red;
		}
	}

	/// <summary>
	/// Draws a permutation of 0 to 5 into testStr by rejection: rd.Next(6) gives 0 to 5, and any
	/// value already in the Hashtable is skipped, so the loop ends after six distinct values. The
	/// limit check makes later calls keep the same permutation.
	/// </summary>
	public void RandomInt()
	{
		if (limit == 1) {
			testStrs = 0;
			limit += 1;
			Hashtable ht = new Hashtable ();
			System.Random rd = new System.Random ();
			int n = 6;
			int j = 0;
			while (ht.Count < n) {
				int r = rd.Next (6);
				if (!ht.ContainsValue (r)) {
					ht.Add (r, r);
					testStr [testStrs] = r;
					testStrs++;
				}
				j++;
			}
		}
	}

	/// <summary>
	/// Template-10 state: imgList holds the six pictures in slot order, and numList holds the
	/// region code each picture was given from testStr when it was added.
	/// </summary>
	ArrayList numList = new ArrayList();
	ArrayList imgList = new ArrayList();
	ArrayList imgList11 = new ArrayList();

	/// <summary>
	/// Handles a product picture in GlobalData.texCurrentProduct for slot intReceive. Each template
	/// case checks the picture's size against slot 0's size, sets num to the region codes to paint,
	/// and clears limitText when the picture is accepted; in most cases an unmatched picture leaves
	/// num null, so nothing is painted. The method ends by starting SyntheticPic and restoring
	/// templateID.
	/// </summary>
	public void LoadBigTexFinish()
	{
		if (gameObject && enabled ) {
			if (texNewTemplateBig == null) {
				return;
			}
			// The six-picture template, index 9 at this point, keeps its num array across calls;
			// every other template starts with nothing to paint.
			if (templateID != 9) {
				num = null;
			}

			// From here templateID is one-based: template index 0 becomes case 1.
			templateID += 1;

			// Template 1: slot 0 needs a 2:1 picture, such as 400 by 200, which sets the limits
			// and fills codes 0, 2, 3 and 4. Slot 1 needs a square whose side is limitWidth minus
			// limitHeight, 200 by 200 in that example, and fills code 1.
			if (templateID == 1) {
				if (intReceive == 0) {
					if (GlobalData.texCurrentProduct.width / 2 == GlobalData.texCurrentProduct.height) {
						this.FirstBlock (GlobalData.texCurrentProduct.width, GlobalData.texCurrentProduct.height);
						num = new int[]{ 0, 2, 3, 4 };
						limitText.text = null;
					}
				} else if (intReceive == 1) {
					if(GlobalData.texCurrentProduct.width == (limitWidth - limitHeight) && GlobalData.texCurrentProduct.height == GlobalData.texCurrentProduct.width)
					{
						num = new int[]{ 1 };
						limitText.text = null;
					}
				}
				this.SpreadLimitation ();
			}

			// Template 2: slot 0 fills all four codes with mirrored copies of one picture.
			// FirstBlock is not called here, so the limits stay 0 and SpreadLimitation blanks num
			// for any later slot.
			if (templateID == 2) {
				if (intReceive == 0) {
					num = new int[]{ 0, 1, 2, 3 };
					limitText.text = null;
				}
				this.SpreadLimitation ();
			}

			// Template 3: slot 0 needs a 2:1 picture, and later slots need exactly that size; each
			// slot fills the code equal to its index.
			if (templateID == 3) {
				if (intReceive == 0) {
					if(GlobalData.texCurrentProduct.width / 2 == GlobalData.texCurrentProduct.height)
					{
						this.FirstBlock (GlobalData.texCurrentProduct.width, GlobalData.texCurrentProduct.height);
						num = new int[]{ intReceive };
						limitText.text = null;
					}
				}else
				{
					if(GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight)
					{
						num = new int[]{ intReceive };
						limitText.text = null;
					}
				}
				this.SpreadLimitation ();
			}

			// Template 4: slot 0 needs 2:1 and fills codes 0 and 3. Slot 1 needs a square of side
			// limitWidth, and slot 2 or above a square of side limitHeight, each filling its own
			// code. A 400 by 200 start asks for 400 by 400 and then 200 by 200.
			if (templateID == 4) {
				if (intReceive == 0) {
					if(GlobalData.texCurrentProduct.width / 2 == GlobalData.texCurrentProduct.height)
					{
						this.FirstBlock (GlobalData.texCurrentProduct.width, GlobalData.texCurrentProduct.height);
						num = new int[]{ 0, 3 };
						limitText.text = null;
					}
				} else if (intReceive == 1) {
					if(GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitWidth){
						num = new int[]{ intReceive };
						limitText.text = null;
					}
				}else{
					if (GlobalData.texCurrentProduct.width == limitHeight && GlobalData.texCurrentProduct.height == limitHeight) {
						num = new int[]{ intReceive };
						limitText.text = null;
					}
				}
				this.SpreadLimitation ();

			}

			// Template 5: slot 0 accepts any size and fills codes 0 and 3. Slot 1 needs the same
			// size and fills codes 1 and 4. Other slots need double the width and height and fill
			// codes 2 and 5.
			if (templateID == 5) {
				if (intReceive == 0) {
					num = new int[]{ 0, 3 };
					limitText.text = null;
					this.FirstBlock(GlobalData.texCurrentProduct.width,GlobalData.texCurrentProduct.height);
				}else if(intReceive == 1)
				{
					if(GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight){
						num = new int[]{ 1, 4};
						limitText.text = null;
					}
				}else{
					if (GlobalData.texCurrentProduct.width == (limitWidth)*2 && GlobalData.texCurrentProduct.height == (limitHeight)*2) {
						limitText.text = null;
						num = new int[]{ 2, 5 };
					}
				}
				this.SpreadLimitation ();
			}

			// Template 6: slot 0 needs a square and fills 0, 3, 4 and 5. Slot 1 needs twice the
			// width at the same height and fills 1, 6, 7 and 8. Other slots need a square of twice
			// limitWidth and fill 2. A 200 by 200 start asks for 400 by 200 and then 400 by 400.
			if (templateID == 6) {
				if (intReceive == 0) {
					if(GlobalData.texCurrentProduct.width == GlobalData.texCurrentProduct.height)
					{
						limitText.text = null;
						num = new int[]{ 0, 3, 4, 5 };
						this.FirstBlock(GlobalData.texCurrentProduct.width,GlobalData.texCurrentProduct.height);
					}
				}else if(intReceive == 1)
				{
					if(GlobalData.texCurrentProduct.width == (limitWidth)*2 && GlobalData.texCurrentProduct.height == limitHeight)
					{
						limitText.text = null;
						num = new int[]{ 1, 6, 7, 8 };
					}
				}else{
					if (GlobalData.texCurrentProduct.width == (limitWidth) * 2 && GlobalData.texCurrentProduct.height == (limitWidth) * 2) {
						limitText.text = null;
						num = new int[]{ 2 };
					}
				}
				this.SpreadLimitation ();
			}

			// Template 7: slot 0 needs 2:1 and fills codes 0, 4, 5 and 6; any later slot of the
			// same size fills 1, 2, 3 and 7.
			if (templateID == 7) {
				if (intReceive == 0) {

					if (GlobalData.texCurrentProduct.width / 2 == GlobalData.texCurrentProduct.height) {
						limitText.text = null;
						num = new int[]{ 0, 4, 5, 6 };
						this.FirstBlock (GlobalData.texCurrentProduct.width, GlobalData.texCurrentProduct.height);
					}
				} else {
					if (GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight) {
						limitText.text = null;
						num = new int[]{ 1, 2, 3, 7 };
					}
				}
				this.SpreadLimitation ();
			}
				
			// Template 8: slot 0 accepts any size and fills codes 0 and 4; a later slot of the
			// same size fills 1, 2 and 3.
			if (templateID == 8) {
				if (intReceive == 0) {
					limitText.text = null;
					num = new int[]{ 0, 4 };
					this.FirstBlock (GlobalData.texCurrentProduct.width, GlobalData.texCurrentProduct.height);
				}else{
					if (GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight) {
						limitText.text = null;
						num = new int[]{ 1, 2, 3 };
					}
				}
				this.SpreadLimitation ();
			}

			// Template 9: slot 0 accepts any size, and later slots need that size; each slot fills
			// the code equal to its index.
			if (templateID == 9) {
				if (intReceive == 0) {
					limitText.text = null;
					num = new int[]{ intReceive };
					this.FirstBlock (GlobalData.texCurrentProduct.width, GlobalData.texCurrentProduct.height);
				} else {
					if (GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight) {
						limitText.text = null;
						num = new int[]{ intReceive };
					}
				}
				this.SpreadLimitation ();
			}

			// Template 10 gathers six pictures of equal size in slot order before painting
			// anything. A picture for slot k is appended only when k pictures are already held,
			// replaces entry k when more are held, and is refused otherwise. Once six are held, a
			// matching picture replaces its entry and a mismatched one restarts the set.
			if(templateID == 10)
			{
				// The permutation is drawn only on the first call after limit was reset, so all
				// six pictures share one assignment of codes.
				this.RandomInt ();
				if(imgList.Count == 6)
				{
					if(GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight)
					{
						if(intReceive == 0)
						{
							imgList[0] = GlobalData.texCurrentProduct;
						}
						if(intReceive == 1)
						{
							imgList[1] = GlobalData.texCurrentProduct;
						}
						if(intReceive == 2)
						{
							imgList[2] = GlobalData.texCurrentProduct;
						}
						if(intReceive == 3)
						{
							imgList[3] = GlobalData.texCurrentProduct;
						}
						if(intReceive == 4)
						{
							imgList[4] = GlobalData.texCurrentProduct;
						}
						if(intReceive == 5)
						{
							imgList[5] = GlobalData.texCurrentProduct;
						}
						if(intReceive == 6)
						{
							imgList[6] = GlobalData.texCurrentProduct;
						}
					}else{
						// A mismatched picture arriving with a full set discards all six.
						// resetObjMaterial needs the zero-based index, hence the step down and
						// back up.
						imgList = new ArrayList ();
						numList = new ArrayList ();
						Random1.SetActive(false);
						templateID += -1;
						this.resetObjMaterial ();
						templateID += 1;
					}

				}else{
					// Choosing slot 0 while the set is incomplete starts over.
					if(intReceive == 0)
					{
						imgList = new ArrayList ();
						numList = new ArrayList ();
						Random1.SetActive(false);
						templateID += -1;
						this.resetObjMaterial ();
						templateID += 1;
					}
				}
				// Slot 0 sets the limits and the output size: three picture widths by two picture
				// heights, so 300 by 300 pictures give 900 by 600.
				if(intReceive == 0)
				{
					if(imgList.Count != 6)
					{
						this.FirstBlock (GlobalData.texCurrentProduct.width, GlobalData.texCurrentProduct.height);
						intTemplateWidth = (GlobalData.texCurrentProduct.width * 3);
						intTemplateHeight = (GlobalData.texCurrentProduct.height * 2);
						limitText.text = null;
						if(imgList.Count == 0)
						{
							imgList.Add(GlobalData.texCurrentProduct);
							numList.Add(testStr[0]);
						}else{
							imgList[0] = GlobalData.texCurrentProduct;
						}
					}
				}else if(intReceive == 1)
				{
					// Slot 1 is filled only while the set is incomplete and the picture matches
					// slot 0's size; numList receives code testStr[1] at the moment the picture is
					// appended.
					if(imgList.Count != 6)
					{
						if(GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight)
						{
							if(imgList.Count == 1)
							{
								imgList.Add(GlobalData.texCurrentProduct);
								numList.Add(testStr[1]);
							}else{
								imgList[1] = GlobalData.texCurrentProduct;
							}
							limitText.text = null;
						}
					}
				}else if(intReceive == 2)
				{
					// Slots 2 to 5 follow the same rule, with the added check that the earlier
					// slots are already held, so pictures can only be added in order.
					if(imgList.Count != 6)
					{
						if(imgList.Count >= 2 && GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight)
						{
							if(imgList.Count == 2)
							{
								imgList.Add(GlobalData.texCurrentProduct);
								numList.Add(testStr[2]);
							}else{
								imgList[2] = GlobalData.texCurrentProduct;
							}
							limitText.text = null;
						}
					}
				}else if(intReceive == 3)
				{
					if(imgList.Count != 6)
					{
						if(imgList.Count >= 3 && GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight)
						{
							if(imgList.Count == 3)
							{
								imgList.Add(GlobalData.texCurrentProduct);
								numList.Add(testStr[3]);
							}else{
								imgList[3] = GlobalData.texCurrentProduct;
							}
							limitText.text = null;
						}
					}
				}else if(intReceive == 4)
				{
					if(imgList.Count != 6)
					{
						if(imgList.Count >= 4 && GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight)
						{
							if(imgList.Count == 4)
							{
								imgList.Add(GlobalData.texCurrentProduct);
								numList.Add(testStr[4]);
							}else{
								imgList[4] = GlobalData.texCurrentProduct;
							}
							limitText.text = null;
						}
					}
				}else if(intReceive == 5)
				{
					if(imgList.Count != 6)
					{
						if(imgList.Count >= 5 && GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight)
						{
							if(imgList.Count == 5)
							{
								imgList.Add(GlobalData.texCurrentProduct);
								numList.Add(testStr[5]);
							}else{
								imgList[5] = GlobalData.texCurrentProduct;
							}
							limitText.text = null;
						}
					}
				}
				this.SpreadLimitation ();
			}

			// Template 11: slots 0 and 1 fill codes 0 and 1, slot 1 only at slot 0's size. Slot 2
			// and above always take code 2, which SyntheticPic blends over the snapshot of the
			// first two.
			if(templateID == 11)
			{
				if(intReceive == 0)
				{
					limitText.text = null;
					num = new int[1];
					this.FirstBlock(GlobalData.texCurrentProduct.width,GlobalData.texCurrentProduct.height);
				}else if(intReceive == 1)
				{
					if(GlobalData.texCurrentProduct.width == limitWidth && GlobalData.texCurrentProduct.height == limitHeight){
						limitText.text = null;
						num = new int[]{ 1};
					}
				}else{
					limitText.text = null;
					num = new int[]{ 2};
				}
				this.SpreadLimitation ();
			}

			// Every template except 10 paints as soon as num is set, and shows the picture's
			// thumbnail in its slot.
			if(num != null)
			{
				if(templateID != 10)
				{
					StartCoroutine(SyntheticPic(GlobalData.texCurrentProduct.width,GlobalData.texCurrentProduct.height,templateID,num,intReceive,numList));
					setObjMaterial (intReceive);
				}
			}

			// Template 10 paints only with a full set. Each stored code is copied into num, with
			// the string concatenation and int.Parse turning the boxed ArrayList value back into
			// an int, and all six pictures are painted in one run.
			if(templateID == 10)
			{
				if(imgList.Count == 6)
				{
					for (int i = 0; i < numList.Count; i++) {
						num [i] = int.Parse(string.Empty + numList [i]);
					}
					StartCoroutine(SyntheticPic(GlobalData.texCurrentProduct.width,GlobalData.texCurrentProduct.height,templateID,num,intReceive,numList));
				}
			}
			// Restores the zero-based index that the rest of the class uses.
			templateID += -1;
		}
	}

	/// <summary>
	/// Returns the slots to their empty look: no sprite, the slot's tint and the add marker. Slots
	/// at or beyond the current pave's Count are hidden, so a pave with Count 4 shows four slots.
	/// templateID has to be zero-based here, and colorMaterials limits this to six slots.
	/// </summary>
	void resetObjMaterial()
	{
		if(listCubePaves.Count <= 0)
			return;
		for(int i = 0; i < objMaterials.Length; i ++)
		{
			objMaterials[i].GetComponent<Image>().sprite = null;
			objMaterials[i].GetComponent<Image>().color = colorMaterials[i];
			objMaterialAdd[i].gameObject.SetActive(true);
			if(i< listCubePaves[templateID].Count)
			{
				objMaterials[i].gameObject.SetActive(true);
			}else{
				objMaterials[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Shows GlobalData.texMiniCurrentProduct as the slot's picture, tinted white so it is drawn
	/// unaltered, and hides the slot's add marker.
	/// </summary>
	void setObjMaterial(int _id)
	{
		objMaterials[_id].GetComponent<Image>().sprite = Sprite.Create(GlobalData.texMiniCurrentProduct,new Rect(0,0,GlobalData.texMiniCurrentProduct.width,GlobalData.texMiniCurrentProduct.height),new Vector2(0.5f,0.5f));
		objMaterials[_id].GetComponent<Image>().color = Color.white;
		objMaterialAdd[_id].gameObject.SetActive(false);
	}

	/// <summary>
	/// Paints one pass per region code in _num. For each pixel of the template map whose blue value
	/// lies in that code's band, a product pixel is written into the canvas, often with swapped or
	/// negated coordinates. The parameters hide the fields of the same names, so templateID here is
	/// the one-based case passed in. The canvas is uploaded and shown after one frame.
	/// </summary>
	IEnumerator SyntheticPic(int _texSizeW,int _texSizeH,int templateID,int[] _num,int intReceive,ArrayList numList)
	{
		int _intMaterial = _num [0];
		if (templateID == 11 && imgList11.Count == 3) {
			_num = new int[]{ 0, 1, 2 };
		}
		// Coordinates outside the product picture, such as -i or n plus half the width, are
		// resolved by the product texture's wrap mode; with Repeat, GetPixel(-i, n) reads a
		// horizontally mirrored copy.
		for(int j = 0; j < _num.Length; j ++)
		{
			_intMaterial = _num[j];
			// Template 1: code 0 sets the output size to 1.5 times the product width in both
			// directions, 600 by 600 for a 400-wide picture. The size is taken before the resize
			// to 300 by 150, so it reflects the original picture. GetPixel(n, i) swaps the axes,
			// so those regions show the picture turned.
			if(templateID == 1)
			{
				if(_intMaterial == 0)
				{
					intTemplateWidth = (GlobalData.texCurrentProduct.width*3/2);
					intTemplateHeight = GlobalData.texCurrentProduct.width*3/2;
					TextureScale.Bilinear (GlobalData.texCurrentProduct, 300, 150);
				}
				if(_intMaterial == 1)
				{
					TextureScale.Bilinear (GlobalData.texCurrentProduct, 150, 150);
				}

				for(int i = 0;i<texNewTemplateBig.width;i++)
				{
					for(int n = 0;n<texNewTemplateBig.height;n++)
					{
						if(texTemplateBig.GetPixel(i,n).b >= _intMaterial*0.1 - COLOR_OFFSET)
						{
							if(texTemplateBig.GetPixel(i,n).b < _intMaterial*0.1 + COLOR_OFFSET)
							{
								if(_intMaterial == 2)
								{
									if(i > texTemplateBig.width * 2/3)
									{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(-(i-(GlobalData.texCurrentProduct.width/2)),n));
									}else{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(-(i+(GlobalData.texCurrentProduct.width/2)),n));
									}
								}else if(_intMaterial == 0)
								{
									if(i < texTemplateBig.height * 2/3)
									{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(n+(GlobalData.texCurrentProduct.width/2),i));
									}else{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(n-(GlobalData.texCurrentProduct.width/2),i));
									}
								}else if(_intMaterial == 3)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(n,i));
								}else if(_intMaterial == 4){
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i,-n));
								}else if(_intMaterial == 1)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(n,i));
								}


							}
						}
					}
				}
			}

			// Template 2: code 0 sets the output to twice the product size, computed before the
			// resize to 450 by 450. Codes 1, 2 and 3 negate x, y or both to give mirrored copies.
			if(templateID == 2)
			{
				if(_intMaterial == 0)
				{
					intTemplateWidth = (GlobalData.texCurrentProduct.width*2);
					intTemplateHeight = (GlobalData.texCurrentProduct.height*2);
					TextureScale.Bilinear (GlobalData.texCurrentProduct, 450, 450);
				}
				print (GlobalData.texCurrentProduct.width+".."+GlobalData.texCurrentProduct.height);

				for(int i = 0;i<texTemplateBig.width;i++)
				{
					for(int n = 0;n<texTemplateBig.height;n++)
					{
						if(texTemplateBig.GetPixel(i,n).b >= _intMaterial*0.1 - COLOR_OFFSET)
						{
							if(texTemplateBig.GetPixel(i,n).b < _intMaterial*0.1 + COLOR_OFFSET)
							{
								if(_intMaterial == 0)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i, n));
								}else if(_intMaterial == 1)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(-i, n));										
								}else if(_intMaterial == 2)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i, -n));
								}else if(_intMaterial == 3)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(-i, -n));
								}
							}
						}
					}
				}
			}

			// Template 3: code 0 sets the output to 1.5 times the width by the width. Every pass
			// resizes the picture to 300 by 150, and code 2 reads with the axes swapped.
			if(templateID == 3)
			{
				if(_intMaterial == 0)
				{
					intTemplateWidth = (GlobalData.texCurrentProduct.width*3/2);
					intTemplateHeight = (GlobalData.texCurrentProduct.width);
				}
				TextureScale.Bilinear (GlobalData.texCurrentProduct, 300, 150);

				for(int i = 0;i<texTemplateBig.width;i++)
				{
					for(int n = 0;n<texTemplateBig.height;n++)
					{
						if(texTemplateBig.GetPixel(i,n).b >= _intMaterial*0.1 - COLOR_OFFSET)
						{
							if(texTemplateBig.GetPixel(i,n).b < _intMaterial*0.1 + COLOR_OFFSET)
							{
								if(_intMaterial == 2)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(n, -i));
								}else{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i, n));
								}
							}
						}
					}
				}
			}

			// Template 4: the resize depends on the code, 300 by 150 for 0, 300 by 300 for 1 and
			// 150 by 150 for 2. Codes 0 and 3 shift by half the product width on either side of
			// the two-thirds mark, and code 1 reads offset by a third of the canvas size.
			if(templateID == 4)
			{
				if(_intMaterial == 0)
				{
					intTemplateWidth = (GlobalData.texCurrentProduct.width*3/2);
					intTemplateHeight = GlobalData.texCurrentProduct.width*3/2;
					TextureScale.Bilinear (GlobalData.texCurrentProduct, 300, 150);
				}
				if(_intMaterial == 1)
				{
					TextureScale.Bilinear (GlobalData.texCurrentProduct, 300, 300);
				}
				if(_intMaterial == 2)
				{
					TextureScale.Bilinear (GlobalData.texCurrentProduct, 150, 150);
				}

				for(int i = 0;i<texTemplateBig.width;i++)
				{
					for(int n = 0;n<texTemplateBig.height;n++)
					{
						if(texTemplateBig.GetPixel(i,n).b >= _intMaterial*0.1 - COLOR_OFFSET)
						{
							if(texTemplateBig.GetPixel(i,n).b < _intMaterial*0.1 + COLOR_OFFSET)
							{
								if(_intMaterial == 0)
								{
									if(i < texTemplateBig.height * 2/3)
									{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(n+(GlobalData.texCurrentProduct.width/2),i));
									}else{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(n-(GlobalData.texCurrentProduct.width/2),i));
									}
								}else if(_intMaterial == 3)
								{
									if(i < texTemplateBig.width * 2/3)
									{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i-(GlobalData.texCurrentProduct.width/2),n));
									}else{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i+(GlobalData.texCurrentProduct.width/2),n));
									}
								}else if(_intMaterial == 2)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i,-n));
								}else if(_intMaterial == 1)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i+(texNewTemplateBig.width/3),n+(texNewTemplateBig.height/3)));
								}
							}
						}
					}
				}
			}



			// Template 5: code 0 sets the output to four product widths by three heights, 600 by
			// 450 for a 150 by 150 picture. Code 5 shifts rows by half the height above and below
			// the two-thirds line.
			if(templateID == 5)
			{
				if(_intMaterial == 0)
				{
					intTemplateWidth = (GlobalData.texCurrentProduct.width*4);
					intTemplateHeight = (GlobalData.texCurrentProduct.height*3);
					TextureScale.Bilinear (GlobalData.texCurrentProduct, 150, 150);
				}
				if(_intMaterial == 1)
				{
					TextureScale.Bilinear (GlobalData.texCurrentProduct, 150, 150);
				}
				if(_intMaterial == 2)
				{
					TextureScale.Bilinear (GlobalData.texCurrentProduct, 300, 300);
				}

				for(int i = 0;i<texTemplateBig.width;i++)
				{
					for(int n = 0;n<texTemplateBig.height;n++)
					{
						if(texTemplateBig.GetPixel(i,n).b >= _intMaterial*0.1 - COLOR_OFFSET)
						{
							if(texTemplateBig.GetPixel(i,n).b < _intMaterial*0.1 + COLOR_OFFSET)
							{
								if(_intMaterial == 5)
								{
									if(n > texTemplateBig.height * 2/3)
									{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i,n+(GlobalData.texCurrentProduct.height/2)));
									}else{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i,n-(GlobalData.texCurrentProduct.height/2)));
									}
								}else{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i,n));
								}
							}
						}
					}
				}
			}


			// Template 6: code 0 sets a square output four product widths wide. Codes 3 to 8 read
			// with negated and swapped axes, and code 2 reads offset by a quarter of the map.
			if(templateID == 6)
			{
				if(_intMaterial == 0)
				{
					intTemplateWidth = (GlobalData.texCurrentProduct.width*4);
					intTemplateHeight = (GlobalData.texCurrentProduct.width*4);
					TextureScale.Bilinear (GlobalData.texCurrentProduct, 150, 150);
				}
				if(_intMaterial == 1)
				{
					TextureScale.Bilinear (GlobalData.texCurrentProduct, 300, 150);
				}
				if(_intMaterial == 2)
				{
					TextureScale.Bilinear (GlobalData.texCurrentProduct, 300, 300);
				}

				for(int i = 0;i<texTemplateBig.width;i++)
				{
					for(int n = 0;n<texTemplateBig.height;n++)
					{
						if(texTemplateBig.GetPixel(i,n).b >= _intMaterial*0.1 - COLOR_OFFSET)
						{
							if(texTemplateBig.GetPixel(i,n).b < _intMaterial*0.1 + COLOR_OFFSET)
							{
								if(_intMaterial == 0)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i, n));
								}else if(_intMaterial == 1)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i, n));
								}else if(_intMaterial == 2)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i-(texTemplateBig.width/4), n-(texTemplateBig.height/4)));
								}else if(_intMaterial == 3)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(-n, i));
								}else if(_intMaterial == 4)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(-i, -n));
								}else if(_intMaterial == 5)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(-n, -i));
								}else if(_intMaterial == 6)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(-n, i));
								}else if(_intMaterial == 7)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(-i, -n));
								}else if(_intMaterial == 8)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(n, -i));
								}
							}
						}
					}
				}
			}

			// Template 7: code 0 sets twice the width in both directions. Every pass resizes the
			// picture to 300 by 150; codes 2 to 7 read shifted by half the product width, and
			// codes 4 and 5 write only right of that width's midpoint.
			if(templateID == 7)
			{
				if(_intMaterial == 0)
				{
					intTemplateWidth = (GlobalData.texCurrentProduct.width*2);
					intTemplateHeight = GlobalData.texCurrentProduct.width*2;
				}
				TextureScale.Bilinear (GlobalData.texCurrentProduct, 300, 150);

				for(int i = 0;i<=texTemplateBig.width;i++)
				{
					for(int n = 0;n<=texTemplateBig.height;n++)
					{
						if(texTemplateBig.GetPixel(i,n).b >= _intMaterial*0.1 - COLOR_OFFSET)
						{
							if(texTemplateBig.GetPixel(i,n).b < _intMaterial*0.1 + COLOR_OFFSET)
							{
								if(_intMaterial == 1)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(n, i));
								}else if(_intMaterial == 7)
								{
									if(i >= texTemplateBig.width/2)
									{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i+(GlobalData.texCurrentProduct.width/2), n));
									}else{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i-(GlobalData.texCurrentProduct.width/2), n));
									}
								}else if(_intMaterial == 6)
								{
									if(i >= texTemplateBig.width/2)
									{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(n+(GlobalData.texCurrentProduct.width/2), i));
									}else{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(n-(GlobalData.texCurrentProduct.width/2), i));
									}
								}else if(_intMaterial == 5)
								{
									if(i >= GlobalData.texCurrentProduct.width/2)
									{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(n+(GlobalData.texCurrentProduct.width/2), i));
									}
								}else if(_intMaterial == 4)
								{
									if(i >= GlobalData.texCurrentProduct.width/2)
									{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(n-(GlobalData.texCurrentProduct.width/2), i));
									}
								}else if(_intMaterial == 3)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i+(GlobalData.texCurrentProduct.width/2), n));
								}else if(_intMaterial == 2)
								{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i+(GlobalData.texCurrentProduct.width/2), n));
								}else{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i, n));
								}
							}
						}
					}
				}
			}

			// Template 8: code 0 sets double width and height. Codes 2 and 3 shift by half the
			// product width on one side of its midpoint only, and code 4 shifts on both sides.
			if(templateID == 8)
			{
				if(_intMaterial == 0)
				{
					intTemplateWidth = (GlobalData.texCurrentProduct.width * 2);
					intTemplateHeight = (GlobalData.texCurrentProduct.height * 2);
				}
				TextureScale.Bilinear (GlobalData.texCurrentProduct, 300, 150);

				for(int i = 0;i<=texTemplateBig.width;i++)
				{
					for(int n = 0;n<=texTemplateBig.height;n++)
					{
						if(texTemplateBig.GetPixel(i,n).b >= _intMaterial*0.1 - COLOR_OFFSET)
						{
							if(texTemplateBig.GetPixel(i,n).b < _intMaterial*0.1 + COLOR_OFFSET)
							{
								if(_intMaterial == 2)
								{
									if(i < GlobalData.texCurrentProduct.width/2)
									{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i+(GlobalData.texCurrentProduct.width/2),n));
									}
								}else if(_intMaterial == 3)
								{
									if(i > GlobalData.texCurrentProduct.width/2)
									{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i-(GlobalData.texCurrentProduct.width/2),n));
									}
								}else if(_intMaterial == 4)
								{
									if(i > GlobalData.texCurrentProduct.width/2)
									{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i-(GlobalData.texCurrentProduct.width/2),n));
									}else{
										texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i+(GlobalData.texCurrentProduct.width/2),n));
									}
								}else{
									texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i, n));
								}
							}
						}
					}
				}
			}

			// Template 9: code 0 sets double size, and every code copies the 300 by 300 picture
			// straight into its region.
			if(templateID == 9)
			{
				if(_intMaterial == 0)
				{
					intTemplateWidth = (GlobalData.texCurrentProduct.width * 2);
					intTemplateHeight = (GlobalData.texCurrentProduct.height * 2);
				}
				TextureScale.Bilinear (GlobalData.texCurrentProduct, 300, 300);

				for(int i = 0;i<texTemplateBig.width;i++)
				{
					for(int n = 0;n<texTemplateBig.height;n++)
					{
						if(texTemplateBig.GetPixel(i,n).b >= _intMaterial*0.1 - COLOR_OFFSET)
						{
							if(texTemplateBig.GetPixel(i,n).b < _intMaterial*0.1 + COLOR_OFFSET)
							{
								texNewTemplateBig.SetPixel(i, n, GlobalData.texCurrentProduct.GetPixel(i, n));
							}
						}
					}
				}
			}
			// Template 10 takes picture j from imgList rather than the current product, resizes it
			// to 300 by 300 and paints it into region _num[j], so the permutation decides which
			// picture lands where.
			if(templateID == 10)
			{
				Random1.SetActive(true);
				Texture2D GlobalDatatexCurrentProduct = null;
				GlobalDatatexCurrentProduct = imgList[j] as Texture2D;
				TextureScale.Bilinear (GlobalDatatexCurrentProduct, 300, 300);
				for(int i = 0;i<texTemplateBig.width;i++)
				{
					for(int n = 0;n<texTemplateBig.height;n++)
					{
						if(texTemplateBig.GetPixel(i,n).b >= _intMaterial*0.1 - COLOR_OFFSET)
						{
							if(texTemplateBig.GetPixel(i,n).b < _intMaterial*0.1 + COLOR_OFFSET)
							{
								texNewTemplateBig.SetPixel(i, n, GlobalDatatexCurrentProduct.GetPixel(i, n));
							}
						}
					}
				}
				GlobalDatatexCurrentProduct = null;
			}

			// Template 11: codes 0 and 1 paint into the second map copy and then snapshot it into
			// a new texture. Code 2 blends the current picture over that snapshot, so slot 0 or 1
			// must have been painted first.
			if(templateID == 11)
			{
				if(_intMaterial == 0)
				{
					intTemplateWidth = (GlobalData.texCurrentProduct.width * 2);
					intTemplateHeight = GlobalData.texCurrentProduct.height * 2;
				}
				Texture2D GlobalDatatexCurrentProduct = null;
				TextureScale.Bilinear (GlobalData.texCurrentProduct, 250, 250);
				GlobalDatatexCurrentProduct = GlobalData.texCurrentProduct;
				if(_intMaterial == 0 || _intMaterial == 1)
				{
					for(int i = 0;i<texTemplateBig.width;i++)
					{
						for(int n = 0;n<texTemplateBig.height;n++)
						{
							if(texTemplateBig.GetPixel(i,n).b >= _intMaterial*0.1 - COLOR_OFFSET)
							{
								if(texTemplateBig.GetPixel(i,n).b < _intMaterial*0.1 + COLOR_OFFSET)
								{
									texNewTemplateBig11.SetPixel(i, n, GlobalDatatexCurrentProduct.GetPixel(i, n));
								}
							}
						}
					}
					GlobalDatatexCurrentProduct11 = new Texture2D (texNewTemplateBig11.width, texNewTemplateBig11.height, TextureFormat.ARGB32, false);
					GlobalDatatexCurrentProduct11.filterMode = FilterMode.Trilinear;
					GlobalDatatexCurrentProduct11.mipMapBias = -0.5f;
					GlobalDatatexCurrentProduct11.anisoLevel = 4;

					Color[] colorBuffer = null;
					colorBuffer = texNewTemplateBig11.GetPixels (0, 0, texNewTemplateBig11.width, texNewTemplateBig11.height);
					GlobalDatatexCurrentProduct11.SetPixels(0, 0, texNewTemplateBig11.width, texNewTemplateBig11.height, colorBuffer);
					GlobalDatatexCurrentProduct11.Apply ();
				}
				if(_intMaterial == 2)
				{
					for(int i = 0;i<texTemplateBig.width;i++)
					{
						for(int n = 0;n<texTemplateBig.height;n++)
						{
							// Only snapshot pixels with nonzero alpha change. The result is the
							// picture color times its alpha plus the snapshot color times the
							// remainder, at full opacity: a picture red of 1 at alpha 0.25 over a
							// snapshot red of 0.2 gives 0.25 + 0.15 = 0.4.
							if(GlobalDatatexCurrentProduct11.GetPixel(i,n).a != 0)
							{
								texNewTemplateBig.SetPixel(i, n, new Color(GlobalData.texCurrentProduct.GetPixel(i,n).r*GlobalData.texCurrentProduct.GetPixel(i,n).a + GlobalDatatexCurrentProduct11.GetPixel(i,n).r*(1-GlobalData.texCurrentProduct.GetPixel(i,n).a),GlobalData.texCurrentProduct.GetPixel(i,n).g*GlobalData.texCurrentProduct.GetPixel(i,n).a + GlobalDatatexCurrentProduct11.GetPixel(i,n).g*(1-GlobalData.texCurrentProduct.GetPixel(i,n).a),GlobalData.texCurrentProduct.GetPixel(i,n).b*GlobalData.texCurrentProduct.GetPixel(i,n).a + GlobalDatatexCurrentProduct11.GetPixel(i,n).b*(1-GlobalData.texCurrentProduct.GetPixel(i,n).a),1));
							}
						}
					}
				}
			}
		}
		// The yield hands control back for one frame; then the canvas is uploaded without mipmaps
		// and shown as the preview.
		yield return 0;
		GlobalData.texCurrentProduct.anisoLevel = 9;
		texNewTemplateBig.Apply (false);

		imageTemplateBig.sprite = Sprite.Create(texNewTemplateBig,new Rect(0,0,texNewTemplateBig.width,texNewTemplateBig.height),new Vector2(0.5f,0.5f));
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Re-uploads the canvas and shows it again; needs a loaded template.
	/// </summary>
	public void Preview()
	{
		texNewTemplateBig.Apply(false);
		imageTemplateBig.sprite = Sprite.Create(texNewTemplateBig,new Rect(0,0,texNewTemplateBig.width,texNewTemplateBig.height),new Vector2(0.5f,0.5f));
	}

	/// <summary>
	/// Blends the seam image over the canvas wherever the seam has nonzero alpha, as seam color
	/// times its alpha plus canvas color times the remainder: a seam red of 0 at alpha 0.5 over a
	/// canvas red of 0.8 gives 0.4. ApplyPic then saves the result and closes.
	/// </summary>
	void AddSeam()
	{
		for(int i = 0;i<texTemplateBig.width;i++)
		{
			for(int n = 0;n<texTemplateBig.height;n++)
			{
				if(texSeamTemplateBig.GetPixel(i,n).a != 0)
				{
					texNewTemplateBig.SetPixel(i, n, new Color(texSeamTemplateBig.GetPixel(i,n).r*texSeamTemplateBig.GetPixel(i,n).a + texNewTemplateBig.GetPixel(i,n).r*(1-texSeamTemplateBig.GetPixel(i,n).a),texSeamTemplateBig.GetPixel(i,n).g*texSeamTemplateBig.GetPixel(i,n).a + texNewTemplateBig.GetPixel(i,n).g*(1-texSeamTemplateBig.GetPixel(i,n).a),texSeamTemplateBig.GetPixel(i,n).b*texSeamTemplateBig.GetPixel(i,n).a + texNewTemplateBig.GetPixel(i,n).b*(1-texSeamTemplateBig.GetPixel(i,n).a),1));
				}
			}
		}
		texNewTemplateBig.Apply(true);

		texSeamTemplateBig = null;
		Destroy(texSeamTemplateBig);

		this.ApplyPic();
	}

	/// <summary>
	/// Waits while thumbnail loads are still running, then builds the list. A failed load never
	/// fills its slot, so the wait ends with the loads, not with the slots; its button stays blank.
	/// </summary>
	IEnumerator ListenerPicLoad()
	{
		for(int i = 0; i < listCubePaves.Count; i ++)
		{
			if(texTemplateMini[i] == null)
			{
				while(intMiniPicLoading > 0)
				{
					yield return 0;
				}
				continue;
			}
		}
		yield return 0;
		ShowTemplate();
	}

	void ShowTemplate()
	{
		Vector2 offsetMin = rectContent.offsetMin;
		// The scroll content grows by one row height per two templates plus a fixed margin; 7
		// templates give 7/2 = 3 rows, 3 * 55 + 23 = 188; the previous opening's growth is taken
		// back first.
		offsetMin.y += intContentGrow;
		intContentGrow = listCubePaves.Count/2 * TEMPLATE_SIZE + TEMPLATE_OFFSET;
		offsetMin.y -= intContentGrow;
		rectContent.offsetMin = offsetMin;

		// One button is made per pave, in list order, so the button index matches listCubePaves.
		objTemplates = new GameObject[listCubePaves.Count];
		for(int i = 0; i < listCubePaves.Count; i ++)
		{
			CreateTemplate(i,listCubePaves.Count/2 * TEMPLATE_SIZE + TEMPLATE_OFFSET);
		}
	}

	/// <summary>
	/// Builds one template button. The name carries the index, and the click handler parses it back
	/// into templateID before calling SelectedTemplate. A button whose thumbnail failed stays
	/// without a picture. LoadingFinish runs once per button.
	/// </summary>
	void CreateTemplate(int _id,float _rectContentHeight)
	{
		objTemplates[_id] = (Instantiate(objTemplate)) as GameObject;
		// SetParent with worldPositionStays false keeps the prefab's local layout inside the
		// content.
		objTemplates[_id].transform.SetParent(objContent.transform, false);
		objTemplates[_id].transform.SetAsLastSibling();
		objTemplates[_id].name = _id+string.Empty;
	

		objTemplates[_id].GetComponent<Button>().onClick.AddListener(()=>{

			templateID = int.Parse(objTemplates[_id].name);
			this.SelectedTemplate();
		});

		if(objTemplates[_id] != null && texTemplateMini[_id] != null)
		{
			objTemplates[_id].GetComponent<RawImage>().texture = texTemplateMini[_id];
		}
		MasterControl.LoadingFinish();
	}

	/// <summary>
	/// Sizes the thumbnail array to the list and zeroes the counter before the loads start. Every
	/// platform branch builds the same file URL from outerWritePath and the pave's miniPath.
	/// </summary>
	void LoadAllMiniPic()
	{
		texTemplateMini = new Texture2D[listCubePaves.Count];
		intMiniPicLoading = 0;

		for(int i = 0; i < listCubePaves.Count; i++)
		{
			if(Application.platform == RuntimePlatform.OSXEditor)		
			{
				StartCoroutine(LoadTemplateMiniPic("file://"+GlobalData.outerWritePath+listCubePaves[i].miniPath,i));
			}else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				StartCoroutine(LoadTemplateMiniPic("file://"+GlobalData.outerWritePath+listCubePaves[i].miniPath,i));
			}else{
				StartCoroutine(LoadTemplateMiniPic("file://"+GlobalData.outerWritePath+listCubePaves[i].miniPath,i));
			}
		}
	}

	/// <summary>
	/// Clearing the limits makes the new template wait for a fresh slot-0 picture; the map is read
	/// from the pave's path field.
	/// </summary>
	void LoadAllBigPic()
	{
		limitWidth = 0;
		limitHeight = 0;
		Random1.SetActive (false);
		if(Application.platform == RuntimePlatform.OSXEditor)		
		{
			StartCoroutine(LoadTemplateBigPic("file://"+GlobalData.outerWritePath+listCubePaves[templateID].path));
		}else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			StartCoroutine(LoadTemplateBigPic("file://"+GlobalData.outerWritePath+listCubePaves[templateID].path));
		}else{
			StartCoroutine(LoadTemplateBigPic("file://"+GlobalData.outerWritePath+listCubePaves[templateID].path));
		}
	}

	/// <summary>
	/// Loads the pave's miniPath picture as the large preview, clearing the limits again.
	/// </summary>
	void LoadAllUsreBigPic()
	{
		limitWidth = 0;
		limitHeight = 0;
		if(Application.platform == RuntimePlatform.OSXEditor)		
		{
			StartCoroutine(LoadTemplateUserBigPic("file://"+GlobalData.outerWritePath+listCubePaves[templateID].miniPath));
		}else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			StartCoroutine(LoadTemplateUserBigPic("file://"+GlobalData.outerWritePath+listCubePaves[templateID].miniPath));
		}else{
			StartCoroutine(LoadTemplateUserBigPic("file://"+GlobalData.outerWritePath+listCubePaves[templateID].miniPath));
		}
	}
	//加载选中小图
	IEnumerator LoadTemplateMiniPic(string _pathStr,int _numMiniPic)
	{
		// The counter rises before the first yield. StartCoroutine runs the coroutine up to that
		// yield at once, so when LoadAllMiniPic returns, the counter already counts every load
		// that ListenerPicLoad waits on.
		intMiniPicLoading++;
		Texture2D _tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		_tex.filterMode = FilterMode.Trilinear;
		_tex.mipMapBias = -0.5f;
		_tex.anisoLevel = 4;

		WWW _productWWW = new WWW(_pathStr);
		yield return _productWWW;
		// Only a successful load fills the slot. The counter falls either way, so the wait in
		// ListenerPicLoad still ends.
		if(_productWWW.error == null)
		{
			_productWWW.LoadImageIntoTexture(_tex);
			texTemplateMini[_numMiniPic] = _tex;
		}else{
			print(_pathStr + "&&&&&&&&&&&&&&&&&&&&" + _productWWW.error);
		}
		intMiniPicLoading--;

		_productWWW.Dispose();
		_tex = null;
		Destroy(_tex);
		yield return Resources.UnloadUnusedAssets();
	}
	//加载用户选中大图
	IEnumerator LoadTemplateUserBigPic(string _pathStr)
	{

		Resources.UnloadUnusedAssets();
		imageTemplateBig.sprite = null;

		Texture2D userBig = null; 
		userBig = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		userBig.filterMode = FilterMode.Trilinear;
		userBig.mipMapBias = -0.5f;
		userBig.anisoLevel = 4;
		WWW _productWWW = new WWW(_pathStr);
		yield return _productWWW;
		if(_productWWW.error == null)
		{
			_productWWW.LoadImageIntoTexture(userBig);
			// The preview keeps the texture that WWW returns; after an error it keeps the picture
			// from an earlier load.
			userTemplateBig = _productWWW.texture;
		}else{
			print(_pathStr + "&&&&&&&&&&&&&&&&&&&&" + _productWWW.error);
		}

		_productWWW.Dispose();

		// Showing the preview also enables the slot group and ends the loading state begun in
		// SelectedTemplate.
		imageTemplateBig.sprite = Sprite.Create(userTemplateBig,new Rect(0,0,userTemplateBig.width,userTemplateBig.height),new Vector2(0.5f,0.5f));
		objMaterialGroup.SetActive(true);
		MasterControl.LoadingFinish();

		yield return Resources.UnloadUnusedAssets();
	}
	//加载大图
	IEnumerator LoadTemplateBigPic(string _pathStr)
	{
		// Template index 10, case 11 elsewhere, forces the seam toggle off so ApplyCube goes
		// straight to ApplyPic, and hides zhuanFeng; any other template shows zhuanFeng.
		limitText.color = Color.gray;
		if (templateID == 10) {
			if(toggleAddZF.isOn)
			{
				toggleAddZF.isOn = !toggleAddZF.isOn;
			}
			zhuanFeng.SetActive(false);
		} else {
			zhuanFeng.SetActive(true);
		}
		// Index 9, the six-picture template, starts with empty lists and a six-entry num; the
		// other templates start with none.
		if(templateID == 9)
		{
			numList = new ArrayList ();
			imgList = new ArrayList ();
			num = new int[6];
		}else{
			num = null;
		}
		// The old textures are dropped before UnloadUnusedAssets so they can be reclaimed before
		// the new map is created.
		texTemplateBig = null; 
		texNewTemplateBig = null;
		texSeamTemplateBig = null;

		Resources.UnloadUnusedAssets();
		texTemplateBig = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		texTemplateBig.filterMode = FilterMode.Trilinear;
		texTemplateBig.mipMapBias = -0.5f;
		texTemplateBig.anisoLevel = 4;
		WWW _productWWW = new WWW(_pathStr);
		yield return _productWWW;
		if(_productWWW.error == null)
		{
			_productWWW.LoadImageIntoTexture(texTemplateBig);
			// The canvas starts as an exact copy of the map, so unpainted regions keep the map's
			// own pixels.
			texNewTemplateBig = new Texture2D(texTemplateBig.width, texTemplateBig.height, TextureFormat.ARGB32, false);
			texNewTemplateBig.filterMode = FilterMode.Trilinear;
			texNewTemplateBig.mipMapBias = -0.5f;
			texNewTemplateBig.anisoLevel = 4;

			Color[] colorBuffer = null;
			colorBuffer = texTemplateBig.GetPixels (0, 0, texTemplateBig.width, texTemplateBig.height);
			texNewTemplateBig.SetPixels(0, 0, texNewTemplateBig.width, texNewTemplateBig.height, colorBuffer);
			texNewTemplateBig.Apply ();

			colorBuffer = null;
			// Template index 10 gets a second copy of the map for its slot 0 and 1 painting.
			if (templateID == 10) {
				texNewTemplateBig11 = new Texture2D (texTemplateBig.width, texTemplateBig.height, TextureFormat.ARGB32, false);
				texNewTemplateBig11.filterMode = FilterMode.Trilinear;
				texNewTemplateBig11.mipMapBias = -0.5f;
				texNewTemplateBig11.anisoLevel = 4;

				Color[] colorBuffer11 = null;
				colorBuffer11 = texTemplateBig.GetPixels (0, 0, texTemplateBig.width, texTemplateBig.height);
				texNewTemplateBig11.SetPixels(0, 0, texTemplateBig.width, texTemplateBig.height, colorBuffer11);
				texNewTemplateBig11.Apply ();
			}

		}else{
			print(_pathStr + "&&&&&&&&&&&&&&&&&&&&" + _productWWW.error);
			// No template is kept after a failed load, so ApplyCube asks for a template first.
			texTemplateBig = null;
		}

		_productWWW.Dispose();
		
		// The blank map is shown only while limit is still 1, that is, before any permutation has
		// been drawn; after that this step is skipped.
		if(limit == 1 && texNewTemplateBig != null)
		{
			imageTemplateBig.sprite = Sprite.Create(texNewTemplateBig,new Rect(0,0,texNewTemplateBig.width,texNewTemplateBig.height),new Vector2(0.5f,0.5f));
		}
		if(texTemplateBig != null)
		{
			print(texTemplateBig.height+"and"+texTemplateBig.width);
		}
		// The slot group is enabled even when the load failed.
		objMaterialGroup.SetActive(true);
		MasterControl.LoadingFinish();

		yield return Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Loads the seam image for the current template and applies it at once; AddSeam then saves and
	/// closes, or ApplyPic alone when the seam image failed to load.
	/// </summary>
	IEnumerator LoadSeamTemplateBigPic(string _pathStr)
	{
		Texture2D _tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		_tex.filterMode = FilterMode.Trilinear;
		_tex.mipMapBias = -0.5f;
		_tex.anisoLevel = 4;
		WWW _productWWW = new WWW(_pathStr);
		yield return _productWWW;
		if(_productWWW.error == null)
		{
			_productWWW.LoadImageIntoTexture(_tex);
			// texSeamTemplateBig was cleared when the template loaded, so after a failed load it
			// stays null and the plain ApplyPic path runs.
			texSeamTemplateBig = _tex;
		}else{
			print(_pathStr + "&&&&&&&&&&&&&&&&&&&&" + _productWWW.error);
		}

		_productWWW.Dispose();
		_tex = null;
		Destroy(_tex);
		// Without a seam picture the pattern is applied as it is.
		if(texSeamTemplateBig != null)
		{
			AddSeam ();
		}else{
			ApplyPic();
		}
		yield return Resources.UnloadUnusedAssets();
	}
	//加载带拼缝的大图
	void LoadSeamPic()
	{
		// The seam image URL comes from the pave's seamPath and is built the same way on every
		// platform.
		if(Application.platform == RuntimePlatform.OSXEditor)		
		{
			StartCoroutine(LoadSeamTemplateBigPic("file://"+GlobalData.outerWritePath+listCubePaves[templateID].seamPath));
		}else if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			StartCoroutine(LoadSeamTemplateBigPic("file://"+GlobalData.outerWritePath+listCubePaves[templateID].seamPath));
		}else{
			StartCoroutine(LoadSeamTemplateBigPic("file://"+GlobalData.outerWritePath+listCubePaves[templateID].seamPath));
		}
	}
}
