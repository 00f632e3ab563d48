/*
 * Turns pointer gestures on a UI panel into wall and room drawings and saves them to PlayerPrefs.
 * A press records the start point in world, panel-local and screen space. Each drag event then
 * either stretches and rotates one wall (straightWall) or lays out four walls and a floor
 * rectangle between the start and the pointer (quadrangle). Release writes the geometry under keys
 * built from currentItemIndex and the running wall or floor index, then clears the working
 * references so the next gesture creates new objects. The isDrag flag links the calls: a press
 * sets it, and the first drag event after the press consumes it to instantiate prefabs once per
 * gesture. A separate group of methods tests pairs of walls for crossing with a bounding-box check
 * followed by a cross-product straddle test.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// 绘制墙体，批量绘制
/// 
/// </summary>
public class Build : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    private ScrollRect parentScrollRect;

    /// <summary>
    /// 绘制模式
    /// </summary>
    public BuildMode buildMode = BuildMode.quadrangle;

    /// <summary>
    /// 墙纸预制体
    /// </summary>
    public RawImage wallPrefab;

    /// <summary>
    /// 当前墙体
    /// </summary>
    private RawImage wall;

    /// <summary>
    /// 存储所有墙
    /// </summary>
    public List<Wall> wallList = new List<Wall>();

    /// <summary>
    /// 设计图的最左上角的世界坐标
    /// </summary>
    private Vector3 worldPosition_TopLeft;

    /// <summary>
    /// Found by tag in Start, then replaced by the press event camera on each press; every later
    /// screen-to-panel conversion uses whichever camera was set last.
    /// </summary>
    private Camera UICamera;

    /// <summary>
    /// Twice the absolute x and y of the design image's position. Together with referenceResolution
    /// they scale panel units to world units when saving, for example x = 10 over a width of 1920
    /// gives 10/1920 per unit.
    /// </summary>
    private float x;
    private float y;

    /// <summary>
    /// Canvas的长宽
    /// </summary>
    private Vector2 referenceResolution;

    /// <summary>
    /// Set by a press from an accepted pointer and cleared by the first drag event once it has
    /// created the prefabs, so each gesture instantiates its objects only once.
    /// </summary>
    private bool isDrag;

    /// <summary>
    /// Prefix of every saved key. Start replaces it with the stored int when that key exists;
    /// otherwise it keeps the inspector value.
    /// </summary>
    public string currentItemIndex;

    public RawImage floorPrefab;

    public List<Floor> floorList = new List<Floor>();

    //房间墙
    private RawImage[] Room_Surrounding = new RawImage[4];
    /// <summary>
    /// Panel-local start and end of each room wall, indexed 0 to 3 in the same order as
    /// Room_Surrounding and the world corners.
    /// </summary>
    private Vector2[] surroundBeginAnchorPoints = new Vector2[4];
    private Vector2[] surroundEndAnchorPoints = new Vector2[4];

    /// <summary>
    /// Vector from each world corner to the next one. It only drives the rotation of the matching
    /// wall, not its length.
    /// </summary>
    private Vector3[] touchOffsets = new Vector3[4];
    /// <summary>
    /// World corners of the room in order: start, start x with pointer y, pointer, pointer x with
    /// start y. The two mixed corners are built from x and y alone, so their z is 0.
    /// </summary>
    private Vector3[] surroundBeginWorldPoints = new Vector3[4];

    /// <summary>
    /// Half the prefab wall's height, which is its thickness. Room walls on two of the sides are
    /// moved inward by this amount so that the four pieces meet at the corners.
    /// </summary>
    private float halfWidth;
    /// <summary>
    /// halfWidth passed through the same screen-to-reference ratio and inverse panel scale that
    /// wall lengths use.
    /// </summary>
    private float halfWidth_ScreenRatio;

    /// <summary>
    /// Start of the gesture in panel-local units. It becomes the floor's saved start and the first
    /// room wall's anchor.
    /// </summary>
    private Vector2 beginAnchoredPosition;
    /// <summary>
    /// Start in screen pixels. It is combined with the pointer's screen x or y to project the two
    /// mixed room corners into the panel.
    /// </summary>
    private Vector2 beginScreenPosition;

    /// <summary>
    /// 地板
    /// </summary>
    private RawImage floor;

    private int pointerID;

    /// <summary>
    /// True from the first drag event until release. It is set even when the drag then ignores the
    /// pointer.
    /// </summary>
    public bool isBuilding = false;

    private List<Wall> closeList = new List<Wall>();

    public int currentFurnitureIndex;

    public List<Furniture> furnitureList = new List<Furniture>();

    /// <summary>
    /// Collects scene references and scales before any pointer event. It needs objects tagged
    /// UICamera01 and Image, a CanvasScaler, Canvas and ScrollRect above this panel, and an
    /// assigned wallPrefab.
    /// </summary>
    private void Start()
    {
        halfWidth = wallPrefab.GetComponent<RectTransform>().sizeDelta.y * 0.5f;

        // Example: screen height 2160 with a reference height of 1080 gives a ratio of 2. At panel
        // scale 1 and a halfWidth of 5 this yields 10.
        halfWidth_ScreenRatio = halfWidth * (Screen.height / GetComponentInParent<CanvasScaler>().referenceResolution.y) * (1 / transform.localScale.x);

        UICamera = GameObject.FindGameObjectWithTag("UICamera01").GetComponent<Camera>();
        worldPosition_TopLeft = GameObject.FindGameObjectWithTag("Image").transform.position;
        // Example: a top-left at (-5, 3) gives x = 10 and y = 6, the spans used in every world
        // conversion below.
        x = Mathf.Abs(worldPosition_TopLeft.x) * 2;
        y = Mathf.Abs(worldPosition_TopLeft.y) * 2;

        // The canvas rect's size, not the scaler's reference resolution. Saved world coordinates
        // are proportional to it.
        referenceResolution = GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta;

        parentScrollRect = GetComponentInParent<ScrollRect>();

        // The stored int is turned into text so it can be joined into key strings.
        if (PlayerPrefs.HasKey("currentItemIndex"))
        {
            currentItemIndex = PlayerPrefs.GetInt("currentItemIndex").ToString();
        }
    }

    /// <summary>
    /// 当前墙体编号
    /// </summary>
    public int currentWallIndex = 0;

    /// <summary>
    /// 当前地板编号
    /// </summary>
    public int currentFloorIndex = 0;

    /// <summary>
    /// World point under the press, and the anchor the straight wall is instantiated at.
    /// </summary>
    private Vector3 beginPoint;
    /// <summary>
    /// Latest pointer position in world space, in panel-local units, and in both forms it is stored
    /// on release as the end of the shape.
    /// </summary>
    private Vector3 targetPos;
    private Vector2 targetAnchoredPosition;

    private int CloseLineCount = 0;

    /// <summary>
    /// Captures the gesture's start for the drag handlers. The world, local and screen forms are
    /// all taken from the same event position, so they describe one point.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        pointerID = eventData.pointerId;

        // Unity gives mouse buttons negative ids and touches ids counting up from 0. Only the
        // mouse or the first touch therefore starts a build, and any other finger clears isDrag so
        // it never creates prefabs.
        if (eventData.pointerId > 0)
        {
            isDrag = false;
            return;
        }

        isDrag = true;

        RectTransform rect = transform.GetComponent<RectTransform>();

        // The camera of this press is reused by later conversions, including BuildRoom, which does
        // not fetch its own.
        UICamera = eventData.pressEventCamera;
        // 当鼠标按下时，将UI坐标系的坐标转换到世界坐标系
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, eventData.position, UICamera, out beginPoint);

        print(beginPoint);

        // Local point in this panel's rect. It matches anchoredPosition only while the children's
        // anchors sit at the panel's pivot.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, UICamera, out beginAnchoredPosition);

        beginScreenPosition = eventData.position;
    }

    /// <summary>
    /// Routes each drag event to the builder for the current mode. A mode change between press and
    /// release is picked up on the next drag event.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        isBuilding = true;

        if (eventData.pointerId > 0)
        {
            isDrag = false;
            return;
        }

        // Modes other than straightWall and quadrangle build nothing.
        if (buildMode == BuildMode.straightWall)
        {
            BuildWall(eventData);
        }
        else if (buildMode == BuildMode.quadrangle)
        {
            BuildRoom(eventData);
        }
    }

    /// <summary>
    /// Persists whatever the gesture built. For each wall the saved data covers world start and
    /// end, rect size, start and end in panel units, size in world units and start and end
    /// converted to world coordinates. A straight wall is saved when one exists; a room is saved
    /// only once its fourth wall exists, which means at least one drag event ran.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        isBuilding = false;

        //保存墙
        if (wall != null && buildMode == BuildMode.straightWall)
        {
            // The Wall component on the prefab carries the geometry that is also kept in wallList.
            Wall current = wall.GetComponent<Wall>();
            current.index = currentWallIndex;
            current.startPos = beginPoint;
            current.endPos = targetPos;
            current.mWidth = wall.rectTransform.rect.width;
            current.mHeight = wall.rectTransform.rect.height;

            // Keys look like "3_wall0StartPos.X" for item 3 and wall 0. Each wall index gets its
            // own set, so a repeated index overwrites the earlier values.
            PlayerPrefs.SetInt(currentItemIndex + "_wall" + current.index, current.index);

            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "StartPos.X", current.startPos.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "StartPos.Y", current.startPos.y);
            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "StartPos.Z", current.startPos.z);

            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "EndPos.X", current.endPos.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "EndPos.Y", current.endPos.y);
            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "EndPos.Z", current.endPos.z);

            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "Width", current.mWidth);
            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "Height", current.mHeight);

            // The wall's own anchored position is its start, because it was instantiated at
            // beginPoint.
            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "StartAnchorPos.X", wall.rectTransform.anchoredPosition.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "StartAnchorPos.Y", wall.rectTransform.anchoredPosition.y);

            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "EndAnchorPos.X", targetAnchoredPosition.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "EndAnchorPos.Y", targetAnchoredPosition.y);

            // Width is scaled by the horizontal span and height by the vertical one.
            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "Width_World", current.mWidth * x / referenceResolution.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "Height_World", current.mHeight * y / referenceResolution.y);

            // Panel units become world units. Example: topLeft (-5, 3), x 10, y 6, canvas
            // 1920×1080 and anchor (960, -540) give 960·10/1920 − 5 = 0 and −540·6/1080 + 3 = 0.
            float startX = wall.rectTransform.anchoredPosition.x * x / referenceResolution.x + worldPosition_TopLeft.x;
            float startY = wall.rectTransform.anchoredPosition.y * y / referenceResolution.y + worldPosition_TopLeft.y;

            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "Start.X", startX);
            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "Start.Y", startY);

            float endX = targetAnchoredPosition.x * x / referenceResolution.x + worldPosition_TopLeft.x;
            float endY = targetAnchoredPosition.y * y / referenceResolution.y + worldPosition_TopLeft.y;

            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "End.X", endX);
            PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "End.Y", endY);

            // Clearing the reference and advancing the index makes the next gesture create and
            // save a new wall instead of overwriting this one.
            wall = null;
            currentWallIndex++;

            wallList.Add(current);

            // The count is rewritten after each wall, so it always matches wallList.
            PlayerPrefs.SetInt("WallCount_" + currentItemIndex, wallList.Count);
        }

        // The floor is saved first and then the four walls. floor is non-null here because it is
        // created in the same step as the walls.
        if (Room_Surrounding[3] != null && buildMode == BuildMode.quadrangle)
        {
            //存储地板
            Floor roomFloor = floor.GetComponent<Floor>();
            roomFloor.index = currentFloorIndex;
            roomFloor.startPos = beginPoint;
            roomFloor.endPos = targetPos;

            // Floor keys use "_floor" in place of "_wall" but follow the same layout.
            PlayerPrefs.SetInt(currentItemIndex + "_floor" + roomFloor.index, roomFloor.index);

            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "StartPos.X", roomFloor.startPos.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "StartPos.Y", roomFloor.startPos.y);
            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "StartPos.Z", roomFloor.startPos.z);

            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "EndPos.X", roomFloor.endPos.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "EndPos.Y", roomFloor.endPos.y);
            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "EndPos.Z", roomFloor.endPos.z);

            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "Width", floor.GetComponent<RectTransform>().sizeDelta.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "Height", floor.GetComponent<RectTransform>().sizeDelta.y);

            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "StartAnchorPos.X", floor.rectTransform.anchoredPosition.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "StartAnchorPos.Y", floor.rectTransform.anchoredPosition.y);

            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "EndAnchorPos.X", targetAnchoredPosition.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "EndAnchorPos.Y", targetAnchoredPosition.y);

            // The floor's start and end use the horizontal and vertical ratios, as the walls do.
            {
            // The start comes from the press position rather than the floor's anchor, because the
            // floor may be flipped with negative scale.
            float startX = beginAnchoredPosition.x * x / referenceResolution.x + worldPosition_TopLeft.x;
            float startY = beginAnchoredPosition.y * y / referenceResolution.y + worldPosition_TopLeft.y;

            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "Start.X", startX);
            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "Start.Y", startY);

            float endX = targetAnchoredPosition.x * x / referenceResolution.x + worldPosition_TopLeft.x;
            float endY = targetAnchoredPosition.y * y / referenceResolution.y + worldPosition_TopLeft.y;

            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "End.X", endX);
            PlayerPrefs.SetFloat(currentItemIndex + "_floor" + roomFloor.index + "End.Y", endY);
            }

            // Like the walls, the floor is indexed first, then listed, then counted, and its
            // reference cleared so the next room gets a new floor.
            floorList.Add(roomFloor);

            currentFloorIndex++;

            PlayerPrefs.SetInt("FloorCount_" + currentItemIndex, floorList.Count);

            floor = null;

            //存储墙

            for (int i = 0; i < 4; i++)
            {
                // The four walls take consecutive indices after any walls already saved. Example:
                // with currentWallIndex 2 they become walls 2 to 5.
                Wall current = Room_Surrounding[i].GetComponent<Wall>();
                current.index = currentWallIndex;
                // Each wall runs from its world corner to the next, wrapping from corner 3 back to
                // 0.
                current.startPos = surroundBeginWorldPoints[i];
                current.endPos = surroundBeginWorldPoints[(i + 1) % 4];
                current.mWidth = Room_Surrounding[i].rectTransform.rect.width;
                current.mHeight = Room_Surrounding[i].rectTransform.rect.height;

                PlayerPrefs.SetInt(currentItemIndex + "_wall" + current.index, current.index);

                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "StartPos.X", current.startPos.x);
                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "StartPos.Y", current.startPos.y);
                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "StartPos.Z", current.startPos.z);

                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "EndPos.X", current.endPos.x);
                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "EndPos.Y", current.endPos.y);
                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "EndPos.Z", current.endPos.z);

                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "Width", current.mWidth);
                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "Height", current.mHeight);

                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "StartAnchorPos.X", surroundBeginAnchorPoints[i].x);
                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "StartAnchorPos.Y", surroundBeginAnchorPoints[i].y);

                // All four walls store the pointer's panel position as their end anchor, while the
                // separate End keys below use each wall's own end point.
                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "EndAnchorPos.X", targetAnchoredPosition.x);
                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "EndAnchorPos.Y", targetAnchoredPosition.y);

                // Both the width and the height use the vertical span in this step.
                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "Width_World", current.mWidth * y / referenceResolution.y);
                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "Height_World", current.mHeight * y / referenceResolution.y);

                float startX = surroundBeginAnchorPoints[i].x * x / referenceResolution.x + worldPosition_TopLeft.x;
                float startY = surroundBeginAnchorPoints[i].y * y / referenceResolution.y + worldPosition_TopLeft.y;

                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "Start.X", startX);
                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "Start.Y", startY);

                float endX = surroundEndAnchorPoints[i].x * x / referenceResolution.x + worldPosition_TopLeft.x;
                float endY = surroundEndAnchorPoints[i].y * y / referenceResolution.y + worldPosition_TopLeft.y;

                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "End.X", endX);
                PlayerPrefs.SetFloat(currentItemIndex + "_wall" + current.index + "End.Y", endY);

                currentWallIndex++;

                // Clearing each slot makes the guard above fail until the next room drag creates
                // new walls.
                Room_Surrounding[i] = null;

                wallList.Add(current);

                PlayerPrefs.SetInt("WallCount_" + currentItemIndex, wallList.Count);
            }
        }
    }

    /// <summary>
    /// Stretches one wall from the press point to the pointer. Its length is the screen distance
    /// divided by the screen-to-reference ratio and the panel scale: a 400-pixel drag at ratio 2
    /// and scale 1 gives a width of 200. The wall is created at beginPoint, and SetParent keeps
    /// that world position.
    /// </summary>
    private void BuildWall(PointerEventData eventData)
    {

        RectTransform rect = transform.GetComponent<RectTransform>();

        UICamera = eventData.pressEventCamera;
        // 将UI坐标系的坐标转换到世界坐标系
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, eventData.position, UICamera, out targetPos);

        // The panel-local end point is not used here but is saved by OnPointerUp.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, UICamera, out targetAnchoredPosition);

        //只在首次点击生成一个预制
        if (isDrag)
        {
            // Runs only on the first drag event of a gesture.
            wall = Instantiate(wallPrefab, beginPoint, Quaternion.identity) as RawImage;
            isDrag = false;
        }

        // 设置为当前面板的子物体
        wall.transform.SetParent(gameObject.transform);

        // 维持正常的比例
        wall.transform.localScale = Vector3.one;

        // 设置墙体的长度
        wall.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Vector3.Distance(UICamera.WorldToScreenPoint(targetPos), UICamera.WorldToScreenPoint(beginPoint)) / (Screen.height / GetComponentInParent<CanvasScaler>().referenceResolution.y) * (1 / transform.localScale.x));

        // 起点到终点的向量
        Vector3 distance = targetPos - beginPoint;

        // 把向量变成旋转的四元数
        Quaternion quaternion = Quaternion.LookRotation(Vector3.forward, Quaternion.Euler(0, 0, 90) * distance);
        // The up vector is the drag direction turned by 90° about z, which aligns the wall's local
        // x axis, its length, with the drag. Example: a drag along +x gives up +y and an unrotated
        // wall.
        wall.GetComponent<RectTransform>().localRotation = quaternion;
    }

    /// <summary>
    /// Sizes and flips the floor to span the rectangle from the press to the pointer. It converts
    /// the pointer through the parent's rect, while the walls use this panel's rect.
    /// </summary>
    private void BuildFloor(PointerEventData eventData)
    {
        // Throws an invalid cast if the parent has no RectTransform.
        RectTransform rect = (RectTransform)transform.parent;

        UICamera = eventData.pressEventCamera;
        // 将UI坐标系的坐标转换到世界坐标系
        Vector3 globalMousePos;
        // The floor's parent is set on every call. SetParent keeps the world position it was
        // instantiated at.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, eventData.position, UICamera, out globalMousePos);

        // 设置为当前面板的子物体
        floor.transform.SetParent(gameObject.transform);

        // 维持正常的比例
        floor.transform.localScale = Vector3.one;

        // Sibling index 0 makes the floor render first, beneath the walls under the same parent.
        floor.transform.SetSiblingIndex(0);

        // The sign of each component picks the quadrant. A drag exactly level with or directly
        // above or below the start matches no branch and leaves the floor's size unchanged.
        Vector3 distance = globalMousePos - beginPoint;

        // Sizes come from screen-space deltas, so the floor stays axis-aligned on screen whichever
        // way the drag goes.
        Vector2 startScreenPos = (Vector2)UICamera.WorldToScreenPoint(beginPoint);
        Vector2 endScreenPos = (Vector2)UICamera.WorldToScreenPoint(globalMousePos);

        //第一象限
        if (globalMousePos.y - beginPoint.y > 0 && Vector2.Dot(distance, Vector2.right) > 0)
        {
            // Scale was reset to one above, so returning to this quadrant undoes any earlier flip.
            // The other three branches mirror the floor on x, y or both, so that positive sizes
            // still reach toward the pointer. The size divides by this panel's scale, not the
            // floor's, so the flips do not change it.
            print("进入第一象限");

            // 设置floor的长度
            floor.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Abs(endScreenPos.x - startScreenPos.x) / (Screen.height / GetComponentInParent<CanvasScaler>().referenceResolution.y) * (1 / transform.localScale.x));

            // 设置floor的高度
            floor.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(endScreenPos.y - startScreenPos.y) / (Screen.height / GetComponentInParent<CanvasScaler>().referenceResolution.y) * (1 / transform.localScale.x));
        }
        //第二象限
        if (globalMousePos.y - beginPoint.y > 0 && Vector2.Dot(distance, Vector2.right) < 0)
        {
            // 设置floor的方向
            floor.transform.localScale = new Vector3(-1, 1, 1);

            //// 设置floor的长度
            floor.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Abs(endScreenPos.x - startScreenPos.x) / (Screen.height / GetComponentInParent<CanvasScaler>().referenceResolution.y) * (1 / transform.localScale.x));

            // 设置floor的高度
            floor.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(endScreenPos.y - startScreenPos.y) / (Screen.height / GetComponentInParent<CanvasScaler>().referenceResolution.y) * (1 / transform.localScale.x));
        }
        //第三象限
        if (globalMousePos.y - beginPoint.y < 0 && Vector2.Dot(distance, Vector2.right) < 0)
        {
            // 设置floor的方向
            floor.transform.localScale = new Vector3(-1, -1, 1);

            //// 设置floor的长度
            floor.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Abs(endScreenPos.x - startScreenPos.x) / (Screen.height / GetComponentInParent<CanvasScaler>().referenceResolution.y) * (1 / transform.localScale.x));

            // 设置floor的高度
            floor.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(endScreenPos.y - startScreenPos.y) / (Screen.height / GetComponentInParent<CanvasScaler>().referenceResolution.y) * (1 / transform.localScale.x));
        }
        //第四象限
        if (globalMousePos.y - beginPoint.y < 0 && Vector2.Dot(distance, Vector2.right) > 0)
        {
            // 设置floor的方向
            floor.transform.localScale = new Vector3(1, -1, 1);

            //// 设置floor的长度
            floor.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Abs(endScreenPos.x - startScreenPos.x) / (Screen.height / GetComponentInParent<CanvasScaler>().referenceResolution.y) * (1 / transform.localScale.x));

            // 设置floor的高度
            floor.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(endScreenPos.y - startScreenPos.y) / (Screen.height / GetComponentInParent<CanvasScaler>().referenceResolution.y) * (1 / transform.localScale.x));
        }
    }

    /// <summary>
    /// Lays out a rectangular room between the press and the pointer: four walls plus the floor.
    /// Example for a drag up and to the right, from (0,0) to (100,80) with halfWidth 5: wall 0 runs
    /// (0,0)→(0,80), wall 1 (5,75)→(95,75), wall 2 (100,80)→(100,0) and wall 3 (95,5)→(5,5). The
    /// vertical walls span the full height; the horizontal ones are shortened by halfWidth at each
    /// end and moved inward by halfWidth.
    /// </summary>
    private void BuildRoom(PointerEventData eventData)
    {
        // Uses the camera stored by the last press or BuildWall rather than the event's own
        // camera.
        RectTransform rect = transform.GetComponent<RectTransform>();
        // 将UI坐标系的坐标转换到世界坐标系
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, eventData.position, UICamera, out targetPos);

        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, UICamera, out targetAnchoredPosition);

        //起始点锚点
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, UICamera, out surroundBeginAnchorPoints[2]);
        // These two values are overwritten in every quadrant branch below. They only remain when
        // no branch matches.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, new Vector3(eventData.position.x, beginScreenPosition.y), UICamera, out surroundBeginAnchorPoints[3]);

        //第一象限
        Vector3 distance = targetPos - beginPoint;
        // Each branch sets every anchor point. A drag exactly level with or directly above or
        // below the start matches none, so the points from the previous call are kept.
        if (targetPos.y - beginPoint.y > 0 && Vector2.Dot(distance, Vector2.right) > 0)
        {
            // Wall 0 starts at the press and wall 2 at the pointer. Their ends are the two corners
            // projected from mixed screen coordinates.
            surroundBeginAnchorPoints[0] = beginAnchoredPosition;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, new Vector2(beginScreenPosition.x, eventData.position.y), UICamera, out surroundEndAnchorPoints[0]);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, UICamera, out surroundBeginAnchorPoints[2]);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, new Vector2(eventData.position.x, beginScreenPosition.y), UICamera, out surroundEndAnchorPoints[2]);

            // Walls 1 and 3 start and end at the corners of walls 0 and 2, pushed halfWidth inward
            // on both axes. The signs in each branch point toward the room's interior.
            surroundBeginAnchorPoints[1] = new Vector2(surroundEndAnchorPoints[0].x + halfWidth, surroundEndAnchorPoints[0].y - halfWidth);
            surroundEndAnchorPoints[1] = new Vector2(surroundBeginAnchorPoints[2].x - halfWidth, surroundBeginAnchorPoints[2].y - halfWidth);

            // The floor call below works out its quadrant separately from the same positions.
            surroundBeginAnchorPoints[3] = new Vector2(surroundEndAnchorPoints[2].x - halfWidth, surroundEndAnchorPoints[2].y + halfWidth);
            surroundEndAnchorPoints[3] = new Vector2(surroundBeginAnchorPoints[0].x + halfWidth, surroundBeginAnchorPoints[0].y + halfWidth);
        }
        //第二象限
        if (targetPos.y - beginPoint.y > 0 && Vector2.Dot(distance, Vector2.right) < 0)
        {
            // Left of the start, so the horizontal offsets change sign compared with the first
            // branch.
            surroundBeginAnchorPoints[0] = beginAnchoredPosition;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, new Vector2(beginScreenPosition.x, eventData.position.y), UICamera, out surroundEndAnchorPoints[0]);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, UICamera, out surroundBeginAnchorPoints[2]);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, new Vector2(eventData.position.x, beginScreenPosition.y), UICamera, out surroundEndAnchorPoints[2]);

            // Walls 1 and 3 move inward by subtracting halfWidth from x here.
            surroundBeginAnchorPoints[1] = new Vector2(surroundEndAnchorPoints[0].x - halfWidth, surroundEndAnchorPoints[0].y - halfWidth);
            surroundEndAnchorPoints[1] = new Vector2(surroundBeginAnchorPoints[2].x + halfWidth, surroundBeginAnchorPoints[2].y - halfWidth);

            surroundBeginAnchorPoints[3] = new Vector2(surroundEndAnchorPoints[2].x + halfWidth, surroundEndAnchorPoints[2].y + halfWidth);
            surroundEndAnchorPoints[3] = new Vector2(surroundBeginAnchorPoints[0].x - halfWidth, surroundBeginAnchorPoints[0].y + halfWidth);
        }
        //第三象限
        if (targetPos.y - beginPoint.y < 0 && Vector2.Dot(distance, Vector2.right) < 0)
        {
            // Below and to the left, so the y offsets also change sign.
            surroundBeginAnchorPoints[0] = beginAnchoredPosition;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, new Vector2(beginScreenPosition.x, eventData.position.y), UICamera, out surroundEndAnchorPoints[0]);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, UICamera, out surroundBeginAnchorPoints[2]);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, new Vector2(eventData.position.x, beginScreenPosition.y), UICamera, out surroundEndAnchorPoints[2]);

            // Example with halfWidth 5 and corners (0,0) and (-100,-80): wall 1 runs from (-5,-75)
            // to (-95,-75).
            surroundBeginAnchorPoints[1] = new Vector2(surroundEndAnchorPoints[0].x - halfWidth, surroundEndAnchorPoints[0].y + halfWidth);
            surroundEndAnchorPoints[1] = new Vector2(surroundBeginAnchorPoints[2].x + halfWidth, surroundBeginAnchorPoints[2].y + halfWidth);

            surroundBeginAnchorPoints[3] = new Vector2(surroundEndAnchorPoints[2].x + halfWidth, surroundEndAnchorPoints[2].y - halfWidth);
            surroundEndAnchorPoints[3] = new Vector2(surroundBeginAnchorPoints[0].x - halfWidth, surroundBeginAnchorPoints[0].y - halfWidth);
        }
        //第四象限
        if (targetPos.y - beginPoint.y < 0 && Vector2.Dot(distance, Vector2.right) > 0)
        {
            // Below and to the right: x offsets as in the first branch, y offsets as in the third.
            surroundBeginAnchorPoints[0] = beginAnchoredPosition;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, new Vector2(beginScreenPosition.x, eventData.position.y), UICamera, out surroundEndAnchorPoints[0]);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, UICamera, out surroundBeginAnchorPoints[2]);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, new Vector2(eventData.position.x, beginScreenPosition.y), UICamera, out surroundEndAnchorPoints[2]);

            // Walls 1 and 3 move inward by adding halfWidth to y here.
            surroundBeginAnchorPoints[1] = new Vector2(surroundEndAnchorPoints[0].x + halfWidth, surroundEndAnchorPoints[0].y + halfWidth);
            surroundEndAnchorPoints[1] = new Vector2(surroundBeginAnchorPoints[2].x - halfWidth, surroundBeginAnchorPoints[2].y + halfWidth);

            surroundBeginAnchorPoints[3] = new Vector2(surroundEndAnchorPoints[2].x - halfWidth, surroundEndAnchorPoints[2].y - halfWidth);
            surroundEndAnchorPoints[3] = new Vector2(surroundBeginAnchorPoints[0].x + halfWidth, surroundBeginAnchorPoints[0].y - halfWidth);
        }

        //计算房间四个角的世界坐标
        surroundBeginWorldPoints[0] = beginPoint;
        // These corners follow the same order as the anchor points, so corner i to corner i+1 has
        // the direction of wall i.
        surroundBeginWorldPoints[1] = new Vector3(beginPoint.x, targetPos.y);
        surroundBeginWorldPoints[2] = targetPos;
        surroundBeginWorldPoints[3] = new Vector3(targetPos.x, beginPoint.y);

        for (int i = 0; i < 4; i++)
        {
            // The modulo closes the loop, so wall 3 points from the pointer's x at the start's y
            // back to the start.
            touchOffsets[i] = surroundBeginWorldPoints[(i + 1) % 4] - surroundBeginWorldPoints[i];
        }
        
        // Creates four walls and one floor the first time this gesture drags. Later calls reuse
        // them through Room_Surrounding and floor.
        if (isDrag)
        {
            for (int i = 0; i < 4; i++)
            {
                // The instantiation position does not matter here, because anchoredPosition is set
                // explicitly below.
                Room_Surrounding[i] = Instantiate(wallPrefab, Vector2.zero, Quaternion.identity) as RawImage;
            }

            // The floor must exist before BuildFloor, which only positions and sizes it.
            floor = Instantiate(floorPrefab, beginPoint, Quaternion.identity) as RawImage;

            isDrag = false;
        }

        //调用地板构造
        BuildFloor(eventData);

        // Runs on every drag event, so the walls follow the pointer until release.
        for (int i = 0; i < 4; i++)
        {
            Room_Surrounding[i].transform.SetParent(gameObject.transform);
            Room_Surrounding[i].transform.localScale = Vector3.one;
            // Each wall's anchored position is its start point, and its rotation turns its length
            // toward the next corner.
            Room_Surrounding[i].rectTransform.anchoredPosition = surroundBeginAnchorPoints[i];
            // The length is the panel distance between the wall's ends; the thickness is always
            // twice halfWidth, as in the prefab.
            Room_Surrounding[i].GetComponent<RectTransform>().sizeDelta = new Vector2(Vector3.Distance(surroundEndAnchorPoints[i], surroundBeginAnchorPoints[i]), 2 * halfWidth);
            // Same rotation rule as BuildWall, driven by the world corner offsets.
            Quaternion quaternion = Quaternion.LookRotation(Vector3.forward, Quaternion.Euler(0, 0, 90) * touchOffsets[i]);
            Room_Surrounding[i].GetComponent<RectTransform>().localRotation = quaternion;
        }
    }

    /// <summary>
    /// 自动查找所有Wall的交点
    /// </summary>
    /// <param name="currentWall"></param>
    /// <param name="wallList"></param>
    public IEnumerator CalcAllWall(Wall currentWall,List<Wall> wallList)
    {
        // An empty list ends the coroutine before any test runs.
        if (wallList.Count < 1) { yield break; }
        //合法性检查
        for (int i = 0; i < wallList.Count; i++)
        {
            // Each wall that passes the cheap box test gets its own CalcCross coroutine, so a
            // report can appear a frame after this one finishes. If the list holds currentWall
            // itself, it passes the box test but never counts as a crossing, because its cross
            // products are zero.
            if (ExcludeTest(currentWall,wallList[i]))
            {
                StartCoroutine(CalcCross(currentWall, wallList[i]));
            }
        }
    }

    /// <summary>
    /// 快速排斥实验
    /// </summary>
    private bool ExcludeTest(Wall currentWall,Wall calcTo)
    {
        // Compares the x and y extents of the two walls' end points; z is ignored.
        Vector3[] posOne = new Vector3[] { currentWall.startPos, currentWall.endPos };
        Vector3[] posTwo = new Vector3[] { calcTo.startPos, calcTo.endPos };

        // The boxes overlap when each one's maximum reaches the other's minimum on both axes.
        // Equality counts, so touching walls pass. Example: (0,0)–(2,0) against (1,-1)–(1,1) has x
        // ranges [0,2] and [1,1] and y ranges [0,0] and [-1,1], so the test returns true.
        if (ArrayHelper.Max(posOne, p => p.x).x >= ArrayHelper.Min(posTwo, p => p.x).x && ArrayHelper.Max(posTwo, p => p.x).x >= ArrayHelper.Min(posOne, p => p.x).x
           && ArrayHelper.Max(posOne, p => p.y).y >= ArrayHelper.Min(posTwo, p => p.y).y && ArrayHelper.Max(posTwo, p => p.y).y >= ArrayHelper.Min(posOne, p => p.y).y)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 跨立试验
    /// </summary>
    public IEnumerator CalcCross(Wall currentWall, Wall wallTwo)
    {
        print("进入计算相交");

        // The casts to Vector2 drop z from the offsets; they become Vector3 again with z 0 when
        // passed to Cross.
        Vector2 oneStart_TwoStart = (Vector2)(wallTwo.startPos - currentWall.startPos);
        Vector2 oneStart_TwoEnd = (Vector2)(wallTwo.endPos - currentWall.startPos);

        // Only z of each cross product matters. Its sign tells which side of the first wall the
        // point lies on.
        Vector3 cross1 = Vector3.Cross((currentWall.endPos - currentWall.startPos).normalized, oneStart_TwoStart.normalized);
        Vector3 cross2 = Vector3.Cross((currentWall.endPos - currentWall.startPos).normalized, oneStart_TwoEnd.normalized);

        Vector2 TwoStart_OneStart = (Vector2)(currentWall.startPos - wallTwo.startPos);
        Vector2 TwoStart_OneEnd = (Vector2)(currentWall.endPos - wallTwo.startPos);

        Vector3 cross3 = Vector3.Cross((wallTwo.endPos - wallTwo.startPos).normalized, TwoStart_OneStart.normalized);
        Vector3 cross4 = Vector3.Cross((wallTwo.endPos - wallTwo.startPos).normalized, TwoStart_OneEnd.normalized);

        // Each wall's ends must lie strictly on opposite sides of the other wall. Example:
        // (0,0)–(2,0) against (1,-1)–(1,1) gives z values of −1 and +1 each way, so both products
        // are negative. Touching or collinear walls give a zero product and do not count.
        if (cross1.z * cross2.z < 0 && cross3.z * cross4.z < 0)
        {
            print("相交");
        }
        // Waits one frame after the test, then ends.
        yield return null;
    }

    /// <summary>
    /// 闭合计算
    /// </summary>
    private void CalcCloseLine(Wall currentWall)
    {
        // Reads the walls recorded in crossObjects, a list not filled in by this class.
        print(currentWall.crossObjects.Count);

        // The wall must cross at least two others, and so must the first wall it crosses. Only
        // then is a closed loop reported, and only as a log message.
        if (currentWall.crossObjects.Count < 2)
        {
            return;
        }
        //找到有指定数量的闭环
        if (currentWall.crossObjects.Count >= 2 && currentWall.crossObjects[0].crossObjects.Count >= 2)
        {
            print("闭合");
        }
    }
}
