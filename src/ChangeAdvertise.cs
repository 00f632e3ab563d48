/*
 * When its Toggle is switched on, it tells CompanyCultureControl to show advertisement
 * intNewAdvertise; switching it off does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeAdvertise : MonoBehaviour {
	public int intNewAdvertise;
	public CompanyCultureControl companyCultureControl;
	Toggle thisToggle;
	
	// Use this for initialization
	void Start () {
		thisToggle = this.gameObject.GetComponent<Toggle> ();
		thisToggle.onValueChanged.AddListener (SetShowAdvertise);
	}
	
	public void SetShowAdvertise(bool value)
	{
		if (value) {
			companyCultureControl.SetShowAdvertise(intNewAdvertise);
		}
	}
}
