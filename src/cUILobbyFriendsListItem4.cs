/*
 * Friend row that draws the leader hero's face sprite, level, nickname and days since last login;
 * setData must run first.
 */
using UnityEngine;
using LitJson;

public class cUILobbyFriendsListItem4 : cUIScrollListBase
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
            // Example: hero level 3, nick abc and last_connect 5 give "Lv3 abc" and "5 day".
            mLblName.text = "Lv" + hero.LevelInfo.Level.ToString() + " " + friend_info.mNick;
            mLblLastLoginTime.text = friend_info.last_connect.ToString() + " day";
        }
    }

    void Start() { }
    void Update() { }
}
