using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A drawn line segment together with the crossing points found on it.
/// </summary>
public class LineVO
{
    public Vector3 startPoint;
    public Vector3 endPoint;

    public float width;

    public List<CrossVO> crossList = new List<CrossVO>();
    public float lenght
    {
        get
        {
            return (this.endPoint - this.startPoint).magnitude; ;
        }
    }

    /// <summary>
    /// K = (y2-y1)/(x2-x1)
    /// </summary>
    public float K
    {
        get 
        {
            // A vertical segment gets slope 0 instead of dividing by zero; PointToLinear and the
            // crossing points use x = m for it instead of K and B.
            return endPoint.x - startPoint.x == 0 ? 0 : (endPoint.y - startPoint.y) / (endPoint.x - startPoint.x);
        }
    }
    /// <summary>
    ///  y = kx + b
    ///  y1 = k*x1+ b;
    /// </summary>
    public float B 
    {
        get
        {
            return startPoint.y - K * startPoint.x;
        }
    }

    /// <summary>
    /// y=kx+b(如果线段与y轴不平行) 则 y=kx+b;
    /// x=m(如果线段与y轴平行) 则 x=m
    /// f(p) = y-kx-b;
    /// f(p1) = y1-kx-b
    /// 结果1.等于0，2.大于0,3小于0
    /// </summary>
    public int PointToLinear(Vector3 point)
    {
        // The sign tells which side of the line the point is on.
        float f = endPoint.x - startPoint.x == 0 ? point.x - startPoint.x : point.y - K * point.x - B;
        int result = 0;
        if (f == 0)
        {
            result = 0;//共线;
        }
        else if (f > 0)
        {
            result = 1;
        }
        else
        {
            result = -1;
        }
        return result;
    }
    /// <summary>
    /// 判断线段是否在直线的同一侧 
    /// </summary>
    public bool OnOneSide(LineVO line)
    {
        if(PointToLinear(line.startPoint)!=0 && PointToLinear(line.startPoint) == PointToLinear(line.endPoint))
        {
            return true;
        }
        return false;
    }
    public void CheckCross(LineVO vo)
    {
        Debug.LogError(vo.startPoint + "   " + vo.endPoint);
        if (OnOneSide(vo) || vo.OnOneSide(this))
        {
            Debug.Log("一定不交");
        }
        else if (PointToLinear(vo.startPoint) == 0 && PointToLinear(vo.endPoint) == 0)
        {
            Debug.Log("共线");
        }
        else
        {
            // Solves kx+b = k'x+b', or takes x = m for a vertical segment; parallel segments lie on
            // one side of each other and do not get here.
            float cx = endPoint.x - startPoint.x == 0 ? startPoint.x : vo.endPoint.x - vo.startPoint.x == 0 ? vo.startPoint.x : (vo.B - B) / (K - vo.K);//列式一元一次方程组损ax+b=cx+d
            float cy = endPoint.x - startPoint.x == 0 ? vo.K * cx + vo.B : K * cx + B;
            CrossVO crossVO = new CrossVO();
            crossVO.line = vo;
            crossVO.point = new Vector3(cx,cy,0);

            CrossVO crossVO2 = new CrossVO();
            crossVO2.line = this;
            // The back-reference gets preLine = this, which FindRing uses to skip the crossing it
            // came from.
            crossVO2.preLine = this;
            crossVO2.point = new Vector3(cx,cy,0);
            vo.crossList.Add(crossVO2);
            Debug.LogError("存在相交，交点：" + cx + "  ***  " + cy);
            crossList.Add(crossVO);
        }
    }

    /// <summary>
    /// 如果两线段相交，则两线段必然相互跨立对方
    /// </summary>
    /// <param name="vo"></param>
    public void CheckCross2(LineVO vo)
    {
        
        // Called only after CalcCross has shown the segments straddle each other, so no side test
        // is repeated here. A vertical segment takes x = m.
        float cx = endPoint.x - startPoint.x == 0 ? startPoint.x : vo.endPoint.x - vo.startPoint.x == 0 ? vo.startPoint.x : (vo.B - B) / (K - vo.K);//列式一元一次方程组损ax+b=cx+d
        float cy = endPoint.x - startPoint.x == 0 ? vo.K * cx + vo.B : K * cx + B;
        CrossVO crossVO = new CrossVO();
        crossVO.line = vo;
        crossVO.point = new Vector3(cx, cy, 0);

        CrossVO crossVO2 = new CrossVO();
        crossVO2.line = this;
        crossVO2.preLine = this;
        crossVO2.point = new Vector3(cx, cy, 0);
        vo.crossList.Add(crossVO2);
        Debug.LogError("存在相交，交点：" + cx + "  ***  " + cy);
        crossList.Add(crossVO);
    }
    /// <summary>
    /// 排除明显不相交
    /// </summary>
    /// <returns></returns>
    public bool ExcludeTest(LineVO vo)
    {
        Vector3[] voPoints = new Vector3[] { vo.startPoint, vo.endPoint };
        Vector3[] ownPoints = new Vector3[] { this.startPoint, this.endPoint };
       // Bounding-box overlap: boxes that do not overlap can never cross, which saves the cross
       // products.
       return (ArrayHelper.Max(voPoints,p=>p.x).x >= ArrayHelper.Min(ownPoints,p=>p.x).x
            && ArrayHelper.Max(ownPoints, p => p.x).x >= ArrayHelper.Min(voPoints, p => p.x).x
            && ArrayHelper.Max(voPoints, p => p.y).y >= ArrayHelper.Min(ownPoints, p => p.y).y
            &&ArrayHelper.Max(ownPoints, p => p.y).y >= ArrayHelper.Min(voPoints, p => p.y).y);
    }

    public void CalcCross(LineVO vo)
    {
        
        Debug.Log("进入计算相交");
        
            // Each endpoint of this segment is checked for which side of vo it lies on; z signs
            // that differ mean it straddles.
            Vector2 sv1 = startPoint - vo.startPoint;
            Vector2 sv2 = endPoint - vo.startPoint;
            Vector3 c1 = Vector3.Cross((vo.endPoint - vo.startPoint).normalized, sv1.normalized);
            Vector3 c2 = Vector3.Cross((vo.endPoint - vo.startPoint).normalized, sv2.normalized);

            Vector2 vs1 = vo.startPoint - startPoint;
            Vector2 vs2 = vo.endPoint - startPoint;
            Vector3 d1 = Vector3.Cross((endPoint - startPoint).normalized, vs1.normalized);
            Vector3 d2 = Vector3.Cross((endPoint - startPoint).normalized, vs2.normalized);
            // Strict < 0 means segments that only touch or share an endpoint are not counted as
            // crossing.
            if (c1.z * c2.z < 0 && d1.z * d2.z < 0)
            {
                CheckCross2(vo);
            }
    }

    /// <summary>
    /// 从此线开始再找一次另一线 最终查找到的应该是一个闭合图形
    /// </summary>
    public void FindRing(CrossVO CV,List<List<Vector3>> list, int k)
    {
        LineVO vo = CV.line;
        int len = vo.crossList.Count;
        CrossVO _tmp = null;
        for (int i = 0; i < len; i++)
        {
            _tmp = vo.crossList[i];
            if (_tmp.line != _tmp.preLine)
            {

                // Reaching a crossing on this line closes the ring; otherwise the search recurses
                // into the next line.
                if (_tmp.line == this)
                {
                    list[k].Add(_tmp.point);
                }
                else
                {
                    list[k].Add(_tmp.point);
                   
                    // Nothing marks visited lines, so a cycle that does not pass through this line
                    // can recurse without end.
                    FindRing(_tmp,list,k);
                }
            }
        }
    }
    public List<List<Vector3>> Find()
    {
        int len = crossList.Count;
        CrossVO _tmp = null;
       List< List<Vector3>> listfinal = new List<List<Vector3>>();
        for (int i = 0; i < len; i++)
        {
            _tmp = crossList[i];
            // Makes one point list per crossing, starting with that crossing's point.
            listfinal.Add(new List<Vector3>());
            listfinal[i].Add(_tmp.point);
            FindRing(_tmp, listfinal,i);
        }
        return listfinal;
    }
}
