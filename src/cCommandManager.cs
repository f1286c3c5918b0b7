using UnityEngine;
using System.Collections.Generic;

public class cCommandManager : cFakeMonoBehaviour
{
    private float mFuryValue;
    public static float FURY_VALUE_USE_RATIO = 1f;
    public static float MAX_FURY_VALUE = 100f;
    /**
     * 분노 게이지.
     */
    public float FuryValue
    {
        // Reads truncate toward zero, so a stored 57.8 reads as 57, while the fractional part is
        // kept for later additions.
        get { return (int)mFuryValue; } // 보여날 때는 정수값.
        // Every write is clamped to 0..MAX_FURY_VALUE, so overflowing gains stop at the cap and
        // negative values become 0.
        set { mFuryValue = Mathf.Clamp(value, 0f, MAX_FURY_VALUE); }
    }

    private cBattleCoreBase mCore;
    private cSubject mNotifier;
    private bool mLockCommand;
    /**
    * 명령 실행을 잠시 멈춘다.
    */
    public bool LockCommand
    {
        get { return mLockCommand; }
        set { mLockCommand = value; }
    }
    private cCommandDataLord[] mUserCommandList;
    /**
     * 사용자 명령어 목록.
     * 객체가 null 이 아니면 명령어가 있다는 뜻.
     */
    public cCommandDataLord[] UserCommandList
    {
        get { return mUserCommandList; }
    }
    private cCommandDataLord[] mEnemyCommandList;
    /**
     * 적 명령어 목록.
     * 객체가 null 이 아니면 명령어가 있다는 뜻.
     */
    public cCommandDataLord[] EnemyCommandList
    {
        get { return mEnemyCommandList; }
    }
    private cCommandDataTag mUserTagCommandData;
    /**
     * 사용자 팀 태그 명령어
     */
    public cCommandDataTag UserTagCommandData
    {
        get { return mUserTagCommandData; }
    }
    private cBattleCommandUserCommandBase mTagCommand;
    /**
     * 팀 태그 명령에 대한 커맨드 패턴.
     * 팀 태그는 커맨드 패턴에서 벗어나는 구조이므로 따로 들고 있는다.
     */
    public cBattleCommandUserCommandBase TagCommand
    {
        get { return mTagCommand; }
        set { mTagCommand = value; }
    }

    private List<cCommandDataBase> mReserveCommandList = new List<cCommandDataBase>();
    private List<cBattleCommandBase> mExtraCommand = new List<cBattleCommandBase>();
    public int ExtraCommandCount
    {
        get { return mExtraCommand.Count; }
    }
    /**
     * 기타 실행.
     * 기존 명령이 실행 중인 후에 실행되어야 하는 명령(코미컬 캐릭터가 코미컬 명령을 유지하는 등).
     */
    public void EnqueueExtraCommand(cBattleCommandBase command)
    {
        mExtraCommand.Add(command);
    }
    /**
     * 기타 명령을 꺼낸다.
     */
    public cBattleCommandBase DequeueExtraCommand()
    {
        // Throws when the queue is empty; callers are expected to check ExtraCommandCount first.
        cBattleCommandBase data = mExtraCommand[0];
        mExtraCommand.RemoveAt(0);
        return data;
    }

    /**
     * 명령어 블록 리셋.
     * @param is_user_team
     */
    public void InitCommandBlock(bool is_user_team)
    {
        cCommandDataLord[] command_list = (is_user_team) ? mUserCommandList : mEnemyCommandList;
        // A null list means that side has no commands, so there is nothing to reset.
        if (command_list == null) return;
        for (int command_index = 0; command_index < command_list.Length; command_index++)
        {
            if (command_list[command_index] == null) continue;
            command_list[command_index].is_block = false;
        }
    }
    /**
     * 명령어 블록 세팅.
     * @param type 명령어 타입.
     * @param is_user_team
     */
    public void SetCommandBlock(int type, bool is_user_team)
    {
        cCommandDataLord[] command_list = (is_user_team) ? mUserCommandList : mEnemyCommandList;
        if (command_list == null) return;
        for (int command_index = 0; command_index < command_list.Length; command_index++)
        {
            if (command_list[command_index] == null) continue;
            // Bit position counts from the high end: with a 4-entry list, type 0 reads bit 3 of
            // the mask and type 3 reads bit 0, so mask 0b1000 blocks only type 0. A type value at
            // or past Length gives a negative offset.
            int offset = command_list.Length - 1 - (int)command_list[command_index].type;
            int block_bits = type >> offset;
            command_list[command_index].is_block = ((block_bits & 1) == 1);
        }
    }
    /**
     * 커맨드 리스트에 특정 인덱스가 차단 명령어인지 검사.
     * @param index 커맨드 리스트 인덱스.
     * @param is_user_team
     * @return
     */
    public bool IsCommandBlock(int index, bool is_user_team)
    {
        cCommandDataLord[] command_list = (is_user_team) ? mUserCommandList : mEnemyCommandList;
        if (command_list == null) return false;
        // The index is not range-checked, so an out-of-range index throws.
        if (command_list[index] == null) return false;
        return command_list[index].is_block;
    }

    /**
    * 명령 상태를 감시하는 옵저버는 붙는다.
	* 명령 상태가 변경되면 UI 갱신 해야하는데, 실제 배틀에서 처리하던걸 
	* 로비 신에서 처리하게 만들어버린 경우.
    * @param observer
    */
    public void AddObserver(IObserver observer)
    {
        mNotifier.Attach(observer);
    }
    /**
     * 옵저버 제거.
     * @param observer
     */
    public void RemoveObserver(IObserver observer)
    {
        mNotifier.Deatch(observer);
    }

    /**
     * 이미 예약된 명령이 있으면 해당 예약을 취소한다.
     */
    public void RemoveReserveCommand(bool is_user_team)
    {
        // Walks backwards because CancelCommand removes the entry from this list during the loop.
        for (int i = mReserveCommandList.Count - 1; i >= 0; i--)
        {
            if (mReserveCommandList[i] == null) continue;
            if (mReserveCommandList[i].state == cCommandDataBase.EState.Reserve
                && mReserveCommandList[i].is_user_team == is_user_team)
            {
                CancelCommand(mReserveCommandList[i]);
            }
        }
    }
    /**
     * 명령을 예약한다.
     * @param data
     */
    public void ReserveCommand(cCommandDataBase data)
    {
        // 기존 예약 취소.
        RemoveReserveCommand(data.is_user_team);
        // 예약.
        data.state = cCommandDataBase.EState.Reserve;
        // Since any earlier reservation of the same side was cancelled just above, each side holds
        // at most one reserved entry when added through here.
        mReserveCommandList.Add(data);
        mNotifier.Notify(new cCommandReserve(data));
    }
    /**
     * 명령 예약을 취소하고, 예약했던 명령을 사용할 수 있게 된다.
     * @param data
     */
    public void CancelCommand(cCommandDataBase data)
    {
        // 예약 취소.
        data.state = cCommandDataBase.EState.None;
        // Removes the first matching entry only; the cancel notice is sent even if the data was
        // not queued.
        mReserveCommandList.Remove(data);
        mNotifier.Notify(new cCommandCancel(data));
    }
    /**
     * 예약된 명령을 꺼내 실행한다..
     * 실행할 명령을 꺼내서 실행 상태로 바꾸고 실행하는건 명령 메니져가 하지만,
     * 실제로 커맨드 실행은 배틀 커맨드 메니저에서 한다.
     */
    public cCommandDataBase UseCommand()
    {
        if (mReserveCommandList.Count <= 0) return null;
        cCommandDataBase data = null;
        int index = 0;
        for (; index < mReserveCommandList.Count; index++)
        {
            data = mReserveCommandList[index];
            // A null entry reaches this dereference before the null check further down.
            cTeamInfo team = (data.is_user_team) ? mCore.UserTeam : mCore.EnemyTeam;
            // An entry whose side is on cooldown stays queued; the next ready entry is taken instead.
            if (!team.IsCommandCooltime) break;
        }
        if (index >= mReserveCommandList.Count) return null;

        mReserveCommandList.RemoveAt(index);
        // 실행 시킨다.
        if (data != null) mNotifier.Notify(new cCommandUse(data));
        return data;
    }
    /**
     * 분노 포인트 증가.
     */
    public void GetFuryPoint(float point)
    {
        // The increment starts from the stored value, so 57.8 plus 0.5 stores 58.3; the property
        // still clamps the result.
        FuryValue = mFuryValue + point;
        mNotifier.Notify(new cCommandFuryPointChange(FuryValue));
    }
    /**
     * 팀 명령 세팅.
     * @param command_data_arr
     * @param is_user_team
     */
    public void SetCommand(cCommandDataLord[] command_data_arr, bool is_user_team)
    {
        // Stores the caller's array itself, so later block flag changes are visible through the
        // caller's reference.
        if (is_user_team) mUserCommandList = command_data_arr;
        else mEnemyCommandList = command_data_arr;
    }

    public cCommandManager(cBattleCoreBase core, MonoBehaviour mono)
        : base(mono)
    {
        mCore = core;
        mNotifier = new cSubject();
        mUserTagCommandData = new cCommandDataTag(true);
        // Assigns the field directly, so the initial value bypasses the clamp.
        mFuryValue = cDataUtil.GetConstant("command_fury_init_value");
    }
}
