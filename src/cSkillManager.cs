/*
 * Keeps an ordered list of reserved skills for both teams and notifies subscribed observers on
 * every reserve and cancel. Reservations in slot 2 get per-team queue numbers 0, 1, 2 in list
 * order, and ReserveSkill caps how many one team may hold, dropping the later ones. The UseSkill
 * variants pick one reservation, then call CancelReserve for that hero, which removes all of the
 * hero's entries, renumbers the queues and notifies observers with the cancel data. The list is
 * built up by ReserveSkill and drained through CancelReserve.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class cSkillManager : cFakeMonoBehaviour {
    //-------------------
    // 메타 정보
    //-------------------
    //스킬 예약 관리자

    //-------------------


    private cBattleCoreBase mCore;

    //스킬 사용 상황을 구독하는 구독자
    private cSubject mNotifier;

    // 스킬 예약 리스트
    private List<cSkillReserve> mReserveSkillList = new List<cSkillReserve>();

    public cSkillManager(cBattleCoreBase core, MonoBehaviour mono) : base(mono)
    {
        mCore = core;
        mNotifier = new cSubject();
    }
    /// <summary>
    /// 예약된 스킬을 가지고 있는지 확인
    /// </summary>
    public bool IsReservedSkill(bool is_user_team) {

        // Counts reservations in any slot, so a slot 1 reservation alone is enough to return true.
        for (int i = 0; i < mReserveSkillList.Count; i++) 
        {
            if(mReserveSkillList[i].IsUserTeam == is_user_team)
                return true;
        }
        return false;
    }
    //구독 함수----
    public void AddObserver(IObserver observer)
    {
        mNotifier.Attach(observer);
    }
    public void RemoveObserver(IObserver observer)
    {
        mNotifier.Deatch(observer);
    }
    //------------
    public List<cSkillReserve> GetSkillReserveList() {
        // Returns the live list itself, so changes made through it skip queue renumbering and
        // observer notifications.
        return mReserveSkillList;
    }

    /// <summary>
    /// 영웅의 스킬을 예약한다.
    /// </summary>
    public void ReserveSkill(cHeroInfo hero, cHeroSkill skill) {
        cSkillReserve data = new cSkillReserve(hero, skill);

        // With custom skills blocked the cap is effectively unlimited; otherwise it comes from the
        // game option.
        int maxBod = GlobalData.Instance.IsBlockCustomSkill()
            ? int.MaxValue
            : cGameOption.mBattleSkillReserveCount;

        // bodCount starts at 1 to count the new reservation. Example with cap 3 and same-team slot
        // 2 entries A, B, C: i=0 raises the count to 2 with deleteIndex 1, i=1 raises it to 3 with
        // deleteIndex 2, and i=2 hits the cap with deleteIndex 2, so C is removed. With cap 1 the
        // loop stops at i=0 and every same-team slot 2 entry is replaced.
        int bodCount = 1;
        int deleteIndex = 0;
        for (int i = 0; i < mReserveSkillList.Count; i++)
        {
            if (bodCount >= maxBod)
            {
                deleteIndex = i;
                break;
            }
            if (mReserveSkillList[i].Skill.SlotNo == 2 && mReserveSkillList[i].IsUserTeam == data.IsUserTeam)
            {
                bodCount++;
                deleteIndex = i+1;
            }
        }
        // Walks backward so that removing an entry does not shift the ones still to be checked;
        // only same-team slot 2 entries at or after deleteIndex go.
        for (int i = mReserveSkillList.Count-1; i >= deleteIndex; i--)
        {
            if ((mReserveSkillList[i].Skill.SlotNo == 2)&&
                (mReserveSkillList[i].IsUserTeam == data.IsUserTeam))
            {
                if (mReserveSkillList[i].Hero != null) {
                    // Clears the hero's reserved flag for each dropped entry.
                    mReserveSkillList[i].Hero.IsReserveSkill = false;
                }
                mReserveSkillList.Remove(mReserveSkillList[i]);
            }
        }

        // Provisional number; SetSkillQueue below renumbers every slot 2 entry, including this
        // one.
        data.SetQueue(bodCount);//스킬 큐 설정
        mReserveSkillList.Add(data);

        SetSkillQueue();//스킬 사용 순서 설정
        mNotifier.Notify(data);// 스킬 예약 알림
    }

    /// <summary>
    /// 스킬 사용 순서 설정
    /// </summary>
    private void SetSkillQueue()
    {
        // Slot 2 entries are numbered 0, 1, 2 in list order, with a separate counter for each
        // team. Entries in other slots keep whatever queue they had, so after a removal the next
        // slot 2 entry of that team becomes 0.
        int user = 0;
        int enemy = 0;
        for (int i = 0; i < mReserveSkillList.Count; i++)
        {
            if (mReserveSkillList[i].Skill.SlotNo == 2)
            {
                if (mReserveSkillList[i].IsUserTeam)
                {
                    mReserveSkillList[i].SetQueue(user++);
                }
                else
                {
                    mReserveSkillList[i].SetQueue(enemy++);
                }
            }
        }
    }
    /// <summary>
    /// 스킬 취소
    /// </summary>
    public void CancelReserve(cSkillReserveCancel data)
    {
        // Iterates backward so removals do not skip entries. A team cancel removes that team's
        // reservations in every slot; otherwise every entry whose Hero matches data.Hero is
        // removed.
        for (int i = mReserveSkillList.Count - 1; i >= 0; i--) {
            if (data.IsCancelByTeam) {
                //특정 팀 전체 캔슬인 경우
                if (mReserveSkillList[i].IsUserTeam == data.IsUserTeam) {
                    if (mReserveSkillList[i].Hero != null)
                    {
                        mReserveSkillList[i].Hero.IsReserveSkill = false;
                    }
                    mReserveSkillList.Remove(mReserveSkillList[i]);
                }
            }
            else
            {
                // 특정 영웅인 경우
                if (mReserveSkillList[i].Hero == data.Hero)
                {
                    if (mReserveSkillList[i].Hero != null)
                    {
                        mReserveSkillList[i].Hero.IsReserveSkill = false;
                    }
                    mReserveSkillList.Remove(mReserveSkillList[i]);
                }
            }
        }
        SetSkillQueue();
        mNotifier.Notify(data);// 스킬 취소 알림
    }

    /// <summary>
    /// 스킬을 하나 꺼내서 반환하고 예약 리스트에서 제거한다. 
    /// </summary>
    public cSkillReserve UseSkill() {
        // The first entry in list order that is ready wins. Slot 1 needs the team's SP global
        // cooldown to be over and full SP; slot 2 needs queue 0, the global cooldown to be over
        // and full BP. Entries in other slots are never chosen.
        if (mReserveSkillList.Count <= 0) {
            return null;
        }
        cSkillReserve code = null;
        for (int i = 0; i < mReserveSkillList.Count; i++) {
            cHeroInfo info = mReserveSkillList[i].Hero;
            if (mReserveSkillList[i].Skill.SlotNo == 1) {
                if (!info.Team.IsSPGlobalCooltime && info.status.IsMaxSP) {
                    code = mReserveSkillList[i];
                    break;
                }
            }
            else if (mReserveSkillList[i].Skill.SlotNo == 2) {
                if (mReserveSkillList[i].Queue == 0) {
                    if (!info.Team.IsGlobalCooltime && info.status.IsMaxBP) {
                        code = mReserveSkillList[i];
                        break;
                    }
                }
            }
        }
        if (code != null) {
           // Cancels every reservation of that hero, not just the one used, and notifies observers
           // with a cancel object instead of the chosen reservation.
           CancelReserve(new cSkillReserveCancel(code.Hero,false));
        }
        return code;
    }

    /// <summary>
    /// Unlike UseSkill, slot 2 does not need queue 0. A ready entry is kept only if
    /// AutoSkillWithSingleHero returns true, with flags (true, false) for slot 1 and (false, true)
    /// for slot 2; otherwise scanning continues.
    /// </summary>
    public cSkillReserve UseSkillWithSimule()
    {
        if (mReserveSkillList.Count <= 0) {
            return null;
        }
        cSkillReserve code = null;
        for (int i = 0; i < mReserveSkillList.Count; i++) {
            cHeroInfo info = mReserveSkillList[i].Hero;
            if (mReserveSkillList[i].Skill.SlotNo == 1) {
                if (!info.Team.IsSPGlobalCooltime && info.status.IsMaxSP) {
                    code = mReserveSkillList[i];
                    if (!info.Team.TeamSkillManager.AutoSkillWithSingleHero(info, true, false))
                    {
                        code = null;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            else if (mReserveSkillList[i].Skill.SlotNo == 2) {
                if (!info.Team.IsGlobalCooltime && info.status.IsMaxBP) {
                    code = mReserveSkillList[i];
                    
                    if (!info.Team.TeamSkillManager.AutoSkillWithSingleHero(info, false, true))
                    {
                        code = null;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        if (code != null) {
            CancelReserve(new cSkillReserveCancel(code.Hero, false));
        }
        return code;
    }

    // 자동스킬 사용시 특정 영웅의 예약 스킬을 가져오는 함수
    public cSkillReserve GetUseSkill(bool bEnemy, Point2D heroOrigPosition)
    {
        // Matches on team and original position with no readiness or slot check. There is no
        // break, so the last match in list order is returned and then cancelled along with the
        // hero's other reservations.
        if (mReserveSkillList.Count <= 0)
        {
            return null;
        }
        cSkillReserve code = null;
        for (int i = 0; i < mReserveSkillList.Count; i++)
        {
            cHeroInfo info = mReserveSkillList[i].Hero;
            if (info.IsEnemy != bEnemy)
            {
                continue;
            }
            if (info.OrigPosition != heroOrigPosition)
            {
                continue;
            }
            // 왼쪽, 오른쪽 가리지 않는다. 예약된 스킬이 하나 있다면 사용하게 한다.
            {
                code = mReserveSkillList[i];
            }

        }
        if (code != null)
        {
            CancelReserve(new cSkillReserveCancel(code.Hero, false));
        }
        return code;
    }

    /// <summary>
    /// 특정 영웅의 스킬이 예약되었는지 확인
    /// </summary>
    public bool IsReservedSkill(cHeroInfo hero)
    {
        // Matches in any slot and stops at the first entry for that hero.
        for (int i = 0; i < mReserveSkillList.Count; i++)
        {
            if (mReserveSkillList[i].Hero == hero)
            {
                return true;
            }
        }

        return false;
    }
}
