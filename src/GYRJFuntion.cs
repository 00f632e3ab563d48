/*
 * Shows the service phone number. The cached value from PlayerPrefs appears at once, and the
 * number is then requested from the server; after a reply that parses to 0, the label is reloaded
 * from PlayerPrefs.
 */
using UnityEngine;
using FenmeLix;
using UnityEngine.UI;

public class GYRJFuntion : MonoBehaviour
{
	public Text textCompanyPhone;

	void Start () 
	{
	
	}

	public void OpenFuntion ()
	{
        this.gameObject.SetActive(true);
		// Without the cached key, the label keeps its current text until a reply arrives.
		if (PlayerPrefs.HasKey ("ServicePhone")) 
		{
			textCompanyPhone.text = PlayerPrefs.GetString("ServicePhone");
		}
		Debug.Log("dao zhe li le !");
		StartCoroutine (UserHelper.instance.ServicePhoneLimit (UserHelper.instance.sessionID, delegate(string data) {
			MasterControl.LoadingFinish();
			// A null reply or a nonzero result leaves the cached number in place and shows no
			// hint.
			if (data == null) {
				return;
			} else {
				int result = 2;
				UserHelper.instance.ParseServicePhone (data, ref result);
				switch (result) {
				case 0:
                    Debug.Log("Login in Sucess");
					// The label reads PlayerPrefs, not the reply, so it shows whatever
					// ParseServicePhone left under that key.
					textCompanyPhone.text = PlayerPrefs.GetString("ServicePhone");
					break;
				case 1:
					break;

				default:
					break;
				}
			}
		}));
	}
}
