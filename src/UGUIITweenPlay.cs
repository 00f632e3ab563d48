/*
 * Activates target and, on each change of this object's Toggle, sends BeginUGUIITween with the new
 * value to every direct child of target. A child without that method causes a SendMessage error.
 */
using UnityEngine;
using UnityEngine.UI;

public class UGUIITweenPlay : MonoBehaviour {
	
	public GameObject target;
	public bool includeChildren;

	// Use this for initialization
	void Start () {
		if (GetComponent<Toggle>()) {
			GetComponent<Toggle>().onValueChanged.AddListener(PlayITween);
		}
		if (GetComponent<Button>()) {
			GetComponent<Button>().onClick.AddListener(PlayITween);
		}
	}

	public void PlayITween(bool value){
		target.SetActive(true);
		foreach(Transform child in target.transform){
			child.SendMessage("BeginUGUIITween",value);
		}
		
	}
	public void PlayITween(){
		
	}

	// Update is called once per frame
	void Update () {
	
	}
}
