using UnityEngine;

/// <summary>
/// Hireable mercenary row showing the hero's icons, level, enhancement and gold cost, with a buy or
/// already-hired button.
/// </summary>
public class cUIGuildStruggleMercenaryListItem : cUIScrollListBase 
{
	public UISprite Attribute;					// 속성 아이콘
	public UITexture Icon;						// 영웅 아이콘
	public UISprite Grade;						// 등급 아이콘
	public UILabel Level;						// 레벨
	public UILabel LevelName;				    // 레벨 이름
	public UILabel Strengthen;					// 강화 레벨
	public UILabel HireCost;					// 용병 고용 비용

	public GameObject BuyButton;				// 구입버튼
	public GameObject AlreadyHireButton;        // 이미 고용 버튼(고용중입니다.)

	private tStruggleRegisteredHireSoldier.tSoldierInfo mHireSoldierInfo;

	public cUIBuyMercenaryGuildStruggle.BuyHireSoldierDelegate OnBuyButtonCallback;

	/// <summary>
	/// 아이템 정보 셋팅
	/// </summary>
	/// <param name="hire_soldier_info">용병 정보</param>
	public void SetData(tStruggleRegisteredHireSoldier.tSoldierInfo hire_soldier_info)
	{
		// 용병 정보 저장
		mHireSoldierInfo = hire_soldier_info;
		
		cHeroInfo hero_info = hire_soldier_info.hero;

		// 영웅 정보
		int hero_no 				= hero_info.hero_info_no;			// 영웅 정보 번호
		int hero_level				= hero_info.LevelInfo.Level;		// 영웅 레벨
		int hero_strengthen_level	= hero_info.UpgradeLevelInfo.mCurrStrengthenLevel;		// 영웅 강화 레벨
		int hero_costume_no 		= hero_info.CostumeInfo.costume_info_no;				// 입고 있는 코스튬 번호

		// 영웅 폼
		DataFormHero hero_form = GameData.Instance.mHeros.GetHero(hero_no);

		// 속성 아이콘
		Attribute.spriteName = cHeroInfo.getIconBattleType3((cBattleType.EBattleType)hero_form.battleType);

		// 캐릭터 아이콘
		Icon.mainTexture = Util.getFaceTex(hero_form, hero_costume_no);

		// 등급 아이콘
		int nGradeRange = Mathf.Clamp(hero_form.grade, 1, 6);
		Grade.spriteName = cHeroInfo.GetIconGrade(nGradeRange);
		Grade.MakePixelPerfect();

		// 레벨
		Level.text = LocalDefine.GetConcatString("Lv", hero_level);
		LevelName.text = LocalDefine.GetConcatString("Lv", hero_level, " ", hero_form.name);

		// 강화
		Strengthen.gameObject.SetActive(hero_strengthen_level > 0);
		Strengthen.text = LocalDefine.GetConcatString("+", hero_strengthen_level);
		
		// 용병 구입비용
		int n_hire_hero_gold = cGuildStruggleManager.Instance.MyInfo.GetHireSoldierCostByGold(hero_info.hero_data.grade);
		HireCost.text = n_hire_hero_gold.ToString("#,##0");

		// 고용여부
		var register_hire_ssoldier_data = cGuildStruggleManager.Instance.RegisterHireSoldier;
		bool is_my_hire = register_hire_ssoldier_data.IsMyHireSoldier(hire_soldier_info.hire_soldier_seq);

		// 고용 혹은 나의 고용을 보여준다.
		BuyButton.SetActive(!is_my_hire);
		AlreadyHireButton.SetActive(is_my_hire);
	}

	/// <summary>
	/// 용병 구입
	/// </summary>
	private void OnMercenaryBuyButton()
	{
		// Does nothing when no callback is assigned.
		if (OnBuyButtonCallback != null) {
			OnBuyButtonCallback(mHireSoldierInfo);
		}
	}
}
