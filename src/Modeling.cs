using UnityEngine;

public class Modeling : MonoBehaviour
{
    public GameObject zdjztu;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// zdjztu is shown before the synchronous load; the scene name must be in the build settings.
    /// </summary>
    public void Modelingcj()
    {
        zdjztu.SetActive(true);
        Debug.Log("Application.LoadLevel (GameMain);");
        Application.LoadLevel("GameMain");
    }
    public void Maincj()
    {
        zdjztu.SetActive(true);
        Application.LoadLevel("Main");
    }
}
