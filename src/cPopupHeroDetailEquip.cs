/*
 * Hosts one equipment list beside one of four panels: layout, enchant, merge or socket. Each
 * setData method stores the hero detail owner, gives it references to these panels, switches on
 * the list and the chosen panel, and hands the list a mode number: 1 for enchant, 2 for merge and
 * 4 for socket. ClosePopup depends on which panel is active: with enchant it returns the owner to
 * its equipment view, otherwise it clears the owner's enchant target sprite and shows hero info.
 */
using UnityEngine;

public class cPopupHeroDetailEquip : PopupBase
{
	public GameObject												mTopAddInfo;

	public cUIHeroDetailEquip										mHeroDetailEquip;
	public cUIHeroDetailEquipLayout									mHeroDetailEquipLayout;
	public cUIHeroDetailEquipEnchant								mHeroDetailEquipEnchant;
	public cUIHeroDetailEquipMerge									mHeroDetailEquipMerge;
	public cUIHeroDetailEquipSocket									mHeroDetailEquipSocket;

	public GameObject												mBackGroundObj;

	public GameObject												mProductEquipBtn = null;

	private cHeroDetail												mMain							= null;
	/// <summary>
	/// Kept across calls and replaced only by a non-null callback; passed on to the enchant, merge
	/// and socket panels.
	/// </summary>
	public cPopupEquipBuildupPlay.showEquipUpgradeDelegate			mPlayCallback					= null;

	public override void Awake ()
	{
		// The top bar shows HONOR and AP. If it cannot be built, an error popup appears but Awake
		// goes on.
		GameObject topAdd = Util.makeTopAdd(mTopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
		if(topAdd != null)
			topAdd.transform.localScale = Vector3.one;
		else
			Popup.Show("TopAdd does not make Error!!");

		// The dark background is turned off before base.Awake runs.
		mbUseDarkBG = false;
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
		// The screen stays locked, without an image, until WaitFrameDrop runs its action, which
		// unlocks it and calls CreateFinished.
		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(() =>
			{
				ScreenLock.Instance.UnLock();
				CreateFinished();
			});
	}
	
	public void setDataLayout(cHeroDetail main, cHeroInfo hero, int type)
	{
		// main is used without a null check here, so it must not be null.
		mMain													= main;
		
		main.mHeroDetailEquip									= this.mHeroDetailEquip;
		main.mHeroDetailEquipLayout								= this.mHeroDetailEquipLayout;
		main.mHeroDetailEquipEnchant							= this.mHeroDetailEquipEnchant;
		main.mHeroDetailEquipMerge								= this.mHeroDetailEquipMerge;
		main.mHeroDetailEquipSocket								= this.mHeroDetailEquipSocket;
		
		this.mHeroDetailEquipEnchant.gameObject.SetActive(false);
		this.mHeroDetailEquipMerge.gameObject.SetActive(false);
		this.mHeroDetailEquipSocket.gameObject.SetActive(false);
		this.mHeroDetailEquip.gameObject.SetActive(true);
		this.mHeroDetailEquipLayout.gameObject.SetActive(true);
		
		mHeroDetailEquipLayout.setData(main, hero);
		mHeroDetailEquip.setData(main, hero, type, this, null, false);
	}

	public void setDataEnchant_Nonebase(bool bHideEquipBase)
	{
		// mMain is not set here, so it keeps an earlier value or stays null; the list gets mode 1
		// with no hero.
		this.mHeroDetailEquipLayout.gameObject.SetActive(false);
		this.mHeroDetailEquipMerge.gameObject.SetActive(false);
		this.mHeroDetailEquipSocket.gameObject.SetActive(false);
		this.mHeroDetailEquip.gameObject.SetActive(true);
		this.mHeroDetailEquipEnchant.gameObject.SetActive(true);
		mHeroDetailEquip.setDataEnchant_NoneBase(1, null, this, bHideEquipBase);
		mHeroDetailEquipEnchant.setData_NoneBase(this);
	}
	
	public void setDataEnchant(cHeroDetail main, cHeroInfo hero, int type, cEquipInfo equip_base, bool bHideEquipBase, cPopupEquipBuildupPlay.showEquipUpgradeDelegate callback = null)
	{
		if(callback != null)
			this.mPlayCallback = callback;
		mMain															= main;
		
		// With a null main, only this popup's own panels are set up.
		if(main != null)
		{
			main.mHeroDetailEquip										= this.mHeroDetailEquip;
			main.mHeroDetailEquipLayout									= this.mHeroDetailEquipLayout;
			main.mHeroDetailEquipEnchant								= this.mHeroDetailEquipEnchant;
			main.mHeroDetailEquipMerge									= this.mHeroDetailEquipMerge;
		}

		this.mHeroDetailEquipLayout.gameObject.SetActive(false);
		this.mHeroDetailEquipMerge.gameObject.SetActive(false);
		this.mHeroDetailEquipSocket.gameObject.SetActive(false);
		this.mHeroDetailEquip.gameObject.SetActive(true);
		this.mHeroDetailEquipEnchant.gameObject.SetActive(true);
		
		mHeroDetailEquip.setData(main, hero, 1, this, equip_base, bHideEquipBase);
		mHeroDetailEquipEnchant.setData(equip_base, this, mMain, mPlayCallback);
		// The list is sorted after both panels have their data.
		mHeroDetailEquip.ListSort();
	}
	
	public void setDataMerge(cHeroDetail main, cHeroInfo hero, int type, cEquipInfo equip_base, bool bHideEquipBase, cPopupEquipBuildupPlay.showEquipUpgradeDelegate callback = null)
	{
		if(callback != null)
			this.mPlayCallback = callback;
		
		mMain															= main;
		
		if(main != null)
		{
			main.mHeroDetailEquip										= this.mHeroDetailEquip;
			main.mHeroDetailEquipLayout									= this.mHeroDetailEquipLayout;
			main.mHeroDetailEquipEnchant								= this.mHeroDetailEquipEnchant;
			main.mHeroDetailEquipMerge									= this.mHeroDetailEquipMerge;
			main.mHeroDetailEquipSocket									= this.mHeroDetailEquipSocket;
		}
		
		
		this.mHeroDetailEquipLayout.gameObject.SetActive(false);
		this.mHeroDetailEquipEnchant.gameObject.SetActive(false);
		this.mHeroDetailEquipSocket.gameObject.SetActive(false);
		this.mHeroDetailEquip.gameObject.SetActive(true);
		this.mHeroDetailEquipMerge.gameObject.SetActive(true);

		mHeroDetailEquip.setData(main, hero, 2, this, equip_base, bHideEquipBase);
		mHeroDetailEquipMerge.setData(main, this, equip_base, mPlayCallback);
	}
	
	public void setDataSocket(cHeroDetail main, cHeroInfo hero, int type, cEquipInfo equip_base, bool bHideEquipBase, cPopupEquipBuildupPlay.showEquipUpgradeDelegate callback = null)
	{
		if(callback != null)
			this.mPlayCallback = callback;
		
		mMain															= main;

		if(main != null)
		{
			main.mHeroDetailEquip										= this.mHeroDetailEquip;
			main.mHeroDetailEquipLayout									= this.mHeroDetailEquipLayout;
			main.mHeroDetailEquipEnchant								= this.mHeroDetailEquipEnchant;
			main.mHeroDetailEquipMerge									= this.mHeroDetailEquipMerge;
			main.mHeroDetailEquipSocket									= this.mHeroDetailEquipSocket;
		}
		
		
		this.mHeroDetailEquipLayout.gameObject.SetActive(false);
		this.mHeroDetailEquipEnchant.gameObject.SetActive(false);
		this.mHeroDetailEquip.gameObject.SetActive(true);
		this.mHeroDetailEquipMerge.gameObject.SetActive(false);
		this.mHeroDetailEquipSocket.gameObject.SetActive(true);

		// Mode 4 uses MakeList4Socket for the list and a sort menu with a single grade option,
		// with index 0 selected.
		mHeroDetailEquip.setData(main, hero, 4, this, equip_base, bHideEquipBase, mHeroDetailEquip.MakeList4Socket, (menu)=>
			{
				var sort_data = new []
				{
					new cUISortMenu.tSortData(DataString.Get("UI_LABEL_HERO_ALIGN_GRADE"), mHeroDetailEquip.SortMenuGrade)
				};
				menu.MakeMenu(sort_data, 0);
			});
		mHeroDetailEquipSocket.setData(main, this, equip_base, mPlayCallback);
	}

	public void doSellEquipItems()
	{
	}
	/// <summary>
	/// 장비 연금 
	/// </summary>
	public void doProductEquipItem()
	{
		// When the button is locked, a message is built from the localized target name and the
		// particle HangulJongsungChecker picks for it.
		if(cLockMenuManager.Instance.IsLock(mProductEquipBtn))
		{
			string target_name = DataString.Get("GOTO_IMPOSSIBLE_TEXT_MAKE_EQUIP");
			string hangul = HangulJongsungChecker.Get(target_name, EHangulJongsungChecker.I_Ga);
			string message = string.Format(DataString.Get("GOTO_IMPOSSIBLE_TEXT"), target_name, hangul);
			Popup.Show(message);
		}
		else
		{
			// Otherwise Popup_ProductEquip opens under popupEventHandler, and the Tapjoy placement
			// is tried right after.
			UnityEngine.GameObject prefab		= LocalDefine.GetPopupPrefab("Popup_ProductEquip");
			UnityEngine.GameObject popup_obj			= NGUITools.AddChild(((UnityEngine.Component)(UICamera.popupEventHandler)).gameObject, prefab);
			cPopupProductEquip popup			= popup_obj.GetComponent<cPopupProductEquip>();
			// mMain may be null after the no-base enchant setup; then the callback does nothing.
			cHeroDetail main					= mMain;
			popup.setData(() => { if(main != null) main.showHeroDetailEquip(); });
			TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.EquipMentMakeClick);
		}
	}

	public override void ClosePopup()
	{
		// User data is saved first on every close.
		cCustomPrefs.Save_UserData();
		// With the enchant panel open, this popup closes first and the owner then shows its
		// equipment view.
		if(mHeroDetailEquipEnchant.gameObject.activeSelf)
		{
			if(mMain != null)
			{
				base.ClosePopup();
				mMain.showHeroDetailEquip();
			}
			else
			{
				base.ClosePopup();
			}
		}
		else
		{
			if(mMain != null)
			{
				// Otherwise the owner's enchant target sprite is cleared and hero info shown
				// before this popup closes.
				mMain.mHeroDetailEquipEnchant.mTargetEquip.spriteName = string.Empty;
				mMain.showHeroDetailInfo(false);
			}
			base.ClosePopup();
		}
	}

}
