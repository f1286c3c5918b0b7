/*
 * Base for timed lord commands that apply effects on one run and remove them on another. Built
 * with is_set true, it adds up to three additive effects from form.additive_info_no to every
 * target, adds the team effect, and schedules the command from GetRestoreCommand through
 * ReserveCommand after form.time. Built with is_set false, it removes those additives from the
 * targets and from a living helper, removes the team effect and resets the data state to None.
 * RunCustom lets subclasses add work for either mode.
 */
using System.Collections;
using System.Collections.Generic;

public abstract class cBattleCommandTimeBase : cBattleCommandUserCommandBase {
    private bool mIsSet;

    protected abstract cBattleCommandUserCommandBase GetRestoreCommand();

    public cBattleCommandTimeBase(cBattleCoreBase core, cCommandDataBase data, bool is_set) : base(core, data) {
        mIsSet = is_set;
    }

    protected bool IsSet { get { return mIsSet; } }

    protected override IEnumerator RunImpl(FinishDelegate callback) {
        List<cHeroInfo> hero_list = GetHeroList();
        cHeroInfo hero = null;
        // With no targets, or only dead ones, nothing is applied or scheduled; the data state
        // returns to None and the callback still fires.
        if (hero_list.Count <= 0 || IsAllDead(hero_list) == true) {
            if (Data != null) {
                Data.state = cCommandDataBase.EState.None;
            }
            if (callback != null) {
                callback();
            }
            yield break;
        }

        cCommandDataLord data = Data as cCommandDataLord;

        if (mIsSet == true) {   // set 모드
            // Exactly three additive slots are read, and a slot whose additive info is not found
            // is skipped.
            for (int i = 0; i < 3; i++) {
                DataFormAdditiveInfo additive_info_data = GameData.Instance.mAdditiveInfo.Get(data.form.additive_info_no[i]);
                if (additive_info_data == null) {
                    continue;
                }

                for(int j = 0; j < hero_list.Count; j++) {
                    hero = hero_list[j];
                    hero.HeroAdditiveManager.Add(cAdditiveFactory.GetAdditive(additive_info_data.additive_info_no, null, hero, true, 0));
                }
            }

            // The restore command's data state can end the wait early in ReserveCommand, since a
            // None state breaks the loop.
            StartCoroutine(ReserveCommand(data.form.time, GetRestoreCommand()));

            // A team effect of "0" means none, here and in the removal branch.
            if(data.form.team_effect != "0") {
                cTeamInfo team = data.is_user_team == true ? mCore.UserTeam : mCore.EnemyTeam;
                team.AddEffect(data.form.team_effect);
            }
        } else {                // 해제 모드
            for (int i = 0; i < 3; i++) {
                DataFormAdditiveInfo additive_info_data = GameData.Instance.mAdditiveInfo.Get(data.form.additive_info_no[i]);
                if (additive_info_data == null) {
                    continue;
                }

                for (int j = 0; j < hero_list.Count; j++) {
                    hero = hero_list[j];
                    hero.HeroAdditiveManager.Remove(additive_info_data.additive_info_no);
                }

                if (mCore.Helper != null && mCore.Helper.IsDead == false) {
                    mCore.Helper.HeroAdditiveManager.Remove(additive_info_data.additive_info_no);
                }
            }

            if (data.form.team_effect != "0") {
                cTeamInfo team = data.is_user_team == true ? mCore.UserTeam : mCore.EnemyTeam;
                team.RemoveEffect(data.form.team_effect);
            }

            if (Data != null) {
                Data.state = cCommandDataBase.EState.None;
            }
        }
        
        RunCustom(mIsSet);

        if (callback != null) {
            callback();
        }
    }

    protected virtual void RunCustom(bool is_set) { }

    /// <summary>
    /// form.use_selector is cast straight to ESelectType, so 0 to 3 give None, UserTeam, EnemyTeam
    /// and All.
    /// </summary>
    public override cBattleCommandHeroSelector.ESelectType GetHeroSelectorType() {
        cCommandDataLord data = Data as cCommandDataLord;
        return (cBattleCommandHeroSelector.ESelectType)data.form.use_selector;
    }
}
