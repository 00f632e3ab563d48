/*
 * Collects five numbers in an on-screen keypad calculator: scene width, scene length, single sheet
 * width, single sheet length and a loss rate. It then shows the sheet count, which is the area
 * ratio increased by the loss percentage. Digit buttons append to the shared show text, and OnGUI
 * copies that text into whichever field jsint selects, so the field mirrors the typing. Selecting
 * a field with a Bt* method sets jsint, loads that field's text back into show, clears the result
 * and moves the caret, which Update blinks. Update also enables the confirm button only while all
 * five fields hold text, and Determine computes and formats the result.
 */
using UnityEngine;
using UnityEngine.UI;

/// 计算器功能

public class Calculator : MonoBehaviour
{
    public Text sceneWide;//绑定文本输出物体
    public Text sceneHigh;//绑定文本输出物体
    public Image caret_SceneWide;//绑定闪烁物体的Image 
    public Image caret_SceneHigh;//同上
    public Text czWide;//绑定文本输出物体
    public Text czHigh;//绑定文本输出物体
    public Image caret_czWide;//绑定闪烁物体的Image 
    public Image caret_czHigh;//同上
    public Text lossRate;//绑定文本输出物体
    public Image caret_LossRate;//绑定闪烁物体的Image 
    public Text TheNumberOfTablets;//绑定计算结果物体
    public Text show;//绑定显示物体 
    /// <summary>
    /// Index of the field being edited: 0 scene width, 1 scene length, 2 sheet width, 3 sheet
    /// length, 4 loss rate. OnGUI routes show.text by this value.
    /// </summary>
    int jsint;//用户标识现在输入是框，为下步的赋值起到标识作用
    /// <summary>
    /// White with zero alpha, so a caret set to it is invisible. TrunColor alternates carets
    /// between this and opaque white.
    /// </summary>
    Color lucency;//切换物体颜色为透明
    public Button mConfirm;
    public void Openjsq()//打开界面
    {
        gameObject.SetActive(true);

    }
    /// <summary>
    /// The caret that TrunColor blinks. Each Bt* method repoints it after hiding all carets.
    /// </summary>
    Image currentCaret;//展示当前用户操作
    /// <summary>
    /// Empties every text and starts on the scene-width field to match jsint 0. Confirm starts
    /// disabled because every field is empty.
    /// </summary>
    void Start()
    {
        //为文本清除为空
        show.text = string.Empty;
        sceneWide.text = string.Empty;
        sceneHigh.text = string.Empty;
        czWide.text = string.Empty;
        czHigh.text = string.Empty;
        lossRate.text = string.Empty;
        TheNumberOfTablets.text = string.Empty;
        //初试化
        jsint = 0;
        // Must be set before HideAllCaret, which paints all five carets with it.
        lucency = new Color32(255, 255, 255, 0);
        HideAllCaret();

        currentCaret = caret_SceneWide; ;//初始化当前是放物景宽
        currentCaret.color = Color.white;//初始化当前物体一开始是不透明的
        mConfirm.interactable = false;
    }
    void HideAllCaret()//将展示都改成透明
    {
        caret_SceneWide.color = lucency;
        caret_SceneHigh.color = lucency;
        caret_czWide.color = lucency;
        caret_czHigh.color = lucency;
        caret_LossRate.color = lucency;
    }

    /// <summary>
    /// OnGUI can run several times per frame. Each run overwrites only the selected field with
    /// show.text, so the other fields keep their values. A jsint outside 0 to 4 only logs.
    /// </summary>
    private void OnGUI()
    {
        if (jsint == 0)
        {
            sceneWide.text = show.text;//背景宽度获取输入值
        }
        else if (jsint == 1)
        {
            sceneHigh.text = show.text;//背景长度获取输入值
        }
        else if (jsint == 2)
        {
            czWide.text = show.text;//单个纸质资料宽度获取输入值
        }
        else if (jsint == 3)
        {
            czHigh.text = show.text;//单个纸质资料长度获取输入值
        }
        else if (jsint == 4)
        {
            lossRate.text = show.text;//损失率获取输入值
        }
        else
        {
            Debug.Log("cuole");
        }

    }
    /// <summary>
    /// Seconds since the caret last changed; TrunColor resets it to 0.
    /// </summary>
    float timer;
    private void Update()
    {
        timer += Time.deltaTime;
        TrunColor();
        // Same five-field check as Determine, run every frame so the button follows each digit
        // typed or deleted.
        if ((!lossRate.text.Equals(string.Empty) && !czHigh.text.Equals(string.Empty)
            && !czWide.text.Equals(string.Empty) && !sceneHigh.text.Equals(string.Empty)
            && !sceneWide.text.Equals(string.Empty)))
        {
            mConfirm.interactable = true;
        }
        else
        {
            mConfirm.interactable = false;
        }
    }

    /// <summary>
    /// 0 means the caret is currently opaque and the next flip hides it; 1 means transparent.
    /// </summary>
    int trunID;
    void TrunColor()//改变物体的显示
    {
        // Flips the caret about three times a second. For example, at 60 fps the timer passes 0.33
        // after about 20 frames. Time beyond 0.33 is dropped, because the timer is reset to 0
        // rather than reduced.
        if (timer > 0.33f && currentCaret != null)
        {
            timer = 0;
            if (trunID == 0)
            {
                trunID = 1;
                currentCaret.color = lucency;
            }
            else
            {
                trunID = 0;
                currentCaret.color = Color.white;
            }
        }
    }
    #region 输入框方法索引
    /// <summary>
    /// Every Bt* method follows the same order: set jsint, hide all carets, preload show with the
    /// chosen field's text so typing continues from it, clear the result, then make the new caret
    /// opaque. Loading show here stops the next OnGUI from copying the previous field's text into
    /// the newly selected one.
    /// </summary>
    public void BtsceneWide()//输狂1
    {
        jsint = 0;
        HideAllCaret();
        show.text = sceneWide.text;
        // The old result is cleared as soon as any field is selected for editing.
        TheNumberOfTablets.text = string.Empty;
        currentCaret = caret_SceneWide; ;//初始化当前是放物景宽
        currentCaret.color = Color.white;//初始化物体一开始是不透明的  
    }
    public void BtsceneHigh()//输狂2
    {
        jsint = 1;
        HideAllCaret();
        show.text = sceneHigh.text;
        TheNumberOfTablets.text = string.Empty;
        currentCaret = caret_SceneHigh; ;//初始化当前是放物景长
        currentCaret.color = Color.white;//初始化物体一开始是不透明的  
    }
    public void BtczWide()//输狂3
    {
        jsint = 2;
        HideAllCaret();
        show.text = czWide.text;
        TheNumberOfTablets.text = string.Empty;
        currentCaret = caret_czWide; ;//初始化当前是单个资料宽
        currentCaret.color = Color.white;//初始化物体一开始是不透明的  
    }
    public void BtczHigh()//输狂4
    {
        jsint = 3;
        HideAllCaret();
        show.text = czHigh.text;
        TheNumberOfTablets.text = string.Empty;
        currentCaret = caret_czHigh; ;//初始化当前是单个资料长
        currentCaret.color = Color.white;//初始化物体一开始是不透明的  
    }

    public void BtlossRate()//输狂5
    {
        jsint = 4;
        HideAllCaret();
        show.text = lossRate.text;
        TheNumberOfTablets.text = string.Empty;
        currentCaret = caret_LossRate;//初始化当前是损失率
        currentCaret.color = Color.white;//初始化物体一开始是不透明的  
    }
    #endregion
    #region 数字处理
    public void Num0()//0
    {
        // Each digit method appends only while show holds fewer than 11 characters, so an entry is
        // capped at 11 characters, the decimal point included.
        Debug.Log("0000");
        if (show.text.Length < 11)
        {
            show.text = show.text + "0";
        }
    }

    public void Num1()//1
    {
        Debug.Log("11111");
        if (show.text.Length < 11)
        {
            show.text = show.text + "1";
        }
    }
    public void Num2()//2
    {
        Debug.Log("2222");
        if (show.text.Length < 11)
        {
            show.text = show.text + "2";
        }
    }
    public void Num3()//3
    {
        Debug.Log("3333");
        if (show.text.Length < 11)
        {
            show.text = show.text + "3";

        }
    }
    public void Num4()//4
    {
        Debug.Log("4444");
        if (show.text.Length < 11)
        {
            show.text = show.text + "4";

        }
    }
    public void Num5()//5
    {
        Debug.Log("5555");
        if (show.text.Length < 11)
        {
            show.text = show.text + "5";

        }
    }
    public void Num6()//6
    {
        Debug.Log("6666");
        if (show.text.Length < 11)
        {
            show.text = show.text + "6";

        }
    }
    public void Num7()//7
    {
        Debug.Log("7777");
        if (show.text.Length < 11)
        {
            show.text = show.text + "7";

        }
    }
    public void Num8()//8
    {
        Debug.Log("8888");
        if (show.text.Length < 11)
        {
            show.text = show.text + "8";

        }
    }
    public void Num9()//9   
    {
        Debug.Log("9999");
        if (show.text.Length < 11)
        {
            show.text = show.text + "9";

        }
    }
    public void NumD()//.
    {
        Debug.Log(".....");
        // Allows at most one point per entry. On an empty entry it writes "0." rather than a bare
        // ".".
        if (show.text.Length < 11 && !show.text.Contains("."))
        {
            show.text = (show.text == string.Empty ? "0" : show.text) + ".";

        }
    }
    #endregion
    //确定
    public void Determine()
    {
        Debug.Log("DETER");

        // Nothing is computed unless all five fields hold text.
        if ((!lossRate.text.Equals(string.Empty) && !czHigh.text.Equals(string.Empty)
            && !czWide.text.Equals(string.Empty) && !sceneHigh.text.Equals(string.Empty) //各输入框不能为空
            && !sceneWide.text.Equals(string.Empty)))
        {
            // All four lengths are divided by 100. This cancels in the width×length ratio below,
            // apart from float rounding. The loss rate stays a percentage.
            float sc_Wide = float.Parse(sceneWide.text) / 100;

            float sc_High = float.Parse(sceneHigh.text) / 100;

            float czWide = float.Parse(this.czWide.text) / 100;

            float czHigh = float.Parse(this.czHigh.text) / 100;

            float lost = float.Parse(lossRate.text);

            // Sheets = scene area / sheet area, plus that count times lost/100, that is area ratio
            // × (1 + lost/100). For example, a ratio of 40 with lost 5 gives 40 + 2 = 42. A sheet
            // width or length of 0 divides by zero and gives an infinite or NaN float.
            float sum = sc_Wide * sc_High / (czWide * czHigh) + sc_Wide * sc_High / (czWide * czHigh) * (lost / 100);
            print(sum);
            // Positions are taken from the default float text, which uses exponent form with an
            // 'E' for large values.
            int summeng = sum.ToString().Length;
            int indexOfDian = sum.ToString().IndexOf('.');//小数点用“.”来标记
            int indexOfE = sum.ToString().IndexOf('E');//当结果大于10000000时，返回的结果会使用科学计数法
            //如果使用科学计数法，则需要进入if判断，保留两位小数并保留科学计数
            if (indexOfDian != -1 && indexOfE != -1)
            {
                print("进入科学计数法");
                if (indexOfDian != -1 && sum.ToString().Substring(indexOfDian + 1, summeng - indexOfDian - 1).Length >= 2)
                {
                    TheNumberOfTablets.text = sum.ToString().Substring(0, indexOfDian + 3) + sum.ToString().Substring(indexOfE, summeng - indexOfE);
                }
                else//  正常返回

                {
                    TheNumberOfTablets.text = sum.ToString();
                }
            }
            //没有科学计数就保留两位小数
            else if ((indexOfDian != -1 && sum.ToString().Substring(indexOfDian + 1, summeng - indexOfDian - 1).Length >= 2))
            {
                print("无E-有小数点");
                TheNumberOfTablets.text = sum.ToString().Substring(0, indexOfDian + 3);
            }
            else//正常返回

            {
                TheNumberOfTablets.text = sum.ToString();
            }
        }
    }
    //删除
    public void ToDelete()
    {
        Debug.Log("DELDE");
        // Removes the last character; an empty entry is left unchanged.
        if (string.Empty != show.text)
        {
            show.text = show.text.Substring(0, show.text.Length - 1);

        }
    }
}
