/*
 * Confirmation popup for a chosen hero. SetData stores the hero and fills its face texture (using
 * its costume), tribe, battle type, grade and real name. OnConfirm acts only when ConfirmCallback
 * is set, and it closes the popup before invoking it.
 */
using UnityEngine;

public class cUIAskChoiceCouponHero : PopupBase 
{
	public PopupBase.ResultHandler	ConfirmCallback;

	public UITexture texHeroIcon;
	public UILabel lblTribeType;
	public UISprite sprBattleType;
	public UISprite sprGrade;
	public UILabel lblName;

	cHeroInfo mHeroInfo;
	
	public void SetData(cHeroInfo hero_info)
	{
		mHeroInfo = hero_info;
		BuildUI();
	}
	
	private void BuildUI()
	{
		texHeroIcon.mainTexture = Util.getFaceTex(mHeroInfo.hero_data, mHeroInfo.CostumeInfo.costume_info_no);
		lblTribeType.text = mHeroInfo.GetDataStringTribeType();
		sprBattleType.spriteName = mHeroInfo.getIconBattleType3();
		sprGrade.spriteName = mHeroInfo.getIconGradeforHeroEvo1();
		sprGrade.MakePixelPerfect();
		lblName.text = mHeroInfo.hero_data.mRealName;
	}
	
	private void OnConfirm()
	{
		if (ConfirmCallback != null)
		{
			ClosePopup();
			ConfirmCallback();
		}
	}
}
