/*
 * Fills a friend info panel from a cFriendInfo. It shows nickname, lord level, guild, the leader
 * hero's face texture and that hero's experience ratio as a bar and a percentage. It then places
 * the name label after the level label.
 */
using UnityEngine;

public class cUIFriendUserInfo : MonoBehaviour
{
    public UILabel mUserName;
    public UILabel mGuildName;
    public UILabel mUserLevel;
    public UIProgressBar mLordExp;
    public UILabel mLblLordExp;
    public UITexture mSprFace;

    public void setFriendInfo(cFriendInfo userinfo)
    {
        mUserName.text = userinfo.mNick;
        mUserLevel.text = "Lv" + userinfo.LordInfo.Level.ToString();

        int curr = userinfo.LeaderHero.LevelInfo.Exp;
        float per = userinfo.LeaderHero.getExpPer();
        // getExpPer is clamped to 0..1; for example 0.4567 shows as "45.67%".
        if (per < 0)
        {
            per = 0;
        }
        else if (per > 1)
        {
            per = 1;
        }

        mSprFace.mainTexture = Util.getFaceTex(userinfo.LeaderHero.hero_data, userinfo.LeaderHero.CostumeInfo.costume_info_no);
        mLordExp.value = per;
        mLblLordExp.text = (per * 100.0f).ToString("#0.##") + "%";
        mGuildName.text = userinfo.guild_name;
        mUserLevel.AssumeNaturalSize();

        float fLvWidth = mUserLevel.width;
        float fSpace = 5;

        mUserName.AssumeNaturalSize();

        Vector3 v = mUserLevel.transform.localPosition;
        // The name label takes the level label's position moved right by the level width plus 5.
        v.x += fSpace + fLvWidth;
        mUserName.transform.localPosition = v;
    }
}
