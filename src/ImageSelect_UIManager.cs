/*
 * Drives the ImageSelect header and the delete confirmation box. Start wires the Delete button to
 * open the box and wires the box's own buttons to confirm or dismiss, then hides the box. Every
 * frame, Update refreshes the page label and creation time from ScrollRectManager, and it hides
 * Delete when the carousel has no children. Confirming calls ScrollRectManager.DeleteMap.
 */
using UnityEngine ;
using UnityEngine.UI ;

public class ImageSelect_UIManager : MonoBehaviour
{
    public Text Text_ImageNum ;
    public Text Text_CreateTime ;

    public ScrollRect rect ;
    public GameObject DeleteMessageBox ;
    private Button mDelete, mCancel ;
    public Button Delete ;

    // Use this for initialization
    void Start()
    {
        Delete.onClick.AddListener( () => DeleteImageOnClick() ) ;
        mDelete = Global.FindChild( DeleteMessageBox.transform , "Button_Delete" ).GetComponent<Button>() ;
        mCancel = Global.FindChild( DeleteMessageBox.transform , "Button_Cancel" ).GetComponent<Button>() ;

        // The Inspector values of both Text fields are replaced by the Text on the child that
        // Global.FindChild returns for each name.
        Text_ImageNum = Global.FindChild( transform , "Text_ImageNum" ).GetComponent<Text>() ;
        Text_CreateTime = Global.FindChild( transform , "Text_CreateTime" ).GetComponent<Text>() ;

        EventTriggerListener.Get( mCancel.gameObject ).onClick = CancelDeleteOnClick ;
        EventTriggerListener.Get( mDelete.gameObject ).onClick = ConfirmDeleteOnClick ;

        DeleteMessageBox.SetActive( false ) ;
    }

    public void SetText_ImageNum( string value )
    {
        Text_ImageNum.text = value ;
    }

    public void SetText_CreateTime( string value )
    {
        Text_CreateTime.text = value ;
    }

    void Update()
    {
        if ( rect.content.childCount > 0 )
        {
            // Page labels are 1-based: currentPageIndex 0 shows FloorPlan1.
            Delete.gameObject.SetActive( true ) ;
            //当前页面索引
            Text_ImageNum.text = "FloorPlan" + ( rect.GetComponent<ScrollRectManager>().currentPageIndex + 1 ) ;
            // currentItem can be null before any page is selected; in that case the creation time
            // already shown is left in place.
            if ( rect.GetComponent<ScrollRectManager>().currentItem != null )
            {
                Text_CreateTime.text = rect.GetComponent<ScrollRectManager>().currentItem.createTime ;
            }
        }
        else
        {
            Delete.gameObject.SetActive( false ) ;
            Text_ImageNum.text = string.Empty ;
            Text_CreateTime.text = string.Empty ;
        }
    }

    void DeleteImageOnClick()
    {
        DeleteMessageBox.SetActive( true ) ;
    }
    /// <summary>
    /// The GameObject argument matches the onClick signature of EventTriggerListener and is not
    /// used.
    /// </summary>
    void ConfirmDeleteOnClick( GameObject go )
    {
        print( "确定" ) ;

        //删除当前页面截图  
        rect.GetComponent<ScrollRectManager>().DeleteMap() ;
        DeleteMessageBox.SetActive( false ) ;
    }
    void CancelDeleteOnClick( GameObject go )
    {
        print( "取消" ) ;
        DeleteMessageBox.SetActive( false ) ;
    }
}
