/*
 * Asks whether to add a recommended friend, showing that friend's leader hero: attribute, face,
 * grade, level and name. OK and Cancel both close the popup before firing their callback, and are
 * ignored once the popup is closed. ClosePopup and the macro auto-close both route through
 * CancelClick, so closing from outside still fires clickCancel.
 */
using UnityEngine;

public class cPopupRecommendFriendAddAsk : PopupBase
{
    public UISprite Type;
    public UITexture HeroIcon;
    public UISprite Grade;
    public UILabel Level;
    public UILabel LeaderName;
    public UILabel FriendName;

    public void SetData(cFriendInfo friend)
    {
        cHeroInfo hero = friend.LeaderHero;

        Type.spriteName = cHeroInfo.GetIconAttribute(hero.BattleType);
        HeroIcon.mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);
        Grade.spriteName = cHeroInfo.GetIconGrade(hero.hero_data.grade);
        Grade.MakePixelPerfect();
        Level.text = string.Format("Lv{0}", hero.LevelInfo.Level);
        LeaderName.text = hero.hero_data.name;
        FriendName.text = friend.mNick;
    }

    public void OkClick()
    {
        if (isClosed == true)
            return;

        ClosePopupDecreasDepths();
        if (clickOk != null)
        {
            clickOk();
        }
    }

    public void CancelClick()
    {
        if (isClosed == true)
            return;

        ClosePopupDecreasDepths();
        if (clickCancel != null)
        {
            clickCancel();
        }
    }

    protected override void MacroAutoCloseImpl()
	{
		// Auto-close answers Cancel after 2 seconds unless MacroAutoCloseCancelImpl cancels it
		// first.
		Invoke("CancelClick", 2f);
	}
	
	protected override void MacroAutoCloseCancelImpl()
	{
		CancelInvoke("CancelClick");
	}
    
	public override void ClosePopup()
	{
        CancelClick();
	}
}
