/*
 * Slides this object with iTween between the positions of _from and _to whenever togActive
 * changes. True moves it from _from to _to, and false moves it back. The component is enabled only
 * while a tween runs. BeginUGUIITween records the direction, and FinishUGUIITween, called by
 * iTween on completion, combines that direction with whenFinished to decide whether the object
 * stays visible.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tween the object's position between two rect transforms.
/// </summary>

public class UGUIITweenRectTransform : MonoBehaviour {
    /// <summary>
    /// What to hide when the tween is finished.
    /// </summary>
    public enum WhenFinished
    {
        /// <summary>
        /// FromFinishedHide hides the object after a false tween back to _from; ToFinishedHide
        /// hides it after a true tween to _to.
        /// </summary>
        FromFinishedHide,
        ToFinishedHide,
        AllNoHide,
        AllHide
    }

    public iTween.EaseType _easeType = iTween.EaseType.easeInBack;
    public Toggle togActive;
    public RectTransform _from, _to;
    public float _time;
    public float _delay;

    public WhenFinished whenFinished = WhenFinished.AllNoHide;

    /// <summary>
    /// Direction of the current tween, true meaning toward _to; read by FinishUGUIITween.
    /// </summary>
    bool isInversion = false;
    public GameObject togOutObjOnClick;

    public void Awake(){
        if (_from == null)
        {
            Debug.LogError("_from is null");
            // The fallback is this object's own RectTransform, whose position moves along with the
            // object.
            _from = this.transform as RectTransform;
        }
        

        // togActive must be assigned, since Awake subscribes to it.
        togActive.onValueChanged.AddListener(BeginUGUIITween);
        this.enabled = false;
    }

    public void TogActive(bool value){
        BeginUGUIITween(value);
    }

    public void BeginUGUIITween(bool value)
    {
        // A previous finish may have hidden the object, so it is shown again before tweening.
        gameObject.SetActive(true);

        this.enabled = true;

        isInversion = value;
        if (isInversion)
        {
            //start from _from
            transform.position = _from.position;

            //Tween to _to position
            iTween.MoveTo(gameObject, iTween.Hash(
                "position", _to.position,
                "time", _time,
                "delay", _delay,
                "easeType", _easeType,
                "oncomplete", "FinishUGUIITween",
                "oncompleteparams", "end",
                "oncompletetarget", gameObject));
            // When set, togOutObjOnClick is shown for a true tween and hidden for a false one.
            if (togOutObjOnClick != null) {
                togOutObjOnClick.SetActive(isInversion);
            }
        }

        else
        {
            //start from _to
            transform.position = _to.position;

            //Tween back to _from position
            iTween.MoveTo(gameObject, iTween.Hash(
                "position", _from.position,
                "time", _time,
                "delay", _delay,
                "easeType", _easeType,
                "oncomplete", "FinishUGUIITween",
                "oncompleteparams", "end",
                "oncompletetarget", gameObject));
            if (togOutObjOnClick != null)
            {
                togOutObjOnClick.SetActive(isInversion);
            }
        }
    }

    /// <summary>
    /// Hide the object as configured when the iTween is over.
    /// </summary>

    public void FinishUGUIITween()
    {
        // For example, with ToFinishedHide a true tween ends with the object hidden, while a false
        // tween leaves it shown.
        switch (whenFinished)
        {
            case WhenFinished.AllHide:
                gameObject.SetActive(false);
                break;
            case WhenFinished.AllNoHide:
                break;
            case WhenFinished.FromFinishedHide:
                gameObject.SetActive(isInversion);
                break;
            case WhenFinished.ToFinishedHide:
                gameObject.SetActive(!isInversion);
                break;

        }

        // Stays disabled until the next BeginUGUIITween.
        this.enabled = false;
    }
}
