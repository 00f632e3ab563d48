using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FenmeLix;

/// <summary>
/// 数据下载任务管理器
/// </summary>
public class DataDownTask : MonoBehaviour {
	/// <summary>
	/// Raised by SubtractTask when the last queued task is removed. Handlers must be subscribed
	/// first, since invoking the event with none attached throws.
	/// </summary>
	public delegate void TackFinishHandler();
	public event TackFinishHandler TackFinishEvent;//任务下载完成事件
	public WWW www;
	public float AllProgress;//所有的任务下载进度
	public List<DataTackClass> listDataTask = new List<DataTackClass>();//下载任务数据
	public string showInfo;
	private int intAllData;
	/// <summary>
	/// Starts true so Update stays idle until StartDownData clears it. Update sets it again before
	/// opening each task, which keeps downloads to one at a time.
	/// </summary>
	private bool isLoading = true;//是否正在下载
	private int intFailCount = 0;//当前任务连续下载失败的次数

	public void TackFinish(){
	}

	public void AddTask(DataTackClass value){//添加任务
        if (!listDataTask.Contains(value)){
            listDataTask.Add(value);
        }
	}

	public void SubtractTask(DataTackClass value){
		if (listDataTask.Contains (value)) {
			listDataTask.Remove (value);

			if(listDataTask.Count<=0){
                www = null;
				TackFinishEvent ();
			}
		}
	}

	public void DeleteTask(){//清除任务,退出场景时调用
        listDataTask.Clear();//清除所有的任务
        Resources.UnloadUnusedAssets();
	}

	public void StartDownData(){
		// The total is captured here as the denominator for AllProgress. Tasks added after this
		// call are not counted, so progress can go below zero.
		intAllData = listDataTask.Count;
		AllProgress=0;
		isLoading = false;
	}

	void Update(){
		if (!isLoading && listDataTask.Count > 0) {
			isLoading = true;
			// Progress is the share of tasks already removed from the queue. With 10 tasks queued
			// and 4 left, it is 1 - 4/10 = 0.6. If StartDownData was never called, intAllData
			// stays 0 and the division gives a non-finite value.
			AllProgress=1-listDataTask.Count*1f/intAllData;
            showInfo = listDataTask[0].ShowInfo;
			OpenTask (listDataTask[0]);
		}
	}

    public void OpenTask(DataTackClass value) {
        if (listDataTask.Count > 0) {
            // A DownPath whose last two characters contain a slash names a folder rather than a
            // file. It is dropped from the queue without being fetched, and the next task starts
            // on the following frame. A DownPath shorter than two characters throws here.
            if (value.DownPath.Substring(value.DownPath.Length - 2, 2).Contains("/")) {
                SubtractTask(value);
                isLoading = false;
            } else {
                // The task is removed once its data has been saved. On a failed download the task
                // stays at index 0, so Update retries the same entry on a later frame; after its
                // third failure in a row it is dropped unsaved, so the queue moves on and can finish.
                StartCoroutine(LoadData(value.DownPath, (data) => {
                    if (data != null) {
                        CommFuns.SaveFile(value.SavePath, data.bytes);
                        intFailCount = 0;
                        SubtractTask(value);
                    } else if (++intFailCount >= 3) {
                        intFailCount = 0;
                        SubtractTask(value);
                    }
                    isLoading = false;
                }));
            }
        } else
            isLoading = false;
    }

    /// <summary>
    /// url:文件网上路径 单个文件获取
    /// cb: 回调
    /// </summary>
    private IEnumerator LoadData(string url, Action<WWW> cb) {
        // Repeats the folder check from OpenTask, so a direct call with a folder path reports null
        // without making any request.
        if (url.Substring(url.Length - 2, 2).Contains("/")) {
            cb(null);
            yield break;
        } else {
            www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error)) {
                cb(www);
            } else {
                showInfo = url;
                Debug.LogError("加载!" + url + www.error);
                cb(null);
            }
        }
    }

    //下载任务数据
	public class DataTackClass {
		public string DownPath;
		public string SavePath;
        public string ShowInfo;

        public DataTackClass(string _DownPath ,string _SavePath, string _ShowInfo) {
            DownPath =  _DownPath;
            SavePath = _SavePath;
            ShowInfo =  _ShowInfo;
        }
	}
}
