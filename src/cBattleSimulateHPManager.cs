/*
 * FIFO of HP snapshots. EnqueueHP appends, DequeueHP returns the oldest snapshot or null once
 * empty, and Clear empties the queue before each simulation run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cBattleSimulateHPManager
{
    private Queue<cBattleSimulateHPData> m_queueHpData = new Queue<cBattleSimulateHPData>();

    public void EnqueueHP(cBattleSimulateHPData hpData)
    {
        m_queueHpData.Enqueue(hpData);
    }

    public cBattleSimulateHPData DequeueHP()
    {
        if (m_queueHpData.Count > 0)
            return m_queueHpData.Dequeue();
        else
            return null;
    }

    public void Clear()
    {
        m_queueHpData.Clear();
    }
}
