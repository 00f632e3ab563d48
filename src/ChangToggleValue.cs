/*
 * Shows the direct child named "true" and hides the one named "false" while this object's Toggle
 * is on, and does the reverse when it is off; a missing child is skipped. It runs once in Start
 * and does not listen for changes, so SetToggleState must be called again after the toggle
 * changes.
 */
using UnityEngine;

public class ChangToggleValue : MonoBehaviour
{

    void Start()
    {
        SetToggleState();
    }

    public void SetToggleState()
    {

        if (GetComponent<UnityEngine.UI.Toggle>().isOn)
        {


            if (transform.FindChild("true") != null)
            {
                transform.FindChild("true").gameObject.SetActive(true);
            }
            if (transform.FindChild("false") != null)
            {
                transform.FindChild("false").gameObject.SetActive(false);
            }
        }
        else
        {


            if (transform.FindChild("true") != null)
            {
                transform.FindChild("true").gameObject.SetActive(false);
            }
            if (transform.FindChild("false") != null)
            {
                transform.FindChild("false").gameObject.SetActive(true);
            }
        }

    }
}
