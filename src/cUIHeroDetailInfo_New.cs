/*
 * Drives the hero detail screen: it shows the status, skill and equipment tabs and lets the player
 * level a hero by holding a button that spends experience potions. SetData must run after Awake,
 * because Awake creates the notifier that SetData first uses through SetEquipChoiceType. While the
 * button is held, Update spends potions locally and at a growing rate, and releasing it sends the
 * total to the server, which returns the final level and experience. The equipment tab lists every
 * owned item; in choice type 3 it collects up to ten items for one sell request. The class
 * observes its own notifier, so each change of choice type resets the sell list and swaps the
 * visible panels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using LitJson;

public class cUIHeroDetailInfo_New : MonoBehaviour, IObserver {

	/// <summary>
	/// Cap on items gathered for one multi-sell request; selecting another once the list holds this
	/// many asks to sell the list instead.
	/// </summary>
	private const int FIRE_EQUIP_MAX_CNT = 10;
	/// <summary>
	/// Upper bound for mAccelator, so at most 1 + 30 * 0.1 = 4 potions are spent per tick.
	/// </summary>
	private const int MAX_ACCELATOR = 30;
	/// <summary>
	/// Experience added locally for each potion before the server confirms the real result.
	/// </summary>
	private const int HERO_POTION_EXP = 300;

	/// <summary>
	/// Created in Awake; list items and this component register here to hear about changes of
	/// choice type.
	/// </summary>
	private cSubject mNotifier;
	/// <summary>
	/// 0 is the normal equipment list and 3 is the multi-sell mode; only these two values are
	/// handled below.
	/// </summary>
	private int mEquipChoiceType = 0; 
	
	public cUIHeroDetailSkill mHeroDetailSkill;
	public GameObject mFamousName;
	public UILabel mLblFamousName;
	public UILabel mHeroName;
	public UISprite mHeroGrade;

	public GameObject mHeroBuffInfoObject;
	public UILabel mLblHeroBuffInfo;

	public GameObject TapsParent;
	public GameObject mTapInfo;
	public GameObject mTapSkill;
	public GameObject mTapEquip;

	public UISprite mSprStatusTap;
	public UISprite mSprSkillTap;
	public UISprite mSprEquipTap;

	public UILabel mLblStatusTap;
	public UILabel mLblSkillTap;
	public UILabel mLblEquipTap;
	
	public UILabel mHeroStatusHP;
	public UILabel mHeroStatusSTR;
	public UILabel mHeroStatusDEF;
	public UILabel mHeroStatusINT;
	public UILabel mHeroStatusDEX;

	public UILabel mFontLevel;
	public UILabel mFontLevelBase;	
	public UISlider mSliderLevel;
	public UILabel mLblLevelPer;
	
	public UILabel mHeroLevelItem;
	public UILabel mHeroLevelItem_Cnt;
	public UILabel mSkillLevelItem;
	public UILabel mSkillLevelItem_Cnt;

	public UIButton mMergeBtn;
	public UIWidget[] mMergeWidgets;
	public UILabel MergeLabel;
	public BoxCollider MergeBoxCollider;

	public UIButton StrengthenButton;
	public UIWidget[] StrengthenWidgets;
	public BoxCollider StrengthenBoxCollider;

	//장비 교체시 필요

	public UIDraggablePanel2 EquipScrollView;
	public cMultiFire mMultiFire;
	public bool mIsWeapon;
	
	public UILabel mLblEquipCur;
	public UILabel mLblEquipMax;
	

	/// <summary>
	/// Grows by one after each potion tick; HeroLevelUpTouchProcess adds its square per frame, so
	/// ticks come faster the longer the button is held.
	/// </summary>
	private int mFactor = 1;	

	/// <summary>
	/// Level and experience as last confirmed by the server, kept so a failed request can restore
	/// the experience.
	/// </summary>
	private int mOri_Hero_Level = 1;
	private int mOri_Hero_Exp = 0;

	/// <summary>
	/// Potions spent locally since the button was pressed and not yet sent to the server.
	/// </summary>
	private int mUse_Potion_cnt = 0;
	/// <summary>
	/// Copy of the potion item count, refreshed by updateStatus, which limits how many potions a
	/// tick may spend.
	/// </summary>
	private int mHeroLevel_Item_Cnt = 0;

	/// <summary>
	/// Level-up effects still playing, so that ReleaseLevUpEffect can destroy them before another
	/// screen opens.
	/// </summary>
	private List<GameObject> mLevUpEffList = new List<GameObject>();

	public GameObject UpperUI;
	public GameObject Buttons;
	public GameObject MultiFireButton;
	public cUISortMenu SortMenu;
	public UIToggle FireLockHero;

	private List<cEquipInfo> mEquipList;
	/// <summary>
	/// Stays null until choice type 3 is first set, which creates it.
	/// </summary>
	private List<cEquipInfo> mFireEquipList = null;

	private cItemInfo mSkillLevel_ItemInfo = null;
	private cItemInfo mHeroLevel_ItemInfo = null;

	private cHeroInfo mHero;
	private cHeroDetail mMain;

	/// <summary>
	/// Counts potion ticks in one hold; reset to 0 on release and read as tenths to raise the
	/// potions spent per tick.
	/// </summary>
	private int mAccelator = 0;
	private float mfCheckTime = 0f;
	/// <summary>
	/// True while the level-up button is held; the action and tab handlers ignore taps while it is
	/// set.
	/// </summary>
	private bool mbLevUpTouch;

	public void AddObserver(IObserver observer)
	{
		mNotifier.Attach(observer);
	}
	
	public void RemoveObserver(IObserver observer)
	{
		// Deatch is the detach call of cSubject as it is named there.
		mNotifier.Deatch(observer);
	}
	
	public void NotifyObserver(cSubjectParam param)
	{
		mNotifier.Notify(param);
	}

	/// <summary>
	/// Read-only on purpose: changes go through SetEquipChoiceType so that observers are always
	/// notified.
	/// </summary>
	private int EquipChoiceType
	{
		get
		{
			return mEquipChoiceType;
		}
	}
	
	/// <summary>
	/// Every registered observer, this component and each list item included, receives the new type
	/// through UpdateSubject.
	/// </summary>
	private void SetEquipChoiceType(int choice_type)
	{
		mEquipChoiceType = choice_type;

		NotifyObserver( new cEquipChoiceTypeParam( mEquipChoiceType ) );
	}

	public cItemInfo SkillLevel_Item
	{
		get { return mSkillLevel_ItemInfo;}
		set { mSkillLevel_ItemInfo = value;}
	}

	public cItemInfo HeroLevel_Item
	{
		get { return mHeroLevel_ItemInfo;}
		set { mHeroLevel_ItemInfo = value;}
	}

	public bool IsLevUpTouch
	{
		get { return mbLevUpTouch;}
	}

	//기본적인 컴포넌트들을 실행시키고 옵져버에 등록한다 
	void Awake()
	{
		// Must exist before SetData runs; this component then observes its own notifier so that
		// type changes reach UpdateSubject.
		mNotifier = new cSubject();
		AddObserver(this);
	}
	
	/// <summary>
	/// Entry point for showing a hero: it stores both references, resets to choice type 0, rebuilds
	/// the equipment list and refreshes every panel.
	/// </summary>
	public void SetData(cHeroDetail main, cHeroInfo hero)
	{
		mMain = main;
		mHero = hero;
		
		if (mHeroBuffInfoObject != null) {
			mHeroBuffInfoObject.SetActive( false );
		}

		// All three tab roots are switched on first; doShowTapInfo below leaves only the status
		// tab visible.
		mTapInfo.SetActive(true);
		mTapSkill.SetActive(true);
		mTapEquip.SetActive(true);

		FireLockHero.startsActive = cAutoSellAndRegisterManager.Instance.IsLockHero(hero.hero_no);

		// Type 0 clears any leftover sell list and restores the normal panels before the list is
		// rebuilt.
		SetEquipChoiceType( 0 );
		SetEquipList(); 
		MakeEquipScrollView();

		// Takes the server-confirmed baseline that RefreshHeroInfo restores after a failed potion
		// request.
		mOri_Hero_Level = mHero.LevelInfo.Level;
		mOri_Hero_Exp = mHero.LevelInfo.Exp;
		mHeroLevel_ItemInfo = GlobalData.Instance.UserInfo.GetItemByItemType(cItemInfo.EItemType.HERO_EXP_POINT);
		mSkillLevel_ItemInfo = GlobalData.Instance.UserInfo.GetItemByItemType(cItemInfo.EItemType.SKILL_EXP_POINT);

		string hero_name = string.Empty;
		if( mHero.UpgradeLevelInfo.mCurrStrengthenLevel == 0 ) 
		{
			hero_name = mHero.hero_data.name;
		}
		else 
		{
			// A strengthen level of 3 shows the name followed by " <01f97c>+3", an NGUI color tag
			// before the bonus.
			hero_name = mHero.hero_data.name + " <01f97c>+" + mHero.UpgradeLevelInfo.mCurrStrengthenLevel;
		}

		// Grade 1 heroes show their name on the separate famous-name object and leave the normal
		// label empty.
		if (mHero.hero_data.mercenary_grade == 1)
		{
			mFamousName.SetActive(true);
			mLblFamousName.text = hero_name;
			mHeroName.text = string.Empty;
		} else {
			mFamousName.SetActive(false);
			mHeroName.text = hero_name;
		}
		
		mHeroGrade.spriteName = mHero.getIconGrade();
		mHeroGrade.MakePixelPerfect();

		CheckActiveBtn();
		updateStatus();
		doShowTapInfo();
		// The cost shown in the multi-sell panel starts at 0 because nothing is selected yet.
		mMultiFire.UpdateCost(0);

		BuildSortMenu();
	}

	void BuildSortMenu()
	{
		// Each entry pairs a label with the sort handler that re-sorts mEquipList and redraws the
		// list; MakeMenu starts on entry 0, the name sort.
		cUISortMenu.tSortData[] data = new cUISortMenu.tSortData[5]
		{
			new cUISortMenu.tSortData( DataString.Get( "UI_LABEL_ALIGN_NAME"   ), SortMenuName ),
			new cUISortMenu.tSortData( DataString.Get( "UI_LABEL_ALIGN_ENCHANT"), SortMenuEnchant ),
			new cUISortMenu.tSortData( DataString.Get( "UI_LABEL_HERO_ALIGN_GRADE" ), SortMenuGrade ),
			new cUISortMenu.tSortData( DataString.Get( "UI_LABEL_ALIGN_RARE"   ), SortMenuRare ),
			new cUISortMenu.tSortData( DataString.Get( "UI_LABEL_HERO_ALIGN_NEW"  ), SortMenuNew ),
		};

		SortMenu.MakeMenu(data, 0);
	}

	/// <summary>
	/// Copies every owned item from the user's dictionary into a fresh list, which the sort
	/// handlers can reorder freely.
	/// </summary>
	public void SetEquipList()
	{
		mEquipList = new List<cEquipInfo>();
		
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		Dictionary<int, cEquipInfo>.Enumerator enumerator = userInfo.mEquips.GetEnumerator();
		
		while (enumerator.MoveNext())
		{
			KeyValuePair<int, cEquipInfo> pair = enumerator.Current;
			
			mEquipList.Add(pair.Value);
		}
	}

	/// <summary>
	/// Binds the virtual list to mEquipList; the callback fills each row and registers it as an
	/// observer until the row's DestroyCallback removes it again.
	/// </summary>
	public void MakeEquipScrollView(bool is_refresh_ratio = true)
	{
		// With no items the list is emptied and Init is never called.
		if (mEquipList.Count <= 0)
		{
			EquipScrollView.RemoveAll();
			return;
		}
		
		EquipScrollView.Init(mEquipList.Count, delegate(UIListItem item, int index) {
			
			var itemObject = item.Target.GetComponent<cUIEquipChoiceRenewal>();
			
			itemObject.SetData(index, mEquipList[index], EquipChoiceType);
			AddObserver(itemObject);
			
			itemObject.TouchEquipForChangeTypeCallback = SelectEquipItemCallback;
			itemObject.TouchEquipForSellTypeCallback   = doSelectSellEquipItem;
			itemObject.DestroyCallback = delegate {
				RemoveObserver(itemObject);
			};
			
			// Rows already in the sell list are drawn checked, which keeps selections visible
			// after scrolling or re-sorting.
			itemObject.SetCheck( IsEquipCheck(itemObject) );
			
		});
		
		if (is_refresh_ratio)
		{
			// A fresh build scrolls to the top; the sort handlers pass false and set the current
			// ratio again, so the list stays where it was.
			EquipScrollView.ScrollRatio = 0f;
		}
		else
		{
			EquipScrollView.ScrollRatio = EquipScrollView.ScrollRatio;
		}
	}
	
	private void SelectEquipItemCallback( int pos )
	{
		// pos indexes mEquipList, so it follows the current sort order.
		mMain.tryUpgradeEquipItem( pos, mEquipList[ pos ], false );
	}

	/// <summary>
	/// Sets the merge and strengthen buttons: a disabled button also loses its collider and has its
	/// widgets drawn in 50% grey.
	/// </summary>
	void CheckActiveBtn()
	{
		Color enable = Color.white;
		Color disable = new Color( 0.5f, 0.5f, 0.5f, 1.0f );

		bool merge_or_fusion_enable = true;

		if( IsPossibleMergeOrFusion() == false )
		{
			mMergeBtn.enabled     = false;
			merge_or_fusion_enable = false;
			MergeBoxCollider.enabled = false;
		}
		else
		{
			mMergeBtn.enabled     = true;
			merge_or_fusion_enable = true;
			MergeBoxCollider.enabled = true;
		}

		for( int i = 0; i < mMergeWidgets.Length; i++ )
		{
			mMergeWidgets[i].color = ( merge_or_fusion_enable ) ? enable : disable;
		}

		// Grade 6 heroes fuse rather than merge, so the same button gets a different label.
		if( mHero.hero_data.grade != 6 )
		{
			MergeLabel.text = DataString.Get( "UI_LABEL_HERO_DETAIL_MERGE" );
		}
		else
		{
			MergeLabel.text = DataString.Get( "UI_LABEL_HERO_DETAIL_FUSION" );
		}

		bool enable_limit_break_btn = true;
		bool touch_limit_break_btn = true;

		// The strengthen button is greyed and blocked only when a limit break is possible and the
		// hero is of the Evolution type; in every other case it stays active.
		if( mHero.LevelInfo.IsPossibleLimitBreak )
		{
			//에볼루션은 안되게하기
			if( IsActiveLimitBreak() )
			{
				enable_limit_break_btn = true;
				touch_limit_break_btn = true;
			}
			else
			{
				enable_limit_break_btn = false;
				touch_limit_break_btn = false;
			}
		}
		else
		{
			enable_limit_break_btn = true;
			touch_limit_break_btn = true;
		}

		StrengthenButton.enabled = touch_limit_break_btn;
		StrengthenBoxCollider.enabled = touch_limit_break_btn;

		for( int i = 0; i < StrengthenWidgets.Length; i++ )
		{
			StrengthenWidgets[i].color = ( enable_limit_break_btn ) ? enable : disable;
		}
	}

	bool IsActiveLimitBreak()
	{
		if ( mHero.OnlyType == DataHero.OnlyType.Evolution)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Merge or fusion is refused for an Evolution-type hero, for one in any party, Infinity Tower
	/// group, posting or guild-struggle party, or for one that is inactive or locked.
	/// </summary>
	bool IsPossibleMergeOrFusion()
	{
		if ( mHero.OnlyType == DataHero.OnlyType.Evolution)
		{
			return false;
		}

		var all_list = cPlacementGroupManager.Instance.getAllGroupHeroInfoList();
		var inf_list = cPlacementGroupManager.Instance.getInfinityTowerGroupHeroInfoList();

		//파티에 있는거!!!
		if( all_list.Contains(mHero) )
		{
			return false;
		}

		if( inf_list.Contains(mHero) )
		{
			return false;
		}

		if (cNewLandManager.Instance.IsContainPostingHero( mHero.hero_no ) )
		{
			return false;
		}

		if (cGuildStruggleManager.Instance.MyInfo.IsContainPartyHero(mHero.hero_no))
		{
			return false;
		}

		if( mHero.IsNoneActive() )
		{
			return false;
		}

		if (cAutoSellAndRegisterManager.Instance.IsLockHero(mHero.hero_no))
		{
			return false;
		}

		// Grade 6 skips the remaining checks, so fusion needs neither strengthen level 5 nor the
		// max basic level.
		if( mHero.hero_data.grade == 6 )
		{
			return true;
		}

		// Below grade 6 both must hold, for example strengthen 5 at level 40 of 40 passes, while
		// strengthen 4 fails.
		if( mHero.UpgradeLevelInfo.mCurrStrengthenLevel < 5 )
		{
			return false;
		}

		if( mHero.LevelInfo.Level < mHero.LevelInfo.MaxBasicLevel )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Rebuilds the name, the five stat labels, the level bar and the potion count from mHero, then
	/// redraws graph slot 0; it also refreshes mHeroLevel_Item_Cnt, which the potion loop depends
	/// on.
	/// </summary>
	public void updateStatus()
	{
		if(mHero == null)
		{
			return;
		}
		
		string hero_name = string.Empty;
		if( mHero.UpgradeLevelInfo.mCurrStrengthenLevel == 0 ) 
		{
			hero_name = mHero.hero_data.name;
		}
		else 
		{
			hero_name = mHero.hero_data.name + " <01f97c>+" + mHero.UpgradeLevelInfo.mCurrStrengthenLevel;
		}

		if (mHero.hero_data.mercenary_grade == 1)
		{
			mFamousName.SetActive(true);
			mLblFamousName.text = hero_name;
			mHeroName.text = string.Empty;
		} else {
			mFamousName.SetActive(false);
			mHeroName.text = hero_name;
		}

		string hp = mHero.status.MAX_HP.ToString();
		int bonusHP = 0; 
		// Only positive equipment and costume values count toward the bonus shown in red.
		if (mHero.status.EquipStatus.HP > 0)
			bonusHP += mHero.status.EquipStatus.HP;
		if (mHero.status.CostumeStatus.HP > 0)
			bonusHP += mHero.status.CostumeStatus.HP;

		// HP alone also adds the percentage-based bonus of the weapon and armor.
		bonusHP += AddEquipAdditiveHP(mHero.getWeapon());
		bonusHP += AddEquipAdditiveHP(mHero.getArmor());

		if (bonusHP > 0)
		{
			// For example MAX_HP 2000 with +150 from equipment gives "2000<ff0000>(+150)"; with no
			// bonus the plain number is shown.
			hp = hp + "<ff0000>(+" + bonusHP + ")";
		}
		
		string str = mHero.status.STR.ToString();
		int bonusStr = 0;
		if (mHero.status.EquipStatus.STR > 0)
			bonusStr += mHero.status.EquipStatus.STR;
		if (mHero.status.CostumeStatus.STR > 0)
			bonusStr += mHero.status.CostumeStatus.STR;

		if (bonusStr > 0)
		{
			str = str + "<ff0000>(+" + bonusStr + ")";
		}

		string def = mHero.status.DEF.ToString();
		int bonusDef = 0;
		if (mHero.status.EquipStatus.DEF > 0)
			bonusDef += mHero.status.EquipStatus.DEF;
		if (mHero.status.CostumeStatus.DEF > 0)
			bonusDef += mHero.status.CostumeStatus.DEF;

		if (bonusDef > 0)
		{
			def = def + "<ff0000>(+" + bonusDef + ")";
		}

		string intu = mHero.status.INT.ToString();
		int bonusInt = 0;
		if (mHero.status.EquipStatus.INT > 0)
			bonusInt += mHero.status.EquipStatus.INT;
		if (mHero.status.CostumeStatus.INT > 0)
			bonusInt += mHero.status.CostumeStatus.INT;

		if (bonusInt > 0)
		{
			intu = intu + "<ff0000>(+" + bonusInt + ")";
		}

		string dex = mHero.status.DEX.ToString();
		int bonusDex = 0;
		if (mHero.status.EquipStatus.DEX > 0)
			bonusDex += mHero.status.EquipStatus.DEX;
		if (mHero.status.CostumeStatus.DEX > 0)
			bonusDex += mHero.status.CostumeStatus.DEX;

		if (bonusDex > 0)
		{
			dex = dex + "<ff0000>(+" + bonusDex + ")";
		}
		
		mHeroStatusHP.text = hp;
		mHeroStatusSTR.text = str;
		mHeroStatusDEF.text = def;
		mHeroStatusINT.text = intu;
		mHeroStatusDEX.text = dex;

		mFontLevel.text = mHero.LevelInfo.Level.ToString();
		mFontLevelBase.text = mHero.LevelInfo.MaxLevel.ToString();
		
		float per = mHero.getExpPer();
		mSliderLevel.value = per;

		if ( per == 0.0f )
		{
			mLblLevelPer.text = "0%";
		}
		else
		{
			// The format keeps up to two decimals, so 0.4567 shows as "45.67%" and 0.5 as "50%".
			mLblLevelPer.text = ( per * 100.0f ).ToString( "##0.##" ) + "%";
		}

		// Checked last so that it overwrites the percentage when the hero can level no further.
		if ( mHero.LevelInfo.IsPossibleLevelUp == false )
		{
			mLblLevelPer.text = "MAX";
		}
			
		if(mHeroLevel_ItemInfo != null)
		{
			mHeroLevelItem.text = mHeroLevel_ItemInfo.mForm.name;
			mHeroLevelItem_Cnt.text = mHeroLevel_ItemInfo.mCount.ToString("#,##0");

			mHeroLevel_Item_Cnt = mHeroLevel_ItemInfo.mCount;
		}
		else
		{
			mHeroLevel_Item_Cnt = 0;
		}

		mMain.mStatusGraph.SetData( 0, mHero );
	}

	/// <summary>
	/// Sums additive entries numbered 15 as a percentage of MAX_HP, for example value 10 on MAX_HP
	/// 2000 adds (int)(2000 * 0.1) = 200; a null item or a null entry adds nothing.
	/// </summary>
	int AddEquipAdditiveHP(cEquipInfo equip_info)
	{
		if( equip_info == null )
		{
			return 0;
		}

		int result = 0;

		for( int i = 0; i < equip_info.form.additive_info_no.Length; i++ )
		{
			var add = equip_info.GetAdditiveByIndex(i);
			if( add == null )
				continue;

			if( add.additive_no == 15 )
			{
				result += (int)( mHero.status.MAX_HP * ( add.value * 0.01f ) );
			}
		}

		return result;
	}
	
	void doHeroMerge()
	{
		// Every action handler leaves early while a hero or skill level-up hold is in progress,
		// which avoids leaving the screen with potions not yet sent.
		if ( mbLevUpTouch || mHeroDetailSkill.IsSkillLevUpTouch )
		{
			return;
		}

		// Outside the tutorial, a hero whose number is -999 cannot use this action.
		if ( cTutorialManager.Instance.IsTutorial() == false && mHero.hero_no == -999 )
		{
			Popup.Show( DataString.Get( "UI_ALERT_IMPOSSIBLE_MERGE_HERO" ) );
			return;
		}

		// Effects are destroyed before switching screens so that none keep playing on top of the
		// next one.
		ReleaseLevUpEffect();

		// Grades below 6 open the merge screen; grade 6 opens the fusion popup, which returns to
		// the previous screen once it has played.
		if( mHero.hero_data.grade < 6 )
		{
			mMain.showHeroMerge();
		}
		else
		{
			GameObject prefab_popup = LocalDefine.GetPopupPrefab( "Popup_ChoiceFusion" );
			GameObject popup_object = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, prefab_popup);
			cUIChoiceFusion fusion_popup = popup_object.GetComponent<cUIChoiceFusion>();

			fusion_popup.SetData( mHero );
			fusion_popup.AfterPlayCallback = mMain.doBack;
		}

		TapjoyIntegration.TryShowPlacement( TapjoyPlacementID.ComposeClick );
	}

	void doHeroFire()
	{
		if ( mbLevUpTouch || mHeroDetailSkill.IsSkillLevUpTouch )
		{
			return;
		}

		if ( cTutorialManager.Instance.IsTutorial() == false && mHero.hero_no == -999 )
		{
			Popup.Show( DataString.Get( "UI_ALERT_IMPOSSIBLE_FIRE_HERO" ) );
			return;
		}

		if( IsPossibleFireHero() == false )
		{
			return;
		}
		
		GameObject prefab_popup = LocalDefine.GetPopupPrefab( "Popup_HeroFire" );
		GameObject popup_object = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, prefab_popup );
		cUIHeroFirePopup ui = popup_object.GetComponent<cUIHeroFirePopup>();
		
		ui.setData( mHero );

		// Confirming closes the popup, shows the sale message with name and gold, and goes back
		// once that message closes.
		ui.clickOk = ()=>{
			ui.ClosePopup();

			Popup popup = Popup.Show( DataString.Get( "POPUP_HERO_FIRE_TITLE" ), DataString.Get( "POPUP_HERO_FIRE_DESC", "<>NAME<>", mHero.hero_data.name, "<>GOLD<>", mHero.getSellCost() ) );
			popup.closedCallback = ()=> {
				if ( mMain != null )
				{
					mMain.doBack();
				}
				else
				{
					Popup.Show ( "cHeroDetail is Null" );
				}
			};
		};

		ui.clickCancel = ()=>{			
			ui.ClosePopup();
		};		
	}

	/// <summary>
	/// Refuses and explains in a popup when the hero is locked or has the status Posting, Hire or
	/// Search; any other status may be sold.
	/// </summary>
	private bool IsPossibleFireHero()
	{
		if (cAutoSellAndRegisterManager.Instance.IsLockHero(mHero.hero_no))
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_ALERT_IMPOSSIBLE_SELL_HERO_LOCK"));
			return false;
		}

		switch( mHero.hero_status )
		{
			case cHeroInfo.EHeroStatus.Posting:
			{
				Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "POPUP_ALERT_BATCHED_HERO_TO_NEWLAND_IS_NOT_FIRE" ) );
				return false;
			}

			case cHeroInfo.EHeroStatus.Hire:
			{
				Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "POPUP_ALERT_BATCHED_HERO_TO_HIRE_SOLDIER_IS_NOT_FIRE" ) );
				return false;
			}

			case cHeroInfo.EHeroStatus.Search:
			{
				Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "POPUP_ALERT_BATCHED_HERO_TO_SEARCH_IS_NOT_FIRE" ) );
				return false;
			}
		}

		return true;
	}

	void doEquipManagement()
	{
		if ( mbLevUpTouch || mHeroDetailSkill.IsSkillLevUpTouch )
		{
			return;
		}

		if ( cTutorialManager.Instance.IsTutorial() == false && mHero.hero_no == -999 )
		{
			Popup.Show( DataString.Get( "UI_ALERT_IMPOSSIBLE_EQUIP_HERO" ) );
			return;
		}

		mMain.showHeroDetailEquip();
	}
	
	void doHeroEvolution()
	{

		if ( mbLevUpTouch || mHeroDetailSkill.IsSkillLevUpTouch )
		{
			return;
		}

		if ( cTutorialManager.Instance.IsTutorial() == false && mHero.hero_no == -999 )
		{
			Popup.Show( DataString.Get( "UI_ALERT_IMPOSSIBLE_EVOLUTION_HERO" ) );
			return;
		}

		ReleaseLevUpEffect();
		mMain.showHeroEvolution();
		TapjoyIntegration.TryShowPlacement( TapjoyPlacementID.EvolutionClick );
	}

	void DoHeroLevelUp()
	{
		if ( mbLevUpTouch || mHeroDetailSkill.IsSkillLevUpTouch )
		{
			return;
		}

		if ( cTutorialManager.Instance.IsTutorial() == false && mHero.hero_no == -999 )
		{
			Popup.Show( DataString.Get( "UI_ALERT_IMPOSSIBLE_LEVELUP_HERO" ) );
			return;
		}

		ReleaseLevUpEffect();
		mMain.ShowHeroLevelUp();
	}

	/// <summary>
	/// With a possible limit break it opens the limit-break screen, but only once the hero is at
	/// max level; otherwise it opens the upgrade screen when IsPossibleUpgrade holds.
	/// </summary>
	void doHeroUpgrade()
	{
		if ( mbLevUpTouch || mHeroDetailSkill.IsSkillLevUpTouch )
		{
			return;
		}

		//최대 레벨이라면 한정 해제 페이지로..
		if( mHero.LevelInfo.IsPossibleLimitBreak )
		{
			if (cTutorialManager.Instance.IsTutorial() == false && mHero.hero_no == -999)
			{
				Popup.Show( DataString.Get( "UI_ALERT_IMPOSSIBLE_LIMIT_BREAK_HERO" ) );
				return;
			}

			//강화 가능 레벨인데 레벨 최대향상 가능치가 남아 있다면
			if( mHero.LevelInfo.IsPossibleLevelUp )
			{
				Popup.Show( DataString.Get( "UI_TITLE_NOTICE" ), DataString.Get( "UI_LABEL_HERO_DETAIL_LIMIT_BREAK_DONT_MAX_LEVEL" ) );
				return;
			}

			ReleaseLevUpEffect();
			mMain.showHeroLimitBreak();
		}
		else
		{
			if ( cTutorialManager.Instance.IsTutorial() == false && mHero.hero_no == -999 )
			{
				Popup.Show( DataString.Get( "UI_LABEL_HERO_DETAIL_UPGRADE_IMPOSSIBLE_TITLE" ), DataString.Get( "UI_ALERT_IMPOSSIBLE_UPGRADE_HERO" ) );
				return;
			}

			if( mHero.LevelInfo.IsPossibleUpgrade )
			{
				ReleaseLevUpEffect();
				mMain.showHeroUpgrade();
			}
			else
			{
				Popup.Show( DataString.Get( "UI_LABEL_HERO_DETAIL_UPGRADE_IMPOSSIBLE_TITLE" ), DataString.Get( "UI_LABEL_HERO_DETAIL_UPGRADE_IMPOSSIBLE_DESC" ) );
			}
		}

		// Reached on every branch that gets past the first guard, including those that only showed
		// a refusal popup.
		TapjoyIntegration.TryShowPlacement( TapjoyPlacementID.ReinforceClick );
	}
	
	/// <summary>
	/// Shows the status tab, highlights its label and draws the comparison hero, if one is set,
	/// into graph slot 1.
	/// </summary>
	public void doShowTapInfo()	
	{
		if ( mbLevUpTouch || mHeroDetailSkill.IsSkillLevUpTouch )
		{
			return;
		}

		Buttons.SetActive( true );
		mTapInfo.SetActive(true);
		mTapSkill.SetActive(false);
		mTapEquip.SetActive(false);

		mSprStatusTap.spriteName = "tap_normal";
		mSprSkillTap.spriteName = "tap_none";
		mSprEquipTap.spriteName = "tap_none";

		mLblStatusTap.color = Color.white;
		mLblSkillTap.color = new Color( 140.0f / 255.0f, 142.0f / 255.0f, 142.0f / 255.0f);
		mLblEquipTap.color = new Color( 140.0f / 255.0f, 142.0f / 255.0f, 142.0f / 255.0f);

		mLblStatusTap.effectStyle = UILabel.Effect.Outline;
		mLblStatusTap.effectColor = new Color( 12.0f / 255.0f, 69.0f / 255.0f, 126.0f / 255.0f );
		mLblSkillTap.effectStyle = UILabel.Effect.None ;
		mLblEquipTap.effectStyle = UILabel.Effect.None ;

		mMain.IsCurrStatus = true;

		if (mMain.mHeroDetailLayout.mTempHeroCompare != null)
		{
			mMain.mStatusGraph.SetData(1, mMain.mHeroDetailLayout.mTempHeroCompare);
		}

		updateStatus();
	}
	
	void doShowTapSkill()
	{
		if ( mbLevUpTouch || mHeroDetailSkill.IsSkillLevUpTouch )
		{
			return;
		}

		// Slot 1 holds the comparison graph that only the status tab shows.
		mMain.mStatusGraph.Remove( 1 );

		Buttons.SetActive( true );
		mTapInfo.SetActive(false);
		mTapSkill.SetActive(true);
		mTapEquip.SetActive(false);

		mSprStatusTap.spriteName = "tap_none";
		mSprSkillTap.spriteName = "tap_normal";
		mSprEquipTap.spriteName = "tap_none";
		
		mLblStatusTap.color = new Color( 140.0f / 255.0f, 142.0f / 255.0f, 142.0f / 255.0f);
		mLblSkillTap.color = Color.white;
		mLblEquipTap.color = new Color( 140.0f / 255.0f, 142.0f / 255.0f, 142.0f / 255.0f);

		mLblStatusTap.effectStyle = UILabel.Effect.None ;
		mLblSkillTap.effectStyle = UILabel.Effect.Outline;
		mLblSkillTap.effectColor = new Color( 12.0f / 255.0f, 69.0f / 255.0f, 126.0f / 255.0f );
		mLblEquipTap.effectStyle = UILabel.Effect.None ;

		mMain.IsCurrStatus = false;

		mHeroDetailSkill.InitEffect();

		TapjoyIntegration.TryShowPlacement( TapjoyPlacementID.CharacterSkill );
	}

	public void DoShowTapEquip()
	{
		if ( mbLevUpTouch || mHeroDetailSkill.IsSkillLevUpTouch )
		{
			return;
		}

		mMain.mStatusGraph.Remove( 1 );

		// The action buttons are hidden on the equipment tab and shown on the other two.
		Buttons.SetActive( false );
		mTapSkill.SetActive(false);
		mTapInfo.SetActive(false);
		mTapEquip.SetActive(true);

		mSprStatusTap.spriteName = "tap_none";
		mSprSkillTap.spriteName = "tap_none";
		mSprEquipTap.spriteName = "tap_normal";
		
		mLblStatusTap.color = new Color( 140.0f / 255.0f, 142.0f / 255.0f, 142.0f / 255.0f);
		mLblSkillTap.color = new Color( 140.0f / 255.0f, 142.0f / 255.0f, 142.0f / 255.0f);
		mLblEquipTap.color = Color.white;

		mLblStatusTap.effectStyle = UILabel.Effect.None ;
		mLblSkillTap.effectStyle = UILabel.Effect.None ;
		mLblEquipTap.effectStyle = UILabel.Effect.Outline;
		mLblEquipTap.effectColor = new Color( 12.0f / 255.0f, 69.0f / 255.0f, 126.0f / 255.0f );

		mMain.IsCurrStatus = false;
		SetUIEquipCount();

		TapjoyIntegration.TryShowPlacement( TapjoyPlacementID.EquipMentClick );
	}

	void Update()
	{
		HeroLevelUpTouchProcess();
	}

	/// <summary>
	/// On each frame of a hold, mfCheckTime grows by mFactor squared until it reaches 150, then one
	/// potion tick runs; with mFactor 2 that takes about 38 frames and with mFactor 3 about 17.
	/// </summary>
	void HeroLevelUpTouchProcess()
	{
		if( mbLevUpTouch == true )	
		{
			if( mfCheckTime < 150 )
			{
				mfCheckTime += mFactor * mFactor;
			}
			else {
				LevelUpHeroExp();
				mfCheckTime = 0;            
				mFactor++;
			}
		}
	}

	/// <summary>
	/// Starts a hold only when potions remain and the hero can still level; mfCheckTime starts at
	/// 150 so the first tick runs on the next frame.
	/// </summary>
	void doPressHeroExpUp()
	{
		if( mHeroLevel_Item_Cnt <= 0 )
		{
			Popup.Show( DataString.Get( "UI_LABEL_HERO_LEVEL_FAIL_TITLE" ), DataString.Get( "UI_LABEL_HERO_LEVEL_FAIL_PHRASE2" ) );
			return;
		}

		//level
		if ( mHero.LevelInfo.IsPossibleLevelUp == false  )
		{
			Popup.Show( DataString.Get( "UI_LABEL_HERO_LEVEL_FAIL_TITLE" ), DataString.Get( "UI_LABEL_HERO_LEVEL_FAIL_PHRASE1" ) );
			return;
		}

		mbLevUpTouch = true;
		mFactor = 1;
		mfCheckTime = 150;
	}
	
	/// <summary>
	/// Ends a hold; mAccelator is reset every time, but a request is sent only if potions were
	/// spent and the hold had not ended already.
	/// </summary>
	void doReleaseLevelExp()
	{
		mAccelator = 0;

		if( mUse_Potion_cnt <= 0 )
		{
			return;
		}

		//이미 호출했다면 응답받기전이니까
		if( mbLevUpTouch == false )
		{
			return;
		}

		// Cleared before sending so a second release cannot send the same potions again.
		mbLevUpTouch = false;
		UseHeroLevelPotion();
	}	

	void UseHeroLevelPotion()
	{
		// A hero numbered -999 never calls the server; the local values are applied as the result.
		if( mHero.hero_no == -999 )
		{
			this.Result( mHero.LevelInfo.Level, mHero.LevelInfo.Exp, -1, mHeroLevel_ItemInfo.mCount );
		}
		else 
		{
			ScreenLock.Instance.LockNetwork();
			// The screen stays locked until the request finishes, whatever its outcome.
			Protocol.OnFinish = ( is_success ) => {
				ScreenLock.Instance.UnLock();
			};

			Protocol.UseHeroLevelPotion( mHero.hero_no, mUse_Potion_cnt, new tNetworkReceiver( this, ResultUseHeroLevelPotion, cNetworkManager.ERetryType.ForceRetry ) );
		}
	}
	
	/// <summary>
	/// On failure the local spending is undone before the error is shown; on success it reads the
	/// returned values, falling back to the current ones for any missing key.
	/// </summary>
	void ResultUseHeroLevelPotion( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status = res.Status;
		
		if( status != 200 )
		{
			RefreshHeroInfo();

			if( res.is_global_error )
			{
				next_step_callback( 0 );
				return;
			}
			
			Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ),  DataString.GetNetErrMsg( res ) , Popup.Type.OK ).clickOk = ()=> {
				next_step_callback( 0 );
			};
			
			return;
		}
		
		JsonData jData			= res.ResultJson;
		int level				= mHero.LevelInfo.Level;
		int exp 				= mHero.LevelInfo.Exp;
		int used_potion_item_cnt= -1;
		int current_potion_item_cnt = mHeroLevel_ItemInfo.mCount;
		
		if( ((IDictionary)jData).Contains( "level" ) ) 					level = Util.ParseInt(jData[ "level" ]);
		if( ((IDictionary)jData).Contains( "exp" ) ) 						exp = Util.ParseInt(jData[ "exp" ]);
		if( ((IDictionary)jData).Contains( "used_potion_item_cnt" ) ) 			used_potion_item_cnt = Util.ParseInt(jData[ "used_potion_item_cnt" ]);
		if( ((IDictionary)jData).Contains( "current_potion_item_cnt" ) ) 		current_potion_item_cnt = Util.ParseInt(jData[ "current_potion_item_cnt" ]);
		
		LocalDefine.SetHeroMaxLevelRewardInfoList(jData);

		this.Result(level, exp ,used_potion_item_cnt, current_potion_item_cnt);

		SetHeroMaxLevelRewardPopup();

		// 1 is passed on success and 0 on every failure path.
		next_step_callback( 1 );
	}

	/// <summary>
	/// Takes the returned values as the new baseline and the potion count, and clears the pending
	/// spend.
	/// </summary>
	void Result( int level, int exp, int used_potion_item_cnt, int current_potion_item_cnt )
	{
		mOri_Hero_Level = level;
		mHero.LevelInfo.Exp = exp;
		mOri_Hero_Exp = exp;
		mHeroLevel_ItemInfo.mCount = current_potion_item_cnt;
		mUse_Potion_cnt = 0;

		//active
		CheckActiveBtn();

		//status
		updateStatus();
	}

	/// <summary>
	/// Shows one popup per entry in the shared reward list, then clears it so that the next
	/// response does not show them again.
	/// </summary>
	void SetHeroMaxLevelRewardPopup()
	{
		for(int i=0; i<MetaData.mHeroMaxLevelRewardInfo.Count; i++)
		{
			ShowHeroMaxLevelReward(MetaData.mHeroMaxLevelRewardInfo[i]);
		}

		MetaData.mHeroMaxLevelRewardInfo.Clear();
	}

	void ShowHeroMaxLevelReward(MetaData.HeroMaxLevelRewardInfo data)
	{
		var prefab = LocalDefine.GetPopupPrefab( "Popup_Max_Level_Reward" );
		var obj = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, prefab);
		var ui = obj.GetComponent<cUIMaxLevelReward>();
		ui.SetData(data);
	}

	/// <summary>
	/// Returns the spent potions to the item count and restores the last confirmed experience,
	/// undoing the local preview.
	/// </summary>
	void RefreshHeroInfo()
	{
		mHeroLevel_ItemInfo.mCount += mUse_Potion_cnt;
		mUse_Potion_cnt = 0;
		mHero.LevelInfo.Exp = mOri_Hero_Exp;
		
		updateStatus();
	}

	/// <summary>
	/// One potion tick: it stops the hold when the hero is barred, potions ran out or the hero
	/// cannot level, sending what was already spent; otherwise it spends a batch and plays the
	/// level-up effect when the threshold is reached.
	/// </summary>
	void LevelUpHeroExp()
	{
		if ( cTutorialManager.Instance.IsTutorial() == false && mHero.hero_no == -999 )
		{
			Popup.Show( DataString.Get( "UI_ALERT_IMPOSSIBLE_UPGRADE_HERO" ) );

			if( mUse_Potion_cnt > 0 )
			{
				doReleaseLevelExp();
			}

			mbLevUpTouch = false;
			return;
		}

		if( mHeroLevel_Item_Cnt <= 0 )
		{
			if( mUse_Potion_cnt > 0 )
			{
				doReleaseLevelExp();
			}
			
			mbLevUpTouch = false;
			return;
		}
		
		if ( mHero.LevelInfo.IsPossibleLevelUp == false  )
		{
			if( mUse_Potion_cnt > 0 )
			{
				doReleaseLevelExp();
			}
			
			mbLevUpTouch = false;
			return;
		}

		int per = mHero.hero_data.levelUpExpRate;
		float exp_rate = per * 0.01f;
		// The threshold is the level's base experience scaled by levelUpExpRate percent, for
		// example 1000 at rate 150 gives FloorToInt(1500) = 1500.
		int hero_level_up_exp = Mathf.FloorToInt(GameData.Instance.mLevelUpExp.Get(mHero.LevelInfo.Level) * exp_rate);
		
		mAccelator++;
		if(mAccelator > MAX_ACCELATOR)
		{
			mAccelator = MAX_ACCELATOR;
		}
		
		// Ticks 1 to 9 spend 1 potion, ticks 10 to 19 spend 2, ticks 20 to 29 spend 3, and from
		// tick 30 on 4.
		int val = (int)(mAccelator*0.1f);
		int _exp1	= val;
		int _exp2	= 1 + _exp1; 
		
		if( mHeroLevel_Item_Cnt >= _exp2 )
		{
			mHero.LevelInfo.Exp += HERO_POTION_EXP * _exp2;
			mUse_Potion_cnt += _exp2;
			mHeroLevel_ItemInfo.mCount-=_exp2;
		}
		else
		{
			mHero.LevelInfo.Exp += HERO_POTION_EXP * mHeroLevel_Item_Cnt;
			mUse_Potion_cnt += mHeroLevel_Item_Cnt;
			mHeroLevel_ItemInfo.mCount-=mHeroLevel_Item_Cnt;
		}
		
		//문구랑 영웅이 레벨업하는거
		if( mHero.LevelInfo.Exp >= hero_level_up_exp )
		{
			SoundHeroLevelUpPlay();	
			StartCoroutine( ieShowHeroLevelUp( ) );

			// In the tutorial the first level-up sends the request at once and moves the tutorial
			// focus on.
			if( cTutorialManager.Instance.IsTutorial() )
			{
				doReleaseLevelExp();
				cDelegateManager.Instance.RunDelegate("tutorial_focus_click");
			}
		}
		updateStatus();
	}

	/// <summary>
	/// The effect is tracked while it plays and destroyed after 2 seconds unless ReleaseLevUpEffect
	/// removes it earlier.
	/// </summary>
	IEnumerator ieShowHeroLevelUp()
	{
		GameObject mLevUpEffect = MakeEffect("lvup_lobby", mMain.mEffect2Camera.gameObject, mMain.mEffectPos, -0.78f, -0.93f, 0f);
		mLevUpEffList.Add(mLevUpEffect);
		
		yield return new WaitForSeconds(2f);
		
		mLevUpEffList.Remove(mLevUpEffect);
		GameObject.Destroy(mLevUpEffect);
	}

	void SoundHeroLevelUpPlay()
	{
		ESoundManager.Instance.Play( 1833 );
	}

	void ReleaseLevUpEffect()
	{
		for(int i=0; i<mLevUpEffList.Count; i++)
		{
			GameObject.Destroy(mLevUpEffList[i]);
		}

		mLevUpEffList.Clear();
	}

	/// <summary>
	/// Clones the named effect, puts it on the layer of _layerObj so that camera renders it, and
	/// places it at the given local position under _ParentObj.
	/// </summary>
	GameObject MakeEffect(string Eff_Name, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z)
	{
		
		GameObject _eff = cEffectManager.GetEffect(Eff_Name);
		GameObject _tmp_obj = GameObject.Instantiate(_eff) as GameObject;
		_tmp_obj.SetActive(true);
		NGUITools.SetLayer(_tmp_obj, _layerObj.layer);
		_tmp_obj.transform.parent = _ParentObj.transform;
		_tmp_obj.transform.localPosition = new Vector3(_x, _y, _z);
		
		return _tmp_obj;
	}
	
	#region 장비 교체
	
	/// <summary>
	/// Only choice-type changes are handled; other notifications are ignored.
	/// </summary>
	public void UpdateSubject(cSubjectParam param)
	{			
		if (param is cEquipChoiceTypeParam)
		{
			UpdateEquipChoiceType(param as cEquipChoiceTypeParam);
		}
	}

	private void UpdateEquipChoiceType(cEquipChoiceTypeParam param)
	{
		UpdateChoiceTypeData(param.ChoiceType);
		UpdateListFrameUI(param.ChoiceType);
	}

	/// <summary>
	/// Both types start with an empty sell list; type 3 creates it the first time.
	/// </summary>
	private void UpdateChoiceTypeData(int choice_type)
	{
		switch( choice_type )
		{
			case 0 : { if( mFireEquipList != null ){ mFireEquipList.Clear(); } } break;
			case 3 : { if( mFireEquipList != null ){ mFireEquipList.Clear(); } else { mFireEquipList = new List<cEquipInfo>(); } } break;
		}
	}

	/// <summary>
	/// Type 0 shows the tabs and the multi-sell button; type 3 hides them and shows the multi-sell
	/// panel, and the upper UI is hidden in both cases.
	/// </summary>
	private void UpdateListFrameUI(int choice_type)
	{
		switch (choice_type)
		{
			case 0: 
				{
					TapsParent.SetActive(true);
					MultiFireButton.SetActive(true);
					UpperUI.SetActive(false);
					mMultiFire.gameObject.SetActive(false);
				} 
				break;
			case 3:
				{
					TapsParent.SetActive( false );
					MultiFireButton.SetActive(false);
					UpperUI.SetActive( false );
					mMultiFire.gameObject.SetActive(true);
				} 
				break;
		}
	}

	/// <summary>
	/// Tapping a row in sell mode toggles it: a listed item is removed, otherwise it is added.
	/// </summary>
	public void doSelectSellEquipItem( cEquipInfo equip_info, cUIEquipChoiceRenewal equip_item )
	{
		if( IsDeleteFireEquipList( equip_info, equip_item ) )
		{
			return;
		}

		InsertFireEquipList( equip_info, equip_item );
	}

	//삭제를 했다면 참을 리턴한다
	bool IsDeleteFireEquipList( cEquipInfo equip_info, cUIEquipChoiceRenewal equip_item )
	{
		for( int i = 0; i < mFireEquipList.Count; i++ )
		{
			if( mFireEquipList[i].mEquipNo == equip_info.mEquipNo )
			{
				mFireEquipList.RemoveAt( i );

				if( equip_item != null )
				{
					equip_item.SetCheck( false );
				}

				UpdateMultiFireUI();
				return true;
			}
		}

		return false;
	}

	//10개를 넘어선다면 팔아야 할지 확인하는 팝업을 띄운다
	void InsertFireEquipList( cEquipInfo equip_info, cUIEquipChoiceRenewal equip_item = null )
	{
		if( mFireEquipList.Count >= FIRE_EQUIP_MAX_CNT )
		{
			Popup popup = Popup.Show( DataString.Get( "UI_LABEL_MULTI_SELL_EQUIP_TITLE" ), DataString.Get( "UI_LABEL_MULTI_SELL_EQUIP_ASK" ), Popup.Type.YESNO );
			popup.clickOk = ()=> { doMultiFire(); };
			return;
		}

		mFireEquipList.Add( equip_info );
		equip_item.SetCheck( true  );

		UpdateMultiFireUI();
	}

	//파이어 리스트에 3레벨 이상 포한 되었는지 체크
	bool IsFireOverThreeGrade()
	{
		for( int i = 0; i < mFireEquipList.Count; i++ )
		{
			if( mFireEquipList[i].form.mGrade >= 3 )
			{
				return true;
			}
		}

		return false;
	}

	void UpdateMultiFireUI()
	{
		mMultiFire.UpdateCount( mFireEquipList.Count, FIRE_EQUIP_MAX_CNT );
		mMultiFire.UpdateCost( GetFireListCost() );
	}

	/// <summary>
	/// Sum of GetSellCost over the selected items; an empty list costs 0.
	/// </summary>
	int GetFireListCost()
	{
		int cost = 0;

		for( int i = 0; i < mFireEquipList.Count; i++ )
		{
			cost += mFireEquipList[i].GetSellCost();
		}

		return cost;
	}

	/// <summary>
	/// A row is checked only in type 3 and only when its item number is in the sell list.
	/// </summary>
	bool IsEquipCheck( cUIEquipChoiceRenewal item_obj )
	{
		switch( EquipChoiceType )
		{
			case 3:
			{
				for( int i = 0; i < mFireEquipList.Count; i++ )
				{
					if( mFireEquipList[ i ].mEquipNo == item_obj.EquipInfo.mEquipNo )
					{
						return true;
					}
				}

				return false;
			}
		}

		return false;
	}

	void doMultiFireCancel()
	{
		SetEquipChoiceType( 0 );
	}

	/// <summary>
	/// The auto-sell popup reports back through EquipSellCallback; on success the list, sorting and
	/// count are all rebuilt from user data.
	/// </summary>
	void doSetMultiFire()
	{
		GameObject prefab_popup = LocalDefine.GetPopupPrefab( "Popup_Multiple_Sales_Eq" );
		GameObject popup_object = NGUITools.AddChild( UICamera.popupEventHandler.gameObject, prefab_popup );
		cUIAutoSellEquip ui = popup_object.GetComponent<cUIAutoSellEquip>();
		
		ui.EquipSellCallback = ()=> {
			cAutoSellAndRegisterManager.Instance.OnAutoSellEquip 
			( ( cAutoSellAndRegisterManager.EResult result ) => 
				{
					if ( result == cAutoSellAndRegisterManager.EResult.Success )
					{
						ui.ClosePopup();
						SetEquipList();
						SortMenu.ReSortMenu();
						SetUIEquipCount();
						MakeEquipScrollView();
					}
				}
			);	
		};
	}

	/// <summary>
	/// An empty list does nothing; a list holding grade 3 or higher items needs a second
	/// confirmation before selling.
	/// </summary>
	void doMultiFire()
	{
		if( mFireEquipList.Count <= 0 )
		{
			return;
		}

		if( IsFireOverThreeGrade() )
		{
			Popup popup = Popup.Show( DataString.Get( "UI_LABEL_MULTI_SELL_EQUIP_TITLE" ), DataString.Get( "UI_LABEL_MULTI_SELL_EQUIP_OVER_GRADE" ), Popup.Type.YESNO );
			popup.clickOk = ()=> { SellFireList(); };
		}
		else
		{
			SellFireList();
		}
	}
	
	void SellFireList()
	{
		int[] equip_nos = new int[mFireEquipList.Count];
		
		for( int i = 0; i < mFireEquipList.Count; i++ )
		{
			equip_nos[i] = mFireEquipList[i].mEquipNo;
		}
		
		ScreenLock.Instance.LockNetwork();
		// Runs after the request whatever its outcome: it unlocks the screen, returns to type 0
		// and rebuilds the list from user data.
		Protocol.OnFinish = ( is_success ) =>{
			ScreenLock.Instance.UnLock();
			
			SetEquipChoiceType( 0 );
			
			SetEquipList(); 
			SetUIEquipCount();
			MakeEquipScrollView();
		};
		
		Protocol.EquipSell( equip_nos, new tNetworkReceiver( this, ResultSellEquipItem, cNetworkManager.ERetryType.ForceRetry ) );
	}
	
	/// <summary>
	/// On success it removes each sold item from the user's equipment by number and sets gold to
	/// the server's current_gold.
	/// </summary>
	void ResultSellEquipItem( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status = res.Status;
		
		if( status != 200 )
		{
			if( res.is_global_error )
			{
				next_step_callback( 0 );
				return;
			}
			
			Popup.ShowUpFader( DataString.Get( "NETWORK_ERROR_NOTICE" ), DataString.GetNetErrMsg( res ) , Popup.Type.OK ).clickOk = ()=> {
				next_step_callback( 0 );
			};
			
			return;
		}
		
		cUserInfo user_info = GlobalData.Instance.UserInfo;
		
		for( int i = 0; i < mFireEquipList.Count; i++ )
		{
			user_info.RemoveEquip( mFireEquipList[i].mEquipNo );
		}
		
		user_info.mGold = (int)res.ResultJson[ "current_gold" ];
		
		next_step_callback(  1 );
	}

	/// <summary>
	/// Shows the owned item count against the slot limit; each label is skipped when it is not
	/// assigned.
	/// </summary>
	public void SetUIEquipCount()
	{
		cUserInfo user_info = GlobalData.Instance.UserInfo;

		if( mLblEquipCur != null )
		{
			mLblEquipCur.text = user_info.mEquips.Count.ToString();
		}
		
		if( mLblEquipMax != null )
		{
			mLblEquipMax.text = user_info.mMaxEquipSlot.ToString();
		}
	}
	
	/// <summary>
	/// Toggles the hero's sale lock locally first, then sends the whole lock list; the matching
	/// notice appears only on success and refreshes the screen once closed.
	/// </summary>
	private void OnLockFireHero()
	{
		cAutoSellAndRegisterManager instance = cAutoSellAndRegisterManager.Instance;

		bool is_lock = instance.IsLockHero(mHero.hero_no);
		if (is_lock)
		{
			instance.RemoveLockHeroNo(mHero.hero_no);

			instance.QuerySetSaleLockList( 
				(result)=> {
					if( result == cAutoSellAndRegisterManager.EResult.Success ) 
					{
						Popup popup = Popup.Show( DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_SELL_AND_REMOVE_AUTO_LOCK_HERO_DESC") );
						popup.clickOk = ()=>
						{
							if (mMain != null)
							{
								mMain.UpdateUI();
							}
						};
					}
				} );
		}
		else
		{
			instance.AddLockHeroNo(mHero.hero_no);

			instance.QuerySetSaleLockList( 
				(result)=> {
					if( result == cAutoSellAndRegisterManager.EResult.Success ) 
					{
						Popup popup = Popup.Show( DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_SELL_AND_AUTO_LOCK_HERO_DESC") );
						popup.clickOk = ()=>
						{
							if (mMain != null)
							{
								mMain.UpdateUI();
							}
						};
					}
				} );
		}		
	}
	#endregion


	#region Sortmenu
	void SortMenuName( cUISortMenu.tSortData data, cUISortMenu.EAlign align )
	{
		// False keeps the scroll position while the rows are redrawn in the new order.
		mEquipList.Sort(new CompareName( align ));
		MakeEquipScrollView( false );
	}

	void SortMenuEnchant( cUISortMenu.tSortData data, cUISortMenu.EAlign align )
	{
		mEquipList.Sort(new CompareEnchant( align ));
		MakeEquipScrollView( false );
	}

	void SortMenuStr( cUISortMenu.tSortData data, cUISortMenu.EAlign align )
	{
		mEquipList.Sort(new CompareStr( align ));
		MakeEquipScrollView( false );
	}

	void SortMenuDef( cUISortMenu.tSortData data, cUISortMenu.EAlign align )
	{
		mEquipList.Sort(new CompareDef( align ));
		MakeEquipScrollView( false );
	}

	void SortMenuGrade( cUISortMenu.tSortData data, cUISortMenu.EAlign align )
	{
		mEquipList.Sort(new CompareGrade( align ));
		MakeEquipScrollView( false );
	}

	void SortMenuRare( cUISortMenu.tSortData data, cUISortMenu.EAlign align )
	{
		mEquipList.Sort(new CompareRare( align ));
		MakeEquipScrollView( false );
	}

	void SortMenuNew( cUISortMenu.tSortData data, cUISortMenu.EAlign align )
	{
		mEquipList.Sort(new CompareNew( align ));
		MakeEquipScrollView( false );
	}
	#endregion
		
	/// <summary>
	/// Sorts by one key in CompareImpl, then breaks ties by grade, special, enchant, name and
	/// finally equipment number, all in the same direction, so two different items never compare
	/// equal.
	/// </summary>
	public abstract class CompareBase : IComparer<cEquipInfo>
	{
		cUISortMenu.EAlign mAlign;

		protected abstract int CompareImpl( cEquipInfo s1, cEquipInfo s2 );

		public CompareBase( cUISortMenu.EAlign align )
		{
			mAlign = align;
		}

		/// <summary>
		/// Ascending keeps the result; Descending flips it to 1 or -1, so comparing grade 2 with
		/// grade 5 gives -1 ascending and 1 descending.
		/// </summary>
		protected int ParseAlign( int ret )
		{
			switch( mAlign )
			{
				case cUISortMenu.EAlign.Ascending: return ret;
				case cUISortMenu.EAlign.Descending: if( ret < 0 ){ return 1; } if( ret > 0 ){ return -1; } return 0;
			}

			return ret;
		}

		public int Compare( cEquipInfo s1, cEquipInfo s2 )
		{
			int ret = CompareImpl( s1, s2 );
			// A non-zero result has already gone through ParseAlign, so it is returned as it is.
			if( ret != 0 ){ return ret; }

			return DefaultCompare( s1, s2 );
		}

		protected int DefaultCompare( cEquipInfo s1, cEquipInfo s2 )
		{
			if( s1.form.mGrade != s2.form.mGrade )
			{
				return ParseAlign( s1.form.mGrade.CompareTo( s2.form.mGrade ) );
			}
			
			if( s1.form.mSpecial != s2.form.mSpecial )
			{
				return ParseAlign( s1.form.mSpecial.CompareTo( s2.form.mSpecial ) );
			}

			if( s1.getEnchant() != s2.getEnchant() )
			{
				return ParseAlign( s1.getEnchant().CompareTo( s2.getEnchant() ) );
			}
			
			if( s1.form.mName != s2.form.mName )
			{
				return ParseAlign( s1.form.mName.CompareTo( s2.form.mName ) );
			}

			return ParseAlign( s1.mEquipNo.CompareTo( s2.mEquipNo ) );
		}
	}

	public class CompareName : CompareBase
	{
		public CompareName( cUISortMenu.EAlign align ):
			base( align )
		{
		}

		protected override int CompareImpl( cEquipInfo s1, cEquipInfo s2 )
		{
			return ParseAlign( s1.form.mName.CompareTo( s2.form.mName ) );
		}
	}

	public class CompareEnchant : CompareBase
	{
		public CompareEnchant( cUISortMenu.EAlign align ):
			base( align )
		{
		}
		protected override int CompareImpl( cEquipInfo s1, cEquipInfo s2 )
		{
			return ParseAlign( s1.getEnchant().CompareTo( s2.getEnchant() ) );
		}
	}

	public class CompareStr : CompareBase
	{
		public CompareStr( cUISortMenu.EAlign align ):
			base( align )
		{
		}

		protected override int CompareImpl( cEquipInfo s1, cEquipInfo s2 )
		{
			return ParseAlign( s1.form.mStr.CompareTo( s2.form.mStr ) );
		}
	}

	public class CompareDef : CompareBase
	{
		public CompareDef( cUISortMenu.EAlign align ):
			base( align )
		{
		}

		protected override int CompareImpl( cEquipInfo s1, cEquipInfo s2 )
		{
			return ParseAlign( s1.form.mDef.CompareTo( s2.form.mDef ) );
		}
	}

	public class CompareGrade : CompareBase
	{
		public CompareGrade( cUISortMenu.EAlign align ):
			base( align )
		{
		}

		protected override int CompareImpl( cEquipInfo s1, cEquipInfo s2 )
		{
			return ParseAlign( s1.form.mGrade.CompareTo( s2.form.mGrade ) );
		}
	}

	public class CompareRare : CompareBase
	{
		public CompareRare( cUISortMenu.EAlign align ):
			base( align )
		{
		}

		protected override int CompareImpl( cEquipInfo s1, cEquipInfo s2 )
		{
			return ParseAlign( s1.form.mSpecial.CompareTo( s2.form.mSpecial ) );
		}
	}

	public class CompareNew : CompareBase
	{
		public CompareNew( cUISortMenu.EAlign align ):
			base( align )
		{
		}

		/// <summary>
		/// Orders by equipment number, so in descending order higher numbers come first.
		/// </summary>
		protected override int CompareImpl( cEquipInfo s1, cEquipInfo s2 )
		{
			return ParseAlign( s1.mEquipNo.CompareTo( s2.mEquipNo ) );
		}
	}
}
