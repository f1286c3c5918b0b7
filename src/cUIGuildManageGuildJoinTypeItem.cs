using UnityEngine;

/// <summary>
/// Holds only a label reference; Start and Update are empty, so the item does nothing by itself
/// each frame.
/// </summary>
public class cUIGuildManageGuildJoinTypeItem : MonoBehaviour {
    public UILabel Text;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
