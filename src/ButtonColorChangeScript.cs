/*
 * Toggles a button between two colour schemes on each call: a black background with white text,
 * then a white background with black text again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonColorChangeScript : MonoBehaviour {


    private Text text;
    private Image image;
    /// <summary>
    /// Starts false, so the first call switches to the dark scheme.
    /// </summary>
    private bool isOnClick = false;
    // Use this for initialization
    void Start () {
        text = transform.GetComponentInChildren<Text> ();
        image = transform.GetComponent<Image> ();

    }
    
    // Update is called once per frame
    void Update () {
	
    }

    public void ChangeTextColor(){
        if (!isOnClick) {
            image.color = Color.black;
            text.color = Color.white;
            isOnClick = true;
        } else {
            image.color = Color.white;
            text.color = Color.black;
            isOnClick = false;
        }
    }
    
}
