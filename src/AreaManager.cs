/*
 * Keeps one static list of segments shared by every caller. Each added segment is tested for
 * crossings against the stored segments, then stored. After that, the closed shapes traced from
 * the first stored segment are logged.
 */
using System.Collections.Generic;
using UnityEngine;

public class AreaManager
{

    public static List<LineVO> allList = new List<LineVO>();
    
    public static void AddLine(Vector3 start,Vector3 end)
    {
        LineVO vo = new LineVO();
        vo.startPoint = start;
        vo.endPoint = end;
        Debug.LogError(start + " addLine -- " + end);
        // This runs before the Add, so the new segment is never tested against itself.
        Update(vo);
        allList.Add(vo);
        Find();
    }


    static void Update(LineVO vo)
    {
       int len= allList.Count;
       LineVO _tmp = null;
       for (int i = 0; i < len; i++)
       {
           _tmp = allList[i];
           if (_tmp.ExcludeTest(vo))
           {
               _tmp.CalcCross(vo);
           }
       }
    }


    static void Find()
    {
        int len = allList.Count;
        LineVO _tmp = null;
        for (int i = 0; i < len;i++)
        {
            _tmp = allList[i];
            var list = _tmp.Find();
            Debug.LogError(list);
            for (int j = 0; j < list.Count;j++)
            {
                for (int z = 0; z < list[j].Count; z++)
                {
                    Debug.LogError(j + "  -   " + z + "  -  " + list[j][z]);
                }
            }
                // The loop ends after the first stored segment, so only that segment's rings are
                // logged.
                break;
        }
    }
}
