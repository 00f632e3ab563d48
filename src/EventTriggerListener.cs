// Own helper class the first commit uses and lacks (SceneManage, BuildHouse_UIManager,
// ImageSelect_UIManager; DragScrollView derives from it).
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises plain delegates with its GameObject for pointer click, enter and exit. The drag handlers
/// do nothing here and are virtual so that a subclass (DragScrollView) can pass drags on.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler,
	IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;
	public VoidDelegate onEnter;
	public VoidDelegate onExit;

	/// <summary>
	/// The listener on go, added if go has none yet.
	/// </summary>
	public static EventTriggerListener Get(GameObject go)
	{
		EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
		if (listener == null)
		{
			listener = go.AddComponent<EventTriggerListener>();
		}
		return listener;
	}

	public virtual void OnPointerClick(PointerEventData eventData)
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		if (onEnter != null)
		{
			onEnter(gameObject);
		}
	}

	public virtual void OnPointerExit(PointerEventData eventData)
	{
		if (onExit != null)
		{
			onExit(gameObject);
		}
	}

	public virtual void OnInitializePotentialDrag(PointerEventData eventData)
	{
	}

	public virtual void OnBeginDrag(PointerEventData eventData)
	{
	}

	public virtual void OnDrag(PointerEventData eventData)
	{
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
	}
}
