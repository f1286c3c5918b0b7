/*
 * Hero icon button for the monster book list. setData picks one of two fill paths by status, then
 * toggles the hero-buff marker. A click shows a notice for status "U" heroes, or else opens the
 * detail popup and clears the hero's new mark.
 */
using UnityEngine;

public class cUIMonBookItemButton : MonoBehaviour {

	private DataFormHero mFormHero;

	public UITexture mFace;

	public UISprite mStar;
	public UISprite mBattleType;

	public UILabel mLblName;
	
	public GameObject mAlpha;

	public UISprite mSprNew;

	public GameObject mHeroBuffObject;

	public GameObject mNamedHero;

	public GameObject AchieveMaxLevel;

	public void setData(DataFormHero dfh)
	{

		if(null == dfh)
			Popup.Show("DataFormHero Data is null");

		this.mFormHero = dfh;
		if (this.mFormHero == null) return;
		// Status "U" heroes go through setDataUpdateHero, which always shows the dimming overlay.
		// Other heroes show it only when isHave4MonBook is false, and the two paths differ only
		// there.
		if(mFormHero.status == "U")
		{
			setDataUpdateHero(mFormHero);
		}
		else
		{
			setDataHero(mFormHero);
		}
		
		// The buff marker shows whenever the event manager returns buff data for this hero.
		cEventManager.cHeroBuffEventData heroBuffEventData = GlobalData.Instance.mEventManager.GetDicHeroBuff(mFormHero.heroInfoNo);
		if (this.mHeroBuffObject != null)
		{
			this.mHeroBuffObject.SetActive(heroBuffEventData != null);
		}
	}

	private void setDataUpdateHero(DataFormHero form)
	{
		mFace.mainTexture = Util.getFaceTex( form, 0);

		mStar.spriteName = LocalDefine.GetConcatString("cs_vocabu_star_", form.grade);
		this.mStar.MakePixelPerfect();
		this.mBattleType.spriteName = cHeroInfo.GetIconAttribute( form.battleType );

		if( mLblName != null ) {
			mLblName.text = form.name;
		}
		// 피규어 등록상태 알파값
		mAlpha.SetActive(true);

		// 피규어 new값 알파값
		UpdateNewIcon();

		// mercenary_grade 1 shows the named-hero marker.
		this.mNamedHero.SetActive(form.mercenary_grade == 1);

		if (this.AchieveMaxLevel != null)
		{
			this.AchieveMaxLevel.SetActive(GlobalData.Instance.UserInfo.IsAchievementHeroMaxLevel(form.heroInfoNo));
		}
	}

	private void setDataHero(DataFormHero form)
	{
		mFace.mainTexture = Util.getFaceTex( form, 0);

		mStar.spriteName = LocalDefine.GetConcatString("cs_vocabu_star_", form.grade);
		this.mStar.MakePixelPerfect();
		this.mBattleType.spriteName = cHeroInfo.GetIconAttribute( form.battleType );

		if( mLblName != null ) {
			mLblName.text = form.name;
		}

		// 피규어 등록상태 알파값
		mAlpha.SetActive(!form.isHave4MonBook);

		// 피규어 new값 알파값
		UpdateNewIcon();

		this.mNamedHero.SetActive(form.mercenary_grade == 1);

		if (this.AchieveMaxLevel != null)
		{
			this.AchieveMaxLevel.SetActive(GlobalData.Instance.UserInfo.IsAchievementHeroMaxLevel(form.heroInfoNo));
		}
	}

	private void doSelectItem()
	{
		if(mFormHero.status == "U")
		{
			Popup.Show(DataString.Get("UI_TEXT_UPDATE_HERO") );
		}
		else
		{
			GameObject popup = LocalDefine.GetPopupPrefab("Popup_MonBookDetail");
			GameObject popupss = GameObject.Instantiate<GameObject>(popup);
			cUIMonBookDetail tempADD= popupss.GetComponent<cUIMonBookDetail>();
			tempADD.setData(mFormHero);

			// Clears the new mark for key {0, heroInfoNo}, then UpdateNewIcon refreshes the badge.
			cNavigationManager.Instance.ReleaseNewContent(cNavNewContentManager.EContent.Monbook, new []{ 0, mFormHero.heroInfoNo });
			UpdateNewIcon();
		}
	}

	private void UpdateNewIcon()
	{
		// monbook_always_new == 1 keeps the badge on whatever the navigation manager reports;
		// otherwise the badge follows the new-content check for key {0, 1, heroInfoNo}.
		if (mFormHero.monbook_always_new == 1)
		{ 
			mSprNew.gameObject.SetActive(true);
		}
		else
		{
			mSprNew.gameObject.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Monbook, new []{0, 1, mFormHero.heroInfoNo}));
		}
	}
}
