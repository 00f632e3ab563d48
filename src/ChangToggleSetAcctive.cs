/*
 * Shows or hides every object in objTargets to match this object's Toggle whenever its value
 * changes. The starting state is not applied until the first change.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangToggleSetAcctive : MonoBehaviour
{
    public GameObject[] objTargets;
    void Start()
    {
        GetComponent<Toggle>().onValueChanged.AddListener(OnValueChange);
    }
    public void OnValueChange(bool value)
    {
        for (int i = 0; i < objTargets.Length; i++)
        {
            objTargets[i].SetActive(value);
        }
    }

}
