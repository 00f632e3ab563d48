/*
 * Runs a horizontal carousel from Update. When the number of active children changes, or
 * manualUpdate is set, it lays the items out evenly around zero and records their positions and
 * snap pages. Each frame it stretches each item vertically by its distance from centre, fades that
 * item's Mask_Black child from the stretch, and eases EnhanceGrid toward targethorizontal unless a
 * drag is under way. It then reorders siblings by stretch. Ending a drag snaps the target to the
 * nearest page, and items set the target through the static Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EnhanceProManager : MonoBehaviour, IBeginDragHandler, IEndDragHandler {

    public AnimationCurve scaleCurve;
    public AnimationCurve colorCurve;
    public Transform EnhanceGrid;

    private List<Image> image_items = new List<Image>();
    /// <summary>
    /// Each item's laid-out x inside the grid; Update adds the grid offset to get distance from
    /// centre.
    /// </summary>
    private float[] Xvalue;
    [Tooltip("子物体之间的间隔：默认100")]
    public int spacing_X = 100;    //子物体之间的间距
    private Color maskOriginColor;

    [Tooltip("滑动速度")]
    public float smooting = 3;  //滑动速度
    private Button[] mItemButtons;

    private ScrollRect rect;
    private int count;
    private bool isDrag;
    /// <summary>
    /// Snap candidates for OnEndDrag: each item's laid-out x, or a single 0 when there is one item.
    /// </summary>
    private List<float> pages = new List<float>();

    [HideInInspector]
	public float targethorizontal;    //滑动目标
    private List<Image> Depth_Lists = new List<Image>();

    /// <summary>
    /// Only the first manager to wake registers here; later ones are not reachable through
    /// Instance.
    /// </summary>
    public static EnhanceProManager Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        rect = GetComponent<ScrollRect>();
    }
    void Start()
    {
    }
    /// <summary>
    /// 设置滑动页数
    /// </summary>
    void UpdatePages()
    {
        int childcount = rect.content.childCount;
        int count = 0;
        for(int i = 0; i < childcount; i++)
        {
            if(rect.content.GetChild(i).gameObject.activeSelf==true)
            {
               count += 1;
            }
        }
        childcount = count;
        // Rebuilds only on a change in active-child count or a manual request, not every frame.
        if (pages.Count != childcount||manualUpdate)
        {
            print("次数");
            if (childcount !=0)
            {
                image_items.Clear();
                for (int i = 0; i < childcount; i++)
                {
                    image_items.Add(rect.content.GetChild(i).GetComponent<Image>());
                }
                // Width is one item plus a spacing per extra child, e.g. width 200, 5 children,
                // spacing 100 gives 600.
                EnhanceGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(image_items[0].GetComponent<RectTransform>().sizeDelta.x + (EnhanceGrid.transform.childCount - 1) * spacing_X, EnhanceGrid.GetComponent<RectTransform>().sizeDelta.y);
                // Shifting the grid by half the span (200 in that example) centres the first item.
                EnhanceGrid.GetComponent<RectTransform>().anchoredPosition = new Vector2((EnhanceGrid.transform.childCount - 1) * spacing_X*0.5f, 0);
                // The first item starts at minus that shift (-200), so with 5 items the row runs
                // -200, -100, 0, 100, 200, symmetric about zero.
                image_items[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(EnhanceGrid.GetComponent<RectTransform>().anchoredPosition.x*-1, 0);
                for (int i = 1; i < image_items.Count; i++)
                {
                    image_items[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(image_items[0].GetComponent<RectTransform>().anchoredPosition.x + (spacing_X * i),0);
                }
                // The first item's mask colour is the shared RGB for every mask; only alpha
                // changes later.
                maskOriginColor = image_items[0].transform.FindChild("Mask_Black").GetComponent<Image>().color;
                mItemButtons = new Button[image_items.Count];
                for (int i = 0; i < mItemButtons.Length; i++)
                {
                    mItemButtons[i] = image_items[i].GetComponent<Button>();
                }
                Xvalue=new float[image_items.Count];
                for (int i = 0; i < Xvalue.Length; i++)
                {
                    Xvalue[i] = image_items[i].GetComponent<RectTransform>().anchoredPosition.x;
                }
                //赋值深度链表
                Depth_Lists.Clear();
                for (int i = 0; i < image_items.Count; i++)
                {
                    Depth_Lists.Add(image_items[i]);
                }
                //滑动页数赋值
                pages.Clear();
                for (int i = 0; i < childcount; i++)
                {
                    float horizontal=0;
                    if (childcount != 1)
                    {
                        horizontal = image_items[i].GetComponent<RectTransform>().anchoredPosition.x;
                    }
                    pages.Add(horizontal);
                }
            }
            manualUpdate = false;
            // Snaps the target to the nearest page right after a rebuild.
            OnEndDrag(null);
        }
    }
    void Update()
    {
        UpdatePages();
        for (int i = 0; i < image_items.Count; i++)
        {
            //在合适的位置插入遮罩
            if (image_items[i].transform.FindChild("Mask_Black").GetComponent<Image>().color.a <= 0.05f)
            {
                // A nearly clear mask goes behind the item's other children; otherwise it moves
                // last and draws over them.
                image_items[i].transform.FindChild("Mask_Black").SetAsFirstSibling();
            }
            else
            {
                image_items[i].transform.FindChild("Mask_Black").SetSiblingIndex(image_items[i].transform.childCount - 1);
            }

            // E.g. item x 100 with grid at -100 gives 0, the centred item.
            float horval = Xvalue[i] + EnhanceGrid.GetComponent<RectTransform>().anchoredPosition.x;

            // Dividing by ten spacings means, with spacing 100, one slot from centre reads the
            // curve at 0.1.
            float scale = scaleCurve.Evaluate(horval / spacing_X / 10);
            image_items[i].transform.localScale = new Vector3(1, scale, 1);

            // Alpha is read from the scale, not from the distance directly.
            float color = colorCurve.Evaluate(scale);
            Color newcolor = new Color(maskOriginColor.r, maskOriginColor.g, maskOriginColor.b, color);
            image_items[i].transform.FindChild("Mask_Black").GetComponent<Image>().color = newcolor;
        }
        if (!isDrag && pages.Count > 0)
        {
            // Each frame covers deltaTime*smooting of the remaining gap, e.g. 1/60*3 = 5 percent.
            EnhanceGrid.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(EnhanceGrid.GetComponent<RectTransform>().anchoredPosition, new Vector2(targethorizontal, 0), Time.deltaTime * smooting);
        }
        SortDepth();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDrag = false;
        float posX = EnhanceGrid.GetComponent<RectTransform>().anchoredPosition.x;
        int index = 0;
        // Linear scan for the page closest to the current offset; on a tie the earlier index wins.
        float offset= Mathf.Abs(pages[index] - posX); 
        for (int i = 1; i < pages.Count; i++)
        {
            float offsetTemp = Mathf.Abs(pages[i] - posX);
            if (offsetTemp < offset)
            {
                index = i;
                offset = offsetTemp;
            }
        }
        targethorizontal = pages[index];
    }

    #region 按深度排序
    //按深度排序自定义方法
    public class CompareDepthMethod : IComparer<Image>
    {
        /// <summary>
        /// Ascending by vertical scale, so after sorting the largest items come last.
        /// </summary>
        public int Compare(Image left, Image right)
        {
            if (left.transform.localScale.y > right.transform.localScale.y)
            {
                return 1;
            }
            else if (left.transform.localScale.y < right.transform.localScale.y)
            {
                return -1;
            }
            return 0;
        }
    }

    public void SortDepth()
    {
        //按深度排序
        Depth_Lists.Sort(new CompareDepthMethod());
        for (int i = 0; i < Depth_Lists.Count; i++)
        {
            // Higher sibling index renders later in UI, putting the most stretched item on top.
            Depth_Lists[i].transform.SetSiblingIndex(i);
        }    
    }
    #endregion
    #region 强制更新子物体列表
    /// <summary>
    /// Set true to force a rebuild on the next Update; UpdatePages clears it afterwards.
    /// </summary>
    [HideInInspector]
    public bool manualUpdate=false;
    #endregion
}
