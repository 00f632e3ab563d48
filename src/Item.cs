/*
 * A carousel entry that holds an item's saved index, display name and creation time. It also has
 * helpers that show it as selected (white, full scale, clickable) or unselected (gray, height
 * scaled to 0.9, not clickable).
 */
using UnityEngine ;
using UnityEngine.UI ;

public class Item : MonoBehaviour
{
    public string mName ;
    public int index ;
    public string createTime ;

    /// <summary>
    /// Fetched on the first call to SetSelectColor or SetScale, so either method may be called
    /// first.
    /// </summary>
    private Image image ;
    public void SetSelectColor( bool isHightLight )
    {
        if ( image == null )
        {
            image = this.GetComponent<Image>() ;
        } 
        if ( isHightLight )
        {
            image.color = Color.white ;
        }
        else
        {
            image.color = Color.gray ;
        }
    }
    public void SetScale( bool isLarge )
    {
        if ( image == null )
        {
            image = this.GetComponent<Image>() ;
        } 
        if ( isLarge )
        {
            image.GetComponent<RectTransform>().localScale = new Vector3( 1 , 1 , 1 ) ;
        }
        else
        {
            image.GetComponent<RectTransform>().localScale = new Vector3( 1 , 0.9f , 1 ) ;
        }
    }

    public void SetButtonInteractable( bool isCanClick )
    {
        if ( isCanClick )
        {
            GetComponent<Button>().interactable = true ; 
        }
        else
        {
            GetComponent<Button>().interactable = false ;
        }
    }
}
