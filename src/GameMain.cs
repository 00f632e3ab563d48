/*
 * Carries the saved item list between the ImageSelect and BuildHouse scenes. Start keeps this
 * object across level loads and opens ImageSelect. LoadScene_BuildHouse stores the selected page
 * and item in PlayerPrefs, and LoadScene_ImageSelect sets HasDone_LoadLevel so that
 * ScrollRectManager reselects that page. SaveData and GetData write and read the ordered item
 * indexes and creation times, and the LoadImage coroutine puts saved PNG snapshots onto the
 * matching pages.
 */
using UnityEngine ;
using System.Collections ;
using System.Collections.Generic ;
using System.IO ;
using UnityEngine.UI ;

public class GameMain : MonoSingleton<GameMain>
{
    /// <summary>
    /// Set on the way back from BuildHouse. ScrollRectManager.RestoreData reads it to restore the
    /// stored page, then clears it.
    /// </summary>
    public bool HasDone_LoadLevel ;
    void Start()
    {
        DontDestroyOnLoad( this ) ;
        Application.LoadLevel( "ImageSelect" ) ;
    }

    public void LoadScene_BuildHouse()
    {
        // Both values are read after the next ImageSelect load, and SnapshotSimple also uses
        // currentPageIndex to name the PNG it writes.
        PlayerPrefs.SetInt( "currentPageIndex" , FindObjectOfType<ScrollRectManager>().currentPageIndex ) ;
        PlayerPrefs.SetInt( "currentItemIndex" , FindObjectOfType<ScrollRectManager>().currentItem.index ) ; 
        Application.LoadLevel( "BuildHouse" ) ;
    }

    public void LoadScene_ImageSelect()
    {
        HasDone_LoadLevel = true ;
        Application.LoadLevel( "ImageSelect" ) ;
    }

    private int count = 0 ;
    private Item[] items ;

    public int mCount = 0 ;
    public string[] mCreateTimes ;
    public int[] mCurrentItemIndex ;
    public void SaveData()
    {
        //数量
        count = FindObjectOfType<ScrollRectManager>().GetComponent<ScrollRect>().content.childCount ;
        print( count ) ;
        items = new Item[count] ;
        for ( int i = 0 ; i < count ; i++ )
        {
            items[i] = FindObjectOfType<ScrollRectManager>().GetComponent<ScrollRect>().content.GetChild( i ).GetComponent<Item>() ;
            // Keys are positional: slot i holds an item index, and the creation time is keyed by
            // that item index. After a deletion, saving again moves the later items down one slot.
            PlayerPrefs.SetInt( "currentItemIndex" + i , items[i].index ) ;
            PlayerPrefs.SetString( "createTime" + items[i].index , items[i].createTime ) ;
        }
        PlayerPrefs.SetString( "count" , count.ToString() ) ;
    }

    public void GetData()
    {
        // Without a saved count, mCount and the arrays keep their current values; on a first run
        // mCount is still 0, so the loop below does nothing.
        if ( PlayerPrefs.HasKey( "count" ) )
        {
            mCount = int.Parse( PlayerPrefs.GetString( "count" ) ) ;
            mCreateTimes = new string[mCount] ;
            mCurrentItemIndex = new int[mCount] ;
        }

        for ( int i = 0 ; i < mCount ; i++ )
        {
            if ( PlayerPrefs.HasKey( "currentItemIndex" + i ) )
            {
                mCurrentItemIndex[i] = PlayerPrefs.GetInt( "currentItemIndex" + i ) ;
            }
            // The time is looked up through the index just read, so slot 2 holding item index 5
            // reads createTime5.
            if ( PlayerPrefs.HasKey( "createTime" + mCurrentItemIndex[i] ) )
            {
                mCreateTimes[i] = PlayerPrefs.GetString( "createTime" + mCurrentItemIndex[i] ) ;
            }
        }
    }


    string readImagePath ;
    string[] dirs;
    //加载图片
    public IEnumerator LoadImage()
    {

        double startTime = Time.time ;

        UnityEngine.WWW www ;
        readImagePath = Application.persistentDataPath ;
        List<string> filePaths = new List<string>() ;
        filePaths.Clear() ;
        if ( !Directory.Exists( readImagePath + "/Image/" ) )
        {
            print( "不存在该文件夹，创建" ) ;
            Directory.CreateDirectory( readImagePath + "/Image/" ) ;
        }
        dirs = Directory.GetFiles( readImagePath + "/Image/" , "*.png" ) ;
        for ( int i = 0 ; i < dirs.Length ; i++ )
        {
            filePaths.Add( dirs[i] ) ;
        }

        // Files are taken in the order GetFiles returns them, and the loop is bounded by the
        // content child count; it stops once the file list runs out.
        for ( int i = 0 ; i < FindObjectOfType<ScrollRect>().content.childCount ; i++ )
        {
            if ( i >= filePaths.Count )
            {
                yield break ;
            }
            // File names end in "_<n>.png". For "Image_3.png", indexText is "3" and the sprite goes to
            // content child 3, whatever i is.
            int underscoreIndex = filePaths[i].LastIndexOf( "_" ) ;
            int dotIndex = filePaths[i].LastIndexOf( "." ) ;
            string indexText = filePaths[i].Substring( underscoreIndex + 1 , dotIndex - underscoreIndex - 1 ) ;
            //读取截图
            print( filePaths[i] ) ;
            print( indexText ) ;
            www = new UnityEngine.WWW( "file://" + filePaths[i] ) ;
            // Yielding the WWW suspends the coroutine until that file has loaded, so the files are
            // read one after another.
            yield return www ;
            if ( www != null && string.IsNullOrEmpty( www.error ) )
            {
                Texture2D texture = www.texture ;
                texture.wrapMode = TextureWrapMode.Repeat ;
                texture.filterMode = FilterMode.Point ;

                Sprite sprite = Sprite.Create( texture , new Rect( 0 , 0 , texture.width , texture.height ) , new Vector2( 0.5f , 0.5f ) ) ;
                //赋值Sprite  
                FindObjectOfType<ScrollRect>().content.GetChild( System.Convert.ToInt32( indexText ) ).GetComponent<Image>().sprite = sprite ;
                startTime = Time.time - startTime ;
            }
        }
    }
}
