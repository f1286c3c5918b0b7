/*
 * Records one attack step for playback: which slot attacked which, the team each side stands on,
 * and whether the step was a normal attack or one of two skills. GetHero turns a stored position
 * back into a hero of a cBattleCoreBase. It picks the team list from the side flags and then
 * matches OrigPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class cBattleSimulateData
{
    public enum AttackType
    {
        [EnumMember("일반공격")] Normal,
        [EnumMember("특수기1")] Skill1,
        [EnumMember("특수기2")] Skill2,
    };

    public Point2D AttackerPosition;
    public Point2D TargetPosition;
    /// <summary>
    /// True when that hero is on the user team; false means the enemy team.
    /// </summary>
    public bool bAtkUserTeam;
    public bool bTarUserTeam;

    public AttackType nAttackType;

    public cBattleSimulateData(Point2D _AttackerPoint, Point2D _TargetPoint, AttackType _nAttackType, bool _isAttackerUserTeam, bool _isTargetUserTeam)
    {
        AttackerPosition = _AttackerPoint;
        TargetPosition = _TargetPoint;

        bAtkUserTeam = _isAttackerUserTeam;
        bTarUserTeam = _isTargetUserTeam;

        nAttackType = _nAttackType;
    }

    public AttackType attackType
    {
        get { return nAttackType; }
    }
    public bool IsAtkEnemyTeam()
    {
        return !bAtkUserTeam;
    }

    /// <summary>
    /// Returns the first hero in the chosen team whose OrigPosition equals the stored point.
    /// Returns null when none matches, for example when that slot is empty in the given core.
    /// </summary>
    public cHeroInfo GetHero(cBattleCoreBase core, bool bAttacker)
    {
        Point2D hPoint;
        if (bAttacker) hPoint = AttackerPosition;
        else hPoint = TargetPosition;

        List<cHeroInfo> teamList = null;

        if (bAttacker)
        {
            if (bAtkUserTeam) teamList = core.UserTeam.GetHeroList();
            else teamList = core.EnemyTeam.GetHeroList();
        }
        else
        {
            if (bTarUserTeam) teamList = core.UserTeam.GetHeroList();
            else teamList = core.EnemyTeam.GetHeroList();
        }

        for (int i = 0; i < teamList.Count; ++i)
        {
            cHeroInfo hero = teamList[i];
            if (hero.OrigPosition == hPoint)
                return hero;
        }

        return null;
    }

    /// <summary>
    /// Ignores core and returns the stored point directly, so it works even when no hero stands
    /// there.
    /// </summary>
    public Point2D GetHeroPosition(cBattleCoreBase core, bool bAttacker)
    {
        if (bAttacker) return AttackerPosition;
        else return TargetPosition;
    }
}
