/*
 * Shows the three command skills of the user's active command set and lets the user step through
 * sets 1 to 5 with arrows or a horizontal swipe. Stepping writes CommandSetNo on the shared user
 * info at once, refreshes the slots and reloads the host's command select panel. Tapping a slot
 * opens that panel on the host screen, a friend choice or a weapon choice screen given to setData,
 * and plays a touch effect. After InActiveCommand, taps show a tooltip instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cUICommandSet : MonoBehaviour
{
    public delegate void CommandSetDelegate();

    /// <summary>
    /// Which host screen setData was given, and so which branch SetCommandEffectPlay takes.
    /// </summary>
    enum CommandType
    {
        FRIEND_CHOICE,
        WEAPON_CHOICE,
    }

    public UILabel mLblSetNumber;
    /// <summary>
    /// Index 0 steps to the previous set and index 1 to the next, as CheckShowArrows hides 0 on set
    /// 1 and 1 on set 5.
    /// </summary>
    public UIButton[] mArrows = new UIButton[2];

    public UILabel[] Name;
    public UISprite[] mSprIcon = new UISprite[3];
    public UILabel[] mLblLevel = new UILabel[3];
    public UISprite[] mSprSelect = new UISprite[3];

    public GameObject[] mToolTip = new GameObject[3];
    /// <summary>
    /// Invoked after a set change and before the slots are redrawn.
    /// </summary>
    public CommandSetDelegate MoveLeftCallback = null;
    public CommandSetDelegate MoveRightCallback = null;

    // Touch Drag 모션.
    Vector2 mFirstTouchPosition;
    /// <summary>
    /// Offset of the current touch from where the press began; only its x sign is used, in
    /// OnTouchEnd.
    /// </summary>
    Vector2 mTouchDistance;
    float mTouchDragTime;
    bool mIsPressed = false;
    /// <summary>
    /// Per slot; when true, tapping the slot shows its tooltip instead of selecting it. Set by
    /// InActiveCommand.
    /// </summary>
    bool[] mbTooltipEnable = new bool[3];

    private cUserInfo mUserInfo;
    private CommandType mType;
    private int mSet_Index;
    private int mTap_Index;
    private bool mIsShowTooltip;

    [HideInInspector]
    public cCommandFriendChoice mFriendMain;
    [HideInInspector]
    public cCommandWeaponChoice mWeaponMain;
    private cEffectManager mEffectManager;
    /// <summary>
    /// The set shown comes from the user's CommandSetNo, so it matches what the popup editor opens
    /// on.
    /// </summary>
    public void setData(cCommandChoiceBase _main = null)
    {
        SetCommandType(_main);

        mUserInfo = GlobalData.Instance.UserInfo;
        mSet_Index = mUserInfo.CommandSetNo;
        mLblSetNumber.text = DataString.Get("UI_LABEL_SET") + (mSet_Index + 1).ToString();

        CheckShowArrows();
        for (int i = 0; i < 3; i++)
        {
			DataFormCommand command_data = cDataUtil.GetCommand(mUserInfo.mCommandSkill [mSet_Index] [i]);
            mSprIcon[i].spriteName = command_data.icon;
            Name[i].text = command_data.command_name;
            mLblLevel[i].text = command_data.command_level.ToString();
        }
    }

    /// <summary>
    /// For a null or other host neither branch runs, so mType and both host references keep their
    /// previous values.
    /// </summary>
    void SetCommandType(cCommandChoiceBase _main)
    {
        if (_main is cCommandFriendChoice)
        {
            mFriendMain = _main as cCommandFriendChoice;
            mType = CommandType.FRIEND_CHOICE;
        }
        else if (_main is cCommandWeaponChoice)
        {
            mWeaponMain = _main as cCommandWeaponChoice;
            mType = CommandType.WEAPON_CHOICE;
        }
    }

    #region 버튼
    public void doSetCommand1()
    {
        SetCommand(0);
    }
    public void doSetCommand2()
    {
        SetCommand(1);
    }
    public void doSetCommand3()
    {
        SetCommand(2);
    }

    /// <summary>
    /// In tooltip mode the tap stops here: there is no selection change and no effect.
    /// </summary>
    void SetCommand(int tap_idx)
    {
        if(mbTooltipEnable[tap_idx])
        {
            pressTooltip(tap_idx);
            return;
        }

        mTap_Index = tap_idx;
        for (int i = 0; i < 3; i++)
        {
            // Only the tapped slot shows its selection highlight.
            mSprSelect[i].gameObject.SetActive(tap_idx == i ? true : false);
        }

        SetCommandEffectPlay(tap_idx);
    }

    void SetCommandEffectPlay(int tap_idx)
    {
        switch (mType)
        {
            case CommandType.FRIEND_CHOICE:
                // True when the select panel was hidden before this tap, so the enter animation
                // plays only when the panel first opens.
                bool isActiveCommandSelect = !mFriendMain.mCommandSelect.gameObject.activeSelf;
                mFriendMain.mCommandSelect.gameObject.SetActive(true);
                mFriendMain.mMissionDetail.gameObject.SetActive(false);
                mFriendMain.mCommandSelect.setData(tap_idx, this);
                if (isActiveCommandSelect == true)
                {
                    // The friend host only sets a frame drop wait flag during the animation; the
                    // weapon branch locks the screen until the animation callback unlocks it.
                    ScreenLock.Instance.WaitFrameDropOnly = true;
                    mFriendMain.mCommandSelect.PlayEnterAnimation((ICreateListener listener) => {
                        ScreenLock.Instance.WaitFrameDropOnly = false;
                    });
                }

				GameObject effect_alert_obj = mFriendMain.MakeEffect("ui_command_button_click", mFriendMain.mEffectCamera.gameObject,mSprIcon[tap_idx].gameObject, 0f,0f,0f );	// 커맨드 터치 이펙트
				if( effect_alert_obj != null )
				{
					// The effect is removed after 2 seconds by the host's coroutine, which runs on
					// this component.
					StartCoroutine( mFriendMain.DestroyEffect( effect_alert_obj, 2f ) );
				}
                break;
            case CommandType.WEAPON_CHOICE:
                isActiveCommandSelect = !mWeaponMain.mCommandSelect.gameObject.activeSelf;
                mWeaponMain.mCommandSelect.gameObject.SetActive(true);
                mWeaponMain.mCommandSelect.setData(tap_idx, this);
                if (isActiveCommandSelect == true)
                {
                    ScreenLock.Instance.LockWithoutImg();
                    mWeaponMain.mCommandSelect.PlayEnterAnimation((ICreateListener listener) => {
                        ScreenLock.Instance.UnLock();
                    });
                }

                effect_alert_obj = mWeaponMain.MakeEffect("ui_command_button_click", mWeaponMain.mEffectCamera.gameObject, mSprIcon[tap_idx].gameObject, 0f, 0f, 0f);	// 커맨드 터치 이펙트
                if (effect_alert_obj != null)
                {
                    StartCoroutine(mWeaponMain.DestroyEffect(effect_alert_obj, 2f));
                }
                break;
        }
    }

	void CheckShowArrows()
	{
		// Reads the user's CommandSetNo, converted to set numbers 1 to 5: the first set hides the
		// left arrow, the last hides the right, and the others show both.
		switch(mUserInfo.CommandSetNo+1)
		{
		case 1:
			mArrows[0].gameObject.SetActive(false);
			mArrows[1].gameObject.SetActive(true);
			break;
		case 5:
			mArrows[0].gameObject.SetActive(true);
			mArrows[1].gameObject.SetActive(false);
			break;
		default:
			mArrows[0].gameObject.SetActive(true);
			mArrows[1].gameObject.SetActive(true);
			break;
		}
	}

    void MoveLeftSet()
    {
        StartCoroutine(ieMoveLeftSet());
    }
    /// <summary>
    /// Stops at index 0. Otherwise it changes the shared CommandSetNo, so other screens reading it
    /// see the new set.
    /// </summary>
    IEnumerator ieMoveLeftSet()
    {
        if (mSet_Index <= 0) yield break;

        mUserInfo.CommandSetNo--;
        mSet_Index = mUserInfo.CommandSetNo;
        mLblSetNumber.text = DataString.Get("UI_LABEL_SET") + (mSet_Index + 1).ToString();
        CheckShowArrows();

        if (MoveLeftCallback != null)
            MoveLeftCallback.Invoke();

        // 선택 화면이 열리는 상황이므로 0.8초 강제 대기
        if (mFriendMain != null)
            yield return new WaitForSeconds(0.8f);

        // Slots are redrawn after the optional wait so the new icons appear once the host has
        // reacted to the callback.
        for (int i = 0; i < 3; i++)
        {
            DataFormCommand command_data = cDataUtil.GetCommand(mUserInfo.mCommandSkill[mSet_Index][i]);
            mSprIcon[i].spriteName = command_data.icon;
            Name[i].text = command_data.command_name;
            mLblLevel[i].text = command_data.command_level.ToString();
        }

        // The friend panel is reloaded only when its component is enabled; the weapon panel is
        // always reloaded, with the last tapped slot.
        if (mFriendMain != null && mFriendMain.mCommandSelect.enabled == true)
        {
            mFriendMain.mCommandSelect.setData(mTap_Index, this);
        }

        if (mWeaponMain != null)
        {
            mWeaponMain.mCommandSelect.setData(mTap_Index, this);
        }
    }

    void MoveRightSet()
    {
        StartCoroutine(ieMoveRightSet());
    }
    IEnumerator ieMoveRightSet()
    {
        // Index 4 is the last of the five sets.
        if (mSet_Index >= 4) yield break;

        mUserInfo.CommandSetNo++;
        mSet_Index = mUserInfo.CommandSetNo;
        mLblSetNumber.text = DataString.Get("UI_LABEL_SET") + (mSet_Index + 1).ToString();
        CheckShowArrows();

        if (MoveRightCallback != null)
            MoveRightCallback.Invoke();

        // 선택 화면이 열리는 상황이므로 0.5초 강제 대기
        if (mFriendMain != null)
            yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < 3; i++)
        {
            DataFormCommand command_data = cDataUtil.GetCommand(mUserInfo.mCommandSkill[mSet_Index][i]);
            mSprIcon[i].spriteName = command_data.icon;
            Name[i].text = command_data.command_name;
            mLblLevel[i].text = command_data.command_level.ToString();
        }

        if(mFriendMain != null && mFriendMain.mCommandSelect.enabled == true)
        {
            mFriendMain.mCommandSelect.setData(mTap_Index, this);
        }

        if (mWeaponMain != null)
        {
            mWeaponMain.mCommandSelect.setData(mTap_Index, this);
        }
    }

    void doPressTooltip1()
    {
        pressTooltip(0);
    }
    void doPressTooltip2()
    {
        pressTooltip(1);
    }
    void doPressTooltip3()
    {
        pressTooltip(2);
    }

    /// <summary>
    /// Only while tooltips are allowed. A pending hide is cancelled and all tooltips are hidden
    /// before this one shows, so each press restarts the 2-second timer and only one tooltip is
    /// visible at a time.
    /// </summary>
    void pressTooltip(int idx)
    {
        if (mIsShowTooltip == false)
            return;

        CancelInvoke("releaseTooltip");
        releaseTooltip();

        if (mbTooltipEnable[idx])
		{
			mToolTip[idx].SetActive(true);
		}

        Invoke("releaseTooltip", 2f);
    }
    void releaseTooltip()
    {
        for (int i = 0; i < mToolTip.Length; ++i)
            mToolTip[i].SetActive(false);
    }
    #endregion


    /// <summary>
    /// Switches every slot to tooltip mode and dims icons to 128/255 grey. Names are also dimmed,
    /// or hidden when isShowName is false. Both arrows are hidden as well.
    /// </summary>
    public void InActiveCommand(bool bActiveToolTip = true, bool isShowName = true)
    {
        mIsShowTooltip = bActiveToolTip;
        for (int i = 0; i < 3; i++)
        {
            mbTooltipEnable[i] = true;

            mSprIcon[i].color = new Color(128f / 255, 128f / 255, 128f / 255);
            if (isShowName == true)
            {
                Name[i].gameObject.SetActive(true);
                Name[i].color = new Color(128f / 255, 128f / 255, 128f / 255);
            }
            else
            {
                Name[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < mArrows.Length; ++i)
        {
            mArrows[i].gameObject.SetActive(false);
        }
    }

	// * * * 스크롤뷰 불러서 옆으로 스와이프 목적 * * *
	void OnPress(bool is_press)
	{
		if( is_press ) OnTouchBegin(UICamera.currentTouch);
		else OnTouchEnd(UICamera.currentTouch);
	}
	void OnDrag(Vector2 delta)
	{
		OnTouchMove(UICamera.currentTouch);
	}
	/// <summary>
	/// Records the start position and time; distance is reset so a press without a drag moves no
	/// set.
	/// </summary>
	void OnTouchBegin( UICamera.MouseOrTouch touch )
	{
		mFirstTouchPosition = touch.pos;
		mTouchDistance = Vector2.zero;

		mIsPressed = true;
		mTouchDragTime = GameInfo.Instance.GetCurrentUnixTimeFloat();
	}
	/// <summary>
	/// A release within 2 seconds of the press counts as a swipe. A drag to the right goes to the
	/// previous set and a drag to the left to the next. For example, pressing at x 300 and dragging
	/// to 420 gives +120 and calls MoveLeftSet. A zero x offset does nothing.
	/// </summary>
	void OnTouchEnd( UICamera.MouseOrTouch touch )
	{
		if( mIsPressed == true )
		{
			float deltaTime = GameInfo.Instance.GetCurrentUnixTimeFloat() - mTouchDragTime;
			if( deltaTime < 2.0f )
			{
				if( mTouchDistance.x > 0f )
				{
					MoveLeftSet();
				}
				else if( mTouchDistance.x < 0f )
				{
					MoveRightSet();
				}
			}
		}

		mIsPressed = false;
	}
	/// <summary>
	/// Updates only while a press recorded in OnTouchBegin is active.
	/// </summary>
	void OnTouchMove( UICamera.MouseOrTouch touch )
	{
		if( mIsPressed == true )
		{
			mTouchDistance = touch.pos - mFirstTouchPosition;
		}
	}
}
