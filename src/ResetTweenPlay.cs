/*
 * On enable, rewinds each UITweener to its start and plays it forward, either on this object and
 * its children or only on this object.
 */
using UnityEngine;

public class ResetTweenPlay : MonoBehaviour {

    public bool useChild = true;

    void OnEnable()
    {
        if (useChild)
        {
            // The true argument also collects tweeners on inactive children.
            UITweener[] ps = (this.GetComponentsInChildren<UITweener>(true));
            foreach (UITweener psyt in ps)
            {
                psyt.ResetToBeginning();
                psyt.PlayForward();
            }
        }
        else
        {
            Component[] ps = (this.GetComponents<UITweener>());
            foreach (UITweener psyt in ps)
            {
                psyt.ResetToBeginning();
                psyt.PlayForward();
            }
        }
    }

}
