/*
 * Editor popup for one hero slot of a balance-test team, used after SetData selects the team and
 * index. Init copies the hero's base stats, its level-up pattern values and its status values into
 * input fields. Set writes the edited base stats, pattern number and level back to the hero.
 * Refresh runs Set and then Init, so the fields are reloaded after hero.Init runs again. Other
 * buttons delete the slot, make it the leader, or close the popup and redraw the lobby.
 */
using UnityEngine;

public class cBalanceTestHeroModifyUI : MonoBehaviour {
	public cBalanceTestLobby Lobby;

	public UISprite Icon;
	public UISprite Grade;
	public UILabel Name;

	public UIInput HeroInfoNo;
	public UIInput Level;
	public UIInput Weapon;
	public UIInput Armor;

	public UIInput BaseHP;
	public UIInput BaseSP;
	public UIInput BaseSTR;
	public UIInput BaseDEF;
	public UIInput BaseINT;
	public UIInput BaseDEX;
	public UIInput BaseSPD;
	public UIInput BaseCOUNTER;

	public UIInput LevelUpPatternInfoNo;
	public UIInput PatternHP;
	public UIInput PatternSP;
	public UIInput PatternSTR;
	public UIInput PatternDEF;
	public UIInput PatternINT;
	public UIInput PatternDEX;
	public UIInput PatternSPD;

	public UIInput LevelHP;
	public UIInput LevelSP;
	public UIInput LevelSTR;
	public UIInput LevelDEF;
	public UIInput LevelINT;
	public UIInput LevelDEX;
	public UIInput LevelSPD;
	public UIInput LevelCOUNTER;

	public UIInput EquipHP;
	public UIInput EquipSP;
	public UIInput EquipSTR;
	public UIInput EquipDEF;
	public UIInput EquipINT;
	public UIInput EquipDEX;
	public UIInput EquipSPD;
	public UIInput EquipCOUNTER;

	public UIInput FinalHP;
	public UIInput FinalSP;
	public UIInput FinalSTR;
	public UIInput FinalDEF;
	public UIInput FinalINT;
	public UIInput FinalDEX;
	public UIInput FinalSPD;
	public UIInput FinalCOUNTER;

	private cBalanceTestLobby.cBalanceTestTeam mTeam;
	private int mIndex;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Must be called before any button handler, because every handler indexes mTeam.HeroList with
	/// mIndex.
	/// </summary>
	public void SetData(cBalanceTestLobby.cBalanceTestTeam team, int index) {
		mTeam = team;
		mIndex = index;
		Init ();
	}

	private void Init() {
		// hero.Init and SetDefaultSkillLevel run before any field is filled, so the Final fields
		// read hero.status as it stands after those calls.
		cHeroInfo hero = mTeam.HeroList [mIndex];
		hero.Init ();
		hero.SetDefaultSkillLevel ();

		Name.text = hero.hero_data.name;
		Grade.spriteName = cHeroInfo.GetIconGrade (hero.hero_data.grade);
		Grade.MakePixelPerfect ();
		Icon.spriteName = hero.hero_data.face;

		HeroInfoNo.value = hero.hero_info_no.ToString ();
		Level.value = hero.LevelInfo.Level.ToString ();

		BaseHP.value = hero.hero_data.baseHp.ToString ();
		BaseSP.value = hero.hero_data.baseSp.ToString ();
		BaseSTR.value = hero.hero_data.baseStr.ToString ();
		BaseDEF.value = hero.hero_data.baseDef.ToString ();
		BaseINT.value = hero.hero_data.baseInt.ToString ();
		BaseDEX.value = hero.hero_data.baseDex.ToString ();
		BaseSPD.value = hero.hero_data.baseSpd.ToString ();
		BaseCOUNTER.value = hero.hero_data.baseCount.ToString ();

		// The pattern is looked up by the hero's levelUpPattern number, and the Pattern fields
		// show that table entry.
		DataFormLevelUpPattern pattern = GameData.Instance.mLevelUpParttern.Get (hero.hero_data.levelUpPattern);
		LevelUpPatternInfoNo.value = hero.hero_data.levelUpPattern.ToString ();
		PatternHP.value = pattern.hp.ToString ();
		PatternSP.value = pattern.sp.ToString ();
		PatternSTR.value = pattern.str.ToString ();
		PatternDEF.value = pattern.def.ToString ();
		PatternINT.value = pattern.intel.ToString ();
		PatternDEX.value = pattern.dex.ToString ();
		PatternSPD.value = pattern.spd.ToString ();

		FinalHP.value = hero.status.MAX_HP.ToString ();
		FinalSP.value = hero.status.SP_SPEED.ToString ();
		FinalSTR.value = hero.status.STR.ToString ();
		FinalDEF.value = hero.status.DEF.ToString ();
		FinalINT.value = hero.status.INT.ToString ();
		FinalDEX.value = hero.status.DEX.ToString ();
		FinalSPD.value = hero.status.SPD.ToString ();
		FinalCOUNTER.value = hero.status.COUNTER.ToString ();
	}

	private void Set() {
		cHeroInfo hero = mTeam.HeroList [mIndex];
		// A changed hero number replaces the slot with a new hero built from data and reloads the
		// form, discarding every other edit. For example, if the slot holds 101 and the field
		// reads 205, the slot becomes new cHeroInfo(-1, data for 205), and any base stat edits are
		// ignored.
		if (hero.hero_info_no != int.Parse (HeroInfoNo.value)) {
			mTeam.HeroList [mIndex] = new cHeroInfo (-1, cDataUtil.GetDataFormHero (int.Parse(HeroInfoNo.value)));
			Init();
			return;
		}

		// Edits are written straight into hero.hero_data. Any int.Parse that throws leaves the
		// assignments before it already applied.
		hero.hero_data.baseHp = int.Parse(BaseHP.value);
		hero.hero_data.baseSp = int.Parse(BaseSP.value);
		hero.hero_data.baseStr = int.Parse(BaseSTR.value);
		hero.hero_data.baseDef = int.Parse(BaseDEF.value);
		hero.hero_data.baseInt = int.Parse(BaseINT.value);
		hero.hero_data.baseDex = int.Parse(BaseDEX.value);
		hero.hero_data.baseSpd = int.Parse(BaseSPD.value);
		hero.hero_data.baseCount = int.Parse(BaseCOUNTER.value);
		hero.hero_data.levelUpPattern = int.Parse (LevelUpPatternInfoNo.value);
		hero.LevelInfo.Level = int.Parse (Level.value);
	}

	public void OnCloseButton() {
		Lobby.UpdateUI ();
		gameObject.SetActive (false);
	}
	public void OnDeleteButton() {
		mTeam.HeroList [mIndex] = null;
		Lobby.UpdateUI ();
		OnCloseButton ();
	}
	public void OnRefreshButton() {
		// Set must come before Init so the reload shows the edited values. If the hero number
		// changed, Set has already reloaded the form and Init runs a second time.
		Set();
		Init();
	}
	public void OnLeaderButton() {
		// Stores the same instance held in the slot, so later edits to this hero also apply to the
		// leader.
		mTeam.LeaderHero = mTeam.HeroList [mIndex];
	}
}
