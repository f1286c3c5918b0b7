/*
 * Fills one friend row's icon sprite, name and last-login labels from the friend's leader hero;
 * without a leader hero nothing changes.
 */
using UnityEngine;
using LitJson;

public class cUILobbyFriendsListItem3 : cUIScrollListBase
{
    public UISprite mSprIcon;
    public UILabel mLblName;
    public UILabel mLblLastLoginTime;

    private cFriendInfo mFriend;

    public void setData(cFriendInfo friend_info)
    {
        mFriend = friend_info;

        cHeroInfo hero = mFriend.LeaderHero;
        if (hero != null)
        {
            mSprIcon.spriteName = hero.getIconFace();
            // The level shown is the leader hero's own, e.g. hero level 7 and nick abc give "Lv7
            // abc".
            mLblName.text = "Lv" + hero.LevelInfo.Level.ToString() + " " + friend_info.mNick;
            mLblLastLoginTime.text = friend_info.last_connect.ToString() + " day";
        }
    }

    void Start() { }
    void Update() { }
}
