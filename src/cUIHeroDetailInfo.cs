/*
 * Fills a hero detail panel from a cHeroInfo. setData stores the owning cHeroDetail and the hero,
 * fills the name, face, grade icon and description, passes the hero to the skill panel, then calls
 * updateStatus to write the stats and the level bar. updateStatus can be called again to refresh
 * the labels, and it returns early until setData has run. The private do methods open screens
 * through the stored cHeroDetail, so they depend on setData too.
 */
using UnityEngine;

public class cUIHeroDetailInfo : MonoBehaviour 
{
	public cUIHeroDetailSkill			mHeroDetailSkill;

	// 왼쪽 status.
	public UILabel						mHeroName;
	public UISprite						mHeroFace;
	public UISprite						mHeroGrade;		// 영웅 등급 Icon.
	public UILabel						mHeroDesc;

	// mHeroStatus.
	public UILabel						mHeroStatusHP;
	public UILabel						mHeroStatusSP;
	public UILabel						mHeroStatusSTR;
	public UILabel						mHeroStatusDEF;
	public UILabel						mHeroStatusSPD;
	public UILabel						mHeroStatusINT;
	public UILabel						mHeroStatusDEX;

	public UILabel						mFontLevel;
	public UILabel						mFontLevelBase;		// Exp max. 
	public UISlider						mSliderLevel;		// value = CurrExp/NextExp.
	public UILabel						mLblLevelPer;		// %. 

	/// <summary>
	/// Set only by setData and null before it, which is why updateStatus checks it.
	/// </summary>
	private cHeroInfo					mHero;
	private cHeroDetail					mMain;

	private cTutorialManager			mTutorialManager;

	void Start()
	{
		mTutorialManager = cTutorialManager.Instance;
	}

	public void setData( cHeroDetail main, cHeroInfo hero )
	{
		mMain = main;
		mHero = hero;

		// A nonzero strengthen level adds a colored suffix: level 3 gives "name <01f97c>+3".
		if( mHero.UpgradeLevelInfo.mCurrStrengthenLevel == 0 )
			mHeroName.text = mHero.hero_data.name;
		else
			mHeroName.text = mHero.hero_data.name + " <01f97c>+" + mHero.UpgradeLevelInfo.mCurrStrengthenLevel;

		mHeroFace.spriteName = mHero.hero_data.face;
		mHeroGrade.spriteName = mHero.getIconGrade();
		mHeroGrade.MakePixelPerfect();

		mHeroDesc.text = mHero.hero_data.mDesc;

		mHeroDetailSkill.setData( hero, null );

		updateStatus();
	}

	public void updateStatus()
	{
		if( mHero == null )
			return;

		// 영웅 이름. 강화레벨에 따라서 변한다. 
		if( mHero.UpgradeLevelInfo.mCurrStrengthenLevel == 0 )
			mHeroName.text = mHero.hero_data.name;
		else
			mHeroName.text = mHero.hero_data.name + " <01f97c>+" + mHero.UpgradeLevelInfo.mCurrStrengthenLevel;

		// 공격력과 방어력은 장비착용에 상승한 부분을 계산하여야 한다. 
		// 장비를 착용했으면 붉은색으로 장비착용에 의해 증가누적된 데이터를 보여준다. 
		string sStatusStr = mHero.status.STR.ToString();
		// The equipment bonus is appended in red only when it is positive: STR 50 with an
		// equipment bonus of 10 shows "50<ff0000>(+10)".
		if( mHero.status.EquipStatus.STR > 0 )
			sStatusStr += "<ff0000>(+" + mHero.status.EquipStatus.STR.ToString() + ")";

		string sStatusDef = mHero.status.DEF.ToString();
		if( mHero.status.EquipStatus.DEF > 0 )
			sStatusDef += "<ff0000>(+" + mHero.status.EquipStatus.DEF.ToString() + ")";

		mHeroStatusHP.text = mHero.status.MAX_HP.ToString();
		mHeroStatusSP.text = mHero.status.SP_SPEED.ToString();
		mHeroStatusSTR.text = sStatusStr;
		mHeroStatusDEF.text = sStatusDef;
		mHeroStatusSPD.text = mHero.status.SPD.ToString();
		mHeroStatusINT.text = mHero.status.INT.ToString();
		mHeroStatusDEX.text = mHero.status.DEX.ToString();

		mFontLevel.text = mHero.LevelInfo.Level.ToString();
		mFontLevelBase.text = mHero.LevelInfo.MaxLevel.ToString();

		// One fraction drives both the slider and the label, which multiplies it by 100, so 0.25
		// shows as "25%".
		float fExpPer = mHero.getExpPer();
		mSliderLevel.value = fExpPer;
		mLblLevelPer.text = ( fExpPer * 100 ).ToString() + "%";
	}

	private void doHeroFire()
	{
		GameObject aPrefab = LocalDefine.GetPopupPrefab( "Popup_HeroFire" );
		GameObject aObj = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, aPrefab );
		cUIHeroFirePopup aPP = aObj.GetComponent<cUIHeroFirePopup>();
		aPP.setData( mHero );
		// 퇴출 후 돌아간다. 
		aPP.clickOk = () => {
			aPP.ClosePopup();
			if( mMain != null )
				mMain.doBack();
			else {
				Popup.Show( "cHeroDetail is Null" );
			}
		};
		aPP.clickCancel = () => {
			aPP.ClosePopup();
		};
	}

	private void doEquipManagement()
	{
		mMain.showHeroDetailEquip();
	}

	private void doHeroEvolution()
	{
		mMain.showHeroEvolution();
	}

	private void doHeroUpgrade()
	{
		// Opens the limit break screen when it is possible, otherwise the normal upgrade screen.
		if( mHero.LevelInfo.IsPossibleLimitBreak == true )
			mMain.showHeroLimitBreak();
		else
			mMain.showHeroUpgrade();
	}
}
