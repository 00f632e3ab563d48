/*
 * Lets the user drag a UI panel with the pointer while keeping it inside a parent rectangle. On
 * pointer down it records the panel's local position and the pointer's position in the parent's
 * local space. Each drag event moves the panel by the pointer's distance from that start point,
 * then clamps it to the parent's bounds.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragPanel : MonoBehaviour,IPointerDownHandler, IDragHandler
{
    //存储指针偏移
    private Vector2 vOriginalLocalPointerPosition;
    //存储面板位置
    private Vector3 vOriginalPanelLocalPosition;
    //坐标偏移
    public Vector2 vOffset =new Vector2(0,0);
    //要被拖动的面板
    public RectTransform rectPanel;
    //拖动面板的外框Rect，不希望面板超过这个范围。
    public RectTransform rectParent;

    public void OnPointerDown(PointerEventData data)
    {
        //记录一开始位置
        vOriginalPanelLocalPosition = rectPanel.localPosition;
        //获取鼠标起始点击位置ScreenPoint转为RectPointer
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectParent, data.position, data.pressEventCamera, out vOriginalLocalPointerPosition);

    }

    public void OnDrag(PointerEventData data)
    {
        if (rectPanel == null || rectParent == null)
            return;

        // If the screen point cannot be mapped into the parent rectangle, the panel keeps its
        // position and is only clamped.
        Vector2 localPointerPosition;
        //拖拽时，获取鼠标位置
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectParent, data.position, data.pressEventCamera, out localPointerPosition))
        {
            //位移=移动后点击的位置-起始点击位置
            Vector3 offsetToOriginal = localPointerPosition - vOriginalLocalPointerPosition;
            //移动位置=起始位置+位移
            rectPanel.localPosition = vOriginalPanelLocalPosition + offsetToOriginal;
        }
        ClampToWindow();
    }

    //限制拖动面板不超过父物体的Rect
    void ClampToWindow()
    {
        Vector3 pos = rectPanel.localPosition;
        //当前位置减去父Rect最左下的位置小于0，就反回0，依此类推
        Vector3 minPosition = rectParent.rect.min - rectPanel.rect.min;
        Vector3 maxPosition = rectParent.rect.max - rectPanel.rect.max;
        pos.x = Mathf.Clamp(rectPanel.localPosition.x, minPosition.x + vOffset.x, maxPosition.x + vOffset.x);
        pos.y = Mathf.Clamp(rectPanel.localPosition.y, minPosition.y + vOffset.y, maxPosition.y + vOffset.y);
        rectPanel.localPosition = pos;
    }
}
