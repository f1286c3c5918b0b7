/*
 * Holds a numeric id, a user id string and a label.
 */
using UnityEngine;

public class cPrefebID : MonoBehaviour {

    public int mID;
    public string mStrUserID;

    public UILabel mLabel;
}
