/*
 * Passes the user's yes or no to the stored object by calling the stored method name on it, then
 * hides this dialog.
 */
using UnityEngine;


public class HintAffirm : MonoBehaviour {


	public GameObject objAffirm;
	public string affirmMethodName;

	public void AffirmMethod (bool value)
	{
		Debug.Log (affirmMethodName + "-----" + value);
		objAffirm.SendMessage (affirmMethodName,value);
		this.gameObject.SetActive (false);
	}
}
