/*
 * Runs the horizontal carousel of Item pages. It rebuilds the items saved by GameMain, snaps the
 * view to the nearest page after a drag, and keeps a single highlighted currentItem. pages holds
 * one normalized horizontal position for each active child, spread evenly from 0 to 1. UpdatePages
 * rebuilds that list whenever the active count changes and then reruns the snap in OnEndDrag.
 * CreateMap and DeleteMap add or remove a child, and DeleteMap also removes that item's
 * PlayerPrefs keys and snapshot. Both then call GameMain.SaveData so that the stored order matches
 * the children.
 */
using UnityEngine ;
using UnityEngine.UI ;
using System.Collections.Generic ;
using UnityEngine.EventSystems ;
using System.IO ;
using System ;
public class ScrollRectManager : MonoBehaviour , IBeginDragHandler , IEndDragHandler
{
    /// <summary>
    /// The selected index into pages, which is -1 until a restore or snap picks one.
    /// LoadScene_BuildHouse saves it to PlayerPrefs.
    /// </summary>
    [HideInInspector]
    public int currentPageIndex = -1 ;
    /// <summary>
    /// Lerp speed factor; higher values reach the target page sooner.
    /// </summary>
    public float smooting = 4 ;
    /// <summary>
    /// Seconds after Start during which Update does nothing.
    /// </summary>
    float delay = 0.2f ;
    private ScrollRect rect ;
    private List<float> pages = new List<float>() ;
    /// <summary>
    /// The normalized position the view eases toward when it is not being dragged; it is assigned
    /// only from entries of pages.
    /// </summary>
    private float targethorizontal = 0 ;
    private bool isDrag = false ;
    private float startime ;

    /// <summary>
    /// Loaded from Resources at mapPath; each page is an instance of it.
    /// </summary>
    private GameObject imagePrefabs ;

    string mapPath = "prefabs/Image" ;

    public Item currentItem ;

    void Start()
    {
        rect = transform.GetComponent<ScrollRect>() ;
        startime = Time.time ;

        // The prefab must be loaded before RestoreData, which instantiates it once for each saved
        // item.
        imagePrefabs = Resources.Load<GameObject>( mapPath ) ;
        RestoreData() ;
        // The coroutine runs on this component after RestoreData has created the children it
        // assigns sprites to.
        StartCoroutine( MonoSingleton<GameMain>.Instance.LoadImage() ) ;
    }

    void Update()
    {
        // For the first 0.2 s after Start, neither pages nor the scroll position is touched.
        if ( Time.time < startime + delay )
            return ;

        UpdatePages() ;
        // While a drag is in progress the ScrollRect moves freely. Otherwise each frame covers
        // deltaTime*smooting of the gap to targethorizontal, for example 1/60 * 4, about 6.7%, at
        // 60 fps.
        if ( !isDrag && pages.Count > 0 )
        {
            rect.horizontalNormalizedPosition = Mathf.Lerp( rect.horizontalNormalizedPosition , targethorizontal , Time.deltaTime * smooting ) ;
        }
    }

    public void OnBeginDrag( PointerEventData eventData )
    {
        // Stops the easing in Update so that it does not pull against the drag.
        isDrag = true ;
    }

    /// <summary>
    /// UpdatePages also calls this with null, and eventData is not used. With no pages there is
    /// nothing to snap to.
    /// </summary>
    public void OnEndDrag( PointerEventData eventData )
    {
        isDrag = false ;
        if ( pages.Count == 0 )
            return ;
        // Picks the page nearest the current position. With pages [0, 0.5, 1] and posX 0.7, the
        // distances are 0.7, 0.2 and 0.3, so index 1 wins. Ties keep the lower index, because only
        // a strictly smaller distance replaces it.
        float posX = rect.horizontalNormalizedPosition ;
        int index = 0 ;
        float offset = Mathf.Abs( pages[index] - posX ) ;
        for ( int i = 1 ; i < pages.Count ; i++ )
        {
            float temp = Mathf.Abs( pages[i] - posX ) ;
            if ( temp < offset )
            {
                index = i ;
                offset = temp ;
            }
        }

        {
            // When the nearest page is already current, its child is normally already currentItem,
            // so reselecting happens only in the cases below.
            if ( index != currentPageIndex )
            {
                currentPageIndex = index ;
                ChangeCurrentItem( currentPageIndex ) ;
            }
            // A deleted current item leaves currentItem null, so the page now at its index is chosen.
            else if ( currentPageIndex == 0 || currentItem == null )
            {
                ChangeCurrentItem( currentPageIndex ) ;
            }

            // On both branches currentPageIndex equals index, so it is always a valid position in
            // pages here.
            targethorizontal = pages[currentPageIndex] ;

        }
    }

    private void UpdatePages()
    {
        // Only active children get a page.
        int count = rect.content.childCount ;
        int activeCount = 0 ;
        for ( int i = 0 ; i < count ; i++ )
        {
            if ( rect.content.GetChild( i ).gameObject.activeSelf )
            {
                activeCount++ ;
            }
        }
        count = activeCount ;
        // Rebuilt only when the count changes; with zero children the list is emptied.
        if ( pages.Count != count )
        {
            pages.Clear() ;
            for ( int i = 0 ; i < count ; i++ )
            {
                // With one page the position is 0, which avoids dividing by zero; otherwise it is
                // i/(count-1), so 4 pages give 0, 1/3, 2/3 and 1.
                float page = 0 ;
                //防止除于0  
                if ( count != 1 )
                {
                    page = ( float ) i / ( count - 1 ) ;
                }
                pages.Add( page ) ;
            }
            // Snapping again after a rebuild moves the selection onto a page that exists. After a
            // deletion this picks the remaining page nearest the current position. During
            // RestoreData it runs before Update starts.
            OnEndDrag( null ) ;
        }
    }

    private void RestoreData()
    {
        // GetData must run first, because it fills mCount and the arrays that the loop below
        // reads.
        MonoSingleton<GameMain>.Instance.GetData() ;
        //取出保存的截图数量
        if ( MonoSingleton<GameMain>.Instance.mCount < 1 )
        {
            return ;
        }
        //恢复    
        for ( int i = 0 ; i < MonoSingleton<GameMain>.Instance.mCount ; i++ )
        {
            GameObject obj = Instantiate( imagePrefabs ) as GameObject ;
            obj.SetActive( true ) ;
            // Children are appended in saved slot order, so the page positions follow the order
            // SaveData wrote.
            obj.transform.SetParent( rect.content.transform ) ;
            // Reset to 1 because SetParent keeps the world transform by default, which can change
            // localScale under a scaled canvas.
            obj.transform.localScale = new Vector3( 1 , 1 , 1 ) ;

            obj.GetComponent<Item>().index = MonoSingleton<GameMain>.Instance.mCurrentItemIndex[i] ;
            obj.GetComponent<Item>().createTime = MonoSingleton<GameMain>.Instance.mCreateTimes[i] ;

        }
        // pages must exist before the indexing below, and mCount being at least 1 means it is not
        // empty. This call also snaps once through OnEndDrag.
        UpdatePages() ;

        //如果是从编辑传来数据
        if ( PlayerPrefs.HasKey( "currentPageIndex" ) && MonoSingleton<GameMain>.Instance.HasDone_LoadLevel )
        {
            // On the way back from BuildHouse, the page saved by LoadScene_BuildHouse is
            // reselected. The flag is then cleared so that a later ordinary load opens on the last
            // page.
            currentPageIndex = PlayerPrefs.GetInt( "currentPageIndex" ) ;
            targethorizontal = pages[currentPageIndex] ;
            ChangeCurrentItem( currentPageIndex ) ;

            MonoSingleton<GameMain>.Instance.HasDone_LoadLevel = false ;
        }
        else
        {
            // Otherwise the last and newest page is selected.
            currentPageIndex = pages.Count - 1 ;

            targethorizontal = pages[pages.Count - 1] ;
            ChangeCurrentItem( pages.Count - 1 ) ;
        }



    }
    /// <summary>
    /// 创建地图
    /// </summary>
    public void CreateMap()
    {
        GameObject obj = Instantiate( imagePrefabs ) as GameObject ;
        // The index set below is the last child's index + 1, not the child count: if items 0 and 2
        // are left after a deletion, the new item gets 3.
        obj.SetActive( true ) ;
        //index 当前最后一个元素的index + 1
        obj.GetComponent<Item>().index = rect.content.childCount > 0 ? rect.content.GetChild( rect.content.childCount - 1 ).GetComponent<Item>().index + 1 : 0 ;
        print( obj.GetComponent<Item>().index ) ;
        obj.transform.SetParent( rect.content.transform ) ;
        obj.transform.localScale = new Vector3( 1 , 1 , 1 ) ;
        // The hh specifier gives a 12-hour hour with no AM/PM marker, so 13:05:00 is stored as
        // 01:05:00.
        obj.GetComponent<Item>().createTime = DateTime.Now.ToString( "yyyy-MM-dd hh:mm:ss" ) ;

        // UpdatePages sees the new active child and rebuilds pages before the last page is
        // selected.
        UpdatePages() ;
        currentPageIndex = pages.Count - 1 ;

        targethorizontal = pages[pages.Count - 1] ;
        ChangeCurrentItem( pages.Count - 1 ) ;

        // The name uses the 1-based page number, so the fourth page becomes FloorPlan4.
        obj.GetComponent<Item>().mName = "FloorPlan" + ( currentPageIndex + 1 ) ;

        // Saves the new order and creation time so that the next ImageSelect load restores this
        // item.
        MonoSingleton<GameMain>.Instance.SaveData() ;

    }

    /// <summary>
    /// 删除地图  
    /// </summary>
    public void DeleteMap()
    {
        // Nothing happens on an empty carousel. Otherwise the method relies on currentItem being
        // the selected child.
        if ( rect.content.childCount <= 0 )
        {
            return ;
        }

        // 从PlayerPref中读取上次添加的墙的数量  
        int MaxWallNumber = PlayerPrefs.GetInt( "WallCount_" + currentItem.index ) ;
        // Every wall, floor and furniture key is prefixed with the item index, so only this item's
        // saved layout is removed; for example, item 3 loses 3_wall0, 3_wall0StartPos.X and the
        // rest for each wall.
        for ( int i = 0 ; i < MaxWallNumber ; i++ )
        {
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "StartPos.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "StartPos.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "StartPos.Z" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "EndPos.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "EndPos.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "EndPos.Z" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "Width" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "Height" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "Width_World" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "Height_World" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "StartAnchorPos.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "StartAnchorPos.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "EndAnchorPos.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "EndAnchorPos.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "Start.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "Start.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "End.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_wall" + i + "End.Y" ) ;

        }

        for ( int i = 0 ; i < PlayerPrefs.GetInt( "FloorCount_" + currentItem.index ) ; i++ )
        {
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "StartPos.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "StartPos.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "StartPos.Z" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "EndPos.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "EndPos.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "EndPos.Z" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "Width" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "Height" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "StartAnchorPos.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "StartAnchorPos.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "EndAnchorPos.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "EndAnchorPos.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "Start.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "Start.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "End.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_floor" + i + "End.Y" ) ;
        }

        for ( int i = 0 ; i < PlayerPrefs.GetInt( "FurnitureCount_" + currentItem.index ) ; i++ )
        {
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "StartPos.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "StartPos.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "StartPos.Z" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "EndPos.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "EndPos.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "EndPos.Z" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "Width" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "Height" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "StartAnchorPos.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "StartAnchorPos.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "EndAnchorPos.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "EndAnchorPos.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "Width_World" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "Height_World" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "Start.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "Start.Y" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "End.X" ) ;
            PlayerPrefs.DeleteKey( currentItem.index + "_Furniture" + i + "End.Y" ) ;
        }

        // The count keys are removed last because the loops above read them as their bounds.
        PlayerPrefs.DeleteKey( "FloorCount_" + currentItem.index ) ;
        PlayerPrefs.DeleteKey( "WallCount_" + currentItem.index ) ;
        PlayerPrefs.DeleteKey( "FurnitureCount_" + currentItem.index ) ;



        string readImagePath = Application.persistentDataPath ;
        print( currentPageIndex ) ;
        // The snapshot is named by page position, matching the currentPageIndex used when
        // SnapshotSimple wrote it; the later pages' snapshots move down a place with their pages.
        File.Delete( readImagePath + "/Image/" + "Image" + "_" + currentPageIndex + ".png" ) ;
        // Deleting page 1 of 4 removes Image_1.png, then moves Image_2 to Image_1 and Image_3 to
        // Image_2. childCount still includes the item being deleted here, so the loop runs up to
        // the old page count.
        for ( int i = currentPageIndex + 1 ; i < rect.content.childCount ; i++ )
        {
            if ( File.Exists( readImagePath + "/Image/" + "Image" + "_" + i + ".png" ) )
            {
                File.Move( readImagePath + "/Image/" + "Image" + "_" + i + ".png" , readImagePath + "/Image/" + "Image" + "_" + ( i - 1 ) + ".png" ) ;
            }
        }

        // DestroyImmediate removes the child at once rather than at the end of the frame, so
        // UpdatePages and SaveData below see the shorter list. currentItem then compares equal to
        // null, which OnEndDrag checks for.
        DestroyImmediate( currentItem.gameObject ) ;

        UpdatePages() ; 
        MonoSingleton<GameMain>.Instance.SaveData() ;
    }

    /// <summary>
    /// Requires currentIndex to be a valid child position. Every child is first dimmed, shrunk and
    /// made non-interactable, then the chosen one is restored, so exactly one item stands out.
    /// </summary>
    public void ChangeCurrentItem( int currentIndex )
    {
        SetAllItemAnimationFalse() ;

        currentItem = rect.content.transform.GetChild( currentIndex ).GetComponent<Item>() ;
        currentItem.SetScale( true ) ; 
        currentItem.SetSelectColor( true ) ;
        currentItem.SetButtonInteractable( true ) ;
    }

    /// <summary>
    /// Resets every child, whether active or not.
    /// </summary>
    private void SetAllItemAnimationFalse()
    {
        for ( int i = 0 ; i < rect.content.childCount ; i++ )
        {
            rect.content.transform.GetChild( i ).GetComponent<Item>().SetSelectColor( false ) ;
            rect.content.transform.GetChild( i ).GetComponent<Item>().SetScale( false ) ;
            rect.content.transform.GetChild( i ).GetComponent<Item>().SetButtonInteractable( false ) ;
        }
    }
}
