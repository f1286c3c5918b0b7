/*
 * Death-counter mission panel: at each wave it finds every enemy hero flagged as a ballista,
 * builds that actor's ballista UI and sets its BallistaCount to the turn value from mission type
 * 10 data; without a battle view nothing happens.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIMissionDeathCounter : cUIMissionBase
{
    public override void NextWave()
    {
        base.NextWave();

        cBattleView viewInstance = cBattleView.ViewInstance;

        if (null == viewInstance)
        {
            return;
        }
        DataFormMissionType10 missionType = GameData.Instance.mMissionType10.Get<DataFormMissionType10>(this.mMissionForm.mission_type_info_no);
        cTeamInfo enemyTeam = viewInstance.BattleController.Core.EnemyTeam;
        List<cHeroInfo> list = enemyTeam.GetHeroList();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].IsBallista)
            {
                cActor actor = cActorManager.Instance.GetActor(list[i]);
                actor.MakeBallistaUI();
                actor.HeroInfo.BallistaCount = missionType.turn;
            }
        }
    }
}
