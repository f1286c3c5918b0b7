/*
 * Draws one hero slot of a guild struggle space: attribute, face, level, strengthen, grade, the
 * leader and temporary marks, and an outline at high strengthen. SetHero fills the slot. SetEmpty,
 * SetNoneHero and SetEmptyShowBack each hide it at a different depth, and each clears the stored
 * hero data so a click on an empty slot does nothing. Clicking a filled slot opens the common hero
 * info popup for the stored hero, level and strengthen.
 */
using UnityEngine;

/// <summary>
/// cs 길전 용
/// </summary>
public class cUIStruggleSpaceHeroInfo : MonoBehaviour
{
	public GameObject		HeroParent			= null;

	public UISprite			Attribute			= null;
	public UITexture		Icon				= null;
	public UILabel			Level				= null;
	public UILabel			Strengthen			= null;
	public UISprite			Grade				= null;
	public GameObject		LeaderMark			= null;
	public GameObject		TempHeroMark		= null;

	public GameObject		HeroInfoParent		= null;
	// 기획팀요청 강하 9이상일 할 영웅 선택하면 등장
	public GameObject		MaxUpgradeOutline	= null;

	/// <summary>
	/// Null means the slot is empty, and IsExistHero checks it before any popup opens.
	/// </summary>
	private DataFormHero	mHeroData			= null;
	private int				mLevel				= 0;	//	영웅 선택시 쓰기 위함
	private int				mStrengthen			= 0;	//	영웅 선택시 쓰기 위함

	private const string EMPTY = "BG_Reward";

	//--------------------------------------------------------
	// method
	//--------------------------------------------------------
	public void SetHero(int hero_info_no, int level, int strengthen, bool is_leader, bool is_TempHero = false, int costume_info_no = 0)
	{
		// A hero_info_no of 0 means no hero, so the whole hero parent is hidden.
		if (hero_info_no == 0)
		{
			SetEmpty();

			return;
		}

		Attribute.gameObject.SetActive(true);
		Icon.gameObject.SetActive(true);
		Level.gameObject.SetActive(true);
		Strengthen.gameObject.SetActive(true);
		Grade.gameObject.SetActive(true);

		// The leader mark is switched on here and later set to match is_leader.
		if (LeaderMark != null)
			LeaderMark.gameObject.SetActive(true);

		if (TempHeroMark != null)
			TempHeroMark.SetActive(is_TempHero);

		HeroParent.SetActive(true);

		DataFormHero	hero_data	= GameData.Instance.mHeros.GetHero(hero_info_no);

		mHeroData = hero_data;
		mLevel = level;
		mStrengthen = strengthen;

		Attribute.spriteName	= cHeroInfo.getIconBattleType3((cBattleType.EBattleType)hero_data.battleType);
		Icon.mainTexture		= Util.getFaceTex(hero_data, costume_info_no);
		Level.text				= LocalDefine.GetConcatString(new object[] { "Lv ", level });

		// Hidden when strengthen is 0 or below, although its text is still set.
		Strengthen.gameObject.SetActive(strengthen > 0);
		Strengthen.text			= LocalDefine.GetConcatString(new object[] { "+", strengthen });

		// The grade is clamped to 1 through 6 for the icon, so 8 shows as grade 6 and 0 as grade
		// 1.
		Grade.spriteName		= cHeroInfo.GetIconGrade(Mathf.Clamp(hero_data.grade, 1, 6));
		// The local scale is saved and restored around MakePixelPerfect, so only the sprite's size
		// changes and the transform scale stays as set.
		Vector3	scale			= Grade.transform.localScale;
		Grade.MakePixelPerfect();
		Grade.transform.localScale = scale;

		if (LeaderMark != null)
			LeaderMark.gameObject.SetActive(is_leader);

		if (MaxUpgradeOutline != null)
		{
			if (strengthen < 9)
			{
				MaxUpgradeOutline.SetActive(false);
			}
			else
			{
				MaxUpgradeOutline.SetActive(true);
			}
		}
	}

	public void SetLeader(bool bLeadr)
	{
		if (LeaderMark != null)
			LeaderMark.gameObject.SetActive(bLeadr);
	}

	/// <summary>
	/// Hides the whole hero parent.
	/// </summary>
	public void SetEmpty()
	{
		HeroParent.SetActive(false);
		mHeroData = null;
	}

	/// <summary>
	/// Hides only HeroInfoParent, and only if it is assigned.
	/// </summary>
	public void SetNoneHero()
	{
		if (HeroInfoParent != null)
			HeroInfoParent.SetActive(false);

		mHeroData = null;
	}

	/// <summary>
	/// Hides each part individually but leaves HeroParent untouched, so the slot's background stays
	/// visible.
	/// </summary>
	public void SetEmptyShowBack()
	{
		Attribute.gameObject.SetActive(false);
		Icon.gameObject.SetActive(false);
		Level.gameObject.SetActive(false);
		Strengthen.gameObject.SetActive(false);
		Grade.gameObject.SetActive(false);

		if (LeaderMark != null)
			LeaderMark.gameObject.SetActive(false);

		if (TempHeroMark != null)
			TempHeroMark.gameObject.SetActive(false);

		if (MaxUpgradeOutline != null)
			MaxUpgradeOutline.SetActive(false);

		mHeroData = null;
	}

	//--------------------------------------------------------
	// button click method
	//--------------------------------------------------------
	protected bool IsExistHero()
	{
		return mHeroData != null;
	}

	void OnHeroBoxClick()
	{
		if (!IsExistHero())
			return;

		ShowPopupCommonHeroInfo();
	}

	void ShowPopupCommonHeroInfo()
	{
		// Builds a hero with id -1, then copies in the level and strengthen from the last SetHero
		// call.
		cHeroInfo newHero				=	new cHeroInfo(-1, mHeroData);
		newHero.LevelInfo.Level				=	mLevel;
		newHero.UpgradeLevelInfo.mCurrStrengthenLevel = mStrengthen;

		GameObject	cs_common_herinfo_prefab	= LocalDefine.GetPopupPrefab("Popup_CommonHeroInfo");
		GameObject	cs_common_herinfo_object	= NGUITools.AddChild(UICamera.popupEventHandler.gameObject, cs_common_herinfo_prefab);

		cUICommonHeroInfo	cs_common_herinfo_popup		= cs_common_herinfo_object.GetComponent<cUICommonHeroInfo>();
		cs_common_herinfo_popup.SetData(newHero);
	}
}
