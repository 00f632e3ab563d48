/*
 * Drives the style panels of the building screen. Start finds the child controls by name and hooks
 * click handlers, and each handler only sets direction flags and shows or hides Toggle_Styles and
 * Furniture_mengban. Every frame, Update applies the slider to the object tagged Image and, while
 * a flag is set, eases the panels toward furnitureTarget or back to their start position.
 * ToggleManager reads isGoRight and isGoRight2 and clears isGoRight2.
 */
using UnityEngine;
using UnityEngine.UI;
public class BuildHouse_UIManager : MonoBehaviour {

    UnityEngine.UI.Button mAdd;
    GameObject Toggle_Styles;
    GameObject Plane_Styles;
    GameObject Furniture_mengban;
    /// <summary>
    /// This is taken from Toggle_Styles in Start, and both panels ease back to this single point.
    /// </summary>
    Vector3 furnitureOrigin;
    public Vector3 furnitureTarget;
    Slider mSlider;
    bool isGoLeft = false;
    public bool isGoRight = false;
    public bool isGoRight2 = false;
    UnityEngine.UI.Button mReturn;
    void Start() 	
    {
		mAdd=Global.FindChild(transform, "Button_Add").GetComponent<Button>();
        Toggle_Styles = Global.FindChild(transform, "Toggle_Styles");
        Plane_Styles = Global.FindChild(transform, "Plane_Styles");
        Furniture_mengban = Global.FindChild(transform, "Furniture_mengban");
        mSlider = Global.FindChild(transform, "Slider_Image").GetComponent<Slider>();
        mReturn = Global.FindChild(transform, "Button_Return").GetComponent<Button>();
        furnitureOrigin = Toggle_Styles.GetComponent<RectTransform>().anchoredPosition;


        EventTriggerListener.Get(mAdd.gameObject).onClick = mAddOnClick;
        EventTriggerListener.Get(Furniture_mengban.gameObject).onClick = Furniture_mengbanOnClick;
        EventTriggerListener.Get(mReturn.gameObject).onClick = mReturnOnClick;
        // Furniture_mengban starts hidden; it is shown when the panel slides out, and a click on
        // it sends the panel back.
        Furniture_mengban.SetActive(false);
    }
    void mAddOnClick(GameObject go)
    {
        // The ButtonEvent on this same object first switches Build into drag mode, which turns
        // drawing off.
        GetComponent<ButtonEvent>().ButtonOnDragOnClick();

        isGoLeft = true;       
        isGoRight = false;
        Toggle_Styles.SetActive(true);
        Furniture_mengban.SetActive(true);
        
    }
    void Furniture_mengbanOnClick(GameObject go)
    {    
        isGoLeft = false;
        isGoRight = true;
        Furniture_mengban.SetActive(false);
    }
    void mReturnOnClick(GameObject go)
    {
        isGoRight2 = true;
    }
    void Update()
    {
        SliderOnValueChange();
        if (isGoLeft)
        {

            // The check runs before the step, so the flag clears on the frame after the panel
            // comes within 0.2 units. A Lerp factor of deltaTime*4 closes about 6.7% of the gap
            // per frame at 60 fps. The gap therefore shrinks geometrically and never reaches zero,
            // which is why a threshold is used.
            if (Vector3.Distance(Toggle_Styles.transform.GetComponent<RectTransform>().anchoredPosition, furnitureTarget) <= 0.2f)
            {
                isGoLeft = false;
            }
            Toggle_Styles.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(Toggle_Styles.transform.GetComponent<RectTransform>().anchoredPosition, furnitureTarget, Time.deltaTime * 4f);
        }
        if (isGoRight)
        {
            // This uses a looser 5-unit threshold and then hides Toggle_Styles. Plane_Styles is
            // also pulled toward furnitureOrigin on these same frames.
            if (Vector3.Distance(Toggle_Styles.transform.GetComponent<RectTransform>().anchoredPosition, furnitureOrigin) <= 5f)
            {
                Toggle_Styles.SetActive(false);
                isGoRight = false;
            }
            Plane_Styles.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(Plane_Styles.GetComponent<RectTransform>().anchoredPosition, furnitureOrigin, Time.deltaTime * 4f);
            Toggle_Styles.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(Toggle_Styles.transform.GetComponent<RectTransform>().anchoredPosition, furnitureOrigin, Time.deltaTime * 4f);

        }
        if (isGoRight2)
        {
            // The return button only brings Plane_Styles back, and the flag clears within 5 units.
            if (Vector3.Distance(Plane_Styles.GetComponent<RectTransform>().anchoredPosition, furnitureOrigin) <= 5f)
            {
                isGoRight2 = false;
            }
            Plane_Styles.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(Plane_Styles.GetComponent<RectTransform>().anchoredPosition, furnitureOrigin, Time.deltaTime * 4f);
        }
    }
    void SliderOnValueChange()
    {
        Transform imageTransform = GameObject.FindGameObjectWithTag("Image").transform;
        Vector3 imageScale = GameObject.FindGameObjectWithTag("Image").transform.localScale;
        // The scale is based on this manager's own localScale minus half the slider value, clamped
        // to 0.5..1 on x and y. With own scale 1, a slider value of 0.6 gives 0.7 and a value of 0
        // gives 1. Z stays 1.
        imageScale = new Vector3(transform.localScale.x - mSlider.value * 0.5f, transform.localScale.y - mSlider.value * 0.5f, 1);
        
        imageScale.x = Mathf.Clamp(imageScale.x, 0.5f, 1f);
        imageScale.y = Mathf.Clamp(imageScale.y, 0.5f, 1f);
        GameObject.FindGameObjectWithTag("Image").transform.localScale = imageScale;

    }

}
