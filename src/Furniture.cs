using UnityEngine;

public class Furniture : MonoBehaviour {

    public string mName;
    public int index;
    public float mWidth;
    public float mHeight;
    public bool isCross;
    public Vector3 PutPos;
    public Vector3 startPos;
    public Vector3 endPos;

    // Use this for initialization
    void Start () {
        // Width and height are cached once in Start, so later RectTransform resizes leave them
        // stale.
        mWidth = this.GetComponent<RectTransform>().rect.width;
        mHeight = this.GetComponent<RectTransform>().rect.height;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
