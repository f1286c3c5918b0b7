/*
 * Fills one entry of a hero list on the costume screen. It shows the hero's face, New, Sale,
 * LimitPeriod and EndSale marks from cCostumeManager, and an owned-costume mark. An Alpha overlay
 * stays on unless the user owns a hero with the same character_no. OnCostumeDetail picks the
 * user's best matching hero, makes it cCostumeManager's selected hero and opens the cUICostumeHero
 * popup for it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class cUICostumeHeroListItem : cUIScrollListBase {
	public UITexture HeroIcon;

	public GameObject Alpha;
	public GameObject NewMark;
	public GameObject SaleMark;
	public GameObject LimitPeriodMark;
	public GameObject EndSaleMark;
	public GameObject HaveMark;

	DataFormHero mHeroData;

	public void SetData(DataFormHero hero_data) {
		mHeroData = hero_data;
		BuildUI();
	}

	void BuildUI() {
		HeroIcon.mainTexture = Util.getFaceTex(mHeroData);
		Alpha.SetActive(true);

		bool isNew = cCostumeManager.Instance.IsShowMark(mHeroData.character_no, DataCostume.ETagType.New);
		bool isSale = cCostumeManager.Instance.IsShowMark(mHeroData.character_no, DataCostume.ETagType.Sale);
		bool isLimitPeriod = cCostumeManager.Instance.IsShowMark(mHeroData.character_no, DataCostume.ETagType.LimitPeriod);
		bool isEndSale = cCostumeManager.Instance.IsShowMark(mHeroData.character_no, DataCostume.ETagType.EndSale);

		// Costume
		bool isHaveHero = false;
		// The character counts as owned once any of its costumes is owned, and the loop stops at
		// the first one.
		List<DataFormCostume> mCostumeList = GameData.Instance.mCostume.ToListByBaseHeroInfo(mHeroData.character_no);
		for (int i=0; i<mCostumeList.Count; ++i) {
			if (cCostumeManager.Instance.IsHaveCostume(mCostumeList[i].costume_info_no)) {
				isHaveHero = true;
				break;
			}
		}

		// enable
		NewMark.SetActive(isNew);
		SaleMark.SetActive(isSale);
		LimitPeriodMark.SetActive(isLimitPeriod);

		// HaveMark gives way to the New, Sale and LimitPeriod marks. EndSale hides once any
		// costume is owned.
		if (!(isNew || isSale || isLimitPeriod)) {
			HaveMark.SetActive(isHaveHero);
		}
		else {
			HaveMark.SetActive(false);
		}

		if (!isHaveHero) {
			EndSaleMark.SetActive(isEndSale);
		}
		else {
			EndSaleMark.SetActive(false);
		}

		// alpha
		List<cHeroInfo> mineHeroList = GlobalData.Instance.UserInfo.GetAllHeros();
		// Alpha was switched on above and is cleared if any owned hero shares the character_no.
		for (int i = 0; i < mineHeroList.Count; ++i) {
			if (mHeroData.character_no == mineHeroList[i].hero_data.character_no) {
				Alpha.SetActive(false);
			}
		}
	}

	void OnCostumeDetail() {
		// Heroes wearing a costume come first, then higher grade, higher level, higher strengthen
		// level, and finally lower hero_no. For example, an unclothed grade 6 hero ranks below a
		// clothed grade 3 hero.
		var heroInfoList = GlobalData.Instance.UserInfo.GetHeroListWithBaseInfoNo(mHeroData.character_no)
							.OrderByDescending(hero => hero.CostumeInfo.costume_info_no > 0)
							.ThenByDescending(hero => hero.hero_data.grade)
							.ThenByDescending(hero => hero.LevelInfo.Level)
							.ThenByDescending(hero => hero.LevelInfo.currStrengthenLevel)
							.ThenBy(hero => hero.hero_no);
		List<cHeroInfo> heroInfoListSort = heroInfoList.ToList();
		if (heroInfoListSort.Count > 0) {
			cCostumeManager.Instance.SetSelectHero(heroInfoListSort[0]);
		}
		else {
			cCostumeManager.Instance.SetSelectHero(null);
		}
		
		GameObject resource = LocalDefine.GetPopupPrefab("Popup_CostumeHero");
		GameObject popup	= NGUITools.AddChild(null, resource);
		cUICostumeHero script = popup.GetComponent<cUICostumeHero>();
		// With no owned hero of this character, the popup opens on the basic look with no selected
		// hero, so the wear buttons stay hidden.
		if (cCostumeManager.Instance.IsSelectHero) {
			script.SetData(cCostumeManager.Instance.SelectHero.hero_data, cCostumeManager.Instance.SelectHero.CostumeInfo.costume_info_no);
		}
		else {
			script.SetData(mHeroData);
		}
		
	}
}
