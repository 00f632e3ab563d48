/*
 * Shows the slider value each frame as a whole percentage, so 0.456 becomes 46%; a value of 0
 * leaves the label unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowSliderValue : MonoBehaviour {
    public Text textLbl = null;
    private Slider slider = null;
    public void Start()
    {
        slider = this.GetComponent<Slider>();
    }
    public void Update()
    {
		if(textLbl!=null&&slider!=null&&slider.value>0){
			textLbl.text = Mathf.RoundToInt(slider.value * 100) + "%";
		}
    }
}
