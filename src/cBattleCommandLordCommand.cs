/*
 * Runs one lord or tag command from its command data. It stops any open hero selection, builds the
 * concrete command, plays its center text, spends fury and starts the issuing team's cooldown. It
 * then either runs the command inline or opens the hero selector and queues the command as an
 * extra command once a target is settled. For the user team, LockCommand stays on from activation
 * until just before target selection. When the selector is used, OnFinished is raised before the
 * wait, while this coroutine keeps waiting for the result.
 */
using System.Collections;
using System.Collections.Generic;

public class cBattleCommandLordCommand : cBattleCommandBase {
    private cCommandDataBase mData;
    public bool mUseHeroSelectorTimeLimit = false;

    public cBattleCommandLordCommand(cBattleCoreBase core, cCommandDataBase data) : base(core, null, null) {
        mData = data;
    }

    public override int Priority {
        get { return 200; }
    }

    public override IEnumerator Run() {
        // A new lord command ends any selection still waiting from an earlier command, which makes
        // that selector report false.
        if (mCore.BattleController.HeroSelector != null) {
            if(mCore.BattleController.HeroSelector.CurrentSelectType != cBattleCommandHeroSelector.ESelectType.None) {
                mCore.BattleController.HeroSelector.StopSelector(); 
            }
        }

        cBattleCommandUserCommandBase command = GetCommand(mData);
        // Data that maps to no known command is reset to None and finishes without spending fury
        // or cooldown.
        if (command == null) {
            mData.state = cCommandDataBase.EState.None;
            if (OnFinished != null) {
                OnFinished();
            }
            yield break;
        }

        mData.state = cCommandDataBase.EState.Active;

        if(command.Data.is_user_team == true) {     // 사람만 코스트 소모
            mCore.BattleController.CommandManager.LockCommand = true;   // 명령이 실행 중 일 때은 군령을 사용하지 못하게 한다.
        }

        yield return StartCoroutine(command.ShowCenterText());

        {
            cCommandDataLord cmd_data = mData as cCommandDataLord;
            if (cmd_data != null) {
                // Fury is spent as a negative amount, e.g. fury_value 10 with a ratio of 2 passes
                // -20 to GetFuryPoint; tag data is not a cCommandDataLord and spends none.
                mCore.BattleController.CommandManager.GetFuryPoint(-cmd_data.form.fury_value * cCommandManager.FURY_VALUE_USE_RATIO);
            }
        }

        // The cooldown is applied before any target is chosen, so it starts even when the
        // selection is later cancelled.
        cTeamInfo team = command.Data.is_user_team == true ? mCore.UserTeam : mCore.EnemyTeam;
        team.SetCommandCooltime();

        cBattleCommandHeroSelector.ESelectType select_type = command.GetHeroSelectorType();

        if (command.Data.is_user_team == true) {
            mCore.BattleController.CommandManager.LockCommand = false;    // 대상을 선택할 수 있는 상태에서는 명령을 내릴 수 있다.
        }

        bool is_force_none_select = false;

        // This first Init clears state left by the previous selection; the selector is initialised
        // again with the final condition before it runs.
        mCore.BattleController.HeroSelector.Init(cBattleCommandHeroSelector.ESelectCondition.None);
        mCore.BattleController.HeroSelector.mUseTimeLimit = mUseHeroSelectorTimeLimit;

        cBattleCommandHeroSelector.ESelectCondition select_condition = cBattleCommandHeroSelector.ESelectCondition.None;
        // A hero-change command skips selection when a user hero is out or an empty position
        // exists; otherwise only friendly heroes are marked.
        if(command is cBattleCommandHeroChangeBase) {
            cBattleCommandHeroChangeBase change_command = command as cBattleCommandHeroChangeBase;
            if (change_command.IsUserHeroOut() == true) {
                is_force_none_select = true;
            } else {
                int position_index = change_command.GetEmptyPositionIndex();
                if (position_index >= 0) {
                    is_force_none_select = true;
                } else {
                    select_condition = cBattleCommandHeroSelector.ESelectCondition.OnlyMyHero;
                }
            }
        }

        {   // 물리 공격 커맨드를 개체에만 쓸 수 있게
            // In the normal core, the physical attack command against mission type 8 marks only
            // Object-tribe heroes, and only while at least one living enemy is of that tribe;
            // candidates are still every living hero of the chosen side.
            if (GlobalData.Instance.CoreType == ECoreType.Normal && command is cBattleCommandAtk1) {
                DataFormStage stage_form = GlobalStageSetting.Instance().GetStage();
                DataFormMission mission_form = GameData.Instance.mMission.Get(stage_form.mission_info_no);
                if(mission_form.mission_type == 8) {    // 개체전
                    List<cHeroInfo> hero_list = mCore.EnemyTeam.GetHeroListWithAlive();
                    for(int i = 0; i < hero_list.Count; i++) {
                        if(hero_list[i].TribeType == cBattleType.ETribeType.Object) {
                            select_condition = cBattleCommandHeroSelector.ESelectCondition.Object;
                            break;
                        }
                    }
                }
            }
        }

        // With no selection needed, the command builds its targets and runs inline, and OnFinished
        // is raised only after it completes.
        if (is_force_none_select == true || select_type == cBattleCommandHeroSelector.ESelectType.None) {
            command.MakeHeroList();
            yield return StartCoroutine(command.Run());
            if(OnFinished != null) {
                OnFinished();
            }
        } else {
            // Locals captured by the selector callback, which sets both when the selector
            // coroutine ends.
            bool is_selector_finish = false;
            bool selector_result = false;

            mCore.BattleController.HeroSelector.Init(select_condition);
            // RandomSelectCallback is assigned after Init because Init clears it.
            mCore.BattleController.HeroSelector.RandomSelectCallback = command.GetRandomHeroSelect;
            mCore.BattleController.HeroSelector.mUseTimeLimit = mUseHeroSelectorTimeLimit;
            mCore.BattleController.HeroSelector.Run(
                select_type, 
                command.GetSelectorIconName(),
                (bool result) => {
                    is_selector_finish = true;
                    selector_result = result;
                });

            // Raised before the selection ends, unlike the inline branch, so the caller is not
            // held up while this coroutine waits for the choice.
            if(OnFinished != null) {
                OnFinished();
            }

            // Each frame re-checks the hero-change conditions; a hero going out or a position
            // emptying during the wait ends the selection as a success and stops the selector.
            while (is_selector_finish == false) {
                if (command is cBattleCommandHeroChangeBase) {
                    cBattleCommandHeroChangeBase change_command = command as cBattleCommandHeroChangeBase;
                    if (change_command.IsUserHeroOut() == true) {
                        is_force_none_select = true;
                    } else {
                        int position_index = change_command.GetEmptyPositionIndex();
                        if (position_index >= 0) {
                            is_force_none_select = true;
                        } else {
                            select_condition = cBattleCommandHeroSelector.ESelectCondition.OnlyMyHero;
                        }
                    }
                }

                if(is_force_none_select == true) {
                    is_selector_finish = true;
                    selector_result = true;
                    mCore.BattleController.HeroSelector.StopSelector();
                    break;
                }

                yield return 0;
            }

            // A stopped or empty selection cancels the command, but a forced end still lets it
            // run.
            if (selector_result == false && is_force_none_select == false) {
                mCore.BattleController.CommandManager.CancelCommand(mData);
                yield break;
            }

            // The hero list is built only after the selector has finished, and the command is
            // queued instead of run here.
            command.MakeHeroList();
            mCore.BattleController.CommandManager.EnqueueExtraCommand(command);
        }

        yield break;
    }

    /// <summary>
    /// Tag data gives a tag command; lord data is dispatched on form.parent_info_no; anything else,
    /// including an unmatched number, gives null.
    /// </summary>
    private cBattleCommandUserCommandBase GetCommand(cCommandDataBase data) {
        if (data is cCommandDataTag) {
            return new cBattleCommandTag(mCore, data);
        }
        if (data is cCommandDataLord) {
            cCommandDataLord cmd_data = data as cCommandDataLord;
            int parent_info_no = cmd_data.form.parent_info_no;
            switch (parent_info_no) {
                case 101:
                    return new cBattleCommandAtk1(mCore, cmd_data, true);
                case 102:
                    return new cBattleCommandAtk2(mCore, cmd_data);
                case 103:
                    // This command is built with a zero value and the Damage type, and its level
                    // is taken from form.command_level.
                    cBattleCommandAtk3 cmd = new cBattleCommandAtk3(
                        mCore,
                        cmd_data,
                        0,
                        cBattleCommandAtk3.ECustomDamageType.Damage
                        );

                    cmd.SetCustomLevel(cmd_data.form.command_level);
                    return cmd;
                case 104:
                    return new cBattleCommandAtk4(mCore, cmd_data, true);

                case 201:
                    return new cBattleCommandDef1(mCore, cmd_data);
                case 202:
                    return new cBattleCommandDef2(mCore, cmd_data, true);
                case 203:
                    return new cBattleCommandDef3(mCore, cmd_data);
                case 204:
                    return new cBattleCommandDef4(mCore, cmd_data, true);

                case 301:
                    return new cBattleCommandUtil1(mCore, cmd_data);
                case 302:
                    return new cBattleCommandUtil2(mCore, cmd_data);
                case 303:
                    return new cBattleCommandUtil3(mCore, cmd_data);
                case 304:
                    return new cBattleCommandUtil4(mCore, cmd_data, true);
            }
        }
        return null;
    }
}
