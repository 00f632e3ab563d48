/*
 * Keeps one shared CheckStorage instance with an IsStorageEnough flag. At start it asks the
 * current Android activity to run startMyService, and CheckStorageEnough lets that flag be
 * overwritten.
 */
using UnityEngine;


public class CheckStorage : MonoBehaviour
{
    public static CheckStorage Instance;
    public bool IsStorageEnough = true;

    void Awake()
    {
        // Only the first instance to wake becomes Instance; later copies stay alive but are not
        // reachable through it.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        StartMonitoring();
    }

    public void StartMonitoring()
    {
        using(AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using(AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                currentActivity.Call("startMyService", "startMyService");   
            }
        }
    }

    private void MonitorForAndroid()
    {
    }

    private void MonitorForIPhone()
    {
    }

    public void CheckStorageEnough(bool value)
    {
        IsStorageEnough = value;
    }
}
