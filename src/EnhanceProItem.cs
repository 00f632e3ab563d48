/*
 * Carousel item whose click sets the manager's scroll target to minus its own x, so the grid eases
 * until this item sits centred.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EnhanceProItem : MonoBehaviour,IPointerClickHandler
{
	void Start ()
    {
        transform.GetComponent<Button>().onClick.AddListener(ItemOnClick);
    }
    void ItemOnClick()
    {
        print("点击该item进入相关户型");
    }
    #region 点击该Item进入相应户型
    public void OnPointerClick(PointerEventData eventData)
    {
        // Grid offset minus item x puts the item's horval at zero, the centre.
        EnhanceProManager.Instance.targethorizontal = transform.GetComponent<RectTransform>().anchoredPosition.x * -1;
    }
    #endregion
}
