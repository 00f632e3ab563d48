/*
 * One crossing point on a segment, with the segments it links.
 */
using UnityEngine;

public class CrossVO
{
    public LineVO preLine;
    public LineVO line;
    public Vector3 point;
}
