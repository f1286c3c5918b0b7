/*
 * Runs a friend match battle on cBattleControllerLoader with auto mode on. The enemy side is built
 * from the friend's mercenaries, placed by the slot numbers in the battle start data and given the
 * friend's talents. When the colosseum_play_time constant runs out the user loses; otherwise the
 * base defeat rules and the all-dead checks apply. On completion the isWin flag is used directly:
 * GlobalData's core type is reset, and a win or lose coroutine shows the friend match popup after
 * the leader camera sequence. In a damage meter battle, the defender data is reset and then filled
 * as the enemies are placed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cFriendMatchBCLoader : cBattleControllerLoader
{
    protected override string GetUIScene() { return "BattleUIFriendMatch"; }
    protected override bool GetBattleAutoMode() { return true; }

    public override void AllLoadGameResources() { LoadGameResources(); }
    
    /// <summary>
    /// Running out of time always counts as a user loss: the loss coroutine is started and true
    /// returned.
    /// </summary>
    public override bool DefeatCheck()
    {
        //무료컨티뉴가 없기 때문에 종료시점에 도달하면 무조건 패배임
        if (cDataUtil.GetConstant("colosseum_play_time") - cBattleTimer.ElapseTime <= 0)
        {
            StartCoroutine(UserTeamDefeat());
            return true;
        }

        return base.DefeatCheck();
    }

	/// <summary>
	/// Draws a stage number separately from LoadMap.
	/// </summary>
	public override void GetLoadMapData(ref string mapName, ref int additionalData)
	{
		int rand = cBattleRandom.Range(1, 10);
		mapName = "Stage" + rand;
		additionalData = -1; //0~3 theme
	}

	public override IEnumerator LoadMap()
	{
		int rand = cBattleRandom.Range(1, 10);
		string mapName = "Stage" + rand;
		int additionalData = -1; //0~3 theme
		View.BattleMapManager = new cBattleMapManager(Controller);
		return View.BattleMapManager.LoadMap(mapName, additionalData);
	}

	/// <summary>
	/// 전투 시작 데이타 수신 및 적팀 세팅
	/// </summary>
	protected override void InitBattle()
    {
        ResultStartBattle(null);
    }

    private void ResultStartBattle(Result res)
    {
        // Clears the enemy team before SetEnemy adds the friend's heroes.
        Core.EnemyTeam.ClearHeros();

        cUserInfo myInfo = GlobalData.Instance.UserInfo;

        SetEnemy();
    }

    private void SetEnemy()
    {
        // Takes the target entry and then clears the shared start data, so this start data serves
        // this one battle start.
        LitJson.JsonData target = LocalDefine.BattleStartData["target"];
        LocalDefine.BattleStartData = null;
        LitJson.JsonData mercenary_list = target["mercenary_list"];

        int leader_hero_no = 0;
        Dictionary<int, int> hero_map = new Dictionary<int, int>();
        // Builds a map from hero_no to slot_no. Negative hero numbers are skipped, and only the
        // first entry for a hero is kept. The last kept entry with is_leader 1 becomes the leader;
        // if none is marked, leader_hero_no stays 0.
        for (int i = 0; i < mercenary_list.Count; ++i)
        {
            int hero_no = (int)mercenary_list[i]["mercenary_no"];

            if (hero_no < 0)
                continue;

            if (hero_map.ContainsKey(hero_no) == true)
                continue;

            int slot_no = (int)mercenary_list[i]["slot_no"];
            int is_leader = (int)mercenary_list[i]["is_leader"];//1이면 리더
            if (is_leader == 1)
                leader_hero_no = hero_no;

            hero_map.Add(hero_no, slot_no);
        }

        List<cTalent> enemy_talents = new List<cTalent>();
        // Talents are optional. The IDictionary check tests for the key, and each entry becomes a
        // cTalent from the talent table with CurrentPoint set to its count.
        if (((IDictionary)target).Contains("talent_list") == true)
        {
            var talents = target["talent_list"];
            for (int i = 0; i < talents.Count; i++)
            {
                cTalent talent = new cTalent(GameData.Instance.mTalent.Get((int)talents[i]["talent_info_no"]));
                talent.CurrentPoint = (int)talents[i]["count"];
                enemy_talents.Add(talent);
            }
        }

        int[] pos_idx = LocalDefine.PositionIndex;

        // [FriendVS] : 데미지미터는 배틀시작시 데이터 기억해 놓아야 함 (프렌드vs)
        if (LocalDefine.IsDamageMeterBattle())
        {
            // Defender data is reset here, before the loop below adds each enemy hero to it.
            SetDamageMeterDefenderInfo();            
        }
        
        // Every mercenary in FriendInfo has to appear in the target list, because the hero_map
        // indexer throws KeyNotFoundException for a missing hero_no.
        Dictionary<int, cHeroInfo>.Enumerator iter = GlobalData.Instance.FriendInfo.mMercenaries.GetEnumerator();
        while (iter.MoveNext())
        {
            cHeroInfo hero = iter.Current.Value;
            int slot_no = hero_map[hero.hero_no];

            hero.IsEnemy = true;
            hero.Init();

            // The slot's position index is split into a grid three wide: index 5 gives x = 5 % 3 =
            // 2 and y = 5 / 3 = 1.
            hero.position = new Point2D(pos_idx[slot_no] % 3, pos_idx[slot_no] / 3);
            hero.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(hero.hero_info_no));
            // Only the hero whose hero_no matches leader_hero_no joins as leader.
            Core.EnemyTeam.SetHero(hero, hero.hero_no == leader_hero_no);

            // [FriendVS] : 데미지미터 적 오브젝트 초기화(프렌드vs)
            if (LocalDefine.IsDamageMeterBattle())
            {
                int id = LocalDefine.GetHeroPositionBySequence(hero.position.x, hero.position.y);
                cDamageMeterManager.Instance.AddDefenderTeamHero(id, hero);
            }
        }

        Core.EnemyTalentList = enemy_talents;
        View.BattleUI.FriendMatchGaugeInfo.Init();
    }

    private void SetDamageMeterDefenderInfo()
    {
        // The defender team is cleared even without friend info; in that case attacker and
        // defender info are left unbuilt.
        cDamageMeterManager.Instance.ClearDefenderTeam();

        // [FriendVS] : 데미지미터 공격/방어 정보 초기화(프렌드vs)
        cFriendInfo friend_info = GlobalData.Instance.FriendInfo;
        if (friend_info == null)
        {
            return;
        }

        // LordInfo : 사용자 레벨, 닉네임
        cDamageMeterManager.Instance.AttackerInfo.Build(GlobalData.Instance.UserInfo.LordInfo.Level, GlobalData.Instance.UserInfo.mNick);
        cDamageMeterManager.Instance.DefenderInfo.Build(friend_info.LordInfo.Level, friend_info.mNick);
    }

    protected override void MakeEnemyActorComplete()
    {
        // Shared resources load only on wave 0; the fade-in runs every time.
        if (GlobalData.Instance.WaveNo == 0)
        {
            LoadGlobalResource();
            LoadCustomResource();
        }

        cFader.FadeIn(false);
    }

    public override void QueryBattleComplete(bool isWin)
    {
        // The isWin flag both feeds the damage meter and picks the popup; no server result is
        // read.
        cDamageMeterManager.Instance.SetAttackerTeamWin(isWin);
        Result(isWin);
    }

    private void ResultBattleComplete(Result res)
    {
    }

    private void Result(bool isWin)
    {
        // The core type is reset before either result coroutine starts.
        GlobalData.Instance.CoreType = ECoreType.None;

        if (isWin)
        {
            WinBattle();
        }
        else
        {
            LoseBattle();
        }
    }

    private void WinBattle()
    {
        StartCoroutine(_WinBattle());
    }

    private IEnumerator _WinBattle()
    {
        //아군들을 모두 승리 모션
        var heros = Controller.Core.UserTeam.GetHeroList();
        // Only living heroes play the victory motion.
        for (int i = 0; i < heros.Count; ++i)
        {
            if (heros[i].IsDead == true)
                continue;

            cActor actor = cActorManager.Instance.GetActor(heros[i]);
            actor.Victory(false);
        }

        // Speed is locked and the time scale is set back to 1 for the end sequence.
        cBattleTimer.LockSpeed = true;
        Time.timeScale = 1;

        bool is_finished = false;
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleEnd, 0,
            () =>
            {
                is_finished = true;
            }
        );

        // Waits frame by frame until the BattleEnd text's callback sets the flag.
        while (is_finished == false)
            yield return 0;

        GameObject uiObj = null;
        // The popup is created inactive in the camera callback and activated once the camera
        // coroutine ends, which requires that callback to have run.
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, true,
            () =>
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultWin_Friendvs");
                uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                uiObj.SetActive(false);
            }
        ));

        uiObj.SetActive(true);
        cUIFriendMatchWinPopup ui = uiObj.GetComponent<cUIFriendMatchWinPopup>();
        ui.SetListItem();

        ui.MakeDarkBG(0f);
    }

    private void LoseBattle()
    {
        StartCoroutine(_LoseBattle());
    }

    private IEnumerator _LoseBattle()
    {
        // The loss path waits 1.5 seconds, then shows its popup with only the dark background set.
        yield return new WaitForSeconds(1.5f);

        GameObject uiObj = null;
        yield return StartCoroutine(_LeaderCamera(Controller.Core.UserTeam, false,
            () =>
            {
                GameObject prefab = LocalDefine.GetPopupPrefab("Popup_ResultLose_Friendvs");
                uiObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
                uiObj.SetActive(false);
            }
        ));

        uiObj.SetActive(true);
        cUIFriendMatchLosePopup ui = uiObj.GetComponent<cUIFriendMatchLosePopup>();

        ui.MakeDarkBG(0f);
    }

    public override IEnumerator UserTeamDefeat()
    {
        // Both defeat paths in this mode pause the timer, then report the result one second later.
        cBattleTimer.Pause();

        yield return new WaitForSeconds(1.0f);
        QueryBattleComplete(false);
    }

    public override IEnumerator EnemyTeamDefeat()
    {
        cBattleTimer.Pause();

        yield return new WaitForSeconds(1.0f);
        QueryBattleComplete(true);
    }

    /// <summary>
    /// 아군 팀 몰살
    /// </summary>
    /// <returns></returns>
    public override bool IsUserTeamDefeat()
    {
        return Core.UserTeam.IsAllDead;
    }

	/// <summary>
	/// 적군 팀 몰살
	/// </summary>
	/// <returns></returns>
	public override bool IsEnemyTeamDefeat()
    {
        return Core.EnemyTeam.IsAllDead;
    }

    protected override void SetCustomUI()
    {
    }

    public override void LoadStageEvent()
    {
        // This mode runs without a stage event manager.
        mStageEventManager = null;
    }

    public override void UpdateHero(cHeroInfo hero)
    {
    }

    public override void UpdateHeroSP(cHeroInfo hero)
    {
    }

    public override void UpdateHeroAP(cHeroInfo hero)
    {
    }

    public override void UpdateHeroBP(cHeroInfo hero)
    {
    }

    public override void StageStart(StageStartDelegate callback)
    {
        // The callback runs when the BattleStart text finishes and may be null.
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.BattleStart,
            0,
            () =>
            {
                if (callback != null)
                    callback();
            }
        );
    }

    public override void NextWave(StageStartDelegate callback)
    {
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.NextBattle,
            0,
            () =>
            {
                if (callback != null)
                    callback();
            }
        );
    }

    public override void PlayBGM()
    {
        ESoundManager.Instance.Play(9, false);
    }

    public override void SetInitStatus(cHeroInfo hero, bool is_enemy)
    {
        // AP starts at a random 60 to 80 percent of MAX_AP; SP and BP use ratios drawn with both
        // bounds at 0.5.
        float ratio = cBattleRandom.Range(0.6f, 0.8f);
        hero.status.AP = cHeroStatus.MAX_AP * ratio;

        //SP초기화
        ratio = cBattleRandom.Range(0.5f, 0.5f);
        hero.status.SP = hero.status.MAX_SP * ratio;

        //BP초기화
        ratio = cBattleRandom.Range(0.5f, 0.5f);
        hero.status.SetBP(hero.status.MAX_BP * ratio, false);
    }
}
