/*
 * Carries empty Start, OnEnable and OnDisable hooks; LoginControl only shows or hides its object.
 */
using UnityEngine;
using UnityEngine.UI;
using VeldaTec.MiniDB;
using VeldaTec.Common;

public class AutoLoginFun : MonoBehaviour
{
    void Start()
    {

    }

    void OnEnable()
    {
    }

    void OnDisable()
    {

    }
}
