/*
 * Renders a camera into an off-screen texture of the requested size and copies it into a
 * Texture2D. It then saves the image as a PNG in the Image folder under persistentDataPath, named
 * by the page index stored in PlayerPrefs. GameMain.LoadImage and ScrollRectManager.DeleteMap find
 * snapshots by that same name.
 */
using System.IO ;
using UnityEngine ;

public class SnapshotSimple : MonoSingleton<SnapshotSimple>
{
    private string writePath ;
    private string readPath ;
    void Start()
    {
    }

    public Texture2D CaptureCamera( Camera snapCamera , Rect rect )
    {
        // 创建一个RenderTexture对象
        RenderTexture rt = new RenderTexture( ( int ) rect.width , ( int ) rect.height , 24 ) ;
        Debug.Log( "渲染贴图:" + rt ) ;
        // 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
        snapCamera.targetTexture = rt ;
        snapCamera.Render() ;
        // 激活这个rt, 并从中中读取像素
        RenderTexture.active = rt ;
        Texture2D screenShot = new Texture2D( ( int ) rect.width , ( int ) rect.height , TextureFormat.RGB24 , false ) ;
        screenShot.wrapMode = TextureWrapMode.Repeat ;
        screenShot.filterMode = FilterMode.Point ;
        // ReadPixels reads from the active RenderTexture, so rt has to be active during the copy
        // and released afterwards.
        screenShot.ReadPixels( new Rect( 0 , 0 , rect.width , rect.height ) , 0 , 0 ) ;
        screenShot.Apply() ;
        // 重置相关参数
        snapCamera.targetTexture = null ;
        RenderTexture.active = null ;
        Destroy( rt ) ;

        byte[] bytes = screenShot.EncodeToPNG() ;
        // The index is read from PlayerPrefs, where LoadScene_BuildHouse stored it; page 2 writes
        // Image_2.png.
        WritePicture( bytes , PlayerPrefs.GetInt( "currentPageIndex" ) ) ;



        Debug.Log( string.Format( "截屏了一张照片" , new object[0] ) ) ;
        // 生成截屏
        return screenShot ;
    }

    private void WritePicture( byte[] bytes , int index )
    {
        writePath = Application.persistentDataPath ;
        string filename = writePath + "/Image/" + "Image" + "_" + index + ".png" ;

        File.WriteAllBytes( filename , bytes ) ;
    }


}
