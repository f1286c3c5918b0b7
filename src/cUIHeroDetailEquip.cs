/*
 * Lists the user's equipment in a scrolling panel, filtered by a numeric choice mode and sorted by
 * menu, and sends row selections on to enchant, merge, socket or multi-sell flows. setData or
 * setDataEnchant_NoneBase stores the base item and mode, then builds mList and the sort menu;
 * updateList binds each row lazily to the entry at the same index. Assigning ChoiceType notifies a
 * cSubject that Awake creates and attaches this component to, so UpdateSubject runs at once,
 * resets mFireList and switches which frame widgets are shown. Awake must run before any
 * ChoiceType assignment. In mode 3, picked rows collect in mFireList and are sold together through
 * Protocol.EquipSell, then the list is rebuilt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Acts as both subject and observer: it receives its own mode notifications through UpdateSubject.
/// </summary>
public class cUIHeroDetailEquip : MonoBehaviour,IObserver {
	public const int _dALIGN_TYPE_NONE = 0;
	public const int _dALIGN_TYPE_NAME = 1;
	public const int _dALIGN_TYPE_ENCHANT = 2;
	public const int _dALIGN_TYPE_GRADE_ASCENDING = 3;
	public const int _dALIGN_TYPE_GRADE_DESCENDING = 4;
	public const int _dALIGN_TYPE_STR = 5;
	public const int _dALIGN_TYPE_DEF = 6;
	public Animation mMultiFireAnimation;
    /// <summary>
    /// Entry order matches the _dALIGN_TYPE_ constants above, so each constant can index its label
    /// key.
    /// </summary>
    public static string[] mStrAligns = new string[] { 
		"UI_LABEL_HERO_ALIGN_NONE", 
		"UI_LABEL_ALIGN_NAME",
		"UI_LABEL_ALIGN_ENCHANT",
		"UI_LABEL_HERO_ALIGN_GRADE_ASCENDING", 
		"UI_LABEL_HERO_ALIGN_GRADE_DESCENDING", 
		"UI_LABEL_HERO_ALIGN_STR", 
		"UI_LABEL_HERO_ALIGN_DEF" 
	};
    public cUISortMenu SortMenu;
    public UILabel mLblEquipCur;
    public UILabel mLblEquipMax;
    public GameObject mUpperUI;
    public GameObject mButtons;
    public GameObject mMultiFireButton;
    public cMultiFire mMultiFire;
    public cUIHeroDetailEquipEnchant mHeroDetailEquipEnchant;

	/// <summary>
	/// Row index equals index into this list, and the do...(pos) handlers read mList[pos], so every
	/// reorder is followed by updateList to rebind rows.
	/// </summary>
	private List<cEquipInfo>	mList;			// 내부 장비 리스트
	
	private int					mAlignHerosType;			// 정렬 설정
	public UIDraggablePanel2		mScrollView;
	public UILabel				mDescEmpty;
	public UILabel HammerEmptyDesc;
	/// <summary>
	/// Rows are stored here by index as the scroll view binds them; it is set to null whenever the
	/// list is rebuilt, and slots for rows never bound stay null.
	/// </summary>
	private cEquipChoice_New[]			mEquipChoice;
	public cEquipChoice_New[] EquipChoice
	{
		get
		{
			return mEquipChoice;
		}
	}

	private cHeroDetail			mMain			= null;
	private cPopupHeroDetailEquip mEquipMain = null;
	private cHeroInfo			mHero			= null;

	private cEquipInfo.EType	mEquipType		= cEquipInfo.EType.Weapon;
	/// <summary>
	/// Caps how many rows are recorded into mEquipChoice; it is reset to zero only by makeList and
	/// MakeList4Socket.
	/// </summary>
	private int					mEquipChoiceCount = 0;

	private bool				mbHideEquipBase = false;

	private cEquipInfo			mEquipBase;
	/// <summary>
	/// Stays null until a mode-3 notification creates it; IsEquipCheck case 3 and the multi-sell
	/// methods read it without a null check.
	/// </summary>
	private List<cEquipInfo>	mFireList;

	/// <summary>
	/// Does not set mMain or mHero. With a null base the scroll view is cleared and mList stays
	/// empty, so the empty label is shown.
	/// </summary>
	public void setDataEnchant_NoneBase(int type, cEquipInfo equip_base = null, cPopupHeroDetailEquip equip_main = null, bool bHideEquipBase = false)
	{
		UpdateUI();
		mbHideEquipBase = bHideEquipBase;
		if(equip_main != null)
		{
            mEquipMain = equip_main;
		}
		mEquipBase = equip_base;
			
		// ChoiceType must be set before makeList, which filters on it; the setter also switches
		// the frame UI synchronously through the observer.
		ChoiceType = type;
		mList = new List<cEquipInfo>();
		if(mEquipBase != null)
		{
			if( mEquipBase.isWeapon() == true)
			{
				mEquipType = cEquipInfo.EType.Weapon;
			}
			else if( mEquipBase.isArmor() == true)
			{
				mEquipType = cEquipInfo.EType.Armor;
			}
			else
			{
				mEquipType = cEquipInfo.EType.Accessory;
			}
			makeList();			
		}else {
			mScrollView.RemoveAll();
		}
		
		// Which empty label appears depends on the ChoiceType just set.
		ActiveEmptyMat(IsEmptyEquipMat());

		BuildSortMenu();
	}
	
	/// <summary>
	/// The optional callbacks replace the default list build and sort menu; a custom list builder
	/// is expected to fill mList, which IsEmptyEquipMat reads next.
	/// </summary>
	public void setData(cHeroDetail main, cHeroInfo hero, int type, cPopupHeroDetailEquip equip_main = null, cEquipInfo equip_base = null, bool bHideEquipBase = false, System.Action func_CustomMakeList = null, System.Action<cUISortMenu> func_CustomMakeSortButton = null)
	{
		UpdateUI();
		mbHideEquipBase = bHideEquipBase;
        if (equip_main != null)
		{
            mEquipMain = equip_main;
		}
		mEquipBase = equip_base;
		// A null base falls through to Accessory. mEquipType only affects filtering in modes 1 and
		// 2.
		if(mEquipBase != null && mEquipBase.isWeapon() == true)
		{
			mEquipType = cEquipInfo.EType.Weapon;
		}else if(mEquipBase != null && mEquipBase.isArmor() == true)
		{
			mEquipType = cEquipInfo.EType.Armor;
		}else {
			mEquipType = cEquipInfo.EType.Accessory;
		}
		mMain = main;
		mHero = hero;
		ChoiceType = type;
		if(func_CustomMakeList == null)
		{
			makeList();
		}else {
			func_CustomMakeList();
		}
		ActiveEmptyMat(IsEmptyEquipMat());

		if(func_CustomMakeSortButton == null)
		{
			BuildSortMenu();
		}else {
			func_CustomMakeSortButton(SortMenu);
		}
	}

	/// <summary>
	/// Each entry's callback sorts mList and rebinds rows without moving the scroll position.
	/// </summary>
	private void BuildSortMenu()
	{
		cUISortMenu.tSortData[] sort_data = new cUISortMenu.tSortData[]{
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_NAME"), SortMenuName),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_ALIGN_ENCHANT"), SortMenuEnchant),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_STR"), SortMenuStr),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_DEF"), SortMenuDef),
			new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_GRADE"), SortMenuGrade),
		};
		SortMenu.MakeMenu(sort_data);
	}
	
	/// <summary>
	/// Modes 4 and 5 use HammerEmptyDesc and hide mDescEmpty; every other mode does the reverse.
	/// The null checks let either label be left unassigned.
	/// </summary>
	private void ActiveEmptyMat(bool tf)
	{
		switch (ChoiceType)
		{
			case 4:
			case 5:
				if (mDescEmpty != null) mDescEmpty.gameObject.SetActive(false);;
				if (HammerEmptyDesc != null) HammerEmptyDesc.gameObject.SetActive(tf);;
				break;
			default:
				if (mDescEmpty != null) mDescEmpty.gameObject.SetActive(tf);;
				if (HammerEmptyDesc != null) HammerEmptyDesc.gameObject.SetActive(false);;
				break;
		}
	}
	
	private bool IsEmptyEquipMat()
	{
		if (mList == null) return true;
		
		return mList.Count <= 0;
	}

	private void UpdateUI()
	{
		cUserInfo d = GlobalData.Instance.UserInfo;
		if(mLblEquipCur != null)
		{
			// Counts the whole inventory, including locked items that makeList skips.
			mLblEquipCur.text = d.mEquips.Count + "";
		}
		if (mLblEquipMax != null)
		{
			mLblEquipMax.text = d.mMaxEquipSlot + "";
		}
	}

	/// <summary>
	/// Mode 1 adds same-type items whose grade is at most the base grade and whose only_type is 0;
	/// for example, a grade-4 base weapon admits weapons of grades 1 to 4. Mode 2 adds same-type
	/// items at enchant exactly 5 and of the base's grade. Mode 0 adds everything that is not
	/// locked, and any other mode adds nothing. Modes 1 and 2 read mEquipBase.form.
	/// </summary>
	public void makeList(bool is_refresh_ratio = true)
	{
		mList = new List<cEquipInfo>();
		mEquipChoiceCount = 0;
		cUserInfo d = GlobalData.Instance.UserInfo;
		foreach (KeyValuePair<int, cEquipInfo> item in d.mEquips)
		{
			// Defaults to Weapon, so an item matching none of the three checks is filtered as a
			// weapon.
			cEquipInfo.EType t = cEquipInfo.EType.Weapon;
			// Locked items are skipped in every mode.
			if (cAutoSellAndRegisterManager.Instance.IsLockEquip(item.Value.mEquipNo)) continue;
			
			if(item.Value.isWeapon() == true)
			{
				t = cEquipInfo.EType.Weapon;
			}else if(item.Value.isArmor() == true)
			{
				t = cEquipInfo.EType.Armor;
			}else if(item.Value.IsAccessory() == true)
			{
				t = cEquipInfo.EType.Accessory;
			}
			

			if (t == mEquipType && ChoiceType == 1 && item.Value.form.mGrade <= mEquipBase.form.mGrade)
			{
				if(item.Value.form.only_type == 0)
				{
					mList.Add(item.Value);
				}
			}
			else if (t == mEquipType && ChoiceType == 2 && item.Value.getEnchant() == 5 && mEquipBase.form.mGrade == item.Value.form.mGrade)
			{
				mList.Add(item.Value);
			}
			else if(ChoiceType == 0)
			{
				mList.Add(item.Value);
			}
		}
		// Drops the base item from the list, so it cannot be picked as its own row.
		if(mbHideEquipBase && mEquipBase != null)
		{
			mList.Remove(mEquipBase);
		}
		// Cleared so that updateList allocates a fresh array sized to the new list.
		mEquipChoice = null;
		// The initial order comes from the tutorial comparer; the sort menu's choice is applied
		// again only through ListSort or a menu callback.
		mList.Sort((cEquipInfo x, cEquipInfo y) => { return cTutorialCustomFucntions.TutorialEquipCompare(x, y); });
		updateList(is_refresh_ratio);
	}

	/// <summary>
	/// Ignores ChoiceType, mEquipType and locks. It takes every item whose only_type is 1.
	/// </summary>
	public void MakeList4Socket()
	{
		if (mList == null)
			mList = new List<cEquipInfo>();
		else
			mList.Clear();
		mEquipChoiceCount = 0;

		cUserInfo d = GlobalData.Instance.UserInfo;

		var mWeapons = new List<cEquipInfo>();

		foreach (var item in d.mEquips)
		{
			if (item.Value.form.only_type == 1)
				mWeapons.Add(item.Value);
		}

		// Grade descending, then socket count descending, then equip number ascending: grades 5
		// with 2 sockets, 5 with 1 socket and 3 with 0 sockets come out in that order.
		mList = mWeapons.OrderByDescending(a => a.form.mGrade).ThenByDescending(b => b.mSocketItemCnt).ThenBy(c => c.mEquipNo).ToList();

		mEquipChoice = null;
		updateList(true);
	}

	/// <summary>
	/// Re-runs the currently selected sort through the menu, which calls one of the SortMenu
	/// callbacks.
	/// </summary>
	public void ListSort()
	{
		SortMenu.SelectMenu();
	}

	public void updateList(bool is_refresh_ratio = true)
	{
		// For an empty list the rows are removed and mEquipChoice is left as it is, so it stays
		// null after makeList.
		if (mList.Count <= 0)
		{
			mScrollView.RemoveAll();
			return;
		}
		else
		{
			for (int i = 0; i < mHeroDetailEquipEnchant.mEquipMat_Item.Length; i++)
			{
				// Links from enchant slots to rows are dropped here and rebuilt in mode 1 as rows
				// bind.
				mHeroDetailEquipEnchant.mEquipMat_Item[i] = null;
			}
			mEquipChoice = new cEquipChoice_New[mList.Count];
		}
		// The callback runs per row as the scroll view binds it, and it can run again for the same
		// index when rows are reused.
		mScrollView.Init(mList.Count, (UIListItem item, int index) => 
				{
					cEquipChoice_New option = item.Target.GetComponent<cEquipChoice_New>();
					option.setData(index, this, mList[index], ChoiceType);
                    // Stops recording once as many rows have been stored as the list holds.
                    if (mEquipChoiceCount < mList.Count)
					{
						mEquipChoice[index] = option;
						mEquipChoiceCount++;
					}
					// Mode 1 checks the row against the enchant material slots by equip number;
					// other modes go through IsEquipCheck.
					if(ChoiceType != 1)
					{
						option.SetCheck(IsEquipCheck(option));
					}
					else
					{
						if(mHeroDetailEquipEnchant != null)
						{	
							for(int i = 0; i < mHeroDetailEquipEnchant.mEquipMaterial.Length; i++)
							{
								// A non-matching slot unchecks the row, but a later match sets it
								// checked and breaks, so the row ends checked when any slot holds
								// it.
								if(mHeroDetailEquipEnchant.mEquipMaterial[i] != null && mHeroDetailEquipEnchant.mEquipMaterial[i].mEquipNo == option.mEquip.mEquipNo)
								{
									option.SetCheck(true);
									mHeroDetailEquipEnchant.mEquipMat_Item[i] = option;
                                    break;
								}
								else
								{
									option.SetCheck(false);
								}
							}						
						}
						else
						{
							option.SetCheck(false);
						}
					}
				});
		// true scrolls back to the start; false writes back the current ratio so the position is
		// kept after a re-sort or refresh.
		if (is_refresh_ratio)
		{
			mScrollView.ScrollRatio = 0f;
		}
		else
		{
			mScrollView.ScrollRatio = mScrollView.ScrollRatio;
		}
	}
	/// <summary>
	/// Mode 3 checks membership in mFireList by equip number, and mode 2 compares with the merge
	/// material. Every other mode returns false. Mode 2 needs mEquipMain to be set.
	/// </summary>
	private bool IsEquipCheck(cEquipChoice_New item_obj)
	{
		switch (ChoiceType)
		{
			case 3:
				{
					for (int i = 0; i < mFireList.Count; i++)
					{
						if (mFireList[i].mEquipNo == item_obj.mEquip.mEquipNo)
							return true;
					}
					return false;
				}
			case 2:
				{
					if (mEquipMain.mHeroDetailEquipMerge.GetMtrl() != null && mEquipMain.mHeroDetailEquipMerge.GetMtrl().mEquipNo == item_obj.mEquip.mEquipNo)
					{
						return true;
					}
				}
				break;
		}
		return false;
	}

	/// <summary>
	/// Differs from AfterFireRefresh only in resetting the scroll to the start.
	/// </summary>
	public void resetList()
	{
		mEquipChoice = null;
        UpdateUI();
		makeList();
		mScrollView.ScrollRatio = 0f;
	}

	public void AfterFireRefresh()
	{
		mEquipChoice = null;
        UpdateUI();
		makeList(false);
	}

	public void doBack()
	{
		// Needs mMain, which only setData assigns.
		mMain.mHeroDetailEquipEnchant.mTargetEquip.spriteName = string.Empty;
		mEquipMain.ClosePopup();
	}

	/// <summary>
	/// Any non-weapon is compared against the hero's armor slot, so accessories take the armor
	/// branch. An empty slot opens the single-item popup; an occupied slot shows the current and
	/// new items. OK on either popup calls equipToHero.
	/// </summary>
	public void doEquipItem(cEquipInfo equip)
	{
		if(equip.isWeapon() == true )
		{
			if(mHero.getWeapon() == null)
			{
				GameObject popupObj = LocalDefine.GetPopupPrefab("Popup_EmptyChangeEquipItem");
				GameObject obj = NGUITools.AddChild (UICamera.popupEventHandler.gameObject, popupObj);
				var ui = obj.GetComponent<cUIEmptyChangeEquipItemPopup>();
				ui.SetData(equip);
				ui.clickOk = () => {
					equipToHero(mHero, equip);
					ui.ClosePopup();
				};
				ui.clickCancel = () => {
					ui.ClosePopup();
				};
			}else {
				GameObject popupObj = LocalDefine.GetPopupPrefab("Popup_ChangeEquipItem");
				GameObject obj = NGUITools.AddChild (UICamera.popupEventHandler.gameObject, popupObj);
				var ui = obj.GetComponent<cUIChangeEquipItemPopup>();
				ui.SetData(mHero.getWeapon(), equip);
				ui.clickOk = () => {
					equipToHero(mHero, equip);
					ui.ClosePopup();
				};
				ui.clickCancel = () => {
					ui.ClosePopup();
				};
			}
				
		}else {
			if(mHero.getArmor() == null)
			{
				GameObject popupObj = LocalDefine.GetPopupPrefab("Popup_EmptyChangeEquipItem");
				GameObject obj = NGUITools.AddChild (UICamera.popupEventHandler.gameObject, popupObj);
				var ui = obj.GetComponent<cUIEmptyChangeEquipItemPopup>();
				ui.SetData(equip);
				ui.clickOk = () => {
					equipToHero(mHero, equip);
					ui.ClosePopup();
				};
				ui.clickCancel = () => {
					ui.ClosePopup();
				};
			}else {
				GameObject popupObj = LocalDefine.GetPopupPrefab("Popup_ChangeEquipItem");
				GameObject obj = NGUITools.AddChild (UICamera.popupEventHandler.gameObject, popupObj);
				var ui = obj.GetComponent<cUIChangeEquipItemPopup>();
				ui.SetData(mHero.getArmor(), equip);
				ui.clickOk = () => {
					equipToHero(mHero, equip);
					ui.ClosePopup();
				};
				ui.clickCancel = () => {
					ui.ClosePopup();
				};
			}
		}
	}

	private void equipToHero(cHeroInfo hero, cEquipInfo equip_info)
	{
		// An equip number of -999 is applied locally through addEquip with no server request.
		if(equip_info.mEquipNo == -999)
		{
			addEquip(hero.hero_no, equip_info.mEquipNo );
		}else {
			ScreenLock.Instance.LockNetwork();
			// The screen is unlocked whatever the outcome; the local update happens in
			// ResultequipToHero.
			Protocol.OnFinish = (success) => {
				ScreenLock.Instance.UnLock();
				if(success == true )
				{
				}
			};
			Protocol.EquipToHero( hero.hero_no, equip_info.mEquipNo, equip_info.form.mType, new tNetworkReceiver(this, ResultequipToHero, cNetworkManager.ERetryType.ForceRetry));
		}
	}
	
	/// <summary>
	/// On 200 the hero and equip numbers come from the response and are applied locally, then the
	/// queue continues with 1. Global errors pass 0 at once; other errors pass 0 after the popup's
	/// OK.
	/// </summary>
	private void ResultequipToHero(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)	{
		int result_code = res.Status;
		switch(result_code)
		{
		case 200:
			//{"mercenary_no":12,"status":200,"equip_no":38}
			int hero_no 		= (int)res.ResultJson["mercenary_no"];
			int equip_no		= (int)res.ResultJson["equip_no"];
			addEquip(hero_no, equip_no);
			next_step_callback(1);
			break;
		default:
			if (res.is_global_error)
			{
				next_step_callback(0);
				break;
			}
			var retry_popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
			retry_popup.clickOk = () => {
				next_step_callback(0);
			};
			break;
		}
	}
	
	private void addEquip(int hero_no, int equip_no)
	{
		cUserInfo d = GlobalData.Instance.UserInfo;
		// Fetched before RemoveEquip, so the object is still in hand when it is attached to the
		// hero.
		cEquipInfo e = d.GetEquip(equip_no);
		// 임시적 로컬 처리
		// 1. 해당 영웅 착용으로 변경
		d.addHeroEquip( hero_no, e );
		// 2. 유저의 인벤에서 삭제
		d.RemoveEquip(equip_no);
		// 리스트 리셋
		resetList();
		if(mMain != null)
		{
			mMain.mHeroDetailLayout.updateData();		
		}
		mEquipMain.mHeroDetailEquipLayout.SetEquipImgage();
	}

	#region 마스터 데이터 영역.
	public void doUpgradeOrSellEquipItem(int pos)
	{
		// pos must index the current mList, which holds because every sort rebinds rows.
		mMain.tryUpgradeEquipItem(pos, mList[pos], false);
	}

	public void doInsertMatEquipItem(int pos, cEquipChoice_New equip_item = null)
	{
		mEquipMain.mHeroDetailEquipEnchant.insertEquipMaterial( mList[pos], equip_item );
	}

	public void doInsertMatEquipItemMerge(int pos, cEquipChoice_New equip_item = null)
	{
		mEquipMain.mHeroDetailEquipMerge.insertEquipMaterial(mList[pos], equip_item);
	}

	/// <summary>
	/// Toggles selection: an item already in mFireList is removed, otherwise it is added.
	/// </summary>
	public void doSelectSellEquipItem(int pos, cEquipChoice_New equip_item = null)
	{
		if (IsDeleteFireEquipList(mList[pos], equip_item))
			return;
		InsertFireEquipList(mList[pos], equip_item);
	}

	public void doSelectSocketMtrlItem(int pos, cEquipChoice_New equip_item = null)
	{
		mEquipMain.mHeroDetailEquipSocket.OnSelectedMtrlDrill(mList[pos], equip_item);
	}

	/// <summary>
	/// Returns true only when an entry was removed, after unchecking the row and refreshing the
	/// count and cost.
	/// </summary>
	private bool IsDeleteFireEquipList(cEquipInfo equip_info, cEquipChoice_New equip_item = null)
	{

        // Matching is by equip number, so the entry found is removed even when it is another
        // instance of the same item.
        for (int i = 0; i < mFireList.Count; i++)
		{
			if (mFireList[i].mEquipNo == equip_info.mEquipNo)
			{
				mFireList.RemoveAt(i);
				if (equip_item != null) equip_item.SetCheck(false);
				UpdateMultiFireUI();
				return true;
			}
		}
		return false;
	}

	private void InsertFireEquipList(cEquipInfo equip_info, cEquipChoice_New equip_item = null)
	{
		// At 10 items the new one is not added; the user is asked whether to sell the ten already
		// picked.
		if (mFireList.Count >= 10)
		{
			Popup.Show(DataString.Get("UI_LABEL_MULTI_SELL_EQUIP_TITLE"), DataString.Get("UI_LABEL_MULTI_SELL_EQUIP_ASK"), Popup.Type.YESNO).clickOk = () => { doMultiFire(); };
			return;
		}
		mFireList.Add(equip_info);
		if (equip_item != null) equip_item.SetCheck(true);
		UpdateMultiFireUI();
	}

	private void doSetMultiFire()
	{
		// Setting mode 3 creates or clears mFireList and plays the multi-sell animation through
		// the observer.
		ChoiceType = 3;
	}

	private void doMultiFire()
	{
		if (mFireList.Count <= 0) return;
		// If any picked item is grade 3 or higher, the sale needs a second confirmation.
		if (IsFireOverThreeGrade())
		{
			Popup.Show(DataString.Get("UI_LABEL_MULTI_SELL_EQUIP_TITLE"), DataString.Get("UI_LABEL_MULTI_SELL_EQUIP_OVER_GRADE"), Popup.Type.YESNO).clickOk = () => { SellFireList(); };
		}
		else
		{
			SellFireList();
		}
	}

	private void SellFireList()
	{
		int[] list = new int[mFireList.Count];
		for (int i = 0; i < mFireList.Count; i++)
		{
			list[i] = mFireList[i].mEquipNo;
		}
		ScreenLock.Instance.LockNetwork();
		// Setting mode 0 clears mFireList through the observer, so this must not run before
		// ResultSellEquipItem has removed the sold items.
		Protocol.OnFinish = (success) =>
		{ 
			ScreenLock.Instance.UnLock();
			ChoiceType = 0;
			AfterFireRefresh();
		};
		Protocol.EquipSell(list, new tNetworkReceiver(this, this.ResultSellEquipItem, cNetworkManager.ERetryType.ForceRetry));
	}
	private void ResultSellEquipItem(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int result_code = res.Status;
		switch (result_code)
		{
			// Each sold item is removed locally, and gold is taken from the server's current_gold,
			// not added up here.
			case 200:
				cUserInfo d = GlobalData.Instance.UserInfo;
				for (int i = 0; i < mFireList.Count; i++)
				{
					d.RemoveEquip(mFireList[i].mEquipNo);
				}
				d.mGold = (int)res.ResultJson["current_gold"];
				next_step_callback(1);
				break;
			default:
				if (res.is_global_error)
				{
					next_step_callback(0);
					break;
				}
				var retry_popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK);
				retry_popup.clickOk = () => {
					next_step_callback(0);
				};
				break;
		}
	}
	private bool IsFireOverThreeGrade()
	{
		for (int i = 0; i < mFireList.Count; i++)
		{
			// Inclusive: grades 1, 2 and 3 return true because of the 3.
			if (mFireList[i].form.mGrade >= 3)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Mode 0 clears mFireList; the rows recorded in mEquipChoice are then unchecked.
	/// </summary>
	private void doMultiFireCancel()
	{
		ChoiceType = 0;
		EquipChoiceCheckActiveReset();
	}
	private void UpdateMultiFireUI()
	{
		// The limit of 10 matches the cap in InsertFireEquipList and the Init call.
		mMultiFire.UpdateCount(mFireList.Count, 10);
		mMultiFire.UpdateCost(GetFireListCost());
	}
	/// <summary>
	/// Sums GetSellCost over the picks; items costing 100, 200 and 50 give 350.
	/// </summary>
	private int GetFireListCost()
	{
		int cost = 0;
		for (int i = 0; i < mFireList.Count; i++)
		{
			cost += mFireList[i].GetSellCost();
		}
		return cost;
	}

	private void EquipChoiceCheckActiveReset()
	{
			if (EquipChoice == null) return;
			for (int i = 0; i < EquipChoice.Length; i++)
			{
                // Rows that were never bound left null slots.
                if (EquipChoice[i] == null) continue; 
				EquipChoice[i].SetCheck(false);
			}
		
	}

	/// <summary>
	/// Reacts only to mode-change parameters; any other parameter type is ignored.
	/// </summary>
	public void UpdateSubject(cSubjectParam param)
	{
		if (param is cEquipChoiceTypeParam)
		{
			UpdateEquipChoiceType(param as cEquipChoiceTypeParam);
		}
	}

	private int ChoiceType
	{
		get { return mChoiceType; }
		// Notifies on every assignment, even an unchanged value, so observers rerun their reset
		// each time; mNotifier must already exist.
		set
		{
			mChoiceType = value;
			NotifyObserver(new cEquipChoiceTypeParam(mChoiceType));
		}
	}
	private int mChoiceType;
	private void UpdateEquipChoiceType(cEquipChoiceTypeParam param)
	{
		UpdateChoiceTypeData(param.ChoiceType);
		UpdateListFrameUI(param.ChoiceType);
	}

	private void UpdateChoiceTypeData(int choice_type)
	{
		// Modes 0 and 3 clear the sell list and only mode 3 creates it; modes 1 and 2 leave it
		// untouched.
		switch (choice_type)
		{
			case 0:
				if (mFireList != null) mFireList.Clear();
				break;
			case 1:
                break;
			case 2:
				break;
			case 3:
				if (mFireList != null) mFireList.Clear();
				else mFireList = new List<cEquipInfo>();
				break;
		}
	}

	private void UpdateListFrameUI(int choice_type)
	{
		// Mode 5 and any value without a case leave the frame as it was. Mode 0 plays the off
		// animation every time, even without a prior mode 3.
		switch (choice_type)
		{
			case 0:
				mUpperUI.SetActive(true);
				mButtons.SetActive(true);
				mMultiFire.gameObject.SetActive(false);
				mMultiFireButton.SetActive(true);
				StartMultiFireOffUIAnimation();
				break;
			case 1:
				mUpperUI.SetActive(true);
				mButtons.SetActive(true);
				mMultiFire.gameObject.SetActive(false);
				mMultiFireButton.SetActive(false);
				break;
			case 2:
				mUpperUI.SetActive(true);
				mButtons.SetActive(true);
				mMultiFire.gameObject.SetActive(false);
				mMultiFireButton.SetActive(false);
				break;
			case 3:
				mUpperUI.SetActive(false);
				mButtons.SetActive(false);
				StartCoroutine(StartMultiFireUIAnimation());
				break;
			case 4:
				mUpperUI.SetActive(false);
				mButtons.SetActive(true);
				mMultiFire.gameObject.SetActive(false);
				mMultiFireButton.SetActive(false);
				break;
		}
	}

	private IEnumerator StartMultiFireUIAnimation()
	{
		mMultiFire.gameObject.SetActive(true);
		mMultiFire.Init(10);
		mMultiFireButton.SetActive(false);
		string anim_name = "Multi_Fire_eq";
		AnimationClip clip = mMultiFireAnimation.GetClip(anim_name);
		mMultiFireAnimation.Play(anim_name);
		// The wait ends the coroutine with no step after it.
		yield return new WaitForSeconds(clip.length);
	}

	private void StartMultiFireOffUIAnimation()
	{
		string anim_name = "Multi_Fire_eq_off";
		AnimationClip clip = mMultiFireAnimation.GetClip(anim_name);
		mMultiFireAnimation.Play(anim_name);
	}
	#endregion

	#region 정렬

	// 정렬 함수
	public abstract class CompareBase : IComparer<cEquipInfo>
	{
		private cUISortMenu.EAlign	mAlign;
		protected abstract int CompareImpl(cEquipInfo s1, cEquipInfo s2);

		public CompareBase(cUISortMenu.EAlign align)
		{
			mAlign = align;
		}

		protected int ParseAlign(int ret)
		{
			switch(mAlign)
			{

			case cUISortMenu.EAlign.Ascending: return ret;		// 오름차순
			case cUISortMenu.EAlign.Descending:		// 내림차순
				{
					// Flips the sign for descending: enchants 3 and 5 give CompareTo -1, turned to
					// 1, so 5 sorts first.
					if(ret < 0) return 1;
					else		if(ret > 0)	 return -1;
					else		return 0;
				}
			}
			// Alignment values other than the two cases keep ascending order.
			return ret;
		}
		
		/// <summary>
		/// A tie on the subclass key falls back to name order in the same direction; for
		/// CompareName a tie already means equal names, so the fallback also returns 0.
		/// </summary>
		public int Compare(cEquipInfo s1, cEquipInfo s2)
		{
			int ret = CompareImpl(s1, s2);
			if(ret != 0) return ret;
			return DefaultCompare(s1, s2);
		}

		protected int DefaultCompare(cEquipInfo s1, cEquipInfo s2)
		{
			return ParseAlign( s1.form.mName.CompareTo(s2.form.mName) );
		}
	}
	#region // 이름 정렬 관련
	public class CompareName : CompareBase
	{
		public CompareName(cUISortMenu.EAlign align) : base(align) {}
		protected override int CompareImpl (cEquipInfo s1, cEquipInfo s2)
		{
			return ParseAlign( s1.form.mName.CompareTo(s2.form.mName) );
		}
	}
	#endregion
	#region // 강화 정렬 관련
	public class CompareEnchant : CompareBase
	{
		public CompareEnchant(cUISortMenu.EAlign align) : base(align) {}
		protected override int CompareImpl (cEquipInfo s1, cEquipInfo s2)
		{
			return ParseAlign( s1.getEnchant().CompareTo(s2.getEnchant()) );
		}
	}
	#endregion
	#region // 공격력 정렬 관련
	public class CompareStr : CompareBase
	{
		public CompareStr(cUISortMenu.EAlign align) : base(align) {}
		protected override int CompareImpl (cEquipInfo s1, cEquipInfo s2)
		{
			return ParseAlign( s1.form.mStr.CompareTo(s2.form.mStr) );
		}
	}
	#endregion

	#region // 방어력 정렬 관련
	public class CompareDef : CompareBase
	{
		public CompareDef(cUISortMenu.EAlign align) : base(align) {}
		protected override int CompareImpl (cEquipInfo s1, cEquipInfo s2)
		{
			return ParseAlign( s1.form.mDef.CompareTo(s2.form.mDef) );
		}
	}
	#endregion
	#region // 등급 정렬 관련
	public class CompareGrade : CompareBase
	{
		public CompareGrade(cUISortMenu.EAlign align) : base(align) {}
		protected override int CompareImpl (cEquipInfo s1, cEquipInfo s2)
		{
			return ParseAlign( s1.form.mGrade.CompareTo(s2.form.mGrade) );
		}
	}
	#endregion
	// 이름 정렬
	private void SortMenuName(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		// List.Sort is not stable, so items tied on every compared key may swap places between
		// sorts.
		mList.Sort( new CompareName(align) );
		updateList(false);
	}
		
	// 강화 단계
	private void SortMenuEnchant(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mList.Sort( new CompareEnchant(align) );
		updateList(false);
	}
	// 공격력 정렬
	private void SortMenuStr(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mList.Sort( new CompareStr(align) );
		updateList(false);
	}

	// 방어력 정렬
	private void SortMenuDef(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mList.Sort( new CompareDef(align) );
		updateList(false);
	}

	// 등급 정렬
	public void SortMenuGrade(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mList.Sort( new CompareGrade(align) );
		updateList(false);
	}
	#endregion
	#region 옵저버
	public void AddObserver(IObserver observer)
	{
		mNotifier.Attach(observer);
	}
	public void RemoveObserver(IObserver observer)
	{
		// Deatch is the subject's own detach method and is called as it stands.
		mNotifier.Deatch(observer);
	}
	public void NotifyObserver(cSubjectParam param)
	{
		mNotifier.Notify(param);
	}
	private cSubject mNotifier;
	private void Awake()
	{
		// Must run before the first ChoiceType assignment, since the setter notifies through this
		// subject.
		mNotifier = new cSubject();
		// Self-registration is what routes mode changes to UpdateSubject.
		AddObserver(this);
	}
	
	#endregion
}
