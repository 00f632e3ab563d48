/*
 * Sizes this scroll view to the canvas, makes its content twice the canvas width and height so it
 * can scroll in both directions, and stretches the scrollbars along the view with a thickness of
 * 6.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildHouse_ScrollRectManager : MonoBehaviour {

    // Use this for initialization
    void Start() {
        float width= GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.x;
        float height= GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.y;
        GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        // With content twice the view's size, the scroll range is one view length in each
        // direction.
        GetComponent<ScrollRect>().content.GetComponent<RectTransform>().sizeDelta =new Vector2(width*2,height*2);
        GetComponent<ScrollRect>().horizontalScrollbar.GetComponent<RectTransform>().sizeDelta = new Vector2(width,6);
        GetComponent<ScrollRect>().verticalScrollbar.GetComponent<RectTransform>().sizeDelta = new Vector2(6 ,height);
    }
}
