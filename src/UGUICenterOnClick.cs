/*
 * Goes on each page cell of a horizontally paged grid. It passes drag events on to the enclosing
 * ScrollRect so dragging still scrolls, and when a drag ends it asks UGUISpringPanel to snap to
 * the next, previous or same page. currentPage is shared with UGUISpringPanel, which updates it
 * when a snap tween finishes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
public class UGUICenterOnClick : MonoBehaviour,IEventSystemHandler,IDragHandler, IBeginDragHandler,IEndDragHandler
	{
		 /// <summary>
		 /// Static, so every cell reads the same page. It is written by
		 /// UGUISpringPanel.OnTowardsEnd and RestSet.
		 /// </summary>
		 public  static int currentPage = 0;
		 Vector3 v3DragDown;
		 Vector3 v3DragUp;
		 ScrollRect _scrollRect;
		 UGUISpringPanel springPanel;

		 GridLayoutGroup gridLayoutGroup; 
		RectTransform rectTrans;
		 void Start()
		 {
				rectTrans=transform as RectTransform;
				// Top-left pivot.
				rectTrans.pivot=new Vector2(0,1);
		        // The search starts at the parent, so a ScrollRect on this object itself is not
		        // picked up.
		        _scrollRect = transform.parent.GetComponentInParent<ScrollRect>();
		        gridLayoutGroup = GetComponentInParent<GridLayoutGroup>();
		        springPanel = GetComponentInParent<UGUISpringPanel>();
		        _scrollRect.inertia = false; //因为scrollrect组件自带惯性，所以本来加Movement Type=Clamped无效果，这里加这句就把惯性干掉
		 } 

		 // 拖动开始时候的处理
		public void OnBeginDrag(PointerEventData eventData)
		{
		        v3DragDown = eventData.position;
		        if (_scrollRect)
		        {
		            _scrollRect.OnBeginDrag(eventData);
		        }
		 }

		 public void OnDrag(PointerEventData eventData)
		 {
		        if (_scrollRect)
		        {
		            _scrollRect.OnDrag(eventData);
		        }
		 }
		 public void OnEndDrag(PointerEventData eventData)
		 {
		        // Only FixedRowCount grids snap. A leftward drag of more than a third of a cell
		        // width, or a last-frame delta below -10, goes forward a page. For example,
		        // cellSize.x 300 gives a 100-pixel threshold.
		        v3DragUp = eventData.position;
		        //Grid按固定行数排列
		        if (gridLayoutGroup.constraint == GridLayoutGroup.Constraint.FixedRowCount)
		        {
		        		//如果移动的距离大于规定距离（因为设置了不允许使用过大的惯性，如果推动的速度比较大时，不能自动到下一页）
		                if ((v3DragUp.x - v3DragDown.x) < -gridLayoutGroup.cellSize.x / 3.0f || (eventData.delta.x < -10.0f))
		                {
		                        //切换到后一页
		                        springPanel.Begin(springPanel.gameObject, currentPage + 1, 10);
		                }
		                else if ((v3DragUp.x - v3DragDown.x) > gridLayoutGroup.cellSize.x / 3.0f || (eventData.delta.x > 10.0f))
		                {
		                        //切换到前一页
		                        springPanel.Begin(springPanel.gameObject, currentPage - 1, 10);
		                }
		                else
		                {
		                        //切换到当前页
		                        springPanel.Begin(springPanel.gameObject, currentPage, 10);
		                }
		        }

		        // The ScrollRect gets the end event after the snap tween has started.
		        if (_scrollRect)
		        {
		            _scrollRect.OnEndDrag(eventData);
		        }
		 }
		
}
