/*
 * Rebuilds a saved room layout from PlayerPrefs when the scene starts. Start reads the current
 * item index, then restores floors, walls and furniture in that order. For each kind, an Init
 * method reads a count and per-element values into parallel arrays, and a Build method then turns
 * those arrays into RawImages parented under the object tagged "Image". Each Build method
 * registers its images in the matching list on the Build component and sets that component's
 * current index to the list length, so new elements get the next free slot. Each Init method must
 * run before its Build method, because Build only reads the arrays Init allocated.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildFormData : MonoBehaviour {

    #region VariateDefineForBuild
    /// <summary>
    /// Prefix of every saved key. If "currentItemIndex" was never saved, this stays null, and
    /// concatenation treats null as empty, so keys such as "WallCount_" are read instead.
    /// </summary>
    private string itemIndex;
    //wall
    public RawImage wallPrefab;
    private int wall_Count;
    private int[] wall_Indexs;
    private float[] wall_StartPosX;
    private float[] wall_StartPosY;
    private float[] wall_StartPosZ;
    private float[] wall_EndPosX;
    private float[] wall_EndPosY;
    private float[] wall_EndPosZ;
    private float[] wall_Widths;
    private float[] wall_Heights;
    private Vector3[] wall_StartPos;
    private Vector3[] wall_EndPos;
    private float[] wall_StartAnchorPosX;
    private float[] wall_StartAnchorPosY;
    private Vector2[] wall_StartAnchorPos;

    //floor

    public RawImage floorPrefab;

    private int floor_Count;
    private int[] floor_Indexs;
    private float[] floor_StartPosX;
    private float[] floor_StartPosY;
    private float[] floor_StartPosZ;
    private float[] floor_EndPosX;
    private float[] floor_EndPosY;
    private float[] floor_EndPosZ;
    private Vector3[] floor_StartPos;
    private Vector3[] floor_EndPos;
    private float[] floor_StartAnchorPosX;
    private float[] floor_StartAnchorPosY;
    private Vector2[] floor_StartAnchorPos;
    private float[] floor_Widths;
    private float[] floor_Heights;

    /// <summary>
    /// Used only by BuildFloor, which projects the saved floor corners to screen points.
    /// </summary>
    private Camera UICamera;
    /// <summary>
    /// Build component on the "Image" object; it owns the wall, floor and furniture lists and the
    /// running indexes that new placements continue from.
    /// </summary>
    private Build BD;

    //furniture

    private int furniture_Count;
    private int[] furniture_Indexs;
    private string[] furniture_names;
    private float[] furniture_StartPosX;
    private float[] furniture_StartPosY;
    private float[] furniture_StartPosZ;
    private float[] furniture_EndPosX;
    private float[] furniture_EndPosY;
    private float[] furniture_EndPosZ;
    private Vector3[] furniture_StartPos;
    private Vector3[] furniture_EndPos;
    private float[] furniture_StartAnchorPosX;
    private float[] furniture_StartAnchorPosY;
    private Vector2[] furniture_StartAnchorPos;
    private float[] furniture_Width;
    private float[] furniture_Height;
    #endregion

    /// <summary>
    /// Floors are restored first and moved to sibling index 0, so they draw beneath the walls and
    /// furniture added after them.
    /// </summary>
    void Start() {
        BD = GameObject.FindGameObjectWithTag("Image").GetComponent<Build>();
        UICamera = GameObject.FindGameObjectWithTag("UICamera01").GetComponent<Camera>();
        if (PlayerPrefs.HasKey("currentItemIndex")) {
            itemIndex = PlayerPrefs.GetInt("currentItemIndex").ToString();
        }

        InitFloor();
        BuildFloor();
        InitWll();
        BuildWall();
        InitFurniture();
        BuildFurniture();
    }


    /// <summary>
    /// Reads walls saved under itemIndex + "_wall" + i + suffix, for i from 0 to WallCount_ minus
    /// one. A missing count leaves wall_Count at 0, so every array is empty and BuildWall creates
    /// nothing. A missing per-wall key reads as 0.
    /// </summary>
    void InitWll() {
        //recover Wall
        if (PlayerPrefs.HasKey("WallCount_" + itemIndex)) {
            wall_Count = PlayerPrefs.GetInt("WallCount_" + itemIndex);
        }
        wall_Indexs = new int[wall_Count];
        wall_StartPosX = new float[wall_Count];
        wall_StartPosY = new float[wall_Count];
        wall_StartPosZ = new float[wall_Count];
        wall_EndPosX = new float[wall_Count];
        wall_EndPosY = new float[wall_Count];
        wall_EndPosZ = new float[wall_Count];
        wall_Widths = new float[wall_Count];
        wall_Heights = new float[wall_Count];
        wall_StartPos = new Vector3[wall_Count];
        wall_EndPos = new Vector3[wall_Count];
        wall_StartAnchorPosX = new float[wall_Count];
        wall_StartAnchorPosY = new float[wall_Count];
        wall_StartAnchorPos = new Vector2[wall_Count];

        // The X, Y and Z floats are kept in their own arrays and also packed into vectors;
        // BuildWall only uses the vectors, sizes and anchor positions.
        for (int i = 0; i < wall_Count; i++) {
            wall_Indexs[i] = PlayerPrefs.GetInt(itemIndex + "_wall" + i.ToString());
            wall_StartPosX[i] = PlayerPrefs.GetFloat(itemIndex + "_wall" + i.ToString() + "StartPos.X");
            wall_StartPosY[i] = PlayerPrefs.GetFloat(itemIndex + "_wall" + i.ToString() + "StartPos.Y");
            wall_StartPosZ[i] = PlayerPrefs.GetFloat(itemIndex + "_wall" + i.ToString() + "StartPos.Z");
            wall_StartPos[i] = new Vector3(wall_StartPosX[i], wall_StartPosY[i], wall_StartPosZ[i]);

            wall_EndPosX[i] = PlayerPrefs.GetFloat(itemIndex + "_wall" + i.ToString() + "EndPos.X");
            wall_EndPosY[i] = PlayerPrefs.GetFloat(itemIndex + "_wall" + i.ToString() + "EndPos.Y");
            wall_EndPosZ[i] = PlayerPrefs.GetFloat(itemIndex + "_wall" + i.ToString() + "EndPos.Z");
            wall_EndPos[i] = new Vector3(wall_EndPosX[i], wall_EndPosY[i], wall_EndPosZ[i]);

            wall_Widths[i] = PlayerPrefs.GetFloat(itemIndex + "_wall" + i.ToString() + "Width");
            wall_Heights[i] = PlayerPrefs.GetFloat(itemIndex + "_wall" + i.ToString() + "Height");

            wall_StartAnchorPosX[i] = PlayerPrefs.GetFloat(itemIndex + "_wall" + i.ToString() + "StartAnchorPos.X");
            wall_StartAnchorPosY[i] = PlayerPrefs.GetFloat(itemIndex + "_wall" + i.ToString() + "StartAnchorPos.Y");
            wall_StartAnchorPos[i] = new Vector2(wall_StartAnchorPosX[i], wall_StartAnchorPosY[i]);

        }

    }

    /// <summary>
    /// Places one wall image per restored record and rotates it so that it runs from the saved
    /// start point toward the saved end point.
    /// </summary>
    void BuildWall() {
        for (int i = 0; i < wall_Count; i++) {
            // The world position passed here is overridden below by the anchored position once the
            // image is parented, and localScale is reset because reparenting can change the scale.
            RawImage rawImg = Instantiate(wallPrefab, wall_StartPos[i], Quaternion.identity) as RawImage;
            rawImg.transform.SetParent(GameObject.FindGameObjectWithTag("Image").transform);
            rawImg.transform.localScale = Vector3.one;
            rawImg.rectTransform.anchoredPosition = wall_StartAnchorPos[i];
            rawImg.GetComponent<RectTransform>().sizeDelta = new Vector2(wall_Widths[i], wall_Heights[i]);

            // LookRotation with forward as +Z and up as the direction turned 90° about Z points
            // the image's local right axis along the direction. For a direction of (1,0,0), up is
            // (0,1,0), which gives no rotation. For (0,1,0), up is (-1,0,0), which turns the image
            // 90° so it runs upward.
            Vector3 direction = wall_EndPos[i] - wall_StartPos[i];
            Quaternion quar = Quaternion.LookRotation(Vector3.forward, Quaternion.Euler(0, 0, 90) * direction);
            rawImg.GetComponent<RectTransform>().localRotation = quar;
            // If Start found no Build component, walls are still created but are not registered or
            // counted.
            if (BD != null) {
                BD.wallList.Add(rawImg.GetComponent<Wall>());
            }

        
        }

        if (BD != null) {
            BD.currentWallIndex = BD.wallList.Count;
        }

    }

    /// <summary>
    /// Same key pattern and defaults as InitWll, using "_floor" keys and the "FloorCount_" count.
    /// </summary>
    void InitFloor() {
        //recover floor
        if (PlayerPrefs.HasKey("FloorCount_" + itemIndex)) {
            floor_Count = PlayerPrefs.GetInt("FloorCount_" + itemIndex);
        }
        floor_Indexs = new int[floor_Count];
        floor_StartPosX = new float[floor_Count];
        floor_StartPosY = new float[floor_Count];
        floor_StartPosZ = new float[floor_Count];
        floor_EndPosX = new float[floor_Count];
        floor_EndPosY = new float[floor_Count];
        floor_EndPosZ = new float[floor_Count];
        floor_StartPos = new Vector3[floor_Count];
        floor_EndPos = new Vector3[floor_Count];
        floor_StartAnchorPosX = new float[floor_Count];
        floor_StartAnchorPosY = new float[floor_Count];
        floor_StartAnchorPos = new Vector2[floor_Count];
        floor_Widths = new float[floor_Count];
        floor_Heights = new float[floor_Count];

        for (int i = 0; i < floor_Count; i++) {
            floor_Indexs[i] = PlayerPrefs.GetInt(itemIndex + "_floor" + i.ToString());

            floor_StartPosX[i] = PlayerPrefs.GetFloat(itemIndex + "_floor" + i.ToString() + "StartPos.X");
            floor_StartPosY[i] = PlayerPrefs.GetFloat(itemIndex + "_floor" + i.ToString() + "StartPos.Y");
            floor_StartPosZ[i] = PlayerPrefs.GetFloat(itemIndex + "_floor" + i.ToString() + "StartPos.Z");
            floor_StartPos[i] = new Vector3(floor_StartPosX[i], floor_StartPosY[i], floor_StartPosZ[i]);

            floor_EndPosX[i] = PlayerPrefs.GetFloat(itemIndex + "_floor" + i.ToString() + "EndPos.X");
            floor_EndPosY[i] = PlayerPrefs.GetFloat(itemIndex + "_floor" + i.ToString() + "EndPos.Y");
            floor_EndPosZ[i] = PlayerPrefs.GetFloat(itemIndex + "_floor" + i.ToString() + "EndPos.Z");
            floor_EndPos[i] = new Vector3(floor_EndPosX[i], floor_EndPosY[i], floor_EndPosZ[i]);

            floor_Widths[i] = PlayerPrefs.GetFloat(itemIndex + "_floor" + i.ToString() + "Width");
            floor_Heights[i] = PlayerPrefs.GetFloat(itemIndex + "_floor" + i.ToString() + "Height");

            floor_StartAnchorPosX[i] = PlayerPrefs.GetFloat(itemIndex + "_floor" + i.ToString() + "StartAnchorPos.X");
            floor_StartAnchorPosY[i] = PlayerPrefs.GetFloat(itemIndex + "_floor" + i.ToString() + "StartAnchorPos.Y");
            floor_StartAnchorPos[i] = new Vector2(floor_StartAnchorPosX[i], floor_StartAnchorPosY[i]);
        }

    }

    /// <summary>
    /// Restores each floor rectangle and mirrors it by scale so that it extends from the start
    /// corner toward the end corner.
    /// </summary>
    void BuildFloor() {
        for (int i = 0; i < floor_Count; i++) {
            RawImage rawImg = Instantiate(floorPrefab, floor_StartPos[i], Quaternion.identity) as RawImage;
            rawImg.transform.SetParent(GameObject.FindGameObjectWithTag("Image").transform);
            rawImg.transform.localScale = Vector3.one;
            // Sibling index 0 draws the floor behind every other child of the "Image" object.
            rawImg.transform.SetSiblingIndex(0);
            rawImg.rectTransform.anchoredPosition = floor_StartAnchorPos[i];

            Vector3 direction = floor_EndPos[i] - floor_StartPos[i];
            Vector2 screenPoint_tl = UICamera.WorldToScreenPoint(floor_StartPos[i]);
            Vector2 screenPoint_br = UICamera.WorldToScreenPoint(floor_EndPos[i]);
            // The branch is chosen by the signs of the Y difference and of direction.x, because
            // the dot product with Vector2.right is just the X component. For example, start (0,0)
            // and end (-2,3) give dy 3 > 0 and dx -2 < 0, so the floor is mirrored with scale
            // (-1,1,1). If either difference is exactly 0, no branch runs, and the image keeps the
            // prefab's size and a scale of one.
            if (floor_EndPos[i].y - floor_StartPos[i].y > 0 && Vector2.Dot(direction, Vector2.right) > 0) {
                rawImg.GetComponent<RectTransform>().sizeDelta = new Vector2(floor_Widths[i], floor_Heights[i]);
            }
            if (floor_EndPos[i].y - floor_StartPos[i].y > 0 && Vector2.Dot(direction, Vector2.right) < 0) {
                rawImg.GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
                rawImg.GetComponent<RectTransform>().sizeDelta = new Vector2(floor_Widths[i], floor_Heights[i]);
            }
            if (floor_EndPos[i].y - floor_StartPos[i].y < 0 && Vector2.Dot(direction, Vector2.right) < 0) {
                rawImg.GetComponent<RectTransform>().localScale = new Vector3(-1, -1, 1);
                rawImg.GetComponent<RectTransform>().sizeDelta = new Vector2(floor_Widths[i], floor_Heights[i]);
            }
            if (floor_EndPos[i].y - floor_StartPos[i].y < 0 && Vector2.Dot(direction, Vector2.right) > 0) {
                rawImg.GetComponent<RectTransform>().localScale = new Vector3(1, -1, 1);
                rawImg.GetComponent<RectTransform>().sizeDelta = new Vector2(floor_Widths[i], floor_Heights[i]);
            }



            // Unlike BuildWall, this looks the Build component up again instead of skipping
            // registration.
            if (BD == null) {
                BD = GameObject.FindGameObjectWithTag("Image").GetComponent<Build>();
            }

            BD.floorList.Add(rawImg.GetComponent<Floor>());
            

        }

        if (BD == null) {
            BD = GameObject.FindGameObjectWithTag("Image").GetComponent<Build>();
        }
        // The next floor placed continues numbering after the restored ones.
        BD.currentFloorIndex = BD.floorList.Count;
    }

    /// <summary>
    /// Reads furniture under "_Furniture" keys. In addition to the fields walls and floors use, it
    /// reads a saved name that BuildFurniture uses to find the prefab.
    /// </summary>
    void InitFurniture() {
        //recover furniture
        if (PlayerPrefs.HasKey("FurnitureCount_" + itemIndex)) {
            furniture_Count = PlayerPrefs.GetInt("FurnitureCount_" + itemIndex);
            print("还原数据家具数量：" + furniture_Count);
        }
        furniture_names = new string[furniture_Count];
        furniture_Indexs = new int[furniture_Count];
        furniture_StartPosX = new float[furniture_Count];
        furniture_StartPosY = new float[furniture_Count];
        furniture_StartPosZ = new float[furniture_Count];
        furniture_EndPosX = new float[furniture_Count];
        furniture_EndPosY = new float[furniture_Count];
        furniture_EndPosZ = new float[furniture_Count];
        furniture_StartPos = new Vector3[furniture_Count];
        furniture_EndPos = new Vector3[furniture_Count];
        furniture_StartAnchorPosX = new float[furniture_Count];
        furniture_StartAnchorPosY = new float[furniture_Count];
        furniture_StartAnchorPos = new Vector2[furniture_Count];
        furniture_Width = new float[furniture_Count];
        furniture_Height = new float[furniture_Count];

        for (int i = 0; i < furniture_Count; i++) {
            furniture_names[i] = PlayerPrefs.GetString(itemIndex + "_Furniture" + i.ToString() + "Name");
            furniture_Indexs[i] = PlayerPrefs.GetInt(itemIndex + "_Furniture" + i.ToString());

            furniture_StartPosX[i] = PlayerPrefs.GetFloat(itemIndex + "_Furniture" + i.ToString() + "StartPos.X");
            furniture_StartPosY[i] = PlayerPrefs.GetFloat(itemIndex + "_Furniture" + i.ToString() + "StartPos.Y");
            furniture_StartPosZ[i] = PlayerPrefs.GetFloat(itemIndex + "_Furniture" + i.ToString() + "StartPos.Z");
            furniture_StartPos[i] = new Vector3(furniture_StartPosX[i], furniture_StartPosY[i], furniture_StartPosZ[i]);

            furniture_EndPosX[i] = PlayerPrefs.GetFloat(itemIndex + "_Furniture" + i.ToString() + "EndPos.X");
            furniture_EndPosY[i] = PlayerPrefs.GetFloat(itemIndex + "_Furniture" + i.ToString() + "EndPos.Y");
            furniture_EndPosZ[i] = PlayerPrefs.GetFloat(itemIndex + "_Furniture" + i.ToString() + "EndPos.Z");
            furniture_EndPos[i] = new Vector3(furniture_EndPosX[i], furniture_EndPosY[i], furniture_EndPosZ[i]);

            furniture_StartAnchorPosX[i] = PlayerPrefs.GetFloat(itemIndex + "_Furniture" + i.ToString() + "StartAnchorPos.X");
            furniture_StartAnchorPosY[i] = PlayerPrefs.GetFloat(itemIndex + "_Furniture" + i.ToString() + "StartAnchorPos.Y");
            furniture_StartAnchorPos[i] = new Vector2(furniture_StartAnchorPosX[i], furniture_StartAnchorPosY[i]);

            furniture_Width[i] = PlayerPrefs.GetFloat(itemIndex + "_Furniture" + i.ToString() + "Width");
            furniture_Height[i] = PlayerPrefs.GetFloat(itemIndex + "_Furniture" + i.ToString() + "Height");
            print(i + "个" + furniture_Width[i]);
            print(i + "个" + furniture_Height[i]);
        }

    }

    /// <summary>
    /// Loads each furniture prefab by its saved name, then positions and sizes it; furniture gets
    /// no rotation or flip.
    /// </summary>
    void BuildFurniture() {
        GameObject Go = null;
        for (int i = 0; i < furniture_Count; i++) {
            // The path takes the folder from the text before the first '_' in the name. For
            // example, "A_1" loads "Furniture_DragUI/A/A_1", and a name without '_' uses the whole
            // name as the folder. A missing name reads as empty and yields no prefab.
            GameObject tempGO = Resources.Load("Furniture_DragUI/" + furniture_names[i].Split('_')[0] + "/" + furniture_names[i]) as GameObject;
            print("还原数据：Furniture_DragUI/" + furniture_names[i].Split('_')[0] + "/" + furniture_names[i]);
            if (tempGO != null) {
                Go = Instantiate(tempGO, furniture_StartPos[i], Quaternion.identity) as GameObject;
            }
            else {
                print("没有预制件！！");
                // The first prefab that fails to load stops the loop, so later records are not
                // restored. The index below is still set from whatever was added.
                break;
            }
            RawImage rawImg = Go.GetComponent<RawImage>();
            rawImg.transform.SetParent(GameObject.FindGameObjectWithTag("Image").transform);
            rawImg.transform.localScale = Vector3.one;

            rawImg.rectTransform.anchoredPosition = furniture_StartAnchorPos[i];
            rawImg.GetComponent<RectTransform>().sizeDelta = new Vector2(furniture_Width[i], furniture_Height[i]);

            if (BD == null) {
                BD = GameObject.FindGameObjectWithTag("Image").GetComponent<Build>();
            }

            BD.furnitureList.Add(rawImg.GetComponent<Furniture>());

        }
        if (BD == null) {
            BD = GameObject.FindGameObjectWithTag("Image").GetComponent<Build>();
        }
        // New furniture placed by BuildFurniture continues from this index.
        BD.currentFurnitureIndex = BD.furnitureList.Count;
        print("还原数据后当前家具索引" + BD.currentFurnitureIndex);
    }
}
