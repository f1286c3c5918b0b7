/*
 * Holds the process-wide macro auto-play state, created lazily and run through init on first
 * Instance access. StartMacro enables it and resets the count, Run counts only while enabled, and
 * Stop returns to init's defaults. Switching it off tells every registered popup to cancel its
 * auto-close and then empties the list. Switching it on forces auto mode on the current battle
 * view when one exists. The two skip options are written to cCustomPrefs whenever they are set,
 * and CheckCondition gates a run on inventory, hero slots, AP and gold.
 */
using UnityEngine;
using System.Collections.Generic;

public class cMacroAutoPlay
{
	/// <summary>
	/// Minimum gold that CheckGold requires before a run.
	/// </summary>
	private const int _dNEED_GOLD = 50;

	// singleton ----------------------
	private static cMacroAutoPlay _Instance;

	public static cMacroAutoPlay Instance
	{
		get {
			if( _Instance == null )
			{
				_Instance = new cMacroAutoPlay();
				_Instance.init();
			}
			return _Instance;
		}
	}
	/// <summary>
	/// Popups to notify when the macro is switched off. The list is cleared after each switch-off,
	/// so popups must register again.
	/// </summary>
	private List<PopupBase> mListenerPopupList = new List<PopupBase>();
	public void AddListener(PopupBase popup)
	{
		mListenerPopupList.Add(popup);
	}
	public void RemoveListener(PopupBase popup)
	{
		mListenerPopupList.Remove(popup);
	}
    public bool mbEnabled
    {
        get { return this.mmbEnabled; }
        set
        {
            this.mmbEnabled = value;
            if (this.mmbEnabled == false)
            {
				
                // Iterates over a copy, so a popup that calls RemoveListener from
                // MacroAutoCloseCancel does not disturb the loop. Null entries are skipped.
                foreach (var popup in mListenerPopupList.ToArray())
				{
					if (popup != null)
						popup.MacroAutoCloseCancel();
                    
				}
				mListenerPopupList.Clear();
                
            }
                
            // Auto mode is forced on every set to true, even when the macro was already enabled.
            cBattleView battleView = cBattleView.ViewInstance;
            if (this.mmbEnabled == true && battleView != null)
			{
				battleView.BattleController.AutoMode = true;
			}
		}
    }

    public long nAutoCount { get; set; }
	
    private bool mmbEnabled;
	private bool _bSkipFriendBoss;
	private bool _bSkipNotiNavi;
	public bool bSkipFriendBoss
	{
		get{ return _bSkipFriendBoss;}
		set{
			_bSkipFriendBoss = value;
			cCustomPrefs.SetInt (PlayerPrefsString.GetMacroFriendBoss(), _bSkipFriendBoss ? 1 : 0, true );
		}
	}
	public bool bSkipNotiNavi
	{
		get{ return _bSkipNotiNavi;}
		set{
			_bSkipNotiNavi = value;
			cCustomPrefs.SetInt (PlayerPrefsString.GetMacroNotiNavi(), _bSkipNotiNavi ? 1 : 0, true );
		}
	}
	/// <summary>
	/// True only while the macro is enabled and the skip option is on.
	/// </summary>
	public bool isSkipNotiNavi{
		get{ 
			return mbEnabled && bSkipNotiNavi;
		}
	}
   
    // method -------------------------

    public void init()
    {
        // Setting mbEnabled false here also cancels and clears all listeners. The skip options
        // default to on (1) when nothing is stored, and they are loaded into the backing fields so
        // loading does not write prefs back.
        this.mbEnabled = false;
        this.nAutoCount = 0;
		_bSkipFriendBoss = cCustomPrefs.GetInt (PlayerPrefsString.GetMacroFriendBoss(), 1) == 1;
		_bSkipNotiNavi = cCustomPrefs.GetInt (PlayerPrefsString.GetMacroNotiNavi(), 1) == 1;
	}

	public void StartMacro()
	{
		// Enabling first applies battle auto mode when a battle view exists, and then the macro
		// loading popup opens.
		this.mbEnabled = true;
		this.nAutoCount = 0;
		cUIRootPopup.LoadMacroLoading();
	}

    public void Run()
    {
        if (this.mbEnabled == true)
        {
            this.nAutoCount++;
        }
    }

    /// <summary>
    /// Reset goes through init, so the count returns to 0 and the saved skip options are reloaded
    /// from prefs.
    /// </summary>
    public void Stop()
    {
		init ();
    }

	//매크로 동작시 체크항목
	public bool CheckCondition()
	{
		//인벤 슬롯 : 아이템 하나라도 슬롯에 추가 가능
		if( CheckItemSlot() == false ){
			// The four checks run in this order and stop at the first failure. Each failure shows
			// a yes/no popup whose OK opens the screen for that shortage, and true is returned
			// only when all four pass.
			Popup.Show(DataString.Get("POPUP_ALERT_ITEMSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_ITEMSLOT_MAX_DESC"), Popup.Type.YESNO)
				.clickOk = ()=>{
					cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Inventory);
				};
			return false;
		}

		//부하 슬롯 : 최대 2개 슬롯 여분 필요
		if( CheckHeroSlot() == false ){
			Popup.Show(DataString.Get("POPUP_ALERT_HEROSLOT_MAX_TITLE"), DataString.Get("POPUP_ALERT_HEROSLOT_ALMOST_MAX"), Popup.Type.YESNO)
				.clickOk = ()=>{
					cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.HeroManagement);
				};
			return false;
		}

		//AP : 필요 AP 이상 보유
		if( CheckNeedAP() == false ){
			GlobalData gdInstance = GlobalData.Instance;
			Popup.Show(DataString.Get("UI_TEXT_NEED_AP",
					"<>NEEDAP<>",gdInstance.NeedAP,
					"<>CURAP<>",gdInstance.UserInfo.mAp
				), Popup.Type.YESNO)
				.clickOk = ()=>{
					cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Shop_AP);
				};
			return false;
		}

		//Gold : 최소 골드 필요
		if( CheckGold() == false ){
			Popup.Show(DataString.Get("UI_TEXT_MONEY_LACK_FULL_GO_SHOP"),Popup.Type.YESNO)
				.clickOk = ()=>{
					cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.Shop_Gold);
				};
			return false;
		}

		return true;
	}

	//인벤 슬롯 : 비교
	private bool CheckItemSlot(){
		return !GlobalData.Instance.UserInfo.IsItemSlotFull;
	}
	//부하 슬롯 : 여분 체크
	private bool CheckHeroSlot(){
		// Keeps two hero slots free: with mMaxHeroSlot 50, up to 48 mercenaries pass and 49 fail.
		cUserInfo ui = GlobalData.Instance.UserInfo;
		int secureSlots = 2;
		return (ui.mMaxHeroSlot - secureSlots) >= ui.mMercenaries.Count;
	}
	//AP : AP 보유 여부
	private bool CheckNeedAP(){
		return GlobalData.Instance.UserInfo.mAp >= GlobalData.Instance.NeedAP;
	}
	//Gold : 최소 골드 보유 여부
	private bool CheckGold(){
		return GlobalData.Instance.UserInfo.mGold >= _dNEED_GOLD;
	}
}
