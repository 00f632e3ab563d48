/*
 * Moves this window between the positions of rectDownWindowShow and rectDownWindowHidden and keeps
 * two buttons in step, so only the button for the opposite action is visible. OpenWindow and
 * CloseWindow animate over 0.5 seconds with easeType, while SetOpenWindow and SetCloseWindow jump
 * there at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIiTween : MonoBehaviour {

    public GameObject objCloseButton;
    public GameObject objOpenButton;
    public RectTransform rectDownWindowShow;
    public RectTransform rectDownWindowHidden;
    public iTween.EaseType easeType = iTween.EaseType.easeOutBounce;
    

    // Use this for initialization
	void Start () {
	}

   public void OpenWindow(){
       
       UIiTweenMove(rectDownWindowShow);
       objCloseButton.SetActive(true);
       objOpenButton.SetActive(false);
       
	}
   
   public void SetOpenWindow()
   {
       // Copies a local position while the tween uses world positions, so the two match only when
       // both rects share this object's parent space.
       transform.localPosition = rectDownWindowShow.transform.localPosition;
       objCloseButton.SetActive(true);
       objOpenButton.SetActive(false);
   }

   public void SetCloseWindow()
   {
       transform.localPosition = rectDownWindowHidden.transform.localPosition;
       objCloseButton.SetActive(false);
       objOpenButton.SetActive(true);
   }
   
   public void CloseWindow(){
       
       UIiTweenMove(rectDownWindowHidden);
       objCloseButton.SetActive(false);
       objOpenButton.SetActive(true);
       
	}
	
	public void UIiTweenMove(RectTransform value){
	  iTween.MoveTo(gameObject, iTween.Hash("position", value.position, "time", 0.5f, "easetype", easeType));
	}
}
