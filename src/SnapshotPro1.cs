/*
 * Captures six square JPG views around one point and uploads them together. JTVR starts
 * CreateSnapCamera, which puts snapCamera under the PictureOverlay's parent at zero offset.
 * StartSnapShot turns the camera through four yaw angles and two pitch angles. For each view,
 * CaptureCamera renders snapYYCamera, snapFSCamera and snapCamera into one RenderTexture and
 * appends the encoded bytes to the shared bytes list. Vr360 then posts the list and passes the
 * server reply to SceneExperience.FxPath, and the camera is hidden again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SnapshotPro1 : MonoBehaviour
{
    /// <summary>
    /// 通过拍摄的六张照片得到的摄像头组
    /// </summary>
    public Camera snapCamera;
    public Camera snapYYCamera;
    public Camera snapFSCamera;
    /// <summary>
    /// Holds the JPG bytes of the current run in capture order; it is cleared at the start and at
    /// the end of each run.
    /// </summary>
    List<byte[]> bytes = new List<byte[]>();

    void Start()
    {
        snapCamera.gameObject.SetActive(false);
    }
    void CreateSnapCamera(int width, int height)
    {
        bytes.Clear();
        // FindObjectOfType returns null when no PictureOverlay exists, and reading its transform
        // then throws.
        Transform pro = FindObjectOfType<PictureOverlay>().transform.parent;
        snapCamera.gameObject.SetActive(true);
        snapCamera.transform.SetParent(pro);
        snapCamera.transform.localScale = Vector3.one;
        snapCamera.transform.localPosition = Vector3.zero;

        StartSnapShot(width, height);
    }

    private void StartSnapShot(int width, int height)
    {
        // Views 1 to 4 yaw by 0, 90, 180 and 270 degrees; view 5 pitches by 90 and view 6 by 270,
        // so the upload order is fixed.
        for (int i = 1; i <= 6; i++)
        {
            if (i <= 4)
            {
                snapCamera.transform.localRotation = Quaternion.Euler(new Vector3(0, 90 * (i - 1), 0));
            }
            else if (i == 5)
            {
                snapCamera.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
            }
            else
            {
                snapCamera.transform.localRotation = Quaternion.Euler(new Vector3(270, 0, 0));
            }

            CaptureCamera(snapCamera, snapYYCamera, snapFSCamera, new Rect(0, 0, width, height));
        }
        // The coroutine runs synchronously up to its first yield, so the form already holds every
        // JPG before the list is cleared below.
        StartCoroutine(Vr360(bytes));
        print("传输完毕，执行清理");
        bytes.Clear();
        snapCamera.transform.SetParent(null);
        snapCamera.gameObject.SetActive(false);
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    //截屏
    public void CaptureCamera(Camera snapCamera, Camera YYCamera, Camera FSCamera, Rect rect)
    {
        //创建一个RenderTexture，对应照相机的包围盒
        RenderTexture render = new RenderTexture((int)rect.width, (int)rect.height, 24);
        Debug.Log("渲染贴图:" + render);


        // The three cameras draw into the same texture in this order, so snapCamera renders last.
        YYCamera.targetTexture = render;
        YYCamera.Render();

        FSCamera.targetTexture = render;
        FSCamera.Render();

        //将相机的target设置为创建的RenderTexture  
        snapCamera.targetTexture = render;
        // 开始渲染  
        snapCamera.Render();

        //激活这个rendertexture并且将其设为camera n所渲染的目标  
        RenderTexture.active = render;

        //创建一个Texture2D对象，用来接收目标的图片数据  
        Texture2D screenShot = new Texture2D((int)snapCamera.pixelRect.height, (int)snapCamera.pixelRect.height, TextureFormat.RGB24, false);

        //读取图片数据  
        screenShot.ReadPixels(snapCamera.pixelRect, 0, 0);
        // ReadPixels copies from RenderTexture.active, which is why the texture is made active
        // first; the target is square, sized by the camera's pixel height on both sides.
        screenShot.Apply();

        //将图片数据编码为jpg并保存到列表中
        bytes.Add(screenShot.EncodeToJPG(100));
        Object.Destroy(screenShot);

        // All targets are detached before render is destroyed, so no camera is left pointing at a
        // destroyed texture.
        snapCamera.targetTexture = null;
        YYCamera.targetTexture = null;
        FSCamera.targetTexture = null;
        RenderTexture.active = null;

        Destroy(render);


        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        Debug.Log(string.Format("截屏了一张照片"));
    }
    private IEnumerator Vr360(List<byte[]> bytes)
    {
        WWWForm form = new WWWForm();
        for (int i = 0; i < bytes.Count; i++)
        {
            print(bytes[i].Length);
            // Every JPG goes under the same field name, so the server receives six parts named
            // file in view order.
            form.AddBinaryData("file", bytes[i]);
        }
        using (WWW www = new WWW("http://www.vr-upload.example/vr_uplod.do", form))
        {
            yield return www;
            if (www.error == null)
            {
                Debug.Log(www.text);
                form = null;
                // On success the raw response text goes to the SceneExperience on this same
                // object.
                gameObject.GetComponent<SceneExperience>().FxPath(www.text);
            }
            else
            {
                print("有错误");
                Debug.Log(www.error);
            }
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    public void JTVR()
    {
        // Runs a full capture with 1024 by 1024 views.
        CreateSnapCamera(1024, 1024);
    }
}
