/*
 * Ties loading of one UI Image to its visibility. When the object becomes visible, its LoadTask is
 * queued on the ImageLoadTask of the MasterControl-tagged object; when it goes off screen, the
 * task is withdrawn and the sprite cleared. Refresh skips that queue, downloads the image directly
 * between MasterControl.StartLoading and LoadingFinish, and overwrites the cached file.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FenmeLix;

public class ImageLoadVisible : MonoBehaviour
{
    public string path;
    public string networkPath;
    private ImageLoadTask imageLoadTask;
    private UnityEngine.UI.Image image;
    private ImageLoadTask.LoadTask loadTask;
    private WWW www;

    void Start()
    {
        image = GetComponent<UnityEngine.UI.Image>();
        // OnBecameVisible and OnBecameInvisible are only sent to objects with a Renderer, so a
        // MeshRenderer is added if missing.
        if (gameObject.GetComponent<MeshRenderer>() == null)
        {
            gameObject.AddComponent<MeshRenderer>();
        }
        imageLoadTask = GameObject.FindWithTag("MasterControl").GetComponent<ImageLoadTask>();
        // One LoadTask is reused for the object's lifetime, so a repeated AddTask finds it already
        // queued.
        loadTask = new ImageLoadTask.LoadTask(path, image);
    }

    //只要物体在屏幕内，就会被执行
    public void OnBecameVisible()
    {
        this.enabled = true;
        if (imageLoadTask != null)
        {
            imageLoadTask.AddTask(loadTask);
        }
    }

    //只要物体在屏幕外，就会被执行
    public void OnBecameInvisible()
    {
        if (imageLoadTask != null)
        {
            imageLoadTask.SubtractTask(loadTask);
        }
        // Clearing the sprite before UnloadUnusedAssets lets its texture be freed while off
        // screen; it loads again on the next visibility.
        GetComponent<UnityEngine.UI.Image>().sprite = null;
        Resources.UnloadUnusedAssets();
        this.enabled = false;
    }

    public void Refresh()
    {
        MasterControl.StartLoading();
        StartCoroutine(LoadData(APIHelper.APIProductURL + path, delegate (WWW data)
        {
            if (data != null)
            {
                Texture2D t = new Texture2D(2, 2, TextureFormat.PVRTC_RGB2, false);
                t.filterMode = FilterMode.Trilinear;
                t.mipMapBias = -0.5F;
                t.anisoLevel = 9;
                data.LoadImageIntoTexture(t);
                image.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
                CommFuns.SaveFile(GlobalData.outerWritePath + path, data.bytes);
            }
            // Runs on failure too, so every StartLoading is matched.
            MasterControl.LoadingFinish();
        }));
    }

    /// <summary>
    /// Applies the same slash check as ImageLoadTask.LoadData, but hands cb the finished WWW rather
    /// than its bytes.
    /// </summary>
    IEnumerator LoadData(string url, System.Action<WWW> cb)
    {
        if (url.Substring(url.Length - 2, 2).Contains("/"))
        {
            cb(null);
            yield return false;
        }
        else
        {
            www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                cb(www);
                yield return true;
            }
            else
            {
                Debug.LogError("加载!" + url + www.error);
                cb(null);
                yield return false;
            }
        }
    }
}
