/*
 * Sets the target Text to white, then gives it material_Confirm while this object's Toggle is on
 * and material_Default while it is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleChangeTextColor : MonoBehaviour {

    public Material material_Default;

    public Material material_Confirm;

    public Text text_Target;

    private Toggle toggle;

    public void ChangeTextColor()
    {
        text_Target.color=Color.white;
         
        toggle = GetComponent<Toggle>();
        // Without a Toggle, the material is left unchanged and an error is logged.
        if (toggle != null && text_Target != null)
        {
            
            if (toggle.isOn)
            {
                text_Target.material = material_Confirm;
            }
            else
            {
                text_Target.material = material_Default;
            }
        }
        
        else
        {
            Debug.LogError("toggle is null or text_Target is null");
        }

    }
}
