/*
 * Runs a one-at-a-time queue that fills UI Image sprites. Each image comes from a cache file under
 * GlobalData.outerWritePath when that file exists, and otherwise is downloaded from
 * APIHelper.APIProductURL and saved to that cache. Update starts listLoadTask[0] whenever
 * isLoading is false, and each load callback clears isLoading so a later frame can start the next
 * task. AddTask inserts at the front, so the most recently added task is started next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FenmeLix;
using System.IO;

public class ImageLoadTask : MonoBehaviour
{
    /// <summary>
    /// The latest download request, reused by every LoadData run.
    /// </summary>
    private WWW www;
    /// <summary>
    /// True while a task is in flight; Update starts nothing until a callback clears it.
    /// </summary>
    private bool isLoading;
    /// <summary>
    /// Pending tasks; index 0 is the one Update starts next.
    /// </summary>
    public List<LoadTask> listLoadTask = new List<LoadTask>();

    /// <summary>
    /// Pairs a relative resource path with the Image that receives it. The class has no Equals
    /// override, so Contains compares by reference and the same LoadTask object is queued at most
    /// once.
    /// </summary>
    public class LoadTask
    {
        /// <summary>
        /// 资源路径
        /// </summary>
        public string path;
        /// <summary>
        /// 加载到的图片
        /// </summary>
        public UnityEngine.UI.Image image;

        public LoadTask(string valueString, UnityEngine.UI.Image valueImage)
        {
            path = valueString;
            image = valueImage;
        }
    }

    public void AddTask(LoadTask value)
    {
        // An already queued task is skipped; a new one goes in front, so the latest request loads
        // first.
        if (!(listLoadTask.Contains(value)))
        {
            listLoadTask.Insert(0, value);
        }
    }

    public void SubtractTask(LoadTask value)
    {
        if (listLoadTask.Contains(value))
        {
            listLoadTask.Remove(value);
        }
    }

    void Update()
    {
        if (!isLoading)
        {
            if (listLoadTask.Count > 0)
            {
                isLoading = true;
                OpenTask(listLoadTask[0]);
            }
        }
    }

    public void OpenTask(LoadTask value)
    {
        // With an empty list there is nothing to load, so only the flag is released.
        if (listLoadTask.Count > 0)
        {
            if (File.Exists(GlobalData.outerWritePath + value.path))
            {
                // Without a target Image the cached file is not read; the task is simply dropped.
                if (value.image == null)
                {
                    SubtractTask(value);
                    isLoading = false;
                }
                else
                {
                    StartCoroutine(IOLoadData(CommFuns.GetLoadPath(value.path).Replace("file://", string.Empty), delegate (byte[] data)
                    {
                        // Nothing is applied if the queue was emptied or the Image is gone
                        // meanwhile, but isLoading is cleared either way.
                        if (listLoadTask.Count > 0 && value.image != null)
                        {
                            // The 2x2 size is only a placeholder; LoadImage resizes the texture to
                            // the decoded image.
                            Texture2D t = new Texture2D(2, 2, TextureFormat.PVRTC_RGB2, false);
                            t.filterMode = FilterMode.Trilinear;
                            t.mipMapBias = -0.5F;
                            t.anisoLevel = 9;
                            t.LoadImage(data);
                            // The sprite covers the whole texture and has a centred pivot.
                            value.image.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
                            SubtractTask(value);
                        }
                        isLoading = false;
                    }));
                }
            }
            else
            {
                StartCoroutine(LoadData(APIHelper.APIProductURL + value.path, delegate (byte[] data)
                {
                    // A null result, from a rejected URL or a download error, still removes the
                    // task and frees the queue, so it is not retried.
                    if (data != null)
                    {
                        if (listLoadTask.Count > 0 && value.image != null)
                        {
                            Texture2D t = new Texture2D(2, 2, TextureFormat.PVRTC_RGB2, false);
                            t.filterMode = FilterMode.Trilinear;
                            t.mipMapBias = -0.5F;
                            t.anisoLevel = 9;
                            t.LoadImage(data);
                            value.image.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
                            // Saving the bytes makes later loads of this path take the local-file
                            // branch.
                            CommFuns.SaveFile(GlobalData.outerWritePath + value.path, data);
                        }
                        SubtractTask(value);
                        isLoading = false;
                    }
                    else
                    {
                        SubtractTask(value);
                        isLoading = false;
                    }


                }));
            }
        }
        else
        {
            isLoading = false;
        }
    }

    /// <summary>
    /// Downloads url with WWW and passes the bytes to cb, or null on error. A url whose last two
    /// characters contain a slash is rejected at once with null, as happens when the path is empty
    /// or ends in a slash. The url needs at least two characters for Substring.
    /// </summary>
    IEnumerator LoadData(string url, System.Action<byte[]> cb)
    {
        if (url.Substring(url.Length - 2, 2).Contains("/"))
        {
            cb(null);
            yield return false;
        }
        else
        {
            www = new WWW(url);
            // Suspends the coroutine until the request finishes.
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                cb(www.bytes);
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


    /// <summary>
    /// Applies the same slash check, then reads the whole file synchronously, waits one frame,
    /// hands the bytes to cb and unloads unused assets.
    /// </summary>
    IEnumerator IOLoadData(string url, System.Action<byte[]> cb)
    {
        if (url.Substring(url.Length - 2, 2).Contains("/"))
        {
            cb(null);
            yield return false;
        }
        else
        {
            Debug.Log(url);
            FileStream ifile = new FileStream(url, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            ifile.Seek(0, SeekOrigin.Begin);
            byte[] bytes = new byte[ifile.Length];
            ifile.Read(bytes, 0, (int)ifile.Length);
            ifile.Close();
            ifile.Dispose();
            ifile = null;
            // Yielding null delays the callback by one frame.
            yield return ifile;
            cb(bytes);
            // Frees assets that are no longer referenced, such as textures of replaced sprites.
            Resources.UnloadUnusedAssets();

        }
    }
}
