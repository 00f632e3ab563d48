/*
 * Animates a grid's RectTransform localPosition to a page offset with iTween.ValueTo over a fixed
 * 0.3 s. OnUpdateTween applies each step, and OnTowardsEnd copies intPage into
 * UGUICenterOnClick.currentPage. Begin with a page number clamps it to the count of
 * UGUICenterOnClick children minus one, and derives the offset from the cell size and the grid's
 * constraint count.
 */
using UnityEngine;
using UnityEngine.UI;
public class UGUISpringPanel : MonoBehaviour
{
		public static UGUISpringPanel current; //全局变量好访问
		// 目标位置(作为动画的结束条件)
		public Vector3 target = Vector3.zero;
		
		// 完成回调
		public delegate void OnFinished ();
		
		private RectTransform gridRectTransform;
		//弹力值
		public float strength = 10f;
		
		//委托事件变量
		public OnFinished onFinished;
		
		GridLayoutGroup gridLayoutGroup;
		Vector3 v3FromPos;
		
		public int intPage = 0;
		 
		void Awake()
		{
				gridRectTransform = transform.GetComponent<RectTransform>();
				gridLayoutGroup = GetComponent<GridLayoutGroup>();
		}
	
		/// <summary>
		/// Resets the page and position at once, without a tween.
		/// </summary>
		public void RestSet() {
		    intPage = 0;
		    UGUICenterOnClick.currentPage = 0;
		    (transform as RectTransform).localPosition= Vector3.zero;
		}
		
		protected virtual void AdvanceTowardsPosition ()
		{
				// iTween calls OnUpdateTween and OnTowardsEnd by name on this gameObject, tweening
				// from v3FromPos to this component's target.
				iTween.ValueTo (gameObject, iTween.Hash ("from", v3FromPos, "to", target, "time", 0.3f, "onupdate", "OnUpdateTween", "oncomplete", "OnTowardsEnd", "onupdatetarget", gameObject));
		}
		
		void OnTowardsEnd(){
			// currentPage changes only once the tween completes, so a drag that ends mid-tween
			// still steps from the old page.
			UGUICenterOnClick.currentPage=intPage;
			Debug.Log("当前="+intPage);
		} 
		
		void OnUpdateTween(Vector3 value){
			(gameObject.transform as RectTransform).localPosition=value;
		}
		
		//依次滑动到什么位置
		public UGUISpringPanel Begin (GameObject go, int posCount, float strength)
		{
				UGUISpringPanel sp = go.GetComponent<UGUISpringPanel> ();
				if (sp == null)
						sp = go.AddComponent<UGUISpringPanel> ();
				if (gridLayoutGroup == null)
						gridLayoutGroup = GetComponent<GridLayoutGroup> ();
				// For example, with 5 cells the page stays in 0..4, so a request for -1 becomes 0.
				int posCountRange = Mathf.Clamp (posCount, 0, gridLayoutGroup.GetComponentsInChildren<UGUICenterOnClick> ().Length - 1);
				
				//当前页码
				intPage = posCountRange;
				
				Vector3 posSlide = Vector3.zero;
				
				if (gridLayoutGroup.constraint == GridLayoutGroup.Constraint.FixedRowCount) {
						
						//位移设置，当前的位置
						posSlide = new Vector3 (gridLayoutGroup.cellSize.x * (gridLayoutGroup.constraintCount - 1) / 2.0f - posCountRange * gridLayoutGroup.cellSize.x, 0, 0);
				} else if (gridLayoutGroup.constraint == GridLayoutGroup.Constraint.FixedColumnCount) {
						posSlide = new Vector3 (0, gridLayoutGroup.cellSize.y * (gridLayoutGroup.constraintCount - 1) / 2.0f - posCountRange * gridLayoutGroup.cellSize.y, 0);
				}
				
				// When go is this component's own GameObject, as UGUICenterOnClick passes, sp is
				// this same component, so sp.target is the value the tween reads.
				gridRectTransform = go.transform as RectTransform;
				v3FromPos = gridRectTransform.localPosition;
				sp.target = posSlide;
				sp.strength = strength;
				AdvanceTowardsPosition ();
				return sp;
				
		}
		
		/// <summary>
		/// Tweens to an explicit local position and leaves intPage unchanged, so OnTowardsEnd
		/// reports the previous page.
		/// </summary>
		public UGUISpringPanel Begin (GameObject go, Vector3 pos, float strength)
		{
				UGUISpringPanel sp = go.GetComponent<UGUISpringPanel> ();
				if (sp == null)
						sp = go.AddComponent<UGUISpringPanel> ();
				gridRectTransform = go.transform as RectTransform;
				v3FromPos = gridRectTransform.localPosition;
				sp.target = pos;
				sp.strength = strength;
				
				AdvanceTowardsPosition ();
				return sp;
		}
}
