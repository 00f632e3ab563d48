// Own class the first commit uses and lacks (MaterialOperation adds it to every tile;
// ProductControl replays the drop it remembers).
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Drop target on a tile. A product thumbnail dropped here is selected as a click on it would
/// select it, which starts loading the product; the tile and the drop are kept in the statics, and
/// ProductControl replays them as a press on the tile (MaterialOperation.OnPointerDown) once the
/// product has loaded, then clears them.
/// </summary>
public class DropMe : MonoBehaviour, IDropHandler
{
	public static MaterialOperation materialOperation;
	public static PointerEventData materialOperationData;

	public void OnDrop(PointerEventData eventData)
	{
		if (eventData.pointerDrag == null)
		{
			return;
		}
		DragMe dragMe = eventData.pointerDrag.GetComponent<DragMe>();
		if (dragMe == null || !dragMe.isDragOut)
		{
			return;
		}
		materialOperation = GetComponent<MaterialOperation>();
		materialOperationData = eventData;

		// The thumbnail is the parent of "productPic". Switching its toggle on selects and loads
		// the product through its OnClickSetInfo.ShowBigProduct; a product already selected is
		// loaded again, so the drop is replayed the same way.
		Transform thumbnail = dragMe.transform.parent;
		Toggle toggle = thumbnail.GetComponent<Toggle>();
		if (toggle.isOn)
		{
			thumbnail.GetComponent<OnClickSetInfo>().ShowBigProduct();
		}
		else
		{
			toggle.isOn = true;
		}
	}
}
