/*
 * Keeps two object references, and both Start and OpenFuntion have empty bodies.
 */
using UnityEngine;
using FenmeLix;

public class SkinFuntion : MonoBehaviour 
{
	public GameObject objSkinSprite;
	public GameObject objGridSkin;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	public void OpenFuntion () 
	{
	}
}
