/*
 * Moves each living hero of a team to its formation slot over 0.5 s while scaling it toward its
 * data size, then switches the heroes to idle and resets their facing. Slot positions come from
 * the battle view's position table, using each hero's grid x and y, its side and its formation
 * type. The movement itself is handed to the shared linear move updater.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using static Protocol;

public class cActionFormation : cActionBase
{
    private cTeamInfo mTeam = null;
    private cBattleCoreBase.EFormationType mType = cBattleCoreBase.EFormationType.Normal;

    public cActionFormation(cBattleView view, cTeamInfo team, cBattleCoreBase.EFormationType type) : base(view)
    {
        mTeam = team;
        mType = type;
    }

    public override System.Collections.IEnumerator Run()
    {
        List<cHeroInfo> heroList = mTeam.GetHeroList();
        // This value serves as both the move time and the wait below. The iTween scaling uses its
        // own fixed 0.5 s.
        float time = 0.5f;
        cActor actor = null;
        Vector3 movePos = Vector3.zero;
		for (int i = 0; i < heroList.Count; i++)
		{
			if (heroList[i].IsDead)
			{
				continue;
			}
			actor = cActorManager.Instance.GetActor(heroList[i]);

			movePos = mBattleView.BattlePosition.GetPosition(heroList[i].position.x, heroList[i].position.y, heroList[i].IsEnemy, heroList[i].GetFormationType());

			cGameObjectLinearMoveUpdater.Instance.Add(new cGameObjectLinearMoveUpdater.cDataTime(actor.transform, movePos, time));

            // Huge bosses scale to size/100, and every other hero gets an extra factor of 1.2. For
            // example, size 100 gives scale 1.0 for a huge boss and 1.2 for anyone else.
            if (heroList[i].BossType == cHeroInfo.EBossType.HugeBoss)
            {
                // A costume's size replaces the hero's own size only when the costume number is
                // positive and the costume data is found.
                if(heroList[i].CostumeInfo.costume_info_no > 0)
                {
                    DataFormCostume costume_form = GameData.Instance.mCostume.Get(heroList[i].CostumeInfo.costume_info_no);
                    if (costume_form != null)

                        iTween.ScaleTo(actor.gameObject, iTween.Hash("scale", costume_form.size / 100.0f * new Vector3(1f, 1f, 1f), "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
                    else
                        iTween.ScaleTo(actor.gameObject, iTween.Hash("scale", heroList[i].hero_data.size / 100.0f * new Vector3(1f, 1f, 1f), "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
                }
                else
                    iTween.ScaleTo(actor.gameObject, iTween.Hash("scale", heroList[i].hero_data.size / 100.0f * new Vector3(1f, 1f, 1f), "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
            }
            else
            {
                if (heroList[i].CostumeInfo.costume_info_no > 0)
                {
                    DataFormCostume costume_form = GameData.Instance.mCostume.Get(heroList[i].CostumeInfo.costume_info_no);
                    if (costume_form != null)

                        iTween.ScaleTo(actor.gameObject, iTween.Hash("scale", costume_form.size / 100.0f * new Vector3(1.2f, 1.2f, 1.2f), "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
                    else
                        iTween.ScaleTo(actor.gameObject, iTween.Hash("scale", heroList[i].hero_data.size / 100.0f * new Vector3(1.2f, 1.2f, 1.2f), "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));
                }
                else
                    iTween.ScaleTo(actor.gameObject, iTween.Hash("scale", heroList[i].hero_data.size / 100.0f * new Vector3(1.2f, 1.2f, 1.2f), "time", 0.5f, "easetype", iTween.EaseType.linear, "islocal", true));



            }
            
            // The actor faces its slot and plays the run animation while the updater moves it.
            actor.LookAt(movePos);
            actor.Run(true);
		}

		// After the shared move time, each living hero is set to idle and its base facing is
		// restored. Dead heroes are skipped in both loops.
		yield return new WaitForSeconds(time);

		for (int i = 0; i < heroList.Count; i++)
		{
			if (heroList[i].IsDead)
			{
				continue;
			}
			actor = cActorManager.Instance.GetActor(heroList[i]);
			actor.Idle(true);
			actor.SetBaseLookAt();

		}
    }
}
