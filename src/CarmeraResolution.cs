/*
 * Sets the main camera's aspect ratio to 1, a square view, when this object starts.
 */
using UnityEngine;

public class CarmeraResolution : MonoBehaviour
{
    public Camera mainCamera;
    void Start()
    {
        mainCamera = Camera.mainCamera;
        mainCamera.aspect = 1;
    }
}
