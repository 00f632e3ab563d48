/*
 * Resizes an upper panel by vertical drag and keeps the lower list's height tied to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MoveRect : MonoBehaviour, IPointerDownHandler, IDragHandler
{
	//上层窗体的工具栏
	public RectTransform rectUp;

	//下层窗体的列表
	public RectTransform rectDown;

	//鼠标按下时的坐标记录
	private Vector2 Vector2PointerDown;

	//鼠标按下时上层窗体的大小记录
	private Vector2 originalSizeDelta;

	//Size的大小限制
	public Vector2 minSize = new Vector2(180, 300);
	public Vector2 maxSize = new Vector2(180, 600);

	//鼠标按下触发 记录坐标
	public void OnPointerDown(PointerEventData data)
	{
		Vector2PointerDown = data.position;
		originalSizeDelta = rectUp.sizeDelta;
	}
	//拖动的时候，改变的就是窗体的大小
	public void OnDrag(PointerEventData data)
	{
		// The new height is the height at press minus how far the pointer moved down, clamped to
		// minSize.y..maxSize.y; e.g. 400 at press with the pointer moving from 500 to 450 gives
		// 350, and the lower list's sizeDelta.y becomes -350-84 = -434.
		rectUp.sizeDelta = new Vector2(rectUp.sizeDelta.x, originalSizeDelta.y - (Vector2PointerDown.y - data.position.y));
		rectUp.sizeDelta = new Vector2(rectUp.sizeDelta.x, Mathf.Clamp(rectUp.sizeDelta.y, minSize.y, maxSize.y));

		//当上部窗体的高度改变的时候，下部的窗体也要跟着改变
		rectDown.sizeDelta = new Vector2(rectDown.sizeDelta.x, -rectUp.sizeDelta.y - 84);
	}
}
