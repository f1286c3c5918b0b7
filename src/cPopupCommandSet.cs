/*
 * Drives the popup for editing one of five command sets, each with three slots indexed by command
 * type (0, 1, 2). setData picks the user's current set, loads the per-type command lists into
 * three scroll views whose items are cUICommandChoice, and then draws the set. Those items write
 * straight back into mCommand_Data, CurrCost, mLblCost and mTapIcon, so the popup holds the
 * working copy of the set being edited. doSaveSet sends that copy to the server. Only a 200 reply
 * in ResultSaveSet writes it into the user's saved sets and makes it the active set.
 */
using System.Collections.Generic;
using UnityEngine;

public class cPopupCommandSet : PopupBase
{
    public UIDraggablePanel2[] mScrollView = new UIDraggablePanel2[3];	// 커맨드 스킬 ( 공격, 방어, 유틸 )
    public GameObject[] mTap = new GameObject[3];
    public UISprite[] mTapIcon = new UISprite[3];
    public UILabel mLblSetNumber;
	public UILabel mLblCost;
    
    [HideInInspector]
        public DataFormCommand[] mCommand_Data = new DataFormCommand[3];

	private cUserInfo mUserInfo;
    private cUICommandSet mCommandMain;
    
    /// <summary>
    /// Selectable commands per type, filled from GameData by setData; the scroll view callbacks
    /// read from it by index.
    /// </summary>
    private List<DataFormCommand>[] mCommandList = new List<DataFormCommand>[3];
    private int mSet_Index;
    public int Set_Index
    {
        get { return mSet_Index; }
        set { mSet_Index = value; }
    }
    private int mCurrCost;
    public int CurrCost
    {
        get { return mCurrCost; }
        set { mCurrCost = value; }
    }

	public override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// The set index comes from the user's CommandSetNo. The lists must be filled before
	/// MakeSelectCommand, whose item callbacks index them.
	/// </summary>
	public void setData(cUICommandSet command_main, int tap_idx)
	{
        mCommandMain = command_main;
        mUserInfo = GlobalData.Instance.UserInfo;

        Set_Index = mUserInfo.CommandSetNo;
        for (int i = 0; i < 3; i++)
        {
            mCommandList[i] = new List<DataFormCommand>();
            mCommandList[i] = GameData.Instance.mCommand.GetTypeList(i);
        }

        MakeSelectCommand();
        ShowTap(tap_idx);
        SettingShow();
	}
    void MakeSelectCommand()
    {
        for (int i = 0; i < 3; i++)
        {
            // A per-iteration copy of i, because the lambda runs later when items are built;
            // capturing the loop variable directly would give every scroll view the final value of
            // i.
            int type = i;
            mScrollView[i].Init(mCommandList[i].Count, (UIListItem item, int index) =>
            {
                cUICommandChoice item_base = item.Target.GetComponent<cUICommandChoice>();
                DataFormCommand data = mCommandList[type][index];
                item_base.setData(this, data);
            });
            // Starts each list scrolled to its beginning.
            mScrollView[i].ScrollRatio = 0f;
        }
    }

    #region 버튼
	void doShowTap_Atk()
	{
        ShowTap(0);
	}

    void doShowTap_Def()
	{
        ShowTap(1);
	}
    void doShowTap_Util()
	{
        ShowTap(2);
	}
    /// <summary>
    /// Activates only the tab whose index matches; an index outside 0..2 hides all three.
    /// </summary>
    void ShowTap(int _index)
    {
        for (int i = 0; i < 3; i++)
        {
            if (i == _index)
            {
                mTap[i].SetActive(true);
            }
            else
            {
                mTap[i].SetActive(false);
            }
        }
    }

    void MoveLeftSet()
    {
        // Sets run from index 0 to 4. CurrCost is zeroed before SettingShow because SettingShow
        // adds onto it rather than replacing it.
        if (mSet_Index <= 0) return;
        Set_Index--;
        CurrCost = 0;
        SettingShow();
    }
    void MoveRightSet()
    {
        if (mSet_Index >= 4) return;
        Set_Index++;
        CurrCost = 0;
        SettingShow();
    }
    /// <summary>
    /// Recomputes the working copy from the saved set and sums its cost. For example, slot costs 3,
    /// 2 and 4 give CurrCost 9 and the label "COST : 9 / max", provided CurrCost was 0 on entry.
    /// </summary>
    void SettingShow()
    {
        // Shown one-based, so index 0 reads "SET 1".
        mLblSetNumber.text = "SET " + (Set_Index + 1).ToString();

        for (int i = 0; i < 3; i++)
        {
			mCommand_Data[i] = cDataUtil.GetCommand(mUserInfo.mCommandSkill[Set_Index][i]);
            mTapIcon[i].spriteName = mCommand_Data[i].icon;
            CurrCost += mCommand_Data[i].command_cost;
        }

        mLblCost.text = "COST : " + CurrCost.ToString() + " / " + mUserInfo.MaxCommandCost.ToString();
    }

	void doSaveSet()
	{
        // Command ids in slot order 0, 1, 2, which is the order the server receives them.
        List<int> command_m_no = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            command_m_no.Add(mCommand_Data[i].command_info_no);
        }

        // Input stays locked until Protocol.OnFinish unlocks it, whether the request succeeded or
        // not.
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (bool is_success) =>
        {
            ScreenLock.Instance.UnLock();
            if (is_success) // 프로토콜/매개변수/서버 상태에 문제가 없었다.
            {
                
            }
            else // 네트워크 문제로 요청을 처리하지 못했다.
            {
                
            }
        };
        Protocol.SetCommandList(mSet_Index, command_m_no.ToArray(), new tNetworkReceiver(this, ResultSaveSet, cNetworkManager.ERetryType.ForceRetry));
	}

    /// <summary>
    /// For a non-200 status, global errors go straight to next_step_callback(0). Other errors show
    /// a notice and call it only after OK is pressed. In both cases the local set is left
    /// unchanged.
    /// </summary>
    void ResultSaveSet(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch (status)
        {
            case 200:
                break;
            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                    return;
                }

                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = () =>
                {
                    next_step_callback(0);
                };
                return;
        }

        // Reached only on status 200; the working copy becomes the saved set, and the saved set
        // becomes the active one.
        for (int i = 0; i < 3; i++)
        {
            mUserInfo.mCommandSkill[mSet_Index][i] = mCommand_Data[i].command_info_no;
        } 
        mUserInfo.CommandSetNo = mSet_Index;

        ClosePopup();
        next_step_callback(1);
    }
	    
	void doCancel()
    {
        ClosePopup();
    }
	
    #endregion
}
