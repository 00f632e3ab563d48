/*
 * Caches this object's Text in Start and calls SetText on start, enable and pause; SetText
 * proceeds only with a cached Text and intNodeID below listLanguageNodes.Count.
 */
using UnityEngine;
using UnityEngine.UI;
using FenmeLix;

public class LanguageChange : MonoBehaviour {

    public int intNodeID = 0;
    Text text = null;
    // Use this for initialization
    void Start()
    {
        text = this.gameObject.GetComponent<Text>();
        SetText();
    }
    void OnEnable() {
        SetText();
    }
    void OnApplicationPause()
    {
        SetText();
    }

    void SetText()
    {
        if (text != null && GlobalData.listLanguageNodes.Count > intNodeID)
        {
        }
    }
}
