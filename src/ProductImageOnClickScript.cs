/*
 * Handles a click on a product image by logging it, running the down-control tween with false, and
 * turning the toggle off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ProductImageOnClickScript : MonoBehaviour {
    public GameObject objProductDownControl; 
    public GameObject objDown;
    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    public void OnPointerClickDown() {
        Debug.Log("OnPointerClick.............:");
        UGUIITweenRectTransform mainAgent = objProductDownControl.GetComponent<UGUIITweenRectTransform>();
         
        mainAgent.BeginUGUIITween(false);
        // Setting isOn raises the toggle's onValueChanged event if the value actually changes.
        objDown.GetComponent<Toggle>().isOn = false;
    }
}
