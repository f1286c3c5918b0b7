using System;
using UnityEngine;

/// <summary>
/// One slot of a team panel. It shows the hero at Index in team A or team B, or an empty slot.
/// </summary>
public class cBalanceTestHeroUI : MonoBehaviour
{
	// is A Team or Not
	public bool IsATeam;

	/// <summary>
	/// This is the slot's position in the team's five-entry HeroList. It is passed to the lobby so
	/// the create and modify screens edit this same entry.
	/// </summary>
	public int Index;

	// Team UI
	public cBalanceTestTeamUI TeamUI;

	// Icon Image
	public UISprite Icon;

	// Grade Image
	public UISprite Grade;

	// Level
	public UILabel Level;

	// Name
	public UILabel Name;

	// Leader Icon Enable
	public UISprite LeaderIcon;

	// Hero
	private cHeroInfo mHero;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	// UI 셋팅
	// Set UI
	public void Init(cHeroInfo hero, bool isLeader)
	{
		// この英雄を記憶する
		mHero = hero;

		// UI
		BuildUI();

		// UI++
		LeaderIcon.gameObject.SetActive(isLeader);
	}

	// UI Build
	public void BuildUI()
	{
		// A null hero marks an empty slot. Every widget is hidden so the previous hero's data is
		// not left on screen.
		if (mHero == null)
		{
			Icon.gameObject.SetActive(false);
			Grade.gameObject.SetActive(false);
			Level.gameObject.SetActive(false);
			Name.gameObject.SetActive(false);
		}
		else
		{
			Icon.gameObject.SetActive(true);
			Grade.gameObject.SetActive(true);
			Level.gameObject.SetActive(true);
			Name.gameObject.SetActive(true);

			// Icon
			Icon.spriteName = mHero.hero_data.face;

			// Grade
			Grade.spriteName = cHeroInfo.GetIconGrade(mHero.hero_data.grade);
			// Resizes the widget to the new sprite, since grade sprites can differ in size.
			Grade.MakePixelPerfect();

			// Level
			Level.text = mHero.LevelInfo.Level.ToString();

			// Name
			Name.text = mHero.hero_data.name;
		}
	}

	// UI Click Event
	void OnItemClick()
	{
		if (mHero == null)
		{
			// 英雄選択を表示する
			// Show Hero Choise
			ShowHeroChoiseUI();
		}
		else
		{
			// 英雄編集を表示する
			// Show Hero Edit
			ShowHeroEditUI();
		}
	}

	// 英雄選択を表示する
	// Show Hero Choise
	void ShowHeroChoiseUI()
	{
		TeamUI.Lobby.ShowHeroCreateUI(IsATeam, Index);
	}

	// 英雄編集を表示する
	// Show Hero Edit
	void ShowHeroEditUI()
	{
		TeamUI.Lobby.ShowHeroModifyUI(IsATeam, Index);
	}
}
