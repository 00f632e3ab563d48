/*
 * Handles the mode buttons of the building screen. Each mode click resets all three buttons to the
 * menu color, marks the pressed one, and sets the mode and enabled state of the Build on the
 * object tagged Image. The 3D and back buttons save the wall, floor and furniture counts in
 * PlayerPrefs under the Build's current item index, then leave the scene. Before leaving, the back
 * path hides HideOnSnapShot objects, recenters and halves the image, and takes a capture. Start
 * must run before any click, so that the button fields are set.
 */
using UnityEngine;
using UnityEngine.UI;
public class ButtonEvent : MonoBehaviour {
    Button mCreateWall;
    Button mCreateQuadrangle;
    Button mOnDrag;


    Color menuBackGroundColor;
    Color pressColor = new Color32(255, 67, 20, 255);
	void Start () 
	{

        // The panel's own color is recorded so that SetAllButtonColorBack can restore it.
        menuBackGroundColor = GetComponent<Image>().color;

        Build mBuild = GameObject.FindGameObjectWithTag("Image").GetComponent<Build>();
        // The screen starts with drawing off and the drag button marked, the same state that
        // ButtonOnDragOnClick sets.
        mBuild.buildMode = BuildMode.none;
        mBuild.enabled = false;
        mCreateWall=transform.Find("Button_CreateWall").GetComponent<Button>();
        mCreateQuadrangle= transform.Find("Button_CreateQuadrangle").GetComponent<Button>();
        mOnDrag = transform.Find("Button_OnDrag").GetComponent<Button>();
        mOnDrag.GetComponent<Image>().color = pressColor;
    }

    void SetAllButtonColorBack()
    {
        mCreateWall.GetComponent<Image>().color = menuBackGroundColor;
        mCreateQuadrangle.GetComponent<Image>().color = menuBackGroundColor;
        mOnDrag.GetComponent<Image>().color = menuBackGroundColor;
    }
    public void ButtonCreateWallOnClick()
    {
            SetAllButtonColorBack();
            mCreateWall.GetComponent<Image>().color = pressColor;
            Build mBuild = GameObject.FindGameObjectWithTag("Image").GetComponent<Build>();
            mBuild.enabled = true;
            mBuild.buildMode = BuildMode.wall;        
    }
    public void ButtonCreateQuadrangleOnClick()
    {
        SetAllButtonColorBack();
        mCreateQuadrangle.GetComponent<Image>().color = pressColor;
        Build mBuild = GameObject.FindGameObjectWithTag("Image").GetComponent<Build>();
        mBuild.enabled = true;
        mBuild.buildMode = BuildMode.quadrangle;
    }
    public void Button3DOnClick()
    {
        
        Build mBuild = GameObject.FindGameObjectWithTag("Image").GetComponent<Build>();
        mBuild.enabled = true;

        // Keys carry the item index as a suffix, so index 2 writes WallCount_2 and each item keeps
        // its own counts.
        PlayerPrefs.SetInt("WallCount_" + mBuild.currentItemIndex, mBuild.wallList.Count);
        PlayerPrefs.SetInt("FloorCount_" + mBuild.currentItemIndex, mBuild.floorList.Count);
        print(mBuild.furnitureList.Count);
        PlayerPrefs.SetInt("FurnitureCount_" + mBuild.currentItemIndex, mBuild.furnitureList.Count);
        Application.LoadLevel("ShowIn3D");
    }
    public void ButtonGoBackOnClick()
    {
        Build mBuild = GameObject.FindGameObjectWithTag("Image").GetComponent<Build>();
        mBuild.enabled = true;
        PlayerPrefs.SetInt("WallCount_" + mBuild.currentItemIndex, mBuild.wallList.Count);
        PlayerPrefs.SetInt("FloorCount_" + mBuild.currentItemIndex, mBuild.floorList.Count);
        PlayerPrefs.SetInt("FurnitureCount_" + mBuild.currentItemIndex, mBuild.furnitureList.Count);
        // These objects are hidden and the image is reset before the capture, so they are left out
        // of the snapshot. The capture rect is a quarter of the screen width and height from the
        // origin, for example 480 by 270 on a 1920 by 1080 screen.
        GameObject[] mHideOnSnapShotBtns = GameObject.FindGameObjectsWithTag("HideOnSnapShot");
        for (int i = 0; i < mHideOnSnapShotBtns.Length; i++)
        {
            mHideOnSnapShotBtns[i].SetActive(false);
        }
        GameObject.FindGameObjectWithTag("Image").GetComponent<RectTransform>().localPosition =Vector2.one;
        GameObject.FindGameObjectWithTag("Image").transform.localScale = new Vector3(0.5f,0.5f,0.5f);
        MonoSingleton<SnapshotSimple>.Instance.CaptureCamera(GameObject.FindGameObjectWithTag("UICamera01").GetComponent<Camera>(), new Rect(0, 0, Screen.width *0.25f, Screen.height*0.25f));
        MonoSingleton<GameMain>.Instance.LoadScene_ImageSelect();
    }
    public void ButtonOnDragOnClick()
    {
        SetAllButtonColorBack();
        mOnDrag.GetComponent<Image>().color = pressColor;
        Build mBuild = GameObject.FindGameObjectWithTag("Image").GetComponent<Build>();
        mBuild.buildMode = BuildMode.none;
        mBuild.enabled = false;
    }
    public void DeleteAllKey()
    {
        // This clears every PlayerPrefs key, including the saved counts, not only the keys written
        // here.
        PlayerPrefs.DeleteAll();
    }
}
