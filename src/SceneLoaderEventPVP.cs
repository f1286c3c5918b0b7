/*
 * Fills the versus loading screen for an event PVP match through the two overrides that the PVP
 * base calls from its Start. The player's leader comes from the event party for the current event
 * sequence. The player's rank comes from the event completion result or, failing that, from the
 * event detail. The opponent is the enemy list entry at the target index, and its leader hero is
 * found through a fallback chain before the actor is built. Both sides show a nickname, a rank,
 * the slot 5 leader skill, three talent totals and an actor reset under its anchor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class SceneLoaderEventPVP : SceneLoaderPVPBase {
    protected override void MakeMyInfo() {
        // The hero number is the event party leader for the current sequence, not the colosseum
        // placement group leader.
        int hero_no = cEventPVPManager.Instance.EventPVPParty.GetLeaderNo(cEventPVPManager.Instance.CurrEventPVPSeq);
        cHeroInfo myHeroinfo = GlobalData.Instance.UserInfo.GetHero(hero_no);

        MyUserName.text = GlobalData.Instance.UserInfo.mNick;
        
        // Rank prefers old_rank from the event completion result and falls back to my_rank from
        // the event detail.
        JsonData result = cEventPVPManager.Instance.EventPVPCompleteResult;

        int my_rank;
        if (result.ContainKey("old_rank")) {
            my_rank = (int)result["old_rank"];
        }
        else {
            my_rank = cEventPVPManager.Instance.EventPVPDetail.my_rank;
        }

        MyRank.text = DataString.Get("UI_TEXT_RANK", new object[] { "<>RANK<>", my_rank });

        // Keeps the slot 5 skill; a later match overrides an earlier one, and no match clears the
        // icon and the description.
        DataFormSkill skill = null;
        List<DataFormHeroSkill> skillList = GameData.Instance.mHeroSkills.Gets(myHeroinfo.hero_info_no);
        for (int i = 0; i < skillList.Count; i++) {
            if (skillList[i].slotNo == 5) {
                skill = GameData.Instance.mSkills.Get(skillList[i].skillInfoNo);
            }
        }
        if (skill != null) {
            MyLeaderSkillIcon.spriteName = skill.icon;
            MyLeaderSkillDesc.text = skill.desc2;
        }
        else {
            MyLeaderSkillIcon.spriteName = string.Empty;
            MyLeaderSkillDesc.text = string.Empty;
        }

        // Talent totals are the user's current talent list, in the same order as the three labels.
        cTalentManager myTalent = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList;
        MyTalents[0].text = myTalent.GetGroupPoint("O").ToString();
        MyTalents[1].text = myTalent.GetGroupPoint("D").ToString();
        MyTalents[2].text = myTalent.GetGroupPoint("U").ToString();

        // Synchronous load first so MakeActor can build the actor immediately. The transform is
        // then reset under the anchor.
        cActorManager.Instance.LoadActorImmediately(myHeroinfo.hero_data, myHeroinfo.BossType, myHeroinfo.CostumeInfo.costume_info_no);
        cActor actor = cActorManager.Instance.MakeActor(myHeroinfo.hero_data, myHeroinfo.BossType, myHeroinfo.CostumeInfo.costume_info_no);
        LocalDefine.SetActorScale(actor, myHeroinfo.hero_data, MyActorParent);
        actor.transform.parent = MyActorParent.transform;
        actor.transform.localPosition = Vector3.zero;
        actor.transform.localRotation = Quaternion.identity;
        actor.transform.localScale = Vector3.one;
        actor.Victory(false);
    }

    protected override void MakeEnemyInfo() {
        // TargetIndex picks the opponent from the event enemy list and must lie inside it.
        tEventPVPEnemyData enemy = cEventPVPManager.Instance.EventPVPEnemyList.enemy_list[cEventPVPManager.Instance.TargetIndex];

        // Fallback order: GetLeaderHeroInfoNo, then the first mercenary with is_leader equal to 1,
        // then 1001 when the mercenary list is empty. For example, -1 with an empty list gives
        // 1001.
        int LeaderHeroInfoNo = enemy.GetLeaderHeroInfoNo();
        if (LeaderHeroInfoNo == -1) {
            for (int i = 0; i < enemy.mercenary_list.Count; i++) {
                if (enemy.mercenary_list[i].is_leader == 1) {
                    LeaderHeroInfoNo = enemy.mercenary_list[i].mercenary_info_no;
                    break;
                }
            }
            if (enemy.mercenary_list.Count <= 0) {
                LeaderHeroInfoNo = 1001;
            }
        }

        // Temporary hero info numbered -1, built from the chosen leader's form data.
        cHeroInfo enemyHeroInfo = new cHeroInfo(-1, cDataUtil.GetDataFormHero(LeaderHeroInfoNo));

        EnemyUserName.text = enemy.nickname;
        EnemyRank.text = DataString.Get("UI_TEXT_RANK", new object[] { "<>RANK<>", enemy.rank });

        DataFormSkill skill = null;
        // Skills are looked up by the built hero's hero_info_no; the last slot 5 match wins.
        List<DataFormHeroSkill> skillList = GameData.Instance.mHeroSkills.Gets(enemyHeroInfo.hero_info_no);
        for (int i = 0; i < skillList.Count; i++) {
            if (skillList[i].slotNo == 5) {
                skill = GameData.Instance.mSkills.Get(skillList[i].skillInfoNo);
            }
        }
        if (skill != null) {
            EnemyLeaderSkillIcon.spriteName = skill.icon;
            EnemyLeaderSkillDesc.text = skill.desc2;
        }
        else {
            EnemyLeaderSkillIcon.spriteName = string.Empty;
            EnemyLeaderSkillDesc.text = string.Empty;
        }

        // Enemy totals are summed by the base class from the battle start data.
        EnemyTalents[0].text = GetEnemyTalentPoint("O").ToString();
        EnemyTalents[1].text = GetEnemyTalentPoint("D").ToString();
        EnemyTalents[2].text = GetEnemyTalentPoint("U").ToString();

        // The enemy actor is also loaded synchronously, using the costume of the built hero info.
        cActorManager.Instance.LoadActorImmediately(enemyHeroInfo.hero_data, enemyHeroInfo.BossType, enemyHeroInfo.CostumeInfo.costume_info_no);
        cActor actor = cActorManager.Instance.MakeActor(enemyHeroInfo.hero_data, enemyHeroInfo.BossType, enemyHeroInfo.CostumeInfo.costume_info_no);
        LocalDefine.SetActorScale(actor, enemyHeroInfo.hero_data, EnemyActorParent);
        actor.transform.parent = EnemyActorParent.transform;
        actor.transform.localPosition = Vector3.zero;
        actor.transform.localRotation = Quaternion.identity;
        actor.transform.localScale = Vector3.one;
        actor.Victory(false);
    }

    /// <summary>
    /// Called from the scene change coroutine; it starts the loading progress display.
    /// </summary>
    protected override void SceneChangeCallback() {
        cUIRootPopup.initLoadingProgress(1, null, true);
    }
}
