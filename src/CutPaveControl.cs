/*
 * Switches one panel among four tools (cut, cube pave, spelling pave and the shop-is-stuck pave).
 * Each tool has a window object and a component on this same GameObject. ChooseCutPave hides all
 * four windows and disables all four components, then shows and enables only the chosen one and
 * calls its OpenScript. The four toggles reach it through Set…Funtion handlers that map them to
 * ids 0 to 3.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CutPaveControl : MonoBehaviour
{
    [HideInInspector]
    public Toggle toggleCut, togglePaveCube, togglePaveSpelling, toggleTheShopIsStuckSpelling;
    //objCubeWindow，objSpellingWindow，objCutWindow都是路径，选择以下子项时可用来关闭前一子项的路径；
    [HideInInspector]
    public GameObject objCubeWindow, objSpellingWindow, objCutWindow, objTheShopIsStuckWindow;

    void Start()
    {
        // Listeners are added in Start, so the four toggles must be assigned by then; the handlers
        // only act on true, so a toggle switching off triggers nothing.
        toggleCut.onValueChanged.AddListener(SetCutFuntion);
        togglePaveCube.onValueChanged.AddListener(SetPaveCubeFuntion);
        togglePaveSpelling.onValueChanged.AddListener(SetPaveSpellingFuntion);
        toggleTheShopIsStuckSpelling.onValueChanged.AddListener(SetTheShopIsStuckFuntion);
    }

    //打开拼贴切割功能，默认打开-裁切功能
    public void OpenCutPaveWindow()
    {
        // The cut tool is opened directly. Setting isOn afterwards fires the cut listener only if
        // the toggle was off, which runs ChooseCutPave(0) a second time.
        ChooseCutPave(0);
        toggleCut.isOn = true;
    }

    //通过传ID来区别功能
    public void ChooseCutPave(int _id)
    {
        // The panel is activated first so the chosen window and component can come up even if the
        // whole panel was hidden.
        gameObject.SetActive(true);
        objCubeWindow.SetActive(false);
        objSpellingWindow.SetActive(false);
        objCutWindow.SetActive(false);
        objTheShopIsStuckWindow.SetActive(false);
        // All four components must sit on this GameObject; GetComponent returns null for a missing
        // one, and setting enabled on it throws. Disabling a tool runs its OnDisable cleanup.
        GetComponent<PaveCubeFuntion>().enabled = false;
        GetComponent<PaveSpellingFuntion>().enabled = false;
        GetComponent<CutFuntion>().enabled = false;
        GetComponent<PaveTheShopIsStuckFuntion>().enabled = false;
        // An id outside 0 to 3 leaves every window hidden and every tool disabled.
        switch (_id)
        {
            case 0:
                objCutWindow.SetActive(true);
                GetComponent<CutFuntion>().enabled = true;
                GetComponent<CutFuntion>().OpenScript();
                break;
            case 1:
                objCubeWindow.SetActive(true);
                GetComponent<PaveCubeFuntion>().enabled = true;
                GetComponent<PaveCubeFuntion>().OpenScript();
                break;
            case 2:
                objSpellingWindow.SetActive(true);
                GetComponent<PaveSpellingFuntion>().enabled = true;
                GetComponent<PaveSpellingFuntion>().OpenScript();
                break;
            case 3:
                objTheShopIsStuckWindow.SetActive(true);
                GetComponent<PaveTheShopIsStuckFuntion>().enabled = true;
                GetComponent<PaveTheShopIsStuckFuntion>().OpenScript();
                break;

        }
    }
    public  void SetTheShopIsStuckFuntion(bool value)
    {
        if (value)
        {
            ChooseCutPave(3);
        }
    }
    public void SetCutFuntion(bool value)
    {
        if (value)
        {
            ChooseCutPave(0);
        }
    }
    public void SetPaveCubeFuntion(bool value)
    {
        if (value)
        {
            ChooseCutPave(1);
        }
    }
    public void SetPaveSpellingFuntion(bool value)
    {
        if (value)
        {
            ChooseCutPave(2);
        }
    }
}
