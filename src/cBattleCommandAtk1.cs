/*
 * A lord attack command that picks one hero on the opposing team as its target, makes that hero
 * its own team's focus hero, and plays the attack text and hit effects. MakeHeroList fills
 * mHeroList first. RunCustom then reads only mHeroList[0] and registers the command as an observer
 * on that hero. When is_set is true it moves the focus effect onto the target, while the restore
 * command, built with is_set false, clears the focus instead. A cHeroDead notification from the
 * observed hero reserves the command at once, and ReserveCommandFinish unregisters the observer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 스킬1 커맨드.
/// </summary>
public class cBattleCommandAtk1 : cBattleCommandTimeBase, IObserver
{
    /// <summary>
    /// 생성자.
    /// </summary>
    public cBattleCommandAtk1(cBattleCoreBase core, cCommandDataLord data, bool is_set) : base(core, data, is_set)
    {

    }

    /// <summary>
    /// 실행 루틴.
    /// </summary>
    protected override void RunCustom(bool is_set)
    {
        base.RunCustom(is_set);
        // An empty list means MakeHeroList found no living hero on the other side, so nothing is
        // observed or focused.
        if (mHeroList.Count <= 0)
        {
            return;
        }
        cHeroInfo hero = mHeroList[0];
        if (hero == null)
        {
            return;
        }
        // Observing the target lets UpdateSubject end this command when that hero dies;
        // ReserveCommandFinish undoes the registration.
        hero.AddObserver(this);
        // The focus is stored on the commanding side's team, even though the target hero belongs
        // to the opposite team.
        cTeamInfo team = Data.is_user_team ? mCore.UserTeam : mCore.EnemyTeam;
        // 포커스 영웅 설정하기.
        if (is_set)
        {
            // The old focus hero's effect is cleared before the focus is replaced, so only one
            // actor shows the focus effect.
            if (team.FocusHero != null)
            {
                cActor actor = cActorManager.Instance.GetActor(team.FocusHero);
                if (actor != null)
                {
                    actor.RemoveFocusEffect();
                }
            }
            team.SetFocusHero(hero);
            cActor actor1 = cActorManager.Instance.GetActor(team.FocusHero);
            if (actor1 != null)
            {
                actor1.MakeFocusEffect();
            }
        }
        else
        {
            if (team.FocusHero != null)
            {
                cActor actor = cActorManager.Instance.GetActor(team.FocusHero);
                if (actor != null)
                {
                    actor.RemoveFocusEffect();
                }
                // Clearing happens only when a focus exists, so running the restore command with
                // no focus set changes nothing here.
                team.SetFocusHero(null);
            }
        }
    }

    /// <summary>
    /// 동료 시전 커맨드 복구.
    /// </summary>
    protected override cBattleCommandUserCommandBase GetRestoreCommand()
    {
        // 복구 커맨드에서는 is_set을 false로.
        cCommandDataLord lord_form = Data as cCommandDataLord;
        // With is_set false, the recreated command's RunCustom clears the focus instead of setting
        // it.
        return new cBattleCommandAtk1(mCore, lord_form, false);
    }

    /// <summary>
    /// 타겟 영웅 리스트 설정하기.
    /// </summary>
    public override void MakeHeroList()
    {
        // 반대편 팀.
        cTeamInfo team = Data.is_user_team ? mCore.EnemyTeam : mCore.UserTeam;
        // Only living heroes are candidates; with none alive, mHeroList stays empty.
        List<cHeroInfo> hero_list = team.GetHeroListWithAlive();
        if (hero_list.Count <= 0)
        {
            return;
        }
        // 최우선 타겟 가져오기.
        cHeroInfo hero = GetMissionHero(team);
        // A hero found by GetMissionHero takes priority over all the tribe-based rules below.
        if (hero != null)
        {
            mHeroList.Add(hero);
            return;
        }
        // 순서대로 확인해서 타입 당 영웅이 있으면 해당 영웅을 첫 타겟으로 잡는다.
        hero = GetWeakHero(hero_list, cBattleType.ETribeType.Healer);
        // Priority is Healer, then Magic, then any tribe; within each step GetWeakHero picks the
        // smallest HP times DEF.
        if (hero != null)
        {
            mHeroList.Add(hero);
            return;
        }
        hero = GetWeakHero(hero_list, cBattleType.ETribeType.Magic);
        if (hero != null)
        {
            mHeroList.Add(hero);
            return;
        }
        // 전체 타입으로 시도.
        hero = GetWeakHero(hero_list, cBattleType.ETribeType.All);
        // The random pick below is reached only when GetWeakHero returns null for All, which
        // happens only if no hero's product is below int.MaxValue.
        if (hero != null)
        {
            mHeroList.Add(hero);
            return;
        }
        // 어디에도 없다면 무작위로.
        int index = cBattleRandom.Range(0, hero_list.Count);
        // 해당 타입 영웅 리스트에 추가.
        mHeroList.Add(hero_list[index]);
    }

    private cHeroInfo GetMissionHero(cTeamInfo team)
    {
        // Mission targeting applies only in the Normal and InfiniteOrdeal core types.
        if (GlobalData.Instance.CoreType != ECoreType.Normal && GlobalData.Instance.CoreType != ECoreType.InfiniteOrdeal)
        {
            return null;
        }
        // 유저쪽 팀 제외.
        if (team.IsUserTeam)
        {
            return null;
        }
        DataFormStage stage = GlobalStageSetting.Instance().GetStage();
        if (stage == null)
        {
            return null;
        }
        DataFormMission mission = GameData.Instance.mMission.Get(stage.mission_info_no);
        // Only mission type 5 names a forced target; its info row gives the wave and the board
        // position sequence.
        if (mission.mission_type != 5)
        {
            return null;
        }
        DataFormMissionType5 info = GameData.Instance.mMissionType5.Get<DataFormMissionType5>(mission.mission_type_info_no);
        // The forced target applies only on the wave the row names; on any other wave the normal
        // selection runs.
        if (info.wave_no != GlobalData.Instance.WaveNo)
        {
            return null;
        }
        Point2D point = LocalDefine.GetHeroPositionBySequence(info.position);
        // The position sequence is turned into grid coordinates; if GetHero returns null there,
        // MakeHeroList goes on to tribe selection.
        return team.GetHero(point.x, point.y);
    }

    /// <summary>
    /// Returns the hero of the given tribe (any tribe for All) with the smallest HP times DEF. For
    /// HP 1000, DEF 50 (50000) against HP 800, DEF 70 (56000), the first is chosen. On a tie the
    /// earlier hero in the list is kept because the test is strictly less-than. Returns null when
    /// no hero matches the tribe.
    /// </summary>
    private cHeroInfo GetWeakHero(List<cHeroInfo> hero_list, cBattleType.ETribeType tribe_type)
    {
        int value = int.MaxValue;
        cHeroInfo hero = null;
        for (int i = 0; i < hero_list.Count; i++)
        {
            if (tribe_type == cBattleType.ETribeType.All || hero_list[i].TribeType == tribe_type)
            {
                int ratio = TargettingRatio(hero_list[i]);
                if (ratio < value)
                {
                    hero = hero_list[i];
                    value = ratio;
                }
            }
        }
        return hero;
    }

    /// <summary>
    /// 연산. HP * DEF.
    /// </summary>
    private int TargettingRatio(cHeroInfo hero)
    {
        // The cast applies to HP before the multiplication, so the product is computed as an int.
        return (int)hero.status.HP * hero.status.DEF;
    }

    /// <summary>
    /// 문구 보여주기.
    /// </summary>
    public override IEnumerator ShowCenterText()
    {
        bool is_center_text_end = false;

        // The callback fires when the center text finishes; the coroutine checks the flag once per
        // frame until then.
        View.BattleUI.ShowCenterText(cUIBattleMain.ECenterTextKey.CommandAttack, 0f, delegate()
        {
            is_center_text_end = true;
        }
        );

        while (!is_center_text_end)
        {
            yield return 0;
        }
    }

    /// <summary>
    /// 스킬1 명령 이펙트출력.
    /// </summary>
    public override IEnumerator ShowHeroEffect()
    {
        // 텍스트 효과 출력.
        cCommandDataLord data = Data as cCommandDataLord;
        if (data != null)
        {
            // Bit value 2 of text_effect_type enables the per-target text effect; for example, 3
            // passes and 1 does not.
            if ((data.form.text_effect_type & 2) == 2)
            {
                // UI쪽 카메라 가져오기.
                Camera main_camera = cBattleView.CurrentCamera;
                Camera hud_camera = View.BattleUI.HudUICamera;
                List<GameObject> eff_list = new List<GameObject>();
                // Starting at -1 lets Mathf.Max end up with the longest LifeTime among the spawned
                // effects.
                float time = -1f;
                // 카메라 사이즈에 맞게 이펙트를 보여줄 수 있게 크게 스케일 조정.
                // 1줄의 크기가 360일 때가 기준.(1/360 = 0.0027777778).
                float scale = 0.0027777778f * hud_camera.orthographicSize;
                // The scale equals orthographicSize / 360, so an orthographic size of 3.6 gives
                // 0.01.
                for (int i = 0; i < mHeroList.Count; i++)
                {
                    GameObject obj = cObjectPoolManager.Instance.Get(data.form.text_effect_name);
                    if (obj == null)
                    {
                        // A pooled object that cannot be obtained is skipped and not waited for.
                        continue;
                    }
                    cActor actor = cActorManager.Instance.GetActor(mHeroList[i]);
                    // 월드 좌표를 UI 좌표로 바꾸기 위해 뷰포트 좌표로 바꿈.
                    Vector3 pos = actor.FreezeSpine.position;
                    // Going through viewport coordinates places the effect on the HUD camera at
                    // the same screen spot the actor has in the battle camera.
                    pos = main_camera.WorldToViewportPoint(pos);
                    pos = hud_camera.ViewportToWorldPoint(pos);
                    obj.transform.parent = null;
                    obj.transform.position = pos;
                    obj.transform.rotation = hud_camera.transform.rotation;
                    obj.transform.localScale = new Vector3(scale, scale, scale);
                    obj.SetActive(true);
                    cEffectManager.SetEffectScale(obj);
                    // The effect takes the HUD camera's layer so that camera renders it.
                    NGUITools.SetLayer(obj, hud_camera.gameObject.layer);
                    cPoolObject timer = obj.GetComponent<cPoolObject>();
                    time = Mathf.Max(time, timer.LifeTime);
                    eff_list.Add(obj);
                }
                // If no effect was spawned, or none has a positive LifeTime, the wait is 1 second.
                if (time <= 0)
                {
                    time = 1f;
                }
                yield return new WaitForSeconds(time);
                for (int i = 0; i < eff_list.Count; i++)
                {
                    // Every spawned effect goes back to its pool after the shared wait, whatever
                    // its own LifeTime.
                    eff_list[i].GetComponent<cPoolObject>().Complete();
                }
            }
        }
    }

    /// <summary>
    /// 감시자 업데이트.
    /// </summary>
    public void UpdateSubject(cSubjectParam param)
    {
        if (param is cHeroDead)
        {
            // Any cHeroDead notification from the observed target reserves the command
            // immediately.
            SetReserveImmediately();
        }
    }

    /// <summary>
    /// 커맨드 끝날 때 호출.
    /// </summary>
    protected override void ReserveCommandFinish()
    {
        base.ReserveCommandFinish();
        // Reads mHeroList[0] without a count check, so it depends on MakeHeroList having added a
        // target.
        cHeroInfo hero = mHeroList[0];
        if (hero == null)
        {
            return;
        }
        hero.RemoveObserver(this);
    }
}
