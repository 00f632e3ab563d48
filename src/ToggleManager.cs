/*
 * Controls one style toggle. A click turns it on, clears isGoRight2, and shows only the Grid child
 * whose name suffix matches this object's, making that child the scroll content. While the toggle
 * is on, each Update copies its label to the panel title, steps the clear and change flags, and
 * eases Plane_Styles toward (-203, -355) unless the manager is sliding panels right.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class ToggleManager : MonoBehaviour {
    public GameObject Toggle_Styles;
    public GameObject Plane_Styles;
    public GameObject Plane_Styles_Grid;
    bool toggleIsOn = false;
    public List<GameObject> listImage;
    string Buttontext;
    public UnityEngine.UI.Text Panle_StylesToggle;
    bool timeToClear;
    bool timeToChange;

    void Start () 
	{
        Buttontext = GetComponentInChildren<Text>().text;
	}

    public void GoLeft()
    {
        // Within 2 units of the target the toggle turns off, but Movement still runs on this
        // frame.
        if (Vector3.Distance(Plane_Styles.GetComponent<RectTransform>().anchoredPosition, new Vector2(-203, -355)) < 2)
        {
            toggleIsOn = false;
        }
        // A slide to the right in progress wins over this one and turns the toggle off.
        if (!GetComponentInParent<BuildHouse_UIManager>().isGoRight2 && !GetComponentInParent<BuildHouse_UIManager>().isGoRight)
        {
            Movement(-203, -355);
        }
        else
        {
            toggleIsOn = false;
        }
    }


    void Movement(float PositionX, float PositionY)
    {
        // A Lerp factor of deltaTime*2 is half the manager's rate, so this panel moves in more
        // slowly.
        Plane_Styles.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(Plane_Styles.GetComponent<RectTransform>().anchoredPosition, new Vector2(PositionX, PositionY), Time.deltaTime * 2);
    }
    public void ToggleOnClick()
    {
        toggleIsOn = true;
        timeToClear = true;
        GetComponentInParent<BuildHouse_UIManager>().isGoRight2 = false;
        // The name is split at underscores and the text after the first one is taken, so Toggle_A
        // gives A and shows Grid_A. A name with no underscore throws IndexOutOfRangeException.
        string buttonTag= gameObject.name.Split('_')[1];
        print(buttonTag);
        for (int i = 0; i < Plane_Styles.GetComponentInChildren<UnityEngine.UI.ScrollRect>().transform.childCount; i++)
        {

            Plane_Styles.GetComponentInChildren<UnityEngine.UI.ScrollRect>().transform.GetChild(i).gameObject.SetActive(false);
        }
        Plane_Styles.GetComponentInChildren<UnityEngine.UI.ScrollRect>().transform.FindChild("Grid_" + buttonTag).gameObject.SetActive(true);
        Plane_Styles.GetComponentInChildren<UnityEngine.UI.ScrollRect>().content = Plane_Styles.GetComponentInChildren<UnityEngine.UI.ScrollRect>().transform.FindChild("Grid_" + buttonTag).GetComponent<RectTransform>();
    }
    public void ShowPanle_Style()
    {
        if (toggleIsOn)
        {
            Panle_StylesToggle.text = Buttontext;
            if (timeToClear)
            {
                DestroyGridChids();
            }
            if (timeToChange)
            {
                SetParent();
            }
            GoLeft();
        }
    }

    void DestroyGridChids()
    {
        BuildFurniture[] allImage = null;
        if (!timeToChange)
        {
            allImage = Plane_Styles_Grid.GetComponentsInChildren<BuildFurniture>();
            timeToChange = true;
        }
        // allImage is set only when timeToChange is false. ShowPanle_Style keeps it that way,
        // because SetParent clears the flag right after each call here. timeToClear ends once the
        // grid holds no BuildFurniture.
        if (allImage.Length <= 0)
        {
            timeToClear = false;
        }
    }
    void SetParent()
    {
        timeToChange = false;
    }
    void Update()
    {
        ShowPanle_Style();
    }
}
