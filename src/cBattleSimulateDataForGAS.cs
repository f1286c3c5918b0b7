/*
 * Keeps the last replay inputs handed over by cBattleHistoryInfo and renders them as one labelled
 * string for reporting.
 */
using UnityEngine;

public class cBattleSimulateDataForGAS
{
    private int m_randomSeed = 0;

    private string m_SimulateAttackerInfo = string.Empty;

    private string m_SimulateDefenderInfo = string.Empty;

    private string m_SimulateSequence = string.Empty;
    
    public void SetSimulateData(int randomSeed, string attackerInfo, string defenderInfo, string sequence)
    {
        m_randomSeed = randomSeed;

        m_SimulateAttackerInfo = attackerInfo;

        m_SimulateDefenderInfo = defenderInfo;

        m_SimulateSequence = sequence;
    }

    public string GetSimulateData()
    {
        // Produces a string such as "randomSeed : 42 attackerInfo : ... defenderInfo : ...
        // sequence : ...". Each SetSimulateData call overwrites all four values, so only the
        // latest record is shown.
        string strSimulateData = LocalDefine.GetConcatString(
                                                                "randomSeed : ", m_randomSeed, " attackerInfo : ", m_SimulateAttackerInfo, " defenderInfo : ", m_SimulateDefenderInfo,
                                                                " sequence : " + m_SimulateSequence
                                                            );

        return strSimulateData;
    }
}
