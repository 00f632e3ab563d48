using UnityEngine;
using FenmeLix;
using UnityEngine.UI;

/// <summary>
/// This holds no behaviour; LaunchControl only uses it to hide the guide page.
/// </summary>
public class GuidePageFuntion : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{




	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
