/*
 * Draws the detail card for one costume or for the hero's basic look. SetData fills the icon,
 * name, five stat labels and price slots from the costume table. When cCostumeManager reports the
 * costume owned, it uses the user's copy instead, adding an enchant suffix and that copy's stats.
 * SetDefault shows the hero's face, a basic-look label and +0 stats.
 */
using UnityEngine;

public class cUICostumeItem : MonoBehaviour {
	public UISprite Icon;
	public UITexture BasicIcon;
	public UILabel Name;

	public GameObject HaveMark;

	public UILabel Status_HP;
	public UILabel Status_Str;
	public UILabel Status_Int;
	public UILabel Status_Def;
	public UILabel Status_Dex;
	
	/// <summary>
	/// These arrays are indexed in step with the costume's money_type and sale_cost entries.
	/// </summary>
	public UISprite[] MoneyType;
	public UILabel[] Cost;

	DataFormHero mHeroData;
	DataFormCostume mCostumeData;

	public void SetData(DataFormHero hero_data, DataFormCostume costume_data) {
		mHeroData = hero_data;
		mCostumeData = costume_data;

		BuildUI();
	}

	public void SetDefault(DataFormHero hero_Data) {
		mHeroData = hero_Data;
		mCostumeData = null;

		BuildEmptyUI();
	}

	void BuildEmptyUI() {
		Icon.gameObject.SetActive(false);
		BasicIcon.gameObject.SetActive(true);

		BasicIcon.mainTexture = Util.getFaceTex(mHeroData);
		Name.text = DataString.Get("UI_TEXT_BASIC_LOOK");
		Status_HP.text = "+0";
		Status_Str.text = "+0";
		Status_Int.text = "+0";
		Status_Def.text = "+0";
		Status_Dex.text = "+0";

		// The basic look always shows the owned mark.
		HaveMark.SetActive(true);
	}

	void BuildUI() {
		cCostumeManager Manager = cCostumeManager.Instance;

		Icon.gameObject.SetActive(true);
		BasicIcon.gameObject.SetActive(false);

		#region 공통 UI
		Icon.spriteName = mCostumeData.costume_icon;

		Name.text = mCostumeData.costume_name;
		
		bool isHaveCostume = Manager.IsHaveCostume(mCostumeData.costume_info_no);

		if (isHaveCostume) {
			tCostumeData costumeDataByUser = Manager.GetMyCostumeByInfoNo(mCostumeData.costume_info_no);
			if (costumeDataByUser.enchant_cnt > 0) {
				// A positive enchant count is appended after markup and "+", so enchant_cnt 2
				// makes the name end in "+2".
				Name.text = LocalDefine.GetConcatString(mCostumeData.costume_name, "<07fa46>+", costumeDataByUser.enchant_cnt);
			}

			// Owned costumes show the stats of the user's copy, which can differ from the table's
			// base values.
			Status_HP.text	= LocalDefine.GetConcatString("+", costumeDataByUser.HP);
			Status_Str.text = LocalDefine.GetConcatString("+", costumeDataByUser.STR);
			Status_Int.text = LocalDefine.GetConcatString("+", costumeDataByUser.INT);
			Status_Def.text = LocalDefine.GetConcatString("+", costumeDataByUser.DEF);
			Status_Dex.text = LocalDefine.GetConcatString("+", costumeDataByUser.DEX);
		}
		else {
			Status_HP.text	= LocalDefine.GetConcatString("+", mCostumeData._hp);
			Status_Str.text = LocalDefine.GetConcatString("+", mCostumeData._str);
			Status_Int.text = LocalDefine.GetConcatString("+", mCostumeData._int);
			Status_Def.text = LocalDefine.GetConcatString("+", mCostumeData._def);
			Status_Dex.text = LocalDefine.GetConcatString("+", mCostumeData._dex);
		}
		
		HaveMark.SetActive(isHaveCostume);
		#endregion


		#region 구매 UI
		SetMoneyUI();
		#endregion
	}

	void SetMoneyUI() {
		for (int i = 0; i < mCostumeData.money_type.Length; ++i) {
			switch (mCostumeData.money_type[i]) {
				case 1: MoneyType[i].spriteName = "cs_lobby_icon_money"; break;
				case 2: MoneyType[i].spriteName = "cs_lobby_icon_jewel"; break;
				case 5: MoneyType[i].spriteName = "cs_lobby_icon_dragon"; break;
				// An unknown money code clears the sprite, but its cost is still written.
				default: MoneyType[i].spriteName = string.Empty; break;
			}
			MoneyType[i].MakePixelPerfect();
			// "#,##0" adds group separators, so 12500 prints as "12,500" in an English culture.
			Cost[i].text = mCostumeData.sale_cost[i].ToString("#,##0");
		}
	}
}
