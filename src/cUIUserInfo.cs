/*
 * Fills the player header with the nickname, guild name, lord level, the lord-experience bar with
 * its percentage, and the face of the leader of placement group 1. setUserInfo rereads
 * GlobalData's user info on Start and on each Refresh, then calls UpdateLeader.
 */
using UnityEngine;

public class cUIUserInfo : MonoBehaviour
{
	public UILabel			mUserName;
    public UILabel			mGuildName;
	public UILabel			mUserLevel;
	public UIProgressBar	mLordExp;	// 지역영주경험치
    public UILabel          mLblLordExp;
    public UITexture        mSprFace;
	
	void Start()
    {
        setUserInfo();
	}
	
    public void Refresh()
    {
        setUserInfo();
    }
	
    private void setUserInfo()
    {
        cUserInfo userInfo = GlobalData.Instance.UserInfo;

        mUserName.text = userInfo.mNick;

		float exp = 0f;
		
		// When LordInfo is null, the level label keeps its old text and exp stays 0, so the bar is
		// empty and shows "0%".
		if (userInfo.LordInfo != null)
		{
			int userExp = userInfo.LordInfo.Exp;
			int userLevel = LocalDefine.GetLordLevel(userExp);
			mUserLevel.text = "Lv" + userLevel.ToString();
			
			int prevExp = LocalDefine.GetLordExp(userLevel);
			var leftExp = userExp - prevExp;
			var addExp = LocalDefine.GetLordExp(userLevel + 1) - prevExp;
			
			// exp is the fraction of the way from this level to the next. For example, with
			// prevExp 100, next 300 and userExp 150, exp = 50/200 = 0.25. At max level the bar is
			// shown full. If addExp is 0, the bar is also shown full.
			if (userLevel < userInfo.LordInfo.Form.max_level && addExp != 0)
			{
				exp = (float)leftExp / addExp;
				if (exp < 0)
				{
					exp = 0.0f;
				}
				else if (exp > 1.0f)
				{
					exp = 1.0f;
				}
			}
			else
			{
				exp = 1.0f;
			}
		}
		
		// Both labels are resized to fit their text before the width is read. The name then sits 5
		// units right of the level label: a level label 40 wide at x 10 puts the name at x 55.
		mUserLevel.AssumeNaturalSize();

        float userLevelWidth = mUserLevel.width;
        float interval = 5;
		
		mUserName.AssumeNaturalSize();
        
        Vector3 pos = mUserLevel.transform.localPosition;
        pos.x += interval + userLevelWidth;
        mUserName.transform.localPosition = pos;

        UpdateLeader();
        mLordExp.value = exp;
        if (exp == 0)
            mLblLordExp.text = "0%";
        else
            mLblLordExp.text = (exp * 100f).ToString("##0.##") + "%";

        mGuildName.text = GlobalData.Instance.UserInfo.mGuildName;
    }

    public void UpdateLeader()
    {
        // If group 1 is missing, the face is left unchanged. If its leader hero is not found, a
        // fixed default face texture is used instead.
        cPlacementGroupManager.cGroupInfo groupInfo = cPlacementGroupManager.Instance.getGroupInfo(1);
        if (groupInfo != null)
        {
            cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(groupInfo.mLeaderHeroNo);
            if (hero != null)
                mSprFace.mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);
            else
                mSprFace.mainTexture = Util.getFaceTex("char_1088");
        }
    }
}
