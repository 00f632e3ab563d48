/*
 * Counts down whole seconds in this object's Text from CountDownTime to 0, where it stays.
 * OnEnable resets the count each time the object is enabled. Start schedules the tick with no
 * initial delay, so the first decrement comes right away.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountDown : MonoBehaviour
{
    private int _CountDownTime;
    public int CountDownTime = 30;
    private Text ShowText;

    void Start()
    {
        InvokeRepeating("CountDown1", 0f, 1f);
    }
    void OnEnable()
    {
        ShowText = GetComponent<Text>();
        _CountDownTime = CountDownTime;
        ShowText.text = _CountDownTime.ToString();
    }
    void CountDown1()
    {
        _CountDownTime = Mathf.Max(_CountDownTime - 1, 0);
        ShowText.text = _CountDownTime.ToString();
    }
}
