/*
 * Supplies the two clip names that the friend match base plays in sequence for a loss.
 */
using UnityEngine;

public class cUIFriendMatchLosePopup : cUIFriendMatchPopupBase {
    protected override string GetAnimationName()
    {
        return "friend_resultlose";
    }

    protected override string GetAnimationName2()
    {
        return "pvp_resultlose_new_2";
    }
}
