using UnityEngine;

public class cBalanceTestLobby : MonoBehaviour
{
	// キャラクターアトラス
	public UIAtlas character_atlas;

	// 天賦UI
	public cBalanceTestTalentUI TalentUI;

	// A Team
	public cBalanceTestTeamUI ATeamUI;

	// B Team
	public cBalanceTestTeamUI BTeamUI;

	// A Team
	private cBalanceTestTeam ATeam = new cBalanceTestTeam();

	// B Team
	private cBalanceTestTeam BTeam = new cBalanceTestTeam();
	
	// Hero Create UI
	public cBalanceTestHeroCreateUI HeroCreateUI;

	// Hero Modify UI
	public cBalanceTestHeroModifyUI HeroModifyUI;

	//　レベル
	public UIInput LevelInput;
		
	/// <summary>
	/// The atlas and game data are set before any panel is built. Keep this order.
	/// </summary>
	void Awake()
	{
		// キャラクターアトラス
		DataFormHero.temp_icon_atlas = character_atlas;
		
		// Load
		GameData.Instance.Load(null);

		// TalentUI.Init must finish before TalentUI's own Start runs, because Start uses the item
		// arrays that Init fills. Start runs only when the panel is first shown.
		TalentUI.Init();
		ATeamUI.Init(ATeam);
		BTeamUI.Init(BTeam);

	}

	// Use this for initialization
	void Start ()
	{
		// The panels are hidden only after Awake has initialised them. Each one opens on demand.
		TalentUI.gameObject.SetActive(false);
		HeroCreateUI.gameObject.SetActive(false);
		HeroModifyUI.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	// UIを更新する
	// Update UI
	public void UpdateUI()
	{
		ATeamUI.Init(ATeam);
		BTeamUI.Init(BTeam);
	}

	// Aチーム天賦を表示する
	// Show Team A Talent
	void OnATeamShowTalent()
	{
		ShowTalent(ATeam);
	}

	// Bチーム天賦を表示する
	// Show Team B Talent
	void OnBTeamShowTalent()
	{
		ShowTalent(BTeam);
	}

	//　レベル変更ボタン
	void OnLevelChangeButton()
	{
		// Empty or non-numeric input makes int.Parse throw before any hero is changed. Any number
		// that parses, including zero or a negative, is written unchanged.
		int level = int.Parse(LevelInput.value);

		// Aチーム
		for (int i = 0; i < ATeam.HeroList.Length; i++)
		{
			// Empty slots are null and are skipped.
			if (ATeam.HeroList[i] != null)
			{
				ATeam.HeroList[i].LevelInfo.Level = level;
			}
		}

		// Bチーム
		for (int i = 0; i < BTeam.HeroList.Length; i++)
		{
			if (BTeam.HeroList[i] != null)
			{
				BTeam.HeroList[i].LevelInfo.Level = level;
			}
		}

		// UI++
		UpdateUI();
	}

	// スタートボタン
	void OnStartButton()
	{
	}

	// チーム天賦情報を表示する
	// Show Team Talent
	public void ShowTalent(cBalanceTestTeam team)
	{
		// 天賦マネージャー
		TalentUI.TalentManager = team.TalentManager;

		// 天賦UI++
		TalentUI.UpdateData();
		// The team's own manager object has just been assigned, not a copy. The refresh shows that
		// team, and upgrades made on the panel go straight into it.
		TalentUI.UpdateText();

		TalentUI.gameObject.SetActive(true);
	}

	// 英雄選択を表示する
	// Show HeroList Create
	public void ShowHeroCreateUI(bool isATeam, int index)
	{
		// The screen receives the team object itself plus the slot index, so it writes into that
		// team's array.
		HeroCreateUI.SetData(isATeam ? ATeam : BTeam, index);
		HeroCreateUI.gameObject.SetActive(true);
	}

	// 英雄編集を表示する
	// Show Hero Modify
	public void ShowHeroModifyUI(bool isATeam, int index)
	{
		HeroModifyUI.SetData(isATeam ? ATeam : BTeam, index);
		HeroModifyUI.gameObject.SetActive(true);
	}

	// Balanceテストチーム
	public class cBalanceTestTeam
	{
		// 選ばれた英雄たち(可変は禁止。足りなければnullで入れる)
		// The Chosen(Change is prohibited. it will enter if null)
		public cHeroInfo[] HeroList;

		// リーダー英雄
		public cHeroInfo LeaderHero;

		// 天賦マネージャー
		public cTalentManager TalentManager = new cTalentManager();

		// コンストラクター
		public cBalanceTestTeam()
		{
			// Each team starts with five null slots and no leader. Init clears both but keeps the
			// talent manager.
			Init();
		}

		// 初期化
		public void Init()
		{
			// リスト
			HeroList = new cHeroInfo[5];

			// リーダー英雄
			LeaderHero = null;
		}
	}
}
