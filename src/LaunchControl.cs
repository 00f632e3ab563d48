/*
 * Starts the launch screen by hiding the guide page and the ad, then letting the ad show itself
 * only when a launch entry exists.
 */
using UnityEngine;
using FenmeLix;
using UnityEngine.UI;

public class LaunchControl : MonoBehaviour
{
	public GuidePageFuntion guidePageFun;
	public LaunchAdFuntion launchAd;
	// Use this for initialization
	void Start ()
	{	
		
	}
	
	public void OpenFun ()
	{
		guidePageFun.gameObject.SetActive (false);
		launchAd.gameObject.SetActive (false);
		launchAd.OpenFun ();
	}
	
	void OnTowardsEnd ()
	{
		Resources.UnloadUnusedAssets ();
		gameObject.SetActive (false);
	}

}
