/*
 * Group button that shows a name with an active or dimmed look and passes its stored index to a
 * subscribed callback when OnGroupButton runs.
 */
using UnityEngine;

public class cUIHeroManagementGroupButton : MonoBehaviour {

    public UISprite BG;
    public UILabel Name;

    private int mIndex;
    public GroupButtonClickDelegate OnGroupButtonCallback;
    public delegate void GroupButtonClickDelegate(int index);

    public void SetGroup(int index, string group_name)
    {
        // Kept only so OnGroupButton can tell the listener which group this button stands for.
        mIndex = index;
        SetName(group_name);
    }
    public void SetName(string group_name)
    {
        Name.text = group_name;
    }
    public void SetActiveImage(bool is_active)
    {
        if (is_active)
        { 
            BG.spriteName = "tap_normal";
            Name.alpha = 1.0f;
            return;
        }
        BG.spriteName = "tap_none";
        Name.alpha = 0.5f;
    }
    private void OnGroupButton()
    {
        // With no listener set, the press is ignored.
        if (OnGroupButtonCallback != null)
        {
            OnGroupButtonCallback(mIndex);
        }
    }
}
