/*
 * Shows the ON object and hides the OFF object for true, and the reverse for false.
 */
using UnityEngine;

public class cUIFriendTabButton : MonoBehaviour
{
    public GameObject mON;
    public GameObject mOFF;

    public void setButton(bool bOn)
    {
        mON.SetActive(bOn);
        mOFF.SetActive(!bOn);
    }
}
