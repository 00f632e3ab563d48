/*
 * Shows this panel first, then opens the linked TCPromotion through its OpenFuntion.
 */
using familysyxApp;
using UnityEngine;
using UnityEngine.UI;
using FenmeLix;

public class TCInformation : MonoBehaviour {
    public TCPromotion objTCPromotion;    // Use this for initialization
    void Start () {
		
	}
	
    public void OpenFunction()
    {
        this.gameObject.SetActive(true);
        objTCPromotion.OpenFuntion();
    }
}
