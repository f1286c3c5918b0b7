using UnityEngine;

public class cUIBallistaCount : MonoBehaviour
{
    /// <summary>
    /// Shows the count as digits from an image font.
    /// </summary>
    public tk2dImageFont Count;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetCount(int count)
    {
        Count.Number = count.ToString();
    }
}
