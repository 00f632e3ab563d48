using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The two lists are only stored. Nothing in this class enables or disables their components.
/// </summary>
public class UGUIToggleComponents : MonoBehaviour
{
	//Components that we want to activate
	public List<MonoBehaviour> activate; 
	//Components that we want to deactivate
	public List<MonoBehaviour> deactivate; 

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
