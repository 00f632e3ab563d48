/*
 * A wall piece that caches its RectTransform size at Start and keeps a list of other walls it
 * crosses.
 */
using UnityEngine;
using System.Collections.Generic;

public class Wall : MonoBehaviour {
    public int index;
    public float mWidth;
    public float mHeight;
    public bool isCross;
    public Vector3 startPos;
    public Vector3 endPos;

    public List<Wall> crossObjects = new List<Wall>();

    // Use this for initialization
    void Start()
    {
        mWidth = this.GetComponent<RectTransform>().rect.width; 
        mHeight = this.GetComponent<RectTransform>().rect.height;
    }

	public void AddCrossObjects(Wall wall)
	{
		// Membership is checked first so each wall appears at most once, however often the same
		// crossing is reported.
		if (!crossObjects.Contains (wall)) {
			crossObjects.Add (wall);
		}
	}

    // Update is called once per frame
    void Update () {
	
	}
}
