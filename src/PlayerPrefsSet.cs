/*
 * Mirrors a Toggle into PlayerPrefs. The toggle is on when the key strPlayerPrefs exists; turning
 * it on stores an empty string and turning it off deletes the key.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPrefsSet : MonoBehaviour {

	// Use this for initialization
    public Toggle toggle;
    public string strPlayerPrefs;
    void Start()
    {
        if(toggle==null){
            toggle = GetComponent<Toggle>();
        }
        // The listener is added before isOn is set, so a change made here fires SetPlayerPrefs and
        // writes back the same state.
        toggle.onValueChanged.AddListener(SetPlayerPrefs);
        if (PlayerPrefs.HasKey(strPlayerPrefs))
        {
            toggle.isOn = true;
        }
        else
        {
            toggle.isOn = false;
        }
    }

    private void SetPlayerPrefs(bool value)
    {
        if (value)
        {
            Debug.Log("设置！" + strPlayerPrefs);
            PlayerPrefs.SetString(strPlayerPrefs, string.Empty);
        }
        else
        {
            Debug.Log("删除！" + strPlayerPrefs);
            PlayerPrefs.DeleteKey(strPlayerPrefs);
        }
    }
}
