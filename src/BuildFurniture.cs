/*
 * Lets a palette item inside a ScrollRect spawn furniture by dragging it out, while every drag
 * event is also forwarded to the parent ScrollRect so the palette still scrolls. The first OnDrag
 * after OnBeginDrag instantiates one copy of DragPrefab, and each later OnDrag moves that copy
 * under the pointer. When the drag ends, the copy is kept only if it lies more than 0.5 world
 * units to the left of the palette item. A kept copy is saved to PlayerPrefs with the same
 * "_Furniture" keys BuildFormData reads, and it is added to the Build component's furniture list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BuildFurniture : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler,IInitializePotentialDragHandler {

    private Color originColor;
    private Vector3 targetPos;               //拖拽物体的目标位置
    private Vector2 targetAnchoredPosition;  //目标物体锚点坐标
    public RawImage DragPrefab;              //拖拽出来的预设物体
    private RawImage mDragFurniture;          //拖拽物体
    /// <summary>
    /// Horizontal world distance between the palette item and the dragged copy, recomputed on every
    /// drag step.
    /// </summary>
    private float dis;
    /// <summary>
    /// Set by OnBeginDrag and cleared once OnDrag creates the copy, so each drag spawns at most one
    /// object.
    /// </summary>
    public bool currentFurniture;
    public  string currentItemIndex;

    Vector3 worldPosition_TopLeft;
    Vector2 referenceResolution;
    float y;
    float x;
    Camera UICamera;
    Build BD;

    void Start() {
        referenceResolution = GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta;
        originColor = GetComponent<RawImage>().color;
        UICamera = GameObject.FindGameObjectWithTag("UICamera01").GetComponent<Camera>();
        worldPosition_TopLeft = GameObject.FindGameObjectWithTag("Image").transform.position;
        if (PlayerPrefs.HasKey("currentItemIndex")) {
            currentItemIndex = PlayerPrefs.GetInt("currentItemIndex").ToString();
        }
        // World extents used to convert canvas units: twice the absolute world X and Y of the
        // "Image" object.
        y = Mathf.Abs(worldPosition_TopLeft.y) * 2;
        x = Mathf.Abs(worldPosition_TopLeft.x) * 2;


        BD = GameObject.FindGameObjectWithTag("Image").GetComponent<Build>();
    }
    public void OnBeginDrag(PointerEventData eventData) {
        currentFurniture = true;

        GetComponentInParent<ScrollRect>().OnBeginDrag(eventData);

    }

    public void OnEndDrag(PointerEventData eventData) {
        GetComponentInParent<ScrollRect>().OnEndDrag(eventData);
        // A drag that never created a copy, for example because DragPrefab is null, saves nothing.
        if (mDragFurniture == null) {
            return;
        }
        //计算水平方向上拖拽物体的距离
        dis = Mathf.Abs(this.transform.position.x - mDragFurniture.transform.position.x);
        //拖拽距离较大控件摆放成功(物体水平目标位置在物体左侧)，显示预览
        if (dis > 0.5f && mDragFurniture.transform.position.x < this.transform.position.x) {
            transform.GetComponent<RawImage>().color = originColor;
        }
        //否则摆放失败
        else {
            GameObject.DestroyImmediate(mDragFurniture.gameObject);
        }

        // Unity's overloaded equality makes a destroyed object compare equal to null, so this
        // block runs only for a kept copy.
        if (mDragFurniture != null) {
            Furniture tempFurniture = mDragFurniture.GetComponent<Furniture>();

            // The copy takes the next free slot, and that slot number is the i that BuildFormData
            // uses in its keys.
            tempFurniture.index = BD.currentFurnitureIndex;
            tempFurniture.PutPos = targetPos;
            tempFurniture.mWidth = mDragFurniture.rectTransform.rect.width;
            // Instantiated objects carry a "(Clone)" suffix, so "A_1(Clone)" is saved as "A_1",
            // the name BuildFormData loads the prefab by.
            tempFurniture.mName = mDragFurniture.gameObject.name.Split('(')[0];
            print(tempFurniture.mName);
            tempFurniture.mHeight = mDragFurniture.rectTransform.rect.height;
            PlayerPrefs.SetInt(currentItemIndex + "_Furniture" + tempFurniture.index.ToString(), tempFurniture.index);
            PlayerPrefs.SetString(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "Name", tempFurniture.mName);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "StartPos.X", tempFurniture.startPos.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "StartPos.Y", tempFurniture.startPos.y);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "StartPos.Z", tempFurniture.startPos.z);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "EndPos.X", tempFurniture.endPos.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "EndPos.Y", tempFurniture.endPos.y);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "EndPos.Z", tempFurniture.endPos.z);

            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "Width", tempFurniture.mWidth);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "Height", tempFurniture.mHeight);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "StartAnchorPos.X", mDragFurniture.rectTransform.anchoredPosition.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "StartAnchorPos.Y", mDragFurniture.rectTransform.anchoredPosition.y);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "EndAnchorPos.X", targetAnchoredPosition.x);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "EndAnchorPos.Y", targetAnchoredPosition.y);

            // Both the width and the height are scaled by the vertical ratio y /
            // referenceResolution.y.
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "Width_World", tempFurniture.mWidth * y / referenceResolution.y);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "Height_World", tempFurniture.mHeight * y / referenceResolution.y);

            // Converts the anchored position to world space by scaling it and offsetting by the
            // top-left corner. For example, with a top-left X of -5, x is 10; on a 1920-wide
            // reference, anchored X 960 gives 960*10/1920 - 5 = 0.
            float temp_XInWorldSpace = mDragFurniture.rectTransform.anchoredPosition.x*x/ referenceResolution.x + worldPosition_TopLeft.x;
            float temp_YInWorldSpace = mDragFurniture.rectTransform.anchoredPosition.y * y / referenceResolution.y + worldPosition_TopLeft.y;
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "Start.X", temp_XInWorldSpace);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "Start.Y", temp_YInWorldSpace);

            float temp_XInWorldSpace1 = targetAnchoredPosition.x * x / referenceResolution.x + worldPosition_TopLeft.x;
            float temp_YInWorldSpace1 = targetAnchoredPosition.y * y / referenceResolution.y + worldPosition_TopLeft.y;
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "End.X", temp_XInWorldSpace1);
            PlayerPrefs.SetFloat(currentItemIndex + "_Furniture" + tempFurniture.index.ToString() + "End.Y", temp_YInWorldSpace1);

            // Clearing the reference means a later OnEndDrag without a new copy returns early
            // instead of saving again.
            mDragFurniture = null;
            BD.currentFurnitureIndex++;
            BD.furnitureList.Add(tempFurniture);
            print("生成家具时当前家具数量" + BD.furnitureList.Count);
            PlayerPrefs.SetInt("FurnitureCount_" + BD.currentItemIndex, BD.furnitureList.Count);
        }
    }

    /// <summary>
    /// The first call after OnBeginDrag spawns the copy. Every call then projects the pointer onto
    /// this item's rectangle plane through UICamera and moves the copy there.
    /// </summary>
    public void OnDrag(PointerEventData eventData) {
        GetComponentInParent<ScrollRect>().OnDrag(eventData);
        if (currentFurniture) {
            if (DragPrefab == null) {
                return;
            }
            mDragFurniture = Instantiate(DragPrefab, this.transform.position, Quaternion.identity) as RawImage;
            currentFurniture = false;
        }
        mDragFurniture.transform.SetParent(GameObject.FindGameObjectWithTag("Image").transform);
        mDragFurniture.transform.localScale = Vector3.one;
        //父物体不旋转，所以对相差向量不用区分坐标系
        RectTransform temp_RectTransform = base.transform.GetComponent<RectTransform>();

        RectTransformUtility.ScreenPointToWorldPointInRectangle(temp_RectTransform, eventData.position, UICamera, out targetPos);

        mDragFurniture.transform.position = targetPos;
        //计算水平方向上拖拽物体的距离
        dis = Mathf.Abs(this.transform.position.x - mDragFurniture.transform.position.x);
        //拖拽距离较大控件摆放成功(物体水平目标位置在物体左侧)，显示预览
        if (dis > 0.5f && mDragFurniture.transform.position.x < this.transform.position.x) {
            transform.GetComponent<RawImage>().color = Color.clear;
        }
        //否则摆放失败
        else {
            transform.GetComponent<RawImage>().color = originColor;
        }

        


    }
    public void OnInitializePotentialDrag(PointerEventData eventData) {
        GetComponentInParent<ScrollRect>().OnInitializePotentialDrag(eventData);
    }
}
