/*
 * Loads the scene named Main asynchronously at start and logs completion.
 */
using UnityEngine;
using System.Collections;

public class LoadScene : MonoBehaviour {

	IEnumerator Start()
	{
		
		AsyncOperation async = Application.LoadLevelAsync("Main");
		yield return async;
		Debug.Log("Loading complete");
	}

}
