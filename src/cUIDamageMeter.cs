/*
 * Shows the end-of-battle damage summary for both teams, using totals and per-slot heroes from
 * cDamageMeterManager. SetData fills the two side headers, then per-hero damage rows and per-hero
 * action-count rows, and opens on the damage view. Row slot i shows the team's hero at index i, or
 * a placeholder when that hero is null. The damage and battle detail views are two parents toggled
 * so that one is active at a time.
 */
using UnityEngine;

public class cUIDamageMeter : PopupBase
{
	public GameObject DamageInfoParent;
	public GameObject BattleDetailParent;
	public cResultUI AttackerResultInfo;
	public cResultUI DefenderResultInfo;
	public cDamageUI[] AttackerDamageUI;
	public cDamageUI[] DefenderDamageUI;
	public cBattleDetailUI[] AttackerBattleDetailUI;
	public cBattleDetailUI[] DefenderBattleDetailUI;


	#region Member Field.

	/// <summary>
	/// Header for one side: the name with its level, the team's total damage, and a win or lose
	/// marker.
	/// </summary>
	[System.Serializable]
	public class cResultUI
	{
		public UILabel	LevelName;
		public UILabel	TotalDamage;
		public GameObject	Win;
		public GameObject	Lose;

		public void BuildUI( int level, string nick_name, long total_damage, bool is_win )
		{
			// A level of 0 or below shows the nickname alone; otherwise level 12 gives "Lv12 "
			// followed by the nickname.
			if ( level <= 0 )
			{
				this.LevelName.text = nick_name;
			}
			else
			{
				this.LevelName.text = LocalDefine.GetConcatString( "Lv", level, " ", nick_name );
			}

			// Uses the current culture's group separator; for example, 1234567 shows as 1,234,567
			// under English formatting.
			this.TotalDamage.text = total_damage.ToString( "#,##0" );
			// Win and Lose are set as opposites, so only one shows.
			this.Win.SetActive( is_win );
			this.Lose.SetActive( !is_win );
		}
	}	// cResultUI

	/// <summary>
	/// One hero's damage row. BuildUI shows the hero and SetNoneUI shows the empty placeholder.
	/// </summary>
	[System.Serializable]
	public class cDamageUI
	{
		public GameObject	HeroUIParent;
		public GameObject	NoneParent;
		public GameObject	InfoParent;
		public UITexture	HeroIcon;
		public UISprite		Grade;
		public UILabel		Strengthen;
		public UILabel		LevelName;
		public UILabel		Damage;
		public UIProgressBar	DamageBar;
		public UILabel		DamagePercent;

		public void BuildUI( cHeroInfo hero_info, bool is_attacker_team )
		{
			this.HeroUIParent.SetActive( true );
			this.NoneParent.SetActive( false );
			this.InfoParent.SetActive( true );

			this.HeroIcon.mainTexture = Util.getFaceTex( hero_info.hero_data, hero_info.CostumeInfo.costume_info_no );
			this.Grade.spriteName = cHeroInfo.GetIconGrade( hero_info.hero_data.grade );
			this.Grade.MakePixelPerfect();
			// The scale is set after MakePixelPerfect and shrinks the grade icon to 0.8 in x and
			// y.
			this.Grade.transform.localScale = new Vector3( 0.8f, 0.8f, 0.0f );

			int curr_strengthen_level = hero_info.LevelInfo.currStrengthenLevel;

			// The strengthen label shows +N only for levels above 0 and is hidden otherwise.
			if ( curr_strengthen_level > 0 )
			{
				this.Strengthen.gameObject.SetActive( true );
				this.Strengthen.text = LocalDefine.GetConcatString( "+", curr_strengthen_level );
			}
			else
			{
				this.Strengthen.gameObject.SetActive( false );
			}

			this.LevelName.text = LocalDefine.GetConcatString( "Lv", hero_info.LevelInfo.Level, " ", hero_info.hero_data.mRealName );

			long damage = hero_info.DamageMeter.TotalDamage;
			this.Damage.text = damage.ToString( "#,##0" );

			float bar_value = 0.0f;

			// Zero damage keeps the bar at 0 without dividing by the team total.
			if ( damage > 0 )
			{
				// Share of the hero's own team total: 250 out of 1000 gives 0.25.
				if ( is_attacker_team )
				{
					bar_value = (float)damage / (float)cDamageMeterManager.Instance.GetAttackerTeamTotalDamage();
				}
				else
				{
					bar_value = (float)damage / (float)cDamageMeterManager.Instance.GetDefenderTeamTotalDamage();
				}
			}

			this.DamageBar.value = bar_value;
			// The % format multiplies by 100 and keeps up to two decimals, so 0.25 shows 25% and
			// 0.1234 shows 12.34%.
			this.DamagePercent.text = bar_value.ToString( "0.##%" );
		}

		public void SetNoneUI()
		{
			this.HeroUIParent.SetActive( false );
			this.NoneParent.SetActive( true );
			this.InfoParent.SetActive( false );
		}
	}	// cDamageUI

	/// <summary>
	/// One hero's action-count row in the battle detail view, with the same header layout as the
	/// damage row.
	/// </summary>
	[System.Serializable]
	public class cBattleDetailUI
	{
		public GameObject	HeroUIParent;
		public GameObject	NoneParent;
		public GameObject	InfoParent;
		public UITexture	HeroIcon;
		public UISprite		Grade;
		public UILabel		Strengthen;
		public UILabel		NormalAttack;
		public UILabel		ActiveSkill;
		public UILabel		AutoSkill;
		public UILabel		Evasion;
		public UILabel		CounterAttack;
		public UILabel		DoubleAttack;

		public void BuildUI( cHeroInfo hero_info )
		{
			this.HeroUIParent.SetActive( true );
			this.NoneParent.SetActive( false );
			this.InfoParent.SetActive( true );

			this.HeroIcon.mainTexture = Util.getFaceTex( hero_info.hero_data, hero_info.CostumeInfo.costume_info_no );
			this.Grade.spriteName = cHeroInfo.GetIconGrade( hero_info.hero_data.grade );
			this.Grade.MakePixelPerfect();
			this.Grade.transform.localScale = new Vector3( 0.8f, 0.8f, 0.0f );

			int curr_strengthen_level = hero_info.LevelInfo.currStrengthenLevel;

			if ( curr_strengthen_level > 0 )
			{
				this.Strengthen.gameObject.SetActive( true );
				this.Strengthen.text = LocalDefine.GetConcatString( "+", curr_strengthen_level );
			}
			else
			{
				this.Strengthen.gameObject.SetActive( false );
			}

			// Each count is shown as a plain integer from the hero's damage meter.
			this.NormalAttack.text = hero_info.DamageMeter.NormalAttackCount.ToString();
			this.ActiveSkill.text = hero_info.DamageMeter.ActiveSkillCount.ToString();
			this.AutoSkill.text = hero_info.DamageMeter.AutoSkillCount.ToString();
			this.Evasion.text = hero_info.DamageMeter.EvasionCount.ToString();
			this.CounterAttack.text = hero_info.DamageMeter.CounterAttackCount.ToString();
			this.DoubleAttack.text = hero_info.DamageMeter.DoubleAttackCount.ToString();
		}

		public void SetNoneUI()
		{
			this.HeroUIParent.SetActive( false );
			this.NoneParent.SetActive( true );
			this.InfoParent.SetActive( false );
		}
	}	// cBattleDetailUI

	#endregion	// Member Field.




	/// <summary>
	/// Builds all three sections, then shows the damage view first.
	/// </summary>
	public void SetData(
		bool is_attacker_team_win,
		int attacker_level, string attacker_nick_name,
		int defender_level, string defender_nick_name
	)
	{
		this.BuildResultInfoUI( is_attacker_team_win, attacker_level, attacker_nick_name, defender_level, defender_nick_name );
		this.BuildDamageInfoUI();
		this.BuildBattleDetailUI();

		this.OnDamageInfo();
	}

	private void BuildResultInfoUI
	(
		bool is_attacker_team_win,
		int attacker_level, string attacker_nick_name,
		int defender_level, string defender_nick_name
	)
	{
		// is_attacker_team_win drives both headers, with the defender getting its negation, so one
		// side shows Win and the other Lose.
		long attacker_team_total_damage = cDamageMeterManager.Instance.GetAttackerTeamTotalDamage();
		this.AttackerResultInfo.BuildUI( attacker_level, attacker_nick_name, attacker_team_total_damage, is_attacker_team_win );

		long defender_team_total_damage = cDamageMeterManager.Instance.GetDefenderTeamTotalDamage();
		this.DefenderResultInfo.BuildUI( defender_level, defender_nick_name, defender_team_total_damage, !is_attacker_team_win );
	}	// BuildResultInfoUI()

	private void BuildDamageInfoUI()
	{
		cDamageMeterManager damage_meter_manager = cDamageMeterManager.Instance;

		// Slot i is bound to attacker hero i; a null hero shows the placeholder.
		for ( int i = 0; i < this.AttackerDamageUI.Length; ++i )
		{
			cHeroInfo hero_info = damage_meter_manager.GetAttackerTeamHero( i );

			if ( hero_info == null )
			{
				this.AttackerDamageUI[i].SetNoneUI();
			}
			else
			{
				this.AttackerDamageUI[i].BuildUI( hero_info, true );
			}
		}	// for

		// Defender rows pass false, so their bars use the defender team's total.
		for ( int i = 0; i < this.DefenderDamageUI.Length; ++i )
		{
			cHeroInfo hero_info = damage_meter_manager.GetDefenderTeamHero( i );

			if ( hero_info == null )
			{
				this.DefenderDamageUI[i].SetNoneUI();
			}
			else
			{
				this.DefenderDamageUI[i].BuildUI( hero_info, false );
			}
		}	// for
	}	// BuildDamageInfoUI()

	private void BuildBattleDetailUI()
	{
		cDamageMeterManager damage_meter_manager = cDamageMeterManager.Instance;

		// Uses the same slot-to-hero binding as the damage rows, so both views list heroes in the
		// same order.
		for ( int i = 0; i < this.AttackerBattleDetailUI.Length; ++i )
		{
			cHeroInfo hero_info = damage_meter_manager.GetAttackerTeamHero( i );

			if ( hero_info == null )
			{
				this.AttackerBattleDetailUI[i].SetNoneUI();
			}
			else
			{
				this.AttackerBattleDetailUI[i].BuildUI( hero_info );
			}
		}	// for

		for ( int i = 0; i < this.DefenderBattleDetailUI.Length; ++i )
		{
			cHeroInfo hero_info = damage_meter_manager.GetDefenderTeamHero( i );

			if ( hero_info == null )
			{
				this.DefenderBattleDetailUI[i].SetNoneUI();
			}
			else
			{
				this.DefenderBattleDetailUI[i].BuildUI( hero_info );
			}
		}	// for
	}	// BuildBattleDetailUI()

	/// <summary>
	/// Shows the damage view and hides battle detail.
	/// </summary>
	private void OnDamageInfo()
	{
		this.DamageInfoParent.SetActive( true );
		this.BattleDetailParent.SetActive( false );
	}	// OnDamageInfo()

	/// <summary>
	/// Reverse of OnDamageInfo: shows battle detail and hides the damage view.
	/// </summary>
	private void OnBattleDetail()
	{
		this.DamageInfoParent.SetActive( false );
		this.BattleDetailParent.SetActive( true );
	}	// OnBattleDetail()
}
