using UnityEngine;

/// <summary>
/// A toggle whose state is only the shown or hidden mToggleObject, changed by doClick.
/// </summary>
public class cUIToggleCustom : MonoBehaviour 
{
    // UIToggle 사용시 모바일에서 2번씩 Observer에 반응하는 버그가 있어서 ToggleEvent용으로 사용
    public GameObject mToggleObject;

    private bool _value;
    public bool value
    {
        get
        {
            return _value;
        }
        set
        { 
            _value = value;
            // Each set also writes the object's active state, so the value and the visible state
            // match.
            mToggleObject.SetActive(value);
        }
    }
    
    void Awake()
    {
        // Every instance starts off, whatever the scene saved.
        value = false;
    }

    public void doClick()
    {
        value = !_value;
    }
}
