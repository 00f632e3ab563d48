/*
 * On iPhone only, slides objwin with iTween to rectShow's position when this input field is
 * pressed. When editing ends it slides back to rectHide's position, and each move takes _time
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InputControlWin : MonoBehaviour,IPointerDownHandler {
	public RectTransform objwin;
	public RectTransform rectShow;
	public RectTransform rectHide;
	
	private float _time = 0.5f;
	
	// Use this for initialization
	void Start () {
		GetComponent<InputField>().onEndEdit.AddListener(DeSelectInput);
	}
	
	void DeSelectInput(string text){
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            iTween.MoveTo(objwin.gameObject, iTween.Hash("position", rectHide.position, "time", _time));
        }
	}
	    
	public void OnPointerDown (PointerEventData eventData) {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            iTween.MoveTo(objwin.gameObject, iTween.Hash("position", rectShow.position, "time", _time));
        }
	}
}
