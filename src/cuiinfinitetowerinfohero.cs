/*
 * One monster entry in a stage info list, showing the monster's face, name, level, grade and a
 * boss marker. Press and release show and hide a hero tooltip through the owning cUIStageInfoBase.
 * The tooltip uses a reference hero record that may differ from the shown monster.
 * ShowPopupCommonHeroInfo opens a detail popup for the shown monster at the level given to
 * SetMonster.
 */
using UnityEngine;

public class cUIInfiniteTowerInfoHero : cUIScrollListBase
{
	private const string EMPTY = "BG_Reward";

	public UITexture Icon;
	public UILabel	Name;
	public UILabel	Level;
	public UISprite	Grade;
	
	public UISprite mSprBoss;

	private cUIStageInfoBase mMain;

	private DataFormHero mHeroDataReference;//기준이 될 Hero data ex) 몹이 드롭&획득 할호 있는 캐릭
	private DataFormHero mHeroData;
	private int          mLevel;

	public void SetMonster(cUIStageInfoBase main, int infoNo, int level)
	{
		mMain = main;
		// Info number 0 hides the entry, and the display fields keep their previous values.
		if (infoNo == 0)
		{
			//Not Use
			gameObject.SetActive (false);
			return;
		}

		DataFormHero data = GameData.Instance.mHeros.GetHero (infoNo);
		mHeroData = data;
		mLevel    = level; //초기 세팅 레벨
		Icon.mainTexture = Util.getFaceTex (data, 0);
		Name.text        = data.name;
		Level.text       = "LV." + level;
		// Grade is clamped to 1..6 before the icon is picked, e.g. 9 shows as 6 and 0 as 1.
		Grade.spriteName = cHeroInfo.GetIconGrade (Mathf.Clamp (data.grade, 1, 6));
		Grade.MakePixelPerfect ();

		//보스 없을경우 찾지 않음
		if (mSprBoss != null) 
		{
			// The marker is hidden for boss type 1 and shown for any other value.
			if (data.bossType == 1)
				mSprBoss.gameObject.SetActive (false);
			else
				mSprBoss.gameObject.SetActive (true);
		}

		//보유, 획득 정보를 제공하 레퍼런스가 될 HeroInfo를가져움
		if (data.heroInfoNo == data.ReferenceHeroInfoNo) 
		{
			mHeroDataReference = data;
		}
		else
		{
			mHeroDataReference = cDataUtil.GetDataFormHero(data.ReferenceHeroInfoNo);
		}
	}

	private void doPress()
	{
		//Call Tooltip
		if (mMain != null && mHeroDataReference != null)
		{
			mMain.ShowTooltipHero(mHeroDataReference);
		}
	}

	private void doRelease()
	{
		//Close Tooltip
		if (mMain != null)
		{
			mMain.HideTooltipHero();
		}
	}

	private void ShowPopupCommonHeroInfo()
	{
        // Uses the shown monster, not the reference hero, with id -1 and the level stored by
        // SetMonster.
        cHeroInfo heroInfo = new cHeroInfo(-1, mHeroData);
        heroInfo.LevelInfo.Level = mLevel;

        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CommonHeroInfo");
        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUICommonHeroInfo uiCommon = go.GetComponent<cUICommonHeroInfo>();
        uiCommon.SetData(heroInfo);
	}
}
