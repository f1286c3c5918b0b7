/*
 * Boss panel for dragon stages and raids. An Init method sets the boss portrait from the mHugeBoss
 * table and, for guild and global raids, starts a countdown label. A SetGauge method finds the
 * boss in the enemy team and moves the HP bar to its current fraction. mPreValue is shared by
 * every SetGauge method and stops repeated calls from replaying the gauge when HP has not changed.
 * A list of icon names fills the fixed BossAdditiveIcons slots in order.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIBossInfo : MonoBehaviour 
{
	public UIProgressBar HPBar = null;
	public UISprite BossIcon = null;

	public GameObject GaugeEffect = null;

	public GameObject TimeParent = null;
	public UILabel Time = null;

	public UISprite[] BossAdditiveIcons = null;
	/// <summary>
	/// Last HP value drawn. Starting at -1 lets the first SetGauge call pass the unchanged-HP check
	/// for any other HP.
	/// </summary>
	private long mPreValue = -1;

	// 보스 추가 정보 아이콘
	private List<string> m_listAdditiveIconNames = new List<string>();

	void Awake()
	{
		if (this.TimeParent != null)
			this.TimeParent.SetActive(false);

		// The name list is empty at this point, so every icon slot starts hidden.
		this.UpdateAdditiveIcon();
	}

	private void TimeUpdate()
	{
		// The remaining time is the huge_raid_boss_play_time constant minus the elapsed battle
		// time, truncated to int, so 300 - 12.7 gives 287. The raid Init methods call this by name
		// through InvokeRepeating.
		this.Time.text = UIUtil.GetTimeStringMMSS((int)(cDataUtil.GetConstant("huge_raid_boss_play_time") - cBattleTimer.ElapseTime));
	}

	void Update()
	{

	}

	public void AddAdditiveIcons(string iconName)
	{
		this.m_listAdditiveIconNames.Add(iconName);
		this.UpdateAdditiveIcon();
	}

	public void RemoveAdditiveIcons(string iconName)
	{
		// Remove drops only the first matching name, so an icon added twice needs two removals
		// before it disappears.
		this.m_listAdditiveIconNames.Remove(iconName);
		this.UpdateAdditiveIcon();

	}

	private void UpdateAdditiveIcon()
	{
		for (int i = 0; i < this.BossAdditiveIcons.Length; i++)
		{
			// Slot i shows the i-th name. Names beyond the slot count stay in the list, unshown,
			// until earlier names are removed.
			if (this.m_listAdditiveIconNames.Count > i)
			{
				this.BossAdditiveIcons[i].gameObject.SetActive(true);
				LocalDefine.ChangeSprite(this.BossAdditiveIcons[i], this.m_listAdditiveIconNames[i]);
			}
			else
			{
				this.BossAdditiveIcons[i].gameObject.SetActive(false);
			}
		}
	}

	public void InitWithNoramlDarkDragon()
	{
		string iconName = "cs_boss_face_";
		int bossMonsterNo = cNormalBCLoader.DARK_DRAGON_INFO_NO;

		DataFormHero bossData = GameData.Instance.mHugeBoss.GetHero(bossMonsterNo);

		// The portrait sprite is the fixed prefix plus the boss's avaid. MakePixelPerfect then
		// resizes the widget to that sprite.
		this.BossIcon.spriteName = iconName + bossData.avaid;
		this.BossIcon.MakePixelPerfect();

		if (this.TimeParent != null)
			this.TimeParent.SetActive(false);
	}

	public void InitWithNoramlRedDragon()
	{
		string iconName = "cs_boss_face_";
		int bossMonsterNo = cNormalBCLoader.RED_DRAGON_INFO_NO;

		DataFormHero bossData = GameData.Instance.mHugeBoss.GetHero(bossMonsterNo);

		this.BossIcon.spriteName = iconName + bossData.avaid;
		this.BossIcon.MakePixelPerfect();

		if (this.TimeParent != null)
			this.TimeParent.SetActive(false);
	}

	public void InitWithNormalBlueDragon()
	{
		string iconName = "cs_boss_face_";
		int bossMonsterNo = cNormalBCLoader.BLUE_DRAGON_INFO_NO;
		
		DataFormHero bossData = GameData.Instance.mHugeBoss.GetHero(bossMonsterNo);
		
		this.BossIcon.spriteName = iconName + bossData.avaid;
		this.BossIcon.MakePixelPerfect();

        if (this.TimeParent != null)
            this.TimeParent.SetActive(false);
	}

	public void InitWithGuildRaid()
	{
		string iconName = "cs_boss_face_";
		int bossInfoNo = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;

		DataFormHero bossData = GameData.Instance.mHugeBoss.GetHero(bossInfoNo);

		this.BossIcon.spriteName = iconName + bossData.avaid;
		this.BossIcon.MakePixelPerfect();
		this.BossIcon.transform.localPosition = new Vector3(-526f, 273f, 0f);

		if(this.TimeParent != null)
		{
			this.TimeParent.SetActive(true);
			// After a 0.5 s delay, TimeUpdate refreshes the countdown every 0.5 s. The method is
			// found by its name string.
			this.InvokeRepeating("TimeUpdate", 0.5f, 0.5f);
		}
	}

	public void InitWithFriendRaid()
	{
		string iconName = "cs_boss_face_";
		int bossInfoNo = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;

		DataFormHero bossData = GameData.Instance.mHugeBoss.GetHero(bossInfoNo);

		this.BossIcon.spriteName = iconName + bossData.avaid;
		this.BossIcon.MakePixelPerfect();
		// Friend raids place the portrait at a different x and keep the countdown hidden.
		this.BossIcon.transform.localPosition = new Vector3(-540f, 273f, 0f);

		if (this.TimeParent != null)
			this.TimeParent.SetActive(false);
	}

	public void InitWithGlobalRaid()
	{
		string iconName = "cs_boss_face_";
		int bossInfoNo = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;
        
		DataFormHero bossData = GameData.Instance.mHugeBoss.GetHero(bossInfoNo);

		this.BossIcon.spriteName = iconName + bossData.avaid;
		this.BossIcon.MakePixelPerfect();
		this.BossIcon.transform.localPosition = new Vector3(-526f, 273f, 0f);

		if(this.TimeParent != null)
		{
			this.TimeParent.SetActive(true);
			this.InvokeRepeating("TimeUpdate", 0.5f, 0.5f);
		}
	}

	public void InitTutorialRaid(cHeroInfo boss)
	{
		string iconName = "cs_boss_face_";
		DataFormHero bossData = boss.hero_data;
		
		this.BossIcon.spriteName = iconName + bossData.avaid;
		this.BossIcon.MakePixelPerfect();
		this.BossIcon.transform.localPosition = new Vector3(-526f, 273f, 0f);

		if (this.TimeParent != null)
			this.TimeParent.SetActive(false);
	}

	public void SetGaugeWithNormalDarkDragon(bool immediately)
	{
		if (cBattleView.ViewInstance == null)
			return;

        DataFormStage stage = GlobalStageSetting.Instance().GetStage();

        // Any of the three dragon stages is accepted, not only the dark dragon stage. Other stages
        // leave the gauge as it is.
        if (!this.IsBossDragonStage(stage.stage_info_no))
            return;

        cTeamInfo enemy = cBattleView.ViewInstance.BattleController.Core.EnemyTeam;
        List<cHeroInfo> enemys = enemy.GetHeroList();

        // The boss comes from a fixed GetHero(1, 1) lookup, not from a BossType search as in the
        // raid methods.
        cHeroInfo boss = enemy.GetHero(1, 1);
        if (boss == null)
            return;

        float hp = (float)boss.status.HP / (float)boss.status.MAX_HP;

		// Raw HP is compared, so a call with the same HP returns before the effect moves or the
		// tweens restart.
		if (this.mPreValue == boss.status.HP)
			return;

		this.mPreValue = boss.status.HP;

        UITweener[] tween = this.GaugeEffect.GetComponentsInChildren<UITweener>();

		// The effect marks the bar's current end. Its x is the foreground's local x plus width
		// times fraction, so width 400 at 25% HP moves it 100 units right.
		float value = this.HPBar.foregroundWidget.width * hp;

		Vector3 bar_pos = this.HPBar.foregroundWidget.transform.localPosition;
		bar_pos.x += value;

		this.GaugeEffect.transform.localPosition = bar_pos;
   
		for (int i = 0; i < tween.Length; i++)
		{
			// Resetting before PlayForward replays each child tween from its start on every change
			// of HP.
			tween[i].ResetToBeginning();
			tween[i].PlayForward();
		}
        
        if (immediately == true)
        {
            this.UpdateGauge(hp);
        }
        else
        {
            float prev = this.HPBar.value;
            
            // Stopping first keeps an earlier 0.2 s tween from still writing to the bar. ValueTo
            // then animates from the bar's current value to the new fraction and calls UpdateGauge
            // on this object at each step.
            iTween.Stop(HPBar.gameObject);
            iTween.ValueTo(HPBar.gameObject,
                           iTween.Hash("from", prev, "to", hp, "time", 0.2f, "onupdatetarget", this.gameObject, "onupdate", "UpdateGauge"));
        }
    }

    bool IsBossDragonStage(int stage_info_no)
    {
        int[] dragons = new int[] { cNormalBCLoader.DARK_DRAGON_STAGE, cNormalBCLoader.RED_DRAGON_STAGE, cNormalBCLoader.BLUE_DRAGON_STAGE };

        for (int i = 0; i < dragons.Length; i++)
        {
            if (dragons[i] == stage_info_no)
                return true;
        }
        return false;
    }

	public void SetGaugeWithFriendRaid(bool immediately)
	{
		if (cBattleView.ViewInstance == null)
			return;

		cTeamInfo enemy = cBattleView.ViewInstance.BattleController.Core.EnemyTeam;
		List<cHeroInfo> enemys = enemy.GetHeroList();

		cHeroInfo boss = null;
		for (int i = 0; i < enemys.Count; i++)
		{
			// The first enemy whose BossType is Boss is used. If no enemy matches, the gauge stays
			// as it is.
			if (enemys[i].BossType == cHeroInfo.EBossType.Boss)
			{
				boss = enemys[i];
				break;
			}
		}

		if (boss == null)
			return;

		float hp = (float)boss.status.HP / (float)boss.status.MAX_HP;

		if (this.mPreValue == boss.status.HP)
			return;

		this.mPreValue = boss.status.HP;

		UITweener[] tween = this.GaugeEffect.GetComponentsInChildren<UITweener>();

		float value = this.HPBar.foregroundWidget.width * hp;

		Vector3 bar_pos = this.HPBar.foregroundWidget.transform.localPosition;
		bar_pos.x += value;

		this.GaugeEffect.transform.localPosition = bar_pos;
		
		for (int i = 0; i < tween.Length; i++)
		{
			tween[i].ResetToBeginning();
			tween[i].PlayForward();
		}

		if (immediately == true)
		{
			this.UpdateGauge(hp);
		}
		else
		{
			float prev = this.HPBar.value;
			
			iTween.Stop(HPBar.gameObject);
			iTween.ValueTo(HPBar.gameObject,
			               iTween.Hash("from", prev, "to", hp, "time", 0.2f, "onupdatetarget", this.gameObject, "onupdate", "UpdateGauge"));
		}
	}

	public void SetGaugeWithGuildRaid(bool immediately)
	{
		if (cBattleView.ViewInstance == null)
			return;

		cTeamInfo enemy = cBattleView.ViewInstance.BattleController.Core.EnemyTeam;
		List<cHeroInfo> enemys = enemy.GetHeroList();

		cHeroInfo boss = null;
		for (int i = 0; i < enemys.Count; i++)
		{
			// Guild raids and global raids look for HugeBoss instead of Boss.
			if (enemys[i].BossType == cHeroInfo.EBossType.HugeBoss)
			{
				boss = enemys[i];
				break;
			}
		}

		if (boss == null)
			return;

		float hp = (float)boss.status.HP / (float)boss.status.MAX_HP;

		if (this.mPreValue == boss.status.HP)
			return;

		this.mPreValue = boss.status.HP;
		
		UITweener[] tween = this.GaugeEffect.GetComponentsInChildren<UITweener>();
		
		float value = this.HPBar.foregroundWidget.width * hp;
		
		Vector3 bar_pos = this.HPBar.foregroundWidget.transform.localPosition;
		bar_pos.x += value;
		
		// Unlike the dragon and friend raid paths, this one moves the gauge effect without
		// replaying its tweens.
		this.GaugeEffect.transform.localPosition = bar_pos;
		
		if (immediately == true)
		{
			this.UpdateGauge(hp);
		}
		else
		{
			float prev = this.HPBar.value;
			
			iTween.Stop(HPBar.gameObject);
			iTween.ValueTo(HPBar.gameObject,
			               iTween.Hash("from", prev, "to", hp, "time", 0.2f, "onupdatetarget", this.gameObject, "onupdate", "UpdateGauge"));
		}
	}

	public void SetGaugeWithGlobalRaid(bool immediately)
	{
		if (cBattleView.ViewInstance == null)
			return;
		
		cTeamInfo enemy = cBattleView.ViewInstance.BattleController.Core.EnemyTeam;
		List<cHeroInfo> enemys = enemy.GetHeroList();
		
		cHeroInfo boss = null;
		for (int i = 0; i < enemys.Count; i++)
		{
			if (enemys[i].BossType == cHeroInfo.EBossType.HugeBoss)
			{
				boss = enemys[i];
				break;
			}
		}
		
		if (boss == null)
			return;
		
		float hp = (float)boss.status.HP / (float)boss.status.MAX_HP;
		
		if (this.mPreValue == boss.status.HP)
			return;
		
		this.mPreValue = boss.status.HP;
		
		UITweener[] tween = this.GaugeEffect.GetComponentsInChildren<UITweener>();
		
		float value = this.HPBar.foregroundWidget.width * hp;
		
		Vector3 bar_pos = this.HPBar.foregroundWidget.transform.localPosition;
		bar_pos.x += value;
		
		this.GaugeEffect.transform.localPosition = bar_pos;
		
		if (immediately == true)
		{
			this.UpdateGauge(hp);
		}
		else
		{
			float prev = this.HPBar.value;
			
			iTween.Stop(HPBar.gameObject);
			iTween.ValueTo(HPBar.gameObject,
			               iTween.Hash("from", prev, "to", hp, "time", 0.2f, "onupdatetarget", this.gameObject, "onupdate", "UpdateGauge"));
		}
	}

	/// <summary>
	/// Target of iTween's onupdate callback, which is looked up by the name string "UpdateGauge".
	/// Renaming this method breaks the animated path.
	/// </summary>
	private void UpdateGauge(float v)
	{
		this.HPBar.value = v;
	}

}
