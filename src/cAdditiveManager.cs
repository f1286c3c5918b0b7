using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 추가관리용
/// </summary>
public class cAdditiveManager
{
    /// <summary>
    /// 추가 발동 구분
    /// - 제거
    /// </summary>
    public enum ECategory
    {
        TurnLimit = 1, // 턴
        UnLimit, // 무제한
        Rate, // 확률
        TimeLeft, // 잔존시간
        UseTurnLimit, // 스킬발동 횟수
    }
    
    /// <summary>
    /// 추가 발동 조건
    /// - 실행
    /// </summary>
    public enum ECondition
    {
        // 기존 인덱스 유지를 위해 위치옮기지 말것.
        None = 0, // 없음.
        ActionBefore, // 액션 시작전
        TargettingBefore, // 타겟팅 완료전
        DamageCalcBefore, // 데미지 계산 전
        DamageCalcAfter, // 데미지 계산 후
        Evasion, // 회피
        Critical, // 크리티컬
        AttackAfter, // 공격 종료
        Dead, // 사망
        DefenceCalc, // 방어도 계산
        StageStart, // 스테이지 시작
        WaveStart, // 웨이브 취작
        HpChange, // 데미지/회복 계산 후
        AdditiveAdd, // 추가 계산
        Damaged, // 데미지 받은 후
        TimeLeft, // 잔존시간
        Kill, // 처치
        TargettingAfter, // 타겟팅 완료후

        NormalFirstAtkAfter,
        DeadBefore,
        SkillAfterAddTargetAdditive,

        Revive, // 부활

        SkillAfter, // 스킬 사용후

        /// <summary>
        /// Not a real condition; marks the count for sizing.
        /// </summary>
        LastCondition // 버퍼 해당안됨 - 최대값 찾기용
    }
    
    /// <summary>
    /// 자기 자신코어
    /// </summary>
    private cBattleCoreBase mCore;


    public cAdditiveManager(cBattleCoreBase core)
    {
        mCore = core;
    }


    /// <summary>
    /// 추가(시전자가 추가함)
    /// </summary>
    public void Add(cHeroInfo hero, cAdditiveBase additive, System.Action onSuccess, System.Action onFailed, params object[] args)
    {
        if (additive == null)
            return;

        // Resisted when Chance is at most the roll; Chance 100 always lands, 0 never.
        if (additive.Chance <= cBattleRandom.AddAdditiveRange(additive, 0, 100)) // 스킬추가 확률 
        {
            // Only resisted debuffs show feedback, and never in simulation.
            if (GlobalData.Instance.IsSimulateBattle == false && additive.Type == cAdditiveBase.EType.DeBuff)
            {
                cUIAdditiveUI additiveUI = cUIAdditiveUI.Make();
                additiveUI.SetData(hero, cDamageInfo.EType.Resist);
                additiveUI.Run();
            }

            if (onFailed != null)
                onFailed();
            
            return;
        }
        
        // Runs before immunity checks, so success can fire though the debuff is later blocked.
        if (onSuccess != null)
            onSuccess();

        // 추가전
        this.Run(ECondition.AdditiveAdd, hero, additive);

        // 디버프인경우
        if (additive.Type == cAdditiveBase.EType.DeBuff)
        {
            // IgnoreDebuff is consumed here so it blocks just one debuff.
            if (hero.status.TempStatus.IgnoreDebuff || hero.IsNoDebuff)
            {
                // Reset even when IsNoDebuff blocked it, so the flag never leaks.
                hero.status.TempStatus.IgnoreDebuff = false;
                return;
            }
            else if(additive is cAdditive36 && hero.IsNoSkillSpeedDebuff)
            {
                return;
            }
        }

        hero.HeroAdditiveManager.Add(additive, args);
    }

    /// <summary>
    /// 추가(시전자가 추가함)
    /// </summary>
    public void Add(cHeroInfo hero, cAdditiveBase additive, params object[] args)
    {
        if (additive == null)
            return;

        // Same roll and immunity rules as the callback overload, minus callbacks.
        if (additive.Chance <= cBattleRandom.AddAdditiveRange(additive, 0, 100)) // 스킬추가 확률 
        {
            if (GlobalData.Instance.IsSimulateBattle == false && additive.Type == cAdditiveBase.EType.DeBuff)
            {
                cUIAdditiveUI additiveUI = cUIAdditiveUI.Make();
                additiveUI.SetData(hero, cDamageInfo.EType.Resist);
                additiveUI.Run();
            }
            
            return;
        }

        // 추가전
        this.Run(ECondition.AdditiveAdd, hero, additive);

        // 디버프인경우
        if (additive.Type == cAdditiveBase.EType.DeBuff)
        {
            if (hero.status.TempStatus.IgnoreDebuff || hero.IsNoDebuff)
            {
                hero.status.TempStatus.IgnoreDebuff = false;
                return;
            }
            else if (additive is cAdditive36 && hero.IsNoSkillSpeedDebuff)
            {
                return;
            }
        }

        hero.HeroAdditiveManager.Add(additive, args);
    }

    /// <summary>
    /// 현재 추가 실행
    /// </summary>
    public void Run(cAdditiveManager.ECondition condition, params object[] args)
    {
        int y = 0; int x = 0;
        cHeroInfo hero = null;

        // 아군
        for (y = 0; y < LocalDefine.BattlePositionSize.y; y++)
        {
            for (x = 0; x < LocalDefine.BattlePositionSize.x; x++)
            {
                hero = mCore.UserTeam.GetHero(x, y);
                // Dead heroes' effects never run.
                if (hero != null && hero.State != cHeroInfo.EHeroState.Dead)
                    hero.HeroAdditiveManager.Run(condition, args);

                hero = mCore.EnemyTeam.GetHero(x, y);
                if (hero != null && hero.State != cHeroInfo.EHeroState.Dead)
                    hero.HeroAdditiveManager.Run(condition, args);
            }
        }
    }

    /// <summary>
    /// 제거
    /// </summary>
    public void Remove(cHeroInfo hero, cAdditiveBase additive)
    {
        // Removes straight from the hero, with no chance roll or triggers.
        hero.HeroAdditiveManager.Remove(additive);
    }
}
