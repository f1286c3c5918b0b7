using UnityEngine;

/// <summary>
/// Long presses are received here and ignored.
/// </summary>
public class cBackEvent : MonoBehaviour
{
    public cBackEvent() { }

    /// <summary>
    /// 길게 누르기
    /// </summary>
    void OnLongTouch()
    {
    }
}
