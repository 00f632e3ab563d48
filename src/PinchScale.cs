using UnityEngine;

public class PinchScale : MonoBehaviour
{
    Vector3 scale;
    UnityEngine.UI.ScrollRect rect;
    void Start()
    {
        rect = GetComponentInParent<UnityEngine.UI.ScrollRect>();
        scale = transform.localScale;
    }
    void Update()
    {
        // Pinch zoom is ignored while Build is drawing, so a two-finger gesture does not resize
        // the plan mid-stroke.
        if (Input.touchCount <= 0 || FindObjectOfType<Build>().isBuilding){ return; }
        if (Input.touchCount == 2)
        {
            Touch touch = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);
            
            // A negative dot product means the fingers move in opposite directions, which is a
            // pinch and not a two-finger pan.
            if (Vector3.Dot(touch.deltaPosition, touch1.deltaPosition) < 0)
            {
                // Scrolls to the lower left corner so the content stays in view when it shrinks.
                rect.normalizedPosition = Vector2.zero;

                Vector2 preV = touch.position - touch.deltaPosition;//得到上一帧时位置
                Vector2 preV1 = touch1.position - touch1.deltaPosition;//得到上一帧时位置
                float sqpreV = (preV - preV1).magnitude;
                float sqV = (touch.position - touch1.position).magnitude;//两指间的距离
                float offessqV = sqpreV - sqV;//俩差
                // The pixel change is taken as a share of the screen height and halved, as the
                // zoom slider's value is, and added to the eased-toward scale, so a pinch over the
                // whole screen height spans the clamp range.
                scale = new Vector3( scale.x - offessqV / Screen.height * 0.5f, scale.y - offessqV / Screen.height * 0.5f, 1);
                scale.x = Mathf.Clamp(scale.x, 0.5f, 1f);
                scale.y = Mathf.Clamp(scale.y, 0.5f, 1f);
            }
            else
            {
            }
            // On a pan frame, scale keeps its last pinch value, which starts at the plan's own
            // scale, so the plan eases toward that value.
            transform.localScale = Vector3.Lerp(transform.localScale, scale, Time.deltaTime * 4);
        }
        
    }
}
