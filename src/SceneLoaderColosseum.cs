/*
 * Fills the versus loading screen for a colosseum match through the two overrides that the PVP
 * base calls from its Start. Each side gets a nickname, a rank string, the leader skill found in
 * slot 5, three talent group totals and an actor placed under its anchor. The player's side comes
 * from the signed-in user and the leader of placement group 1. The opponent's side comes from the
 * enemy list entry at the target index, with talent totals read from the battle start data. When
 * the scene change runs, it starts the loading progress display.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class SceneLoaderColosseum : SceneLoaderPVPBase {
    /// <summary>
    /// Win streak label, shown only when the previous streak is above 1.
    /// </summary>
    public UILabel MyStreak;

    /// <summary>
    /// The hero shown for the player is the leader of placement group 1, so that hero number must
    /// be in the user's hero list.
    /// </summary>
    protected override void MakeMyInfo() {
        int hero_no = cPlacementGroupManager.Instance.getGroupLeaderHeroNo(1);
        cHeroInfo myHeroinfo = GlobalData.Instance.UserInfo.GetHero(hero_no);

        // A streak of 0 or 1 hides the label instead of writing to it. For example, old_win_streak
        // 3 fills the text, and 1 hides it.
        if (GlobalData.Instance.ColosseumMyInfo.old_win_streak > 1) {
            MyStreak.text = DataString.Get("UI_TEXT_STREAK", new object[] { "<>STREAK<>", GlobalData.Instance.ColosseumMyInfo.old_win_streak });
        }
        else {
            MyStreak.gameObject.SetActive(false);
        }
        
        MyUserName.text = GlobalData.Instance.UserInfo.mNick;

        // Rank prefers old_rank from the completed match result, so right after a match the rank
        // from before it is shown. With no result, or no such key, it falls back to the stored
        // colosseum rank.
        JsonData result = GlobalData.Instance.ColosseumCompleteResult;

        int my_rank;
        if (result != null && result.ContainKey("old_rank")) {
            my_rank = (int)result["old_rank"];
        }
        else {
            my_rank = GlobalData.Instance.ColosseumMyInfo.rank;
        }

        MyRank.text = DataString.Get("UI_TEXT_RANK", new object[] { "<>RANK<>", my_rank });

        DataFormSkill skill = null;
        // Scans every skill of the hero and keeps the one in slot 5. If several match, the last
        // one wins; if none match, the icon and the description are cleared.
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

        // Totals come from the user's current talent list, one group code per label in the fixed
        // order of the three labels.
        cTalentManager myTalent = GlobalData.Instance.UserInfo.TalentSectionManager.CurrentTalentList;
        MyTalents[0].text = myTalent.GetGroupPoint("O").ToString();
        MyTalents[1].text = myTalent.GetGroupPoint("D").ToString();
        MyTalents[2].text = myTalent.GetGroupPoint("U").ToString();

        // Assets are loaded synchronously before MakeActor builds the actor. After parenting,
        // local position, rotation and scale are reset so the actor sits at its anchor's origin.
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
        // The opponent is the entry at ColosseumTargetEnemyIndex, which must lie inside the list.
        cColosseumEnemyList.cColosseumEnemyInfo enemyInfo = GlobalData.Instance.ColosseumEnemyList.list[GlobalData.Instance.ColosseumTargetEnemyIndex];

        // Builds a temporary hero info numbered -1 from the leader's form data, since the
        // opponent's hero is not in the user's own list.
        cHeroInfo enemyHeroInfo = new cHeroInfo(-1, cDataUtil.GetDataFormHero(enemyInfo.leader_mercenary_info_no));

        EnemyUserName.text = enemyInfo.nickname;
        EnemyRank.text = DataString.Get("UI_TEXT_RANK", new object[] { "<>RANK<>", enemyInfo.rank });

        DataFormSkill skill = null;
        List<DataFormHeroSkill> skillList = GameData.Instance.mHeroSkills.Gets(enemyInfo.leader_mercenary_info_no);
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

        // These totals come from the base class, which sums counts from the battle start data and
        // not from this enemy entry.
        EnemyTalents[0].text = GetEnemyTalentPoint("O").ToString();
        EnemyTalents[1].text = GetEnemyTalentPoint("D").ToString();
        EnemyTalents[2].text = GetEnemyTalentPoint("U").ToString();

        // On this side the costume comes from the enemy entry, and MakeActor is called without a
        // synchronous load first.
        cActor actor = cActorManager.Instance.MakeActor(enemyHeroInfo.hero_data, enemyHeroInfo.BossType, enemyInfo.costume_info_no);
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
