/*
 * Switches the login area between five windows. Every Open method first calls RestWindow to hide
 * all of them and then shows one, so exactly one is active afterwards. Start wires the register
 * and find-password buttons to their Open methods.
 */
using UnityEngine;
using UnityEngine.UI;
using VeldaTec.MiniDB;

public class LoginControl : MonoBehaviour {

    public LoginFun loginWindow;
    public AutoLoginFun autoLoginWindow;
    public RegisterFun registerWindow;

    public PhoneAmendPasswork AmendPassworkWindow;
    public PassworkAmendPasswork PassworkAmendPassworkWindow;

    public Button buttonRegister;
    public Button buttonFindPassword;

    void Start()
    {
        buttonRegister.onClick.AddListener(OpenRegisterFun);
        buttonFindPassword.onClick.AddListener(OpenFindPasswordFun);
}

    /// <summary>
    /// Hides all five windows, so every window reference has to be assigned in the scene for this
    /// to run.
    /// </summary>
    public void RestWindow()
    {
        loginWindow.gameObject.SetActive(false);
        autoLoginWindow.gameObject.SetActive(false);
        registerWindow.gameObject.SetActive(false);
        AmendPassworkWindow.gameObject.SetActive(false);
        PassworkAmendPassworkWindow.gameObject.SetActive(false);
    }

     public  void OpenAutoLoginFun()
    {
        RestWindow();
        autoLoginWindow.gameObject.SetActive(true);
    }

    public void OpenLoginFun()
    {
         RestWindow();
         loginWindow.gameObject.SetActive(true);
    }

    public void OpenRegisterFun()
    {
        RestWindow();
        registerWindow.gameObject.SetActive(true);
    }

    public void OpenFindPasswordFun()
    {
        RestWindow();
        AmendPassworkWindow.gameObject.SetActive(true);
    }

    public void OpenPassworkAmendPasswork()
    {
        RestWindow();
        PassworkAmendPassworkWindow.gameObject.SetActive(true);
    }
}
