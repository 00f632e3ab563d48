/*
 * Two pointer states; Inside is zero, so it is the default value.
 */
namespace UnityEngine.UI
{
    public enum PointerState
    {
        Inside,
        Outside,
    }

}
