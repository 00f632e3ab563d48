/*
 * Keeps two objects in opposite states: objTrueShow is shown while the Toggle is on, objFalseShow
 * while it is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleControlShowdiff : MonoBehaviour {
	public GameObject objFalseShow;
	public GameObject objTrueShow;
	// Use this for initialization
	void Start () {
		GetComponent<Toggle>().onValueChanged.AddListener(OnValueChange);
	}
	
	public void OnValueChange(bool value){
		objTrueShow.SetActive(value);
		objFalseShow.SetActive(!value);
	}
}
