/*
 * Shows one hero reward cell from a hero info number and a level, and opens the common hero info
 * popup when clicked. An infoNo of 0 hides the cell and leaves the earlier data in place.
 */
using UnityEngine;

public class cUIRewardHero : cUIScrollListBase {
	//---------------------------------------------------------------------------------------------
	public UITexture Icon;
	public UILabel Name;
	public UILabel Level;
	public UISprite Grade;
	public UISprite Boss;

	//---------------------------------------------------------------------------------------------
	DataFormHero mHeroData;
	int mLevel;

	//---------------------------------------------------------------------------------------------
	public void SetData(int infoNo, int level)
	{
		if(infoNo == 0)
		{
			gameObject.SetActive(false);
			return;
		}
		// SetData stores the looked-up form and the level, and BuildUI and the click popup both
		// read these stored values.
		DataFormHero heroData = GameData.Instance.mHeros.GetHero(infoNo);
		mHeroData = heroData;
		mLevel = level;
		BuildUI();
	}

	private void BuildUI()
	{
		Icon.mainTexture = Util.getFaceTex(mHeroData,0);
		Name.text = mHeroData.name;
		Level.text = LocalDefine.GetConcatString("LV.",mLevel);
		// The grade is clamped to 1..6 before the icon is looked up, so a grade of 8 shows the
		// grade-6 icon and 0 shows the grade-1 icon.
		Grade.spriteName = cHeroInfo.GetIconGrade(Mathf.Clamp(mHeroData.grade,1,6));
		Grade.MakePixelPerfect();
		if(null != Boss)
		{
			// The boss marker is hidden only when bossType is 1 and shown for any other value.
			if(mHeroData.bossType == 1) Boss.gameObject.SetActive(false);
			else Boss.gameObject.SetActive(true);
		}
	}

	//---------------------------------------------------------------------------------------------
	// event
	//---------------------------------------------------------------------------------------------
	void OnClickHero()
	{
		ShowPopupCommonHeroInfo();
	}

	//---------------------------------------------------------------------------------------------
	// local function
	//---------------------------------------------------------------------------------------------
	void ShowPopupCommonHeroInfo()
	{
		// A temporary cHeroInfo with number -1 is built from the form and given the stored level,
		// so the popup shows the reward's level. The popup is added as a child of the popup event
		// handler.
		cHeroInfo clone_hero = new cHeroInfo(-1, mHeroData);
		clone_hero.LevelInfo.Level = mLevel;

		GameObject prefab = LocalDefine.GetPopupPrefab("Popup_CommonHeroInfo");
		GameObject handler_obj = UICamera.popupEventHandler.gameObject;
		GameObject popup_obj = NGUITools.AddChild(handler_obj, prefab);
		cUICommonHeroInfo data = popup_obj.GetComponent<cUICommonHeroInfo>();
		data.SetData(clone_hero);
	}
};
