/*
 * Passes drag events received on this object on to a ScrollRect, so dragging an item scrolls the
 * list around it. The target is the assigned scrollView. Failing that, it is a serialized
 * draggablePanel, which is moved into scrollView on enable. Failing both, it is the nearest parent
 * ScrollRect, found in Start and looked up again on later enables when it was found that way.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class DragScrollView : EventTriggerListener
{
    public UnityEngine.UI.ScrollRect scrollView;

    [SerializeField][HideInInspector]
    UnityEngine.UI.ScrollRect draggablePanel;

    Transform mTrans;
    UnityEngine.UI.ScrollRect mScroll;
    bool mAutoFind = false;
    bool mStarted = false;


    void OnEnable()
    {
        mTrans = transform;
        if (scrollView == null && draggablePanel != null)
        {
            scrollView = draggablePanel;
            draggablePanel = null;
        }

        if (mStarted && (mAutoFind || mScroll == null))
        {
            FindScrollView();
        }
    }
    void Start()
    {
        mStarted = true;
        FindScrollView();
    }
    void FindScrollView()
    {
        UnityEngine.UI.ScrollRect view = mTrans.GetComponentInParent<UnityEngine.UI.ScrollRect>();

        if (scrollView == null)
        {
            scrollView = view;
            mAutoFind = true;
        }
        else if (scrollView == view)
        {
            mAutoFind = true;
        }
        mScroll =scrollView;
    }

    public override void OnDrag(PointerEventData eventData)
    {
            // If no ScrollRect is assigned or found among the parents, scrollView stays null and
            // these forwards throw.
            scrollView.OnDrag(eventData);
    }
    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {     
        scrollView.OnInitializePotentialDrag(eventData);
    }
    public override void OnBeginDrag(PointerEventData eventData)
    {
        scrollView.OnBeginDrag(eventData);

    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        scrollView.OnEndDrag(eventData);
    }
}
