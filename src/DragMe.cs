// Own class the first commit uses and lacks (ProductControl adds it to each product thumbnail's
// "productPic"; DropMe on the tiles takes its drops).
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A drag that starts along the list's scroll direction scrolls the list (_scrollRect). Any other
/// drag pulls the product out of the list: a copy of the thumbnail picture follows the pointer,
/// and a tile's DropMe applies the product where it is dropped.
/// </summary>
public class DragMe : MonoBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public ScrollRect _scrollRect;

	/// <summary>
	/// True while the thumbnail is being dragged out of the list; DropMe takes only such drags.
	/// </summary>
	public bool isDragOut;

	private GameObject objIcon;
	private RectTransform canvasRect;

	public void OnInitializePotentialDrag(PointerEventData eventData)
	{
		if (_scrollRect != null)
		{
			_scrollRect.OnInitializePotentialDrag(eventData);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		Vector2 move = eventData.position - eventData.pressPosition;
		bool alongList;
		if (_scrollRect == null)
		{
			alongList = false;
		}
		else if (_scrollRect.vertical)
		{
			alongList = Mathf.Abs(move.y) >= Mathf.Abs(move.x);
		}
		else
		{
			alongList = Mathf.Abs(move.x) >= Mathf.Abs(move.y);
		}
		isDragOut = !alongList;
		if (alongList)
		{
			_scrollRect.OnBeginDrag(eventData);
			return;
		}

		// The icon is the last child of the canvas, so it is drawn over the list, and it lets
		// raycasts through, so the drop reaches the tile under the pointer.
		Canvas canvas = GetComponentInParent<Canvas>();
		if (canvas == null)
		{
			return;
		}
		canvasRect = canvas.GetComponent<RectTransform>();
		objIcon = new GameObject("DragIcon");
		objIcon.transform.SetParent(canvas.transform, false);
		objIcon.transform.SetAsLastSibling();
		objIcon.AddComponent<Image>().sprite = GetComponent<Image>().sprite;
		objIcon.AddComponent<CanvasGroup>().blocksRaycasts = false;
		MoveIcon(eventData);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!isDragOut)
		{
			if (_scrollRect != null)
			{
				_scrollRect.OnDrag(eventData);
			}
			return;
		}
		MoveIcon(eventData);
	}

	/// <summary>
	/// Unity sends the drop (DropMe.OnDrop) before this, so isDragOut is still set there.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData)
	{
		if (!isDragOut)
		{
			if (_scrollRect != null)
			{
				_scrollRect.OnEndDrag(eventData);
			}
			return;
		}
		isDragOut = false;
		if (objIcon != null)
		{
			Destroy(objIcon);
			objIcon = null;
		}
	}

	private void MoveIcon(PointerEventData eventData)
	{
		Vector3 worldPosition;
		if (objIcon != null && RectTransformUtility.ScreenPointToWorldPointInRectangle(canvasRect, eventData.position, eventData.pressEventCamera, out worldPosition))
		{
			objIcon.transform.position = worldPosition;
		}
	}
}
