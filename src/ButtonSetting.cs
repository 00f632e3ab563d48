/*
 * Slides a settings panel between its starting anchored position and x = 0 at the same height.
 * Each button click flips the target, and Update eases the panel toward whichever target is
 * current on every frame.
 */
using UnityEngine ;

public class ButtonSetting : MonoBehaviour
{
    public GameObject SettingPanel ;
    private Vector3 origin ;

    private bool isGoLeft ;

    // Use this for initialization
    void Start()
    {
        origin = SettingPanel.GetComponent<RectTransform>().anchoredPosition ;
    }

    public void ButtonSettingOnClick()
    {
        isGoLeft = !isGoLeft ;
    }

    // Update is called once per frame
    void Update()
    {
        if ( isGoLeft )
        {
            // Each frame covers a deltaTime*4 share of the remaining gap, about 6.7% at 60 fps, so
            // the panel approaches the target without a fixed end time.
            SettingPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp( SettingPanel.GetComponent<RectTransform>().anchoredPosition , new Vector2( 0 , origin.y ) , Time.deltaTime * 4 ) ;
        }
        else
        {
            SettingPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp( SettingPanel.GetComponent<RectTransform>().anchoredPosition , origin , Time.deltaTime * 4 ) ;

        }
    }
}
