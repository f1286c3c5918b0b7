/*
 * Runs every command built from a list of extra-time data at once and finishes only after all of
 * them report done. Run builds the commands and starts each as a coroutine. Each gets a callback
 * that re-arms its data and lowers a shared counter. Run then yields frame by frame until the
 * counter is zero, then raises its own OnFinished.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class cBattleCommandExtraBehaviour : cBattleCommandBase
{
    private List<cExtraTimeData> mDataList;
    private List<cBattleCommandExtraBase> mCmdList;

    public cBattleCommandExtraBehaviour(cBattleCoreBase core, List<cExtraTimeData> data_list)
        : base(core, null, null)
    {
        mDataList = data_list;
    }

    public override int Priority { get { return 300; } }

    public override IEnumerator Run()
    {
        mCmdList = GetCommandList(mDataList); 

        int count = 0;

        for(int i = 0; i < mCmdList.Count; ++i)
        {
            cBattleCommandExtraBase cmd = mCmdList[i];
            cmd.OnFinished = () =>
            {
                cmd.Init();
                --count;
            };

            StartCoroutine(cmd.Run());

            ++count;
        }

        // With no commands the counter stays 0, so OnFinished fires without waiting a frame.
        while(count > 0)
        {
            yield return 0;
        }

        if(OnFinished != null)
        {
            OnFinished();
        }
    }

    private List<cBattleCommandExtraBase> GetCommandList(List<cExtraTimeData> list)
    {
        List<cBattleCommandExtraBase> cmd_list = new List<cBattleCommandExtraBase>();

        for(int i = 0; i < list.Count; ++ i)
        {
            // MakeCommand raises the data's run count even when it returns null; null commands are
            // dropped here.
            cBattleCommandExtraBase cmd = list[i].MakeCommand();
            if(cmd != null)
            {
                cmd_list.Add(cmd);
            }
        }

        return cmd_list;
    }
}
