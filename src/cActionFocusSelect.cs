/*
 * Lets the player pick a focus target. It plays the focus camera animation and gives each living
 * hero of the core's enemy team a click collider and a selection marker. It then polls every frame
 * until the team's FocusHero is set. Finally it removes the markers and colliders from the living
 * heroes again and restores the camera.
 */
using System.Collections;
using System.Collections.Generic;
using seltanex.BattleAnimation;
using UnityEngine;

public class cActionFocusSelect : cActionBase
{
    private cTeamInfo mTeam;

    public cActionFocusSelect(cBattleView view, cTeamInfo team) : base(view)
    {
        mTeam = team;
    }

    public override IEnumerator Run()
    {
        mBattleView.AnimationManager.PlayWithCamerAction(cCameraAnimationData.EAnimationType.FocusCamera);

        cTeamInfo winTeam = mBattleController.Core.EnemyTeam;
        List<cHeroInfo> heroList = winTeam.GetHeroList();
        for (int i = 0; i < heroList.Count; i++)
        {
            if(heroList[i].IsDead)
            {
                continue;
            }

            cActor tempActor = cActorManager.Instance.GetActor(heroList[i]);
            tempActor.MakeCollider("OnFocusClick");
            tempActor.MakeSelectFocus();
        }

        // Nothing in this method sets FocusHero, so the loop only ends once other code assigns it.
        while (mTeam.FocusHero == null)
        {
            yield return 0;
        }

        for (int i = 0; i < heroList.Count; i++)
        {
            if(heroList[i].IsDead)
            {
                continue;
            }

            cActor tempActor = cActorManager.Instance.GetActor(heroList[i]);
            tempActor.RemoveSelectFocus();
            tempActor.RemoveCollider();
        }

        mBattleView.AnimationManager.RestoreCamera();
    }
}
