/*
 * Holds a floor piece's index, endpoints and cross flag, and at Start copies its RectTransform's
 * width and height into fields.
 */
using UnityEngine;

public class Floor : MonoBehaviour {
    public int index;
    public float mWidth;
    public float mHeight;
    public bool isCross;
    public Vector3 startPos;
    public Vector3 endPos;

    // Use this for initialization
    void Start()
    {
        mWidth = this.GetComponent<RectTransform>().rect.width;
        mHeight = this.GetComponent<RectTransform>().rect.height;
    }
}
