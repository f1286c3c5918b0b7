/*
 * Runs a paid draw screen shaped as a slot machine for seven draw types: hero or equipment, normal
 * or special, single or ten. It uses an eight-slot grade reel and, for hero types, an eight-slot
 * battle-type reel. setData prepares the reels, cost and effects. Pulling the lever below a
 * threshold calls doPlay, whose per-type doGotcha method checks the sale period, free slots and
 * funds before sending a purchase. Result handlers copy rewards into the global user data and lead
 * to tryPlay, which aims the reels at the drawn values. Update spins and then decelerates the
 * reels, and starts ieShowResult for the result popups.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 가챠
/// </summary>
public class cRoullete : PopupRootType {
	/// <summary>
	/// Parameterless callback type, used for the popup-complete hook and for the close callbacks
	/// handed to the result popups (RestoreBGM in ieShowResult).
	/// </summary>
	public delegate void RoulleteDelegate();
	public RoulleteDelegate OnPopupComplete = null;
	private RoulleteDelegate CheckReelindexCallback = null;
	
	/// <summary>
	/// One sprite per reel slot. Every per-slot array here has 8 entries, matching the 8 slots that
	/// initReel lays out 45 degrees apart and that play() divides the circle into.
	/// </summary>
	public UISprite[] mSprGrade = new UISprite[8];
	public UISprite[] mSprGradeLight = new UISprite[8];
	public UISprite[] mSprBattleType = new UISprite[8];
	public UISprite[] mSprBattleTypeLight = new UISprite[8];
	public UISprite[] mSprBattleTypeCenterLight = new UISprite[8];
	
	public Camera mPopupCamera = null;
	public GameObject mEachInfoParentObject = null;
	GameObject mEachInfoObject = null;
	public GameObject mOtherEachInfoParentObject = null;
	GameObject mOtherEachInfoObject = null;
	
	public GameObject mBattleTypeObject = null;
	public GameObject mGradeObject = null;
	public GameObject mPlayObject = null;
	
	public UIImageButton mSprPlay = null;
	public UILabel mLblTitle = null;
	
	public GameObject mDecoBackBlue = null;
	public GameObject mDecoBackBlue_Up = null;
	public GameObject mDecoBackRed = null;
	public GameObject mDecoBackRed_Up = null;
	public GameObject mCardBackGround = null;
	public GameObject mCardBackGround2 = null;
	/// <summary>
	/// Decoration per draw family, indexed by draw type 0 to 3. setData maps the ten-draw types
	/// onto their single-draw counterparts before picking one.
	/// </summary>
	public GameObject[] mDecoType = new GameObject[4];
	
	public UIButton mSkipBtn = null;
	public GameObject mPreventAction = null;
	
	public GameObject mMoneyParent = null;
	public UISprite mSprMoneyType = null;
	public UILabel mLblCost = null;
	
	/// <summary>
	/// These effect arrays are indexed by EFFECT_GOLD (0) and EFFECT_SILVER (1), and InitEffect
	/// enables the entry that matches the draw type. EffectTrigger uses index 0 for single draws
	/// and index 1 for ten draws (see TriggerEffectActive).
	/// </summary>
	public UnityEngine.GameObject[] EffectBallHero;
	public UnityEngine.GameObject[] EffectBallEquip;
	public UnityEngine.GameObject[] EffectLever;
	public UnityEngine.GameObject[] EffectIdle;
	public UnityEngine.GameObject[] EffectActive;
	public UnityEngine.GameObject EffectActive10;
	public UnityEngine.GameObject[] EffectTrigger;
		
	private MetaData.tShopListData mShopData = null;
	
	// 타입.
	public const int EFFECT_GOLD = 0;
	public const int EFFECT_SILVER = 1;
	public const int EFFECT_MAX = 2;
	
	/// <summary>
	/// Current draw type, one of the _dTYPE_ constants below. It decides the title, reels, cost
	/// currency, effects and which purchase path doPlay takes.
	/// </summary>
	public int mType = 0;
	/// <summary>
	/// Passed to cRoulletObject.play to choose the number of full turns: 3 for the battle-type reel
	/// and 7 for the grade reel.
	/// </summary>
	public const int _dOBJECT_TYPE_BATTLE_TYPE = 0;
	public const int _dOBJECT_TYPE_GRADE = 1;
	
	public const int _dTYPE_HERO_NORMAL   = 0;
	public const int _dTYPE_HERO_SP       = 1;
	public const int _dTYPE_EQUIP_NORMAL  = 2;
	public const int _dTYPE_EQUIP_SP      = 3;
	public const int _dTYPE_HERO_SP_TEN   = 4;
	public const int _dTYPE_HERO_NORMAL_TEN = 5;
	public const int _dTYPE_EQUIP_RARE_TEN = 6;
	
	const int _GRADE1 = 0;
	const int _GRADE2 = 1;
	const int _GRADE3 = 2;
	const int _GRADE4 = 3;
	const int _GRADE5 = 4;
	const int _GRADE6 = 5;
	
	/// <summary>
	/// Battle-type indices. Hero data stores battleType one higher, so tryPlay compares against
	/// these plus one and subtracts one to get a reel index.
	/// </summary>
	private const int _dWATER = 0;
	private const int _dWOOD = 1;
	private const int _dFIRE = 2;
	private const int _dSPECIAL = 3;
	private const int _dLIGHT = 4;
	
	/// <summary>
	/// Index into actorList for the next ten-draw character popup. MakePopupHero increments it
	/// after each use.
	/// </summary>
	private int mActorlistCount = 0;
	/// <summary>
	/// Count of successful purchases in this popup. While it is 0, IsFirstTry holds and sale_cost
	/// applies; after that, straight_sale_cost applies. Most purchase requests send BuyStraight+1
	/// as their sequence argument.
	/// </summary>
	private int BuyStraight = 0;
	/// <summary>
	/// True while the reels decelerate toward their targets. It is set by tryPlay (or by
	/// ShowHeroCard for ten hero draws) and recomputed each frame in Update. While set, it blocks
	/// OnPress handling, OnDrag and doPlay.
	/// </summary>
	private bool mbRotate = false;
	/// <summary>
	/// True while waiting for the server after the lever is pulled. Update then spins the reels at
	/// constant speed instead of decelerating them.
	/// </summary>
	private bool mbInfiniteSpin = false;
	/// <summary>
	/// Set once ForceResultPlay has started ieShowResult, so that Update does not start it a second
	/// time when the reels stop.
	/// </summary>
	private bool mbAlreadyShowResult = false;
	
	public GameObject mEffectStepDustObjectParent = null;
	public GameObject mEffectLeverPosObj = null;
	public cHeroCardTen mHeroCardTen = null;
	public cEquipCardTen mEquipCardTen = null;
	
	private GameObject mEffectLever = null;
	private GameObject mEffectSilver = null;
	private GameObject mEffectSilverRoll = null;
	private GameObject mEffectTrigger = null;
	private GameObject mEffectGhost = null;
	private GameObject mEffectObject = null;
	private GameObject[] mEffectDragonBall = new GameObject[2];
	private GameObject[] mEffectHon = new GameObject[10];
	private GameObject[] mEffectHonburst = new GameObject[10];
	/// <summary>
	/// Draw stage flags. Slot 0 is set when a press is handled. Slot 1 is set when the lever is
	/// released low enough to start a draw, and cleared when a check fails or the result starts.
	/// Slot 2 is set while the result is presented and blocks OnPress.
	/// </summary>
	private bool[] mbEffectSequence = new bool[3];
	
	public cHeroInfo mHero = null;
	public cEquipInfo mEquip = null;
	/// <summary>
	/// Ten-draw results in server order. tryPlay aims the reels at entry 9, and ieShowResult takes
	/// a filled entry 4 as the sign that a ten draw produced results.
	/// </summary>
	private cHeroInfo[] mHeroArr = new cHeroInfo[11];
	private cEquipInfo[] mEquipArr = new cEquipInfo[11];
	private GameObject[] mHeroCard = new GameObject[10];
	private cFrontAniCard[] _FrontCard = new cFrontAniCard[10];
	
	private bool mbOpen3DHero = false;
	private int nextHeroCardIndex = 0;
	private bool nextOpen = true;
	private cRoulleteEquip RulletEquip = null;
	private GameObject mShowCharacterObj = null;
	private GameObject TempSprayObj = null;
	
	private int Is_Free_Try = 0;
	private bool mbSoundLoop = true;
	/// <summary>
	/// Reel table id from the server (doCheckReelindex, ResultChangeRoullete). Id 2 selects
	/// initReel's random layout, and ids 5 to 11 select initBuyReel's ordered layout.
	/// doGotchaHeroRare replaces -1 with 2.
	/// </summary>
	private int Reelindex = 2;
	
	/// <summary>
	/// Reel controllers. setData creates mBattleType only for hero types, so it stays null until a
	/// hero type is set up. mGrade is recreated on every setData call.
	/// </summary>
	private cRoulletObject mBattleType = null;
	private cRoulletObject mGrade = null;
	
	/// <summary>
	/// Lever position captured in Start. On release, OnPress tweens the lever back to this world
	/// position.
	/// </summary>
	private Vector3 mPlayButtonPosOri;
	private Vector3 mPlayButtonLocalOri;
	private bool mbSkip = false;
	/// <summary>
	/// 0 while the drawn hero's model is loading and 1 when it is ready. MakePopupHero waits on
	/// this flag, or on mbLoadActorList for ten draws.
	/// </summary>
	private int mbLoadActor = 0;
	private int mbLoadActorList = 0;
	private List<cActorManager> actorList = new List<cActorManager>();
	
	private string[] _BATTLE_TYPE_TEXT = new string[4] {"WATER", "WOOD", "FIRE", "SPECIAL"};

	public static string[] _STR_GRADE = new string[6] {
		"star1", "star2", "star3", "star4", 
		"star5", "star6"
	};
	/// <summary>
	/// Sprite names per battle-type index. Index 4 is used only by slot 7 of mStrBattleType.
	/// </summary>
	public static string[] _STR_BATTLE_TYPE = new string[5] {
		"color_w", "color_g", "color_f", "color_d", "color_l"
	};
	
	public MetaData.tShopListData ShopData
	{
		get
		{
			return mShopData;
		}
	}
	
	private int[] mGradeShow = new int[6] {0,0,0,0,0,0};
	
	
	/// <summary>
	/// Grade index for each of the 8 reel slots. The field is static, so initReel and initBuyReel
	/// replace the array shared by every instance. The values written here are only the starting
	/// contents.
	/// </summary>
	private static int[] mStrGrade = new int[8] {0,1,2,3,4,5,0,1};
	/// <summary>
	/// Fixed battle-type index for each slot, pointing into _STR_BATTLE_TYPE. play() searches it
	/// for the drawn type. Example: a drawn battle type of 3 gives index 2, which matches slots 3
	/// and 5.
	/// </summary>
	private static int[] mStrBattleType = new int[8] {0,3,1,2,0,2,1,4};
	
	int[] mChangeProbability = new int[16];
	
	/// <summary>
	/// True before the first successful purchase in this popup. It chooses sale_cost over
	/// straight_sale_cost in SetCost, in IsPossibleGaChaBuy and in the honor deductions.
	/// </summary>
	bool IsFirstTry
	{
		get
		{
			return BuyStraight <= 0;
		}
	}
	
	/// <summary>
	/// Hides chat while the popup is open; ClosePopup turns it back on.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		cChatManager.Instance.ActiveChat(false);
	}
	
	/// <summary>
	/// Replaces the top currency display under mEachInfoParentObject with one for the given cost
	/// type. The previous display is destroyed first, so repeated setData calls do not stack
	/// displays.
	/// </summary>
	void SetEachInfo(MoneyCostType e_type)
	{
		if( mEachInfoObject != null )
		{
			GameObject.Destroy(mEachInfoObject);
		}
		
		mEachInfoObject = Util.MakeEachTopAdd(mEachInfoParentObject, e_type);
	}
	
	/// <summary>
	/// Same as SetEachInfo, but for the second display slot, which it also makes visible.
	/// </summary>
	void SetOtherEachInfo(MoneyCostType e_type)
	{
		mOtherEachInfoParentObject.SetActive(true);
		if( mOtherEachInfoObject != null )
		{
			GameObject.Destroy(mOtherEachInfoObject);
		}
		mOtherEachInfoObject = Util.MakeEachTopAdd(mOtherEachInfoParentObject, e_type);
	}

    /// <summary>
    /// Configures the popup for one draw type and resets it to idle. It also runs again after each
    /// ten-draw result and on the next press to reset the machine. The reel objects must exist
    /// before initReel rotates them, and CheckFreeGacha runs before SetCost so that the price label
    /// can show the free text.
    /// </summary>
    public void setData(int type, MetaData.tShopListData shop_data)
    {
        mType = type;
        mShopData = shop_data;

        mbSoundLoop = true;
        // Reel table id handed to initReel: 1 for normal heroes, 2 for special heroes, 3 for
        // normal equipment, and 4 for special and ten equipment.
        int is_sep_count = 1;
        // The ten-card popups are created once, hidden, and reused. Only the one for the current
        // type is created when it is missing, so a single-draw type never builds them.
        if (mHeroCardTen == null || mEquipCardTen == null)
        {
            switch (mType)
            {
                case _dTYPE_HERO_NORMAL_TEN:
                case _dTYPE_HERO_SP_TEN:
                    {
                        if (mHeroCardTen != null) break;
                        GameObject HeroTenPrefab = LocalDefine.GetPopupPrefab("Popup_HeroCardTen");
                        GameObject HerLobjint1 = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, HeroTenPrefab);
                        mHeroCardTen = HerLobjint1.GetComponent<cHeroCardTen>();
                        HeroTenPrefab = null;
                        HerLobjint1 = null;

                        if (mHeroCardTen != null)
                        {
                            mHeroCardTen.gameObject.SetActive(false);
                        }
                    } break;
                case _dTYPE_EQUIP_RARE_TEN:
                    {
                        if (mEquipCardTen != null) break;
                        GameObject EquipTenPrefab = LocalDefine.GetPopupPrefab("Popup_WeaponCardTen");
                        GameObject EquipTenLobjint2 = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, EquipTenPrefab);
                        mEquipCardTen = EquipTenLobjint2.GetComponent<cEquipCardTen>();
                        EquipTenPrefab = null;
                        EquipTenLobjint2 = null;

                        if (mEquipCardTen  != null)
                        {
                            mEquipCardTen.gameObject.SetActive(false);
                        }
                    } break;
            }
        }

		// Each case sets the title, prefixed with the event text for hot-time shops. It shows the
		// battle-type reel only for hero types, and picks the reel table id and the currency shown
		// at the top.
		switch ( mType )
		{
			case _dTYPE_HERO_SP_TEN :
                if(mShopData.IsHotTimeShop())
                {
                    mLblTitle.text = LocalDefine.GetConcatString(new object[]{DataString.Get("UI_TEXT_EVENT")," ",DataString.Get("UI_LABEL_SHOP_GOTCHA_HERO_RARETEN")});
                }
                else
                {
				    mLblTitle.text = DataString.Get("UI_LABEL_SHOP_GOTCHA_HERO_RARETEN");
                }
				mBattleTypeObject.SetActive(true);
                mBattleType = new cRoulletObject(mBattleTypeObject, 0f);
				is_sep_count = 2;
				
				SetEachInfo(MoneyCostType.STAR);
			break;
			case _dTYPE_HERO_SP :
                if(mShopData.IsHotTimeShop())
                {
                    mLblTitle.text = LocalDefine.GetConcatString(new object[]{DataString.Get("UI_TEXT_EVENT")," ",DataString.Get("UI_LABEL_SHOP_GOTCHA_HERO_RARE")});
                }
                else
                {
				    mLblTitle.text = DataString.Get("UI_LABEL_SHOP_GOTCHA_HERO_RARE");
                }
				mBattleTypeObject.SetActive(true);
                mBattleType = new cRoulletObject(mBattleTypeObject, 0f);
				is_sep_count = 2;
				
				SetEachInfo(MoneyCostType.STAR);
			break;
			case _dTYPE_HERO_NORMAL_TEN :
                if(mShopData.IsHotTimeShop())
                {
                    mLblTitle.text = LocalDefine.GetConcatString(new object[]{DataString.Get("UI_TEXT_EVENT")," ",DataString.Get("UI_LABEL_SHOP_GOTCHA_HERO_NORMALTEN")});
                }
                else
                {
				    mLblTitle.text = DataString.Get("UI_LABEL_SHOP_GOTCHA_HERO_NORMALTEN");
                }
				mBattleTypeObject.SetActive(true);
                mBattleType = new cRoulletObject(mBattleTypeObject, 0f);
				is_sep_count = 1;
				
				SetEachInfo(MoneyCostType.STAR);
			break;
			case _dTYPE_HERO_NORMAL :
                if(mShopData.IsHotTimeShop())
                {
                    mLblTitle.text = LocalDefine.GetConcatString(new object[]{DataString.Get("UI_TEXT_EVENT")," ",DataString.Get("UI_LABEL_SHOP_GOTCHA_HERO_NORMAL")});
                }
                else
                {
				    mLblTitle.text = DataString.Get("UI_LABEL_SHOP_GOTCHA_HERO_NORMAL");
                }
				mBattleTypeObject.SetActive(true);
                mBattleType = new cRoulletObject(mBattleTypeObject, 0f);
				is_sep_count = 1;
				
				SetEachInfo(MoneyCostType.HONOR);
			break;
			case _dTYPE_EQUIP_NORMAL :
                if(mShopData.IsHotTimeShop())
                {
                    mLblTitle.text = LocalDefine.GetConcatString(new object[]{DataString.Get("UI_TEXT_EVENT")," ",DataString.Get("UI_LABEL_SHOP_GOTCHA_EQUIP_NORMAL")});
                }
                else
                {
				    mLblTitle.text = DataString.Get("UI_LABEL_SHOP_GOTCHA_EQUIP_NORMAL");
                }
				is_sep_count = 3;
				mBattleTypeObject.SetActive(false);
				
				SetEachInfo(MoneyCostType.HONOR);
			break;
			case _dTYPE_EQUIP_SP :
                if(mShopData.IsHotTimeShop())
                {
                    mLblTitle.text = LocalDefine.GetConcatString(new object[]{DataString.Get("UI_TEXT_EVENT")," ",DataString.Get("UI_LABEL_SHOP_GOTCHA_EQUIP_RARE")});
                }
                else
                {
				    mLblTitle.text = DataString.Get("UI_LABEL_SHOP_GOTCHA_EQUIP_RARE");
                }
				is_sep_count = 4;
				mBattleTypeObject.SetActive(false);
				
				SetEachInfo(MoneyCostType.STAR);
			break;
			case _dTYPE_EQUIP_RARE_TEN :
                if(mShopData.IsHotTimeShop())
                {
                    mLblTitle.text = LocalDefine.GetConcatString(new object[]{DataString.Get("UI_TEXT_EVENT")," ",DataString.Get("UI_LABEL_SHOP_GOTCHA_EQUIP_NORMALTEN")});
                }
                else
                {
				    mLblTitle.text = DataString.Get("UI_LABEL_SHOP_GOTCHA_EQUIP_NORMALTEN");
                }
				is_sep_count = 4;
				mBattleTypeObject.SetActive(false);
				
				SetEachInfo(MoneyCostType.STAR);
			break;
		}
		
		// The grade reel is rebuilt on every call; the cRoulletObject constructor resets its speed
		// and rotation.
		mGrade = new cRoulletObject(mGradeObject, 0f);
		
		mSkipBtn.gameObject.SetActive(false);
		
		// Special hero draws and the special and ten equipment draws use the red background; the
		// rest use the blue one.
		bool is_red_map = (mType == _dTYPE_HERO_SP || mType == _dTYPE_EQUIP_SP || mType == _dTYPE_HERO_SP_TEN || mType == _dTYPE_EQUIP_RARE_TEN);
		
		mDecoBackBlue.SetActive( !is_red_map );
		mDecoBackRed.SetActive( is_red_map );
		
		// Ten-draw types share decoration with their single-draw types (4 to 1, 5 to 0, 6 to 3),
		// so only indices 0 to 3 reach mDecoType.
		int deco_type = mType;
		if (deco_type == _dTYPE_HERO_SP_TEN) deco_type = _dTYPE_HERO_SP;
		else if (deco_type == _dTYPE_HERO_NORMAL_TEN) deco_type = _dTYPE_HERO_NORMAL;
        else if( deco_type == _dTYPE_EQUIP_RARE_TEN ) deco_type = _dTYPE_EQUIP_SP;
		for (int i=0;i<4;i++)
		{
			mDecoType[i].SetActive ( i == deco_type );
		}
		
		// Resets input gating so the lever can be pulled again.
		mbNotEscapeClose = mbRotate = false;
		mbInfiniteSpin = false;
		
		// Builds the reel layout from the chosen table before the lever sprite and effects are
		// set.
		initReel(is_sep_count);
		switch ( mType )
		{
			case _dTYPE_HERO_SP :
			case _dTYPE_HERO_SP_TEN :
				mSprPlay.SetImages("hand_sp");
				mSprPlay.MakePixelPerfect();
				InitEffect(EFFECT_GOLD, true);
			break;
			case _dTYPE_HERO_NORMAL :
			case _dTYPE_HERO_NORMAL_TEN :
				mSprPlay.SetImages("hand_normal");
				mSprPlay.MakePixelPerfect();
				InitEffect(EFFECT_SILVER, true);
			break;
			case _dTYPE_EQUIP_RARE_TEN :
			case _dTYPE_EQUIP_SP :
				mSprPlay.SetImages("hand_sp");
				mSprPlay.MakePixelPerfect();
				InitEffect(EFFECT_GOLD, false);
			break;
			case _dTYPE_EQUIP_NORMAL :
				mSprPlay.SetImages("hand_normal");
				mSprPlay.MakePixelPerfect();
				InitEffect(EFFECT_SILVER, false);
			break;
		}
		
		//Free가차 조건 체크
		if( !cLockMenuManager.Instance.IsLock(4) )
		{
			// Runs only when the lock manager does not lock entry 4; otherwise Is_Free_Try keeps
			// its previous value.
			CheckFreeGacha();
		}
		
		CostActive(true);
		SetCost();
    }
	
	/// <summary>
	/// Enables the gold or silver lever, idle and ball effects and disables the other set. The ball
	/// effects come from the hero or the equipment set depending on is_hero; the other set is left
	/// as it is.
	/// </summary>
	private void InitEffect(int effect_type, bool is_hero)
	{
		for (int i=0;i<EFFECT_MAX;i++)
		{
			EffectLever[i].SetActive( i == effect_type );
			EffectIdle[i].SetActive( i == effect_type );
			if( is_hero ) EffectBallHero[i].SetActive( i == effect_type );
			else EffectBallEquip[i].SetActive( i == effect_type );
		}
	}
	
	/// <summary>
	/// Writes the price of the next purchase with thousands separators (1234 becomes "1,234"). It
	/// then replaces the price with the free text when a free try is due, and sets the currency
	/// icon.
	/// </summary>
	private void SetCost()
	{
		if( IsFirstTry )
		{
			mLblCost.text = mShopData.sale_cost.ToString("#,##0");
		}
		else
		{
			mLblCost.text = mShopData.straight_sale_cost.ToString("#,##0");
		}
		
		if( Is_Free_Try == 1 )
		{
			mLblCost.text = DataString.Get("UI_TEXT_FREE_SUMMON");
		}
		
		switch ( mShopData.money_type )
		{
			case 0:
			break;
			
			case Types._dCOST_TYPE_STAR:
			mSprMoneyType.spriteName = "cs_plunde_map_bg_jewely_icon";
			mSprMoneyType.MakePixelPerfect();
			break;
			
			case Types._dCOST_TYPE_GOLD:
			mSprMoneyType.spriteName = "cs_shop_money";
			mSprMoneyType.MakePixelPerfect();
			break;
			
			// Honor costs show an icon only for item 10601; any other item clears the sprite name.
			case (int)MoneyCostType.HONOR:
				if( mShopData.item_info_no == 10601 )
				{
					mSprMoneyType.spriteName = "cs_shop_honor";
					mSprMoneyType.MakePixelPerfect();
				}
				else
				{
					mSprMoneyType.spriteName = string.Empty;
				}
			break;
		}
	}
	
	/// <summary>
	/// Shows or hides the price group; does nothing when the group is not assigned.
	/// </summary>
	private void CostActive( bool tf )
	{
		if( null == mMoneyParent ) return ;

		mMoneyParent.SetActive(tf);
	}
	
	/// <summary>
	/// Decides whether the next single hero draw is free. It acts only when the shop entry is 10003
	/// for special heroes or 10004 for normal heroes. A remaining free time of 0 or less, other
	/// than -1, makes the draw free. Example: mRareHeroFreeTime 0 gives Is_Free_Try 1, while 120 or
	/// -1 gives 0.
	/// </summary>
	private void CheckFreeGacha()
	{
		switch( mType )
		{
			case _dTYPE_HERO_SP :
				if( mShopData.shop_item_info_no != 10003 ) return ;
				if( GlobalData.Instance.UserInfo.mRareHeroFreeTime > 0 || GlobalData.Instance.UserInfo.mRareHeroFreeTime == -1 )
				{
					Is_Free_Try = 0;
				}
				else
				{
					Is_Free_Try = 1;
				}
				break;
			case _dTYPE_HERO_NORMAL :
				if( mShopData.shop_item_info_no != 10004 ) return ;
				if( GlobalData.Instance.UserInfo.mNormalHeroFreeTime > 0 || GlobalData.Instance.UserInfo.mNormalHeroFreeTime == -1 )
				{
					Is_Free_Try = 0;
				}
				else
				{
					Is_Free_Try = 1;
				}
				break;
			default :
				break;
		}
	}
	
	/// <summary>
	/// Asks the server for the current reel table id and rebuilds the reels from it. The screen is
	/// locked during the request. OnFinish unlocks it, rebuilds with initReel for id 2 or
	/// initBuyReel for 5 to 11, and leaves the reels alone for other ids. It then runs the callback
	/// whether or not the request succeeded.
	/// </summary>
	void doCheckReelindex(RoulleteDelegate callback)
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success )=> {
			ScreenLock.Instance.UnLock();
			if(Reelindex == 2)
			{
				initReel(Reelindex);
			}
			if(Reelindex >= 5 && Reelindex <= 11)
			{
				initBuyReel(Reelindex);
			}
			if(callback != null)
			{
				callback();
			}
		};
		Protocol.CheckReelindex( new tNetworkReceiver(this, ResultCheckReelindex, cNetworkManager.ERetryType.ForceRetry ) );
	}
	
	/// <summary>
	/// Network result handler, following the pattern every Result method here uses. Non-200
	/// statuses report failure through next_step_callback(0), either at once for global errors or
	/// when the user dismisses the error popup, and skip the rest. On 200 it stores the reel table
	/// id that OnFinish reads.
	/// </summary>
	void ResultCheckReelindex(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
		default	: 			
			{
				if( res.is_global_error == true )
				{					
					next_step_callback (0);
					return;					
				}
				else
				{
					Popup.ShowUpFader( 
						DataString.Get("NETWORK_ERROR_NOTICE"),
						DataString.GetNetErrMsg(res),
						Popup.Type.OK).clickOk = delegate() {
						next_step_callback (0);
					};
					return;
				}				
			}
			break; 
				
		case 200	: /// 성공			
			break;
		} 
		
		Reelindex = (int)res.ResultJson["mercenary_gacha_info_no"];
		
		next_step_callback(1);
	}
	
	/// <summary>
	/// Lays out the grade reel randomly from table row jg_info_no. Each grade whose ranges entry is
	/// 1 first goes to a distinct random slot among 0 to 5. The remaining slots, including 6 and 7,
	/// get random grades whose entry is non-zero. Example: with ranges {1,1,0,0,0,0}, grades 0 and
	/// 1 land on two random slots and the other six slots get 0 or 1.
	/// </summary>
	void initReel(int jg_info_no)
	{
		if(mBattleType != null)
		{
			mBattleType.initRotate();
		}
		mGrade.initRotate();
		// Tutorial state 10205 forces table row 14, whatever id was passed in.
		if(cTutorialManager.Instance.IsTutorialCheckLastTutorialNo(10205))
		{
			jg_info_no = 14;
		}
		DataFormJanggumai JanggumDataForm = GameData.Instance.mJanggumai.Get(jg_info_no);
		mStrGrade = new int[8] {-1,-1,-1,-1,-1,-1,-1,-1};
		int ImgCnt = 0;
		// Each placement retries until it finds an empty slot. The array starts all -1 and at most
		// six grades are placed into six candidate slots, so a free one always remains.
		for(int i = 0; i < 6; i++)
		{
			if(JanggumDataForm.ranges[i] == 1)
			{
				do
				{
					ImgCnt = UnityEngine.Random.Range(0,6);
				}while(mStrGrade[ImgCnt] != -1);
				mStrGrade[ImgCnt] = i;
			}
		}
		// Fills the slots left empty with random grades, retrying while the chosen grade's ranges
		// entry is 0.
		for(int i = 0; i < mStrGrade.Length; i++)
		{
			if(mStrGrade[i] == -1)
			{
				int randomGrade = 0;
				do
				{
					randomGrade = UnityEngine.Random.Range(0, 6);
					mStrGrade[i] = randomGrade;
				}while(JanggumDataForm.ranges[randomGrade] == 0);
			}
		}
		// Applies the sprites and turns slot i to -22.5 - 45*i degrees, the centre of its
		// 45-degree sector. Slot 0 sits at -22.5, slot 3 at -157.5 and slot 7 at -337.5. play()
		// aims at these same angles.
		for(int i = 0; i < mSprGrade.Length; i++)
		{
			mSprGrade[i].spriteName = _STR_GRADE[mStrGrade[i]];
			mSprGradeLight[i].spriteName = _STR_GRADE[mStrGrade[i]] + "_light";
			
			mSprBattleType[i].spriteName = _STR_BATTLE_TYPE[mStrBattleType[i]];
			mSprBattleTypeCenterLight[i].spriteName = _STR_BATTLE_TYPE[mStrBattleType[i]] + "_light";
			Quaternion QuaternionTemp = mSprGrade[i].gameObject.transform.rotation;
			QuaternionTemp.eulerAngles = new Vector3(0,0,(-22.5f-i*45) % 360);
			mSprGrade[i].gameObject.transform.rotation = QuaternionTemp;
			mSprGradeLight[i].gameObject.transform.rotation = QuaternionTemp;
			mSprBattleType[i].gameObject.transform.rotation = QuaternionTemp;
			mSprBattleTypeCenterLight[i].gameObject.transform.rotation = QuaternionTemp;
		}
	}
	
	/// <summary>
	/// Lays out the grade reel in a fixed cyclic order instead of randomly. The cursor starts at
	/// reel_info_no - 5, and each slot advances it by one, wrapping after 5 and skipping grades
	/// whose ranges entry is 0. Example: id 7 with all grades enabled gives 3,4,5,0,1,2,3,4; with
	/// grade 4 disabled it gives 3,5,0,1,2,3,5,0.
	/// </summary>
	void initBuyReel(int reel_info_no)
	{
		if(mBattleType != null)
		{
			mBattleType.initRotate();
		}
		mGrade.initRotate();
		if(cTutorialManager.Instance.IsTutorialCheckLastTutorialNo(10205))
		{
			reel_info_no = 14;
		}
		DataFormJanggumai JanggumDataForm = GameData.Instance.mJanggumai.Get(reel_info_no);
		mStrGrade = new int[8] {-1,-1,-1,-1,-1,-1,-1,-1};
		// Computed after the tutorial override, so row 14 starts the cursor at 9, which wraps to 0
		// on the first step.
		int ImgCnt = reel_info_no - 5;
		for(int i = 0; i < mStrGrade.Length; i++)
		{
			if(mStrGrade[i] == -1)
			{
				do
				{
					++ImgCnt;
					if(ImgCnt > 5)
					{
						ImgCnt = 0;
					}
					mStrGrade[i] = ImgCnt;
				}while(JanggumDataForm.ranges[ImgCnt] == 0);
			}
		}
		for(int i = 0; i < mSprGrade.Length; i++)
		{
			mSprGrade[i].spriteName = _STR_GRADE[mStrGrade[i]];
			mSprGradeLight[i].spriteName = _STR_GRADE[mStrGrade[i]] + "_light";
			
			mSprBattleType[i].spriteName = _STR_BATTLE_TYPE[mStrBattleType[i]];
			mSprBattleTypeCenterLight[i].spriteName = _STR_BATTLE_TYPE[mStrBattleType[i]] + "_light";
			Quaternion QuaternionTemp = mSprGrade[i].gameObject.transform.rotation;
			QuaternionTemp.eulerAngles = new Vector3(0,0,(-22.5f-i*45) % 360);
			mSprGrade[i].gameObject.transform.rotation = QuaternionTemp;
			mSprGradeLight[i].gameObject.transform.rotation = QuaternionTemp;
			mSprBattleType[i].gameObject.transform.rotation = QuaternionTemp;
			mSprBattleTypeCenterLight[i].gameObject.transform.rotation = QuaternionTemp;
		}
	}
	
	/// <summary>
	/// Camera drag threshold saved on press and restored on release. OnPress lowers it to 4 while
	/// the lever is held, so a drag starts after less finger movement.
	/// </summary>
	float touch_drag_threshold = 0.0f;
	
	bool mbPressed = false;
	
	/// <summary>
	/// Lever handler. The threshold swap and the mbPressed update run on every press and release;
	/// the rest runs only when no spin or result display is in progress. A press clears what the
	/// previous draw left: trigger effects, result popups, raised backgrounds, ten-draw cards and
	/// burst effects. A release returns the lever and, if it was pulled below local y 100, blocks
	/// input and calls doPlay.
	/// </summary>
	public void OnPress( bool pressed )
	{
		if( pressed )
		{	
			UICamera mCamera = mPopupCamera.GetComponent<UICamera>();
			
			///touchdrag threashold update
			touch_drag_threshold = mCamera.touchDragThreshold;
			mCamera.touchDragThreshold = 4.0f;					
		}
		else
		{	
			UICamera mCamera = mPopupCamera.GetComponent<UICamera>();
			
			///touchdrag threashold update
			mCamera.touchDragThreshold = touch_drag_threshold;	
		}
		
		mbPressed = pressed;
		
		// mbEffectSequence[2] is set while a result is presented, so presses during ieShowResult
		// and the result popups stop here.
		if( mbRotate || mbEffectSequence[2] == true ) return ;
		
		for(int i=0;i<EffectTrigger.Length;i++)
		{
			EffectTrigger[i].SetActive(false);
		}
		if(mShowCharacterObj != null)
		{
			GameObject.Destroy(mShowCharacterObj.gameObject);
			mShowCharacterObj = null;
		}
		if(RulletEquip != null)
		{
			RulletEquip.doClose();
		}
		if(mDecoBackBlue_Up.activeSelf)
		{
			mDecoBackBlue_Up.SetActive(false);
		}
		if(mDecoBackRed_Up.activeSelf)
		{
			mDecoBackRed_Up.SetActive(false);
		}
		
		// For ten draws, leftover cards are removed and setData resets the reels, effects and
		// cost.
		if(mType == _dTYPE_HERO_NORMAL_TEN || mType == _dTYPE_HERO_SP_TEN || mType == _dTYPE_EQUIP_RARE_TEN)
		{
			if(_FrontCard[0] != null)
			{
				for(int i = 0; i < _FrontCard.Length; i++)
				{
					if(_FrontCard[i] != null)
					{
						GameObject.Destroy(_FrontCard[i].gameObject);
					}
				}
				RestoreBGM();
				mCardBackGround.SetActive(false);
				mCardBackGround2.SetActive(false);
				setData(mType, mShopData);
			}
		}
		if(mEffectHonburst[0] != null)
		{
			for(int i=0;i<mEffectHonburst.Length;i++)
			{
				if(mEffectHonburst[i] != null)
					GameObject.Destroy(mEffectHonburst[i].gameObject);
			}
		}
		
		mbEffectSequence[EFFECT_GOLD] = true;
				
		iTween.Stop( mPlayObject );
		
		// On release, the lever tweens back to its start position at 360 units per second.
		if(!mbPressed)
		{
			iTween.MoveTo(mPlayObject,iTween.Hash("position",mPlayButtonPosOri,"speed",360f,"islocal",false,"ignoretimesacle",false,"easetype",iTween.EaseType.easeOutExpo));
			
			// Reads the lever's height at the moment it is let go. OnDrag cannot take it below 62,
			// so releases between 62 and 100 start a draw.
			if( mPlayObject.transform.localPosition.y < 100.0f )
			{
				mbEffectSequence[EFFECT_SILVER] = true;
				
				// 작동 중에 못누르게 한다
				mPreventAction.SetActive(true);
				
				// Chooses the active effect: gold for special draws and ten equipment draws,
				// silver for normal draws.
				switch( mType )
				{
				case _dTYPE_HERO_SP:
				case _dTYPE_HERO_SP_TEN:
				case _dTYPE_EQUIP_RARE_TEN:
					EffectActive[EFFECT_SILVER].SetActive(false);
					EffectActive[EFFECT_GOLD].SetActive(true);
					break;
				case _dTYPE_HERO_NORMAL:
				case _dTYPE_HERO_NORMAL_TEN:
				case _dTYPE_EQUIP_NORMAL:
					EffectActive[EFFECT_SILVER].SetActive(true);
					EffectActive[EFFECT_GOLD].SetActive(false);
					break;
				case _dTYPE_EQUIP_SP:
					EffectActive[EFFECT_SILVER].SetActive(false);
					EffectActive[EFFECT_GOLD].SetActive(true);
					break;
				default :
					break;
				}
				
				doPlay();
			}
		}
	}
	/// <summary>
	/// Destroys the given object after the delay.
	/// </summary>
	IEnumerator DestroyEffect(GameObject _deleteObj, float _time)
	{
		yield return new WaitForSeconds(_time);
		        
        GameObject.Destroy(_deleteObj.gameObject);
    }
	
	/// <summary>
	/// Moves the lever with the finger while it is pressed. Upward drags (positive delta.y) are
	/// ignored, so the lever only moves down, and it stops at local y 62. Example: a lever at 120
	/// dragged by -70 would reach 50 and is held at 62.
	/// </summary>
	public void OnDrag( Vector2 delta )
	{
		if( mbRotate || delta.y > 0 ) return ;
		
		{		
			if( mbPressed )
			{
				Vector3 pos = mPlayObject.transform.localPosition;
				pos.y += delta.y;
				if( pos.y < 62.0f )
				{
					pos.y = 62.0f;
				}
				mPlayObject.transform.localPosition = pos;
			}			
		}
	}
	
	//이펙트 로딩
	private GameObject MakeEffect(string Eff_Name, 
								  GameObject _layerObj,
								  GameObject _ParentObj,
								  float _x,
								  float _y,
								  float _z)
	{
		// Instantiates the named effect from the effect manager and activates it. It puts the
		// effect on _layerObj's layer and parents it under _ParentObj at the given local position
		// with unit scale.
		GameObject tempPrefab = cEffectManager.GetEffect(Eff_Name);
		GameObject instance = GameObject.Instantiate(tempPrefab) as GameObject;
		instance.SetActive(true);
		NGUITools.SetLayer( instance,_layerObj.layer );
		instance.transform.parent = _ParentObj.transform;
		instance.transform.localPosition = new Vector3(_x,_y,_z);
		instance.transform.localScale = Vector3.one;
		
		return instance;
	}
	
	private void ResetEffect()
	{
	}
	
	private GameObject MakePrefabs(string Prefab_PathName, 
	                              GameObject _layerObj,
	                              GameObject _ParentObj,
	                              float _x,
	                              float _y,
	                              float _z)
	{
		// Like MakeEffect, but loads a popup prefab and leaves the active state as set in the
		// prefab.
		GameObject tempPrefab = LocalDefine.GetPopupPrefab(Prefab_PathName);
		GameObject instance = GameObject.Instantiate(tempPrefab) as GameObject;   
		NGUITools.SetLayer( instance,_layerObj.layer );
		instance.transform.parent = _ParentObj.transform;
		instance.transform.localPosition = new Vector3(_x,_y,_z);
		instance.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
		
		return instance;
	}
	
	protected void _LoadEffectImmediately(string effect)
	{
		// Preloads an effect; the value "0", null and an empty string count as no effect.
		if( "0" == effect || string.IsNullOrEmpty(effect) ) return ;
		
		cEffectManager.LoadImmediately( effect );
	}

	public override void Start()
	{
		// Records the lever's start position for OnPress and clears the stage flags and card
		// slots. It then locks the screen until the frame-drop wait completes and calls
		// CreateFinished.
		base.Start();

		mPlayButtonPosOri = mPlayObject.transform.position;
		mPlayButtonLocalOri = mPlayObject.transform.localPosition;
		
		for (int i=0;i<mbEffectSequence.Length;i++)
		{
			mbEffectSequence[i] = false;
		}
		for(int i = 0; i < _FrontCard.Length; i ++)
		{
			_FrontCard[i] = null;
		}
		
		ScreenLock.Instance.LockWithoutImg();
			
		LocalDefine.WaitFrameDrop( () => {	
			ScreenLock.Instance.UnLock();
			
			CreateFinished();
		});
	}
	
	/// <summary>
	/// Starts a purchase for the current type with the idle spin switched on; it is ignored while
	/// the reels are decelerating. Each doGotcha method switches the idle spin and effects back off
	/// when one of its checks fails.
	/// </summary>
	void doPlay()
	{
		if(mbRotate == true) return ;
		
		switch ( mType )
		{
			case _dTYPE_HERO_SP_TEN:
			mbInfiniteSpin = true;
			doGotchaHeroRareTen();
			break;
			
			case _dTYPE_HERO_NORMAL_TEN:
			mbInfiniteSpin = true;
			doGotchaHeroNormalTen();
			break;
		
			case _dTYPE_HERO_NORMAL:
			mbInfiniteSpin = true;
			doGotchaHeroNormal();
			break;
			
			case _dTYPE_HERO_SP:
			mbInfiniteSpin = true;
			doGotchaHeroRare();
			break;
			
			case _dTYPE_EQUIP_NORMAL:
			mbInfiniteSpin = true;
			doGotchaEquipNormal();
			break;
			
			case _dTYPE_EQUIP_RARE_TEN:
			mbInfiniteSpin = true;
			doGotchaEquipRareTen();
			break;
			
			case _dTYPE_EQUIP_SP:
			mbInfiniteSpin = true;
			doGotchaEquipRare();
			break;
		}
	}
	
	/// <summary>
	/// Constant-speed spin used while waiting for the server. Both reels must exist, so without a
	/// battle-type reel (equipment types) nothing turns. Each frame rotates by mSpeed * deltaTime;
	/// at the initial 3600 degrees per second and 60 frames per second, that is 60 degrees a frame.
	/// </summary>
	void infiniteSpin()
	{
		int speed = 1;
		if(mBattleType == null || mGrade == null)
		{
			return;
		}
		
		float BattleSpeed = mBattleType.mSpeed * Time.deltaTime;
		float GradeSpeed = mGrade.mSpeed * Time.deltaTime;
		
		mBattleType.mObject.transform.Rotate( Vector3.forward * BattleSpeed * speed);
		mGrade.mObject.transform.Rotate( Vector3.forward * GradeSpeed * speed );
	}
	
	/// <summary>
	/// Starts the visible draw once the server result is stored in mHero, mHeroArr, mEquip or
	/// mEquipArr. It hides the price, starts the sound loop and begins loading the hero model for
	/// single hero draws. It switches from idle spin to deceleration, except for ten hero draws,
	/// where ShowHeroCard does that a second later. Then it aims each reel at the drawn values.
	/// </summary>
	void tryPlay()
	{
		cUIRootPopup.checkAchieveAlert();
		
		CostActive(false);
		
		StartCoroutine( StartGotchaSound2(0.8f) );
		
		// The skip button appears only for single draws; ten draws are ended by ForceResultPlay's
		// timer.
		switch(mType)
		{
		case _dTYPE_HERO_NORMAL:
		case _dTYPE_HERO_SP:
			StartCoroutine( ieMakeActor() );
			mSkipBtn.gameObject.SetActive(true);
			break;
		case _dTYPE_HERO_NORMAL_TEN:
		case _dTYPE_HERO_SP_TEN:
			mSkipBtn.gameObject.SetActive(false);
			break;
		case _dTYPE_EQUIP_NORMAL:
		case _dTYPE_EQUIP_SP:
			mSkipBtn.gameObject.SetActive(true);
			break;
		case _dTYPE_EQUIP_RARE_TEN:
			mSkipBtn.gameObject.SetActive(false);
			break;
		}
		mbEffectSequence[EFFECT_GOLD] = false;
		// 숨기기
		for (int i=0;i<EffectIdle.Length;i++)
			EffectIdle[i].SetActive(false);
		
		if( mType != _dTYPE_HERO_NORMAL_TEN && mType != _dTYPE_HERO_SP_TEN )
		{
			mbNotEscapeClose = mbRotate = true;
			mbInfiniteSpin = false;
		}
		
		mbSkip = false;
		
		int step_type = 1;
		int step_grade = 3;

		// Data values are 1-based and reel indices 0-based, hence the -1. Ten draws aim at the
		// tenth result (index 9). Equipment has no battle type, so step_type -1 skips that reel
		// and hides it. Example: a hero with battleType 2 and grade 5 aims the battle reel at
		// index 1 and the grade reel at index 4.
		switch( mType )
		{
            case _dTYPE_HERO_NORMAL_TEN:
			    step_type = mHeroArr[9].hero_data.battleType-1;
			    step_grade = mHeroArr[9].hero_data.grade-1;
			break;
			case _dTYPE_HERO_SP_TEN:
			    step_type = mHeroArr[9].hero_data.battleType-1;
			    step_grade = mHeroArr[9].hero_data.grade-1;
			break;
			case _dTYPE_HERO_NORMAL:
			    step_type = mHero.hero_data.battleType-1;
			    step_grade = mHero.hero_data.grade-1;
			break;
			case _dTYPE_HERO_SP:
			    step_type = mHero.hero_data.battleType-1;
			    step_grade = mHero.hero_data.grade-1;
			break;
			case _dTYPE_EQUIP_NORMAL:
			    step_type = -1;
			    step_grade = mEquip.form.mGrade-1;
				mBattleTypeObject.SetActive(false);
			break;
			case _dTYPE_EQUIP_RARE_TEN:
				step_type = -1;
				step_grade = mEquipArr[9].form.mGrade-1;
				mBattleTypeObject.SetActive(false);
				break;
			case _dTYPE_EQUIP_SP:
			    step_type = -1;
				step_grade = mEquip.form.mGrade-1;
				mBattleTypeObject.SetActive(false);
			break;
		}
		
		if( -1 != step_type )
		{
			// The battle reel searches the fixed mStrBattleType layout; the grade reel below
			// searches the slots that initReel or initBuyReel filled.
			mBattleType.play( _dOBJECT_TYPE_BATTLE_TYPE, step_type, mStrBattleType, 8 );
		}
		mGrade.play(_dOBJECT_TYPE_GRADE, step_grade, mStrGrade, 8);
		
		if(mType == _dTYPE_HERO_NORMAL || mType == _dTYPE_HERO_SP)
		{
			string imgUniqueTypeText;
			if( mHero.hero_data.battleType == _dWATER + 1 )
			{
				imgUniqueTypeText = "water";
			}
			else if( mHero.hero_data.battleType == _dWOOD + 1 )
			{
				imgUniqueTypeText = "wood";
			}
			else if( mHero.hero_data.battleType == _dFIRE + 1 )
			{
				imgUniqueTypeText = "fire";
			}
			else if( mHero.hero_data.battleType == _dSPECIAL + 1 )
			{
				imgUniqueTypeText = "special";
			}
			else
			{
				imgUniqueTypeText = "light";
			}
		}
		else if( mType == _dTYPE_HERO_NORMAL_TEN || mType == _dTYPE_HERO_SP_TEN)
		{
			string imgUniqueTypeText;
			if( mHeroArr[9].hero_data.battleType == _dWOOD + 1 )
			{
				imgUniqueTypeText = "wood";
			}
			else if( mHeroArr[9].hero_data.battleType == _dFIRE + 1 )
			{
				imgUniqueTypeText = "fire";
			}
			else if( mHeroArr[9].hero_data.battleType == _dSPECIAL + 1 )
			{
				imgUniqueTypeText = "special";
			}
			else
			{
				imgUniqueTypeText = "water";
			}
		}
	}
	
	/// <summary>
	/// Plays sound 32, then after _time starts the repeating sound 33, unless the draw was skipped
	/// in the meantime.
	/// </summary>
	IEnumerator StartGotchaSound2( float _time )
	{
		ESoundManager.Instance.Play(32, false);
		
		if( mbSkip ) yield break ;
		
		yield return new WaitForSeconds(_time);

		if( mbSkip ) yield break ;
		
		StartCoroutine( LoopGotchaSound2(2.0f, 33) );
	}
	
	/// <summary>
	/// Replays the sound every _time seconds by restarting itself as long as mbSoundLoop stays
	/// true. Update, doSkip and ForceResultPlay end the loop by clearing the flag, and setData sets
	/// it again.
	/// </summary>
	IEnumerator LoopGotchaSound2( float _time, int info_no )
	{
		ESoundManager.Instance.Play(info_no, false);
		
		yield return new WaitForSeconds(_time);
		
		if( mbSoundLoop )
		{
			yield return StartCoroutine( LoopGotchaSound2(2.0f, info_no) );
		}
	}
	
	/// <summary>
	/// Plays a sound once after a delay.
	/// </summary>
	IEnumerator SoundPlayGotcha( float _time, int info_no )
	{
		yield return new WaitForSeconds(_time);
		
		ESoundManager.Instance.Play(info_no, false);
	}
	
	/// <summary>
	/// Skip button handler. On the next frame, Update sees mbSkip and snaps any turning reel to its
	/// end angle. The sound loop and the current effect sounds stop.
	/// </summary>
	void doSkip()
	{
		mbSkip = true;
		mbSoundLoop = false;
		
		ESoundManager.Instance.StopEffectSound();
	}
	
	/// <summary>
	/// Presents the result after the reels stop, or on ForceResultPlay's timer for ten draws. It
	/// moves from the spinning stage to the showing stage, which blocks OnPress. It shows the
	/// trigger effect, waits 1.3 seconds, and hides the lever and active effects. Then it opens the
	/// popup for the first result field that is set, tested in this order: single hero, ten heroes,
	/// single equipment, ten equipment.
	/// </summary>
	IEnumerator ieShowResult()
	{
		mbEffectSequence[EFFECT_SILVER] = false;
		mbEffectSequence[2] = true;
		
		TriggerEffectActive();
		
		yield return new WaitForSeconds(1.3f);
		
		for (int i=0;i<2;i++)
		{
			EffectLever[i].SetActive(false);
			EffectActive[i].SetActive(false);
		}
			
		if(mHero != null)
        {
			for(int i = 0; i < EffectBallHero.Length;i++)
			{
				EffectBallHero[i].SetActive(false);
			}
            StartCoroutine( MakePopupHero(0.0f, mHero, RestoreBGM));
        }
		else if(mHeroArr[4] != null)
		{
			for(int i = 0; i < EffectBallHero.Length;i++)
			{
				EffectBallHero[i].SetActive(false);
			}
			EffectActive10.SetActive(false);
			ShowPopupCardTen();
		}
		else if(mEquip != null)
		{
			if(mType == _dTYPE_EQUIP_NORMAL)
			{
				StartCoroutine( HideBackRoullet(0.0f, mDecoBackBlue_Up));
			}
			else if(mType == _dTYPE_EQUIP_SP)
			{
				StartCoroutine( HideBackRoullet(0.0f, mDecoBackRed_Up));
			}
			StartCoroutine( MakePopupEquip(0.0f, RestoreBGM));
		}
		else if(mEquipArr[4] != null)
		{
			for(int i = 0; i < EffectBallHero.Length;i++)
			{
				EffectBallHero[i].SetActive(false);
			}
			EffectActive10.SetActive(false);
			ShowPopupCardTen();
		}
		
		cUIRootPopup.checkAchieveAlert();
	}
	
	/// <summary>
	/// Hands the ten results to the reusable ten-card popup that setData created, and shows it;
	/// nothing happens if that popup was never created. When the popup reports completion, the
	/// raised background is hidden, setData resets the machine, and input is unblocked by clearing
	/// the blocker and mbEffectSequence[2].
	/// </summary>
	void ShowPopupCardTen()
	{
		if( mType == _dTYPE_HERO_NORMAL_TEN || mType == _dTYPE_HERO_SP_TEN )
		{
			if(mHeroCardTen == null) return ;
			
			mHeroCardTen.gameObject.SetActive(true);
			mHeroCardTen.SetData(mHeroArr);
			mHeroCardTen.OnComplete = () =>
			{
				if( mType == _dTYPE_HERO_NORMAL_TEN ) mDecoBackBlue_Up.SetActive(false);
				else if( mType == _dTYPE_HERO_SP_TEN ) mDecoBackRed_Up.SetActive(false);

				setData ( mType, mShopData );
				
				mPreventAction.SetActive(false);
				mbEffectSequence[2] = false;
			};
		}
		else if( mType == _dTYPE_EQUIP_RARE_TEN )
		{
			if(mEquipCardTen == null) return;
			
			mEquipCardTen.gameObject.SetActive(true);
			mEquipCardTen.SetData(mEquipArr);
			mEquipCardTen.OnComplete = () =>
			{
				mDecoBackBlue_Up.SetActive(false);
				mDecoBackRed_Up.SetActive(false);
				
				setData ( mType, mShopData );
				
				mPreventAction.SetActive(false);
				mbEffectSequence[2] = false;
			};
		}
	}
	
	/// <summary>
	/// Shows trigger effect 1 for ten draws and trigger effect 0 for single draws.
	/// </summary>
	void TriggerEffectActive()
	{
		switch( mType )
		{
			case _dTYPE_HERO_SP_TEN:
			case _dTYPE_HERO_NORMAL_TEN:
			case _dTYPE_EQUIP_RARE_TEN:
				EffectTrigger[1].SetActive(true);
			break;
			
			case _dTYPE_HERO_NORMAL:
			case _dTYPE_HERO_SP:
			case _dTYPE_EQUIP_NORMAL:
			case _dTYPE_EQUIP_SP:
				EffectTrigger[0].SetActive(true);
			break;
		}
	}
	
	public void RestoreBGM()
	{
    }
   
	
	/// <summary>
	/// Activates the given object after a delay; used here to raise the background behind a result
	/// popup.
	/// </summary>
	IEnumerator HideBackRoullet(float _time, GameObject _decoHide)
	{
		yield return new WaitForSeconds(_time);
		_decoHide.SetActive(true);
	}
	
	/// <summary>
	/// Opens the character result popup for one hero. It first waits frame by frame until the model
	/// is loaded (mbLoadActor, or mbLoadActorList for ten draws). It then raises the background for
	/// the type, creates the popup, and turns off the lit target slots of both reels. A click
	/// closes the popup, and closing runs callback. For ten draws, closing sets nextOpen instead,
	/// and the popup receives the next preloaded actor.
	/// </summary>
	IEnumerator MakePopupHero(float _time, cHeroInfo hero_info, RoulleteDelegate callback)
	{
		switch(mType)
		{
		case _dTYPE_HERO_NORMAL:
		case _dTYPE_HERO_SP:
			while(mbLoadActor == 0)
			{
				yield return 0;
			}
			break;
		case _dTYPE_HERO_NORMAL_TEN:
		case _dTYPE_HERO_SP_TEN:
			while(mbLoadActorList == 0)
			{
				yield return 0;
			}
			break;
		}
		
		yield return new WaitForSeconds(_time);
		
		if( mType == _dTYPE_HERO_NORMAL ) { StartCoroutine( HideBackRoullet(0.0f, mDecoBackBlue_Up)); }
		else if( mType == _dTYPE_HERO_SP ) { StartCoroutine( HideBackRoullet(0.0f, mDecoBackRed_Up)); }
		
		GameObject HeroPrefab = LocalDefine.GetPopupPrefab("Popup_RoulleteCharacter");
		mShowCharacterObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, HeroPrefab);
		cRoulleteCharacter RoulletHero = mShowCharacterObj.GetComponent<cRoulleteCharacter>();
		
		RoulletHero.OnClickCallback = () => {
			RoulletHero.ClosePopup();
		};
		
		RoulletHero.closedCallback = () => {
			if( callback != null ) 
			{
				callback();
			}
		};
		
		// Reads mBattleType's target, so this path expects a hero type, for which setData has
		// created that reel.
		mSprBattleTypeCenterLight[mBattleType.mTargetIndex].gameObject.SetActive(false);
		mSprGradeLight[mGrade.mTargetIndex].gameObject.SetActive(false);
		
		switch( mType )
		{
		case _dTYPE_HERO_NORMAL_TEN:
		case _dTYPE_HERO_SP_TEN:
			RoulletHero.bcSetData(hero_info.hero_data, this, true, 1, 255f, actorList[mActorlistCount]);
			mActorlistCount++;
			RoulletHero.closedCallback = () => 
			{
				nextOpen = true;
			};
			break;
		case _dTYPE_HERO_NORMAL:
		case _dTYPE_HERO_SP:
			RoulletHero.bcSetData(hero_info.hero_data, this, true, 0, 255f);
			break;
		}
		
		// Single draws unblock input here; ten draws leave that to ShowPopupCardTen's completion
		// handler.
		if( mType != _dTYPE_HERO_NORMAL_TEN && mType != _dTYPE_HERO_SP_TEN && mType != _dTYPE_EQUIP_RARE_TEN)
		{
			mPreventAction.SetActive(false);
			mbEffectSequence[2] = false;
		}
	}
	
	/// <summary>
	/// Removes a burst effect one second after the coroutine starts.
	/// </summary>
	IEnumerator DestroyHonBurst(GameObject _honburst)
	{
		yield return new WaitForSeconds(1.0f);
		GameObject.Destroy(_honburst);
	}
	
	/// <summary>
	/// Opens the equipment result popup for mEquip after the delay. It first turns off the grade
	/// slot light and unblocks input. Closing the popup runs callback.
	/// </summary>
	IEnumerator MakePopupEquip(float _time, RoulleteDelegate callback)
	{
		yield return new WaitForSeconds(_time);
		
		mSprGradeLight[mGrade.mTargetIndex].gameObject.SetActive(false);
		
		mPreventAction.SetActive(false);
		
		GameObject EquipPrefab = LocalDefine.GetPopupPrefab("Popup_RoulleteEquip");
		GameObject LobjEquip = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, EquipPrefab);
		RulletEquip = LobjEquip.GetComponent<cRoulleteEquip>();
		
		RulletEquip.closedCallback = () => {
			if( callback != null ) 
			{
				callback();
			}
		};
		
		RulletEquip.setData_Roullete(mEquip, this, false, 255f);
		
		mbEffectSequence[2] = false;
	}
	
	void doChangeRoullete()
	{
		// Asks for confirmation, with the text's <>GOLD<> token filled with 5000, and calls
		// SendChangeRoullete when the user accepts.
		Popup.Show( 
		   DataString.Get("UI_LABEL_SHOP_GOTCHA_CHANGE_ROULLETE"),
		   DataString.Get("UI_LABEL_SHOP_GOTCHA_CHANGE_ROULLETE_PHRASE1", 
		    new object[] { "<>GOLD<>", 5000 }),
		   Popup.Type.YESNO).clickOk = () => {
						
			SendChangeRoullete();
		};
	}
	
	void SendChangeRoullete()
	{
	}
	
	/// <summary>
	/// Stores the new reel table id and updates star and gold only when the response contains them.
	/// It rebuilds the reels as doCheckReelindex does (id 2 random, 5 to 11 ordered) and refreshes
	/// the star display.
	/// </summary>
	private void ResultChangeRoullete( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status = res.Status;
		switch (status)
		{
		default	: 			
			{
				if( res.is_global_error == true )
				{					
					next_step_callback (0);
					return;					
				}
				else
				{
					Popup.ShowUpFader( 
						DataString.Get("NETWORK_ERROR_NOTICE"),
						DataString.GetNetErrMsg(res),
						Popup.Type.OK).clickOk = delegate() {
						next_step_callback (0);
					};
					return;
				}				
			}
			break; 				
		case 200	: /// 성공			
			break; 
		} 
		
		JsonData data = res.ResultJson;
		Reelindex = (int)data["gacha_info_no"];
		
		if (((IDictionary) data).Contains ("star"))
		{
			GlobalData.Instance.UserInfo.mStar = Util.ParseInt(data["star"]);
		}
			
		if (((IDictionary) data).Contains ("gold"))
		{
			GlobalData.Instance.UserInfo.mGold = Util.ParseInt(data["gold"]);
		}
		
		if(Reelindex == 2)
		{
			initReel(Reelindex);
		}
		if(Reelindex >= 5 && Reelindex <= 11)
		{
			initBuyReel(Reelindex);
		}
		
		SetEachInfo(MoneyCostType.STAR);
		
		next_step_callback (1);
	}
	
	/// <summary>
	/// Drives the reels each frame. While waiting for the server, only the idle spin runs. During
	/// deceleration, each playing reel either snaps to its end (skip) or advances with falling
	/// speed, and on single draws it signals its stop with a sound and a light. When no reel is
	/// playing and ForceResultPlay has not taken over, ieShowResult starts. mbRotate is false from
	/// the next frame, so this happens once per draw.
	/// </summary>
	public override void Update()
	{
		base.Update();
		
		if( mbInfiniteSpin )
		{
			infiniteSpin();
			return ;
		}
		
		if( !mbRotate ) return ;
		
		// Recomputed before the loop from the previous frame's state and again after it;
		// mbNotEscapeClose is kept equal to mbRotate.
		mbNotEscapeClose = mbRotate = (mBattleType != null && mBattleType.mbPlay) || mGrade.mbPlay;
		
		bool is_ten = (mType == _dTYPE_HERO_NORMAL_TEN || mType == _dTYPE_HERO_SP_TEN || mType == _dTYPE_EQUIP_RARE_TEN);
		cRoulletObject[] roullet_list = new cRoulletObject[] { mBattleType, mGrade };
		for( int i = 0; i < roullet_list.Length; i++ )
		{
			cRoulletObject roullet = roullet_list[i];
			if( roullet == null ) continue;
			if( !roullet.mbPlay ) continue;
			
			if( mbSkip )
			{
				// Skip: jumps the reel to its final angle (total angle mod 360) in one step and
				// stops it; the stop effects below still run.
				ESoundManager.Instance.Play(36, false);
				roullet.mCurAngle = roullet.mTotalAngle;
				float end_angle = roullet.mTotalAngle % 360f;
				Quaternion QuaternionTemp = roullet.mObject.transform.rotation;
				QuaternionTemp.eulerAngles = new Vector3(QuaternionTemp.eulerAngles.x, QuaternionTemp.eulerAngles.y, end_angle);
				roullet.mObject.transform.rotation = QuaternionTemp;
				roullet.mbPlay = false;
			}
			else
			{
				// Each frame, the step is 40% of the current speed times deltaTime, and the speed
				// falls linearly with progress from 180 + mSpeedOri down to 180. Example: with
				// mSpeedOri 3600 at 60 fps, the first step is about 3780 * 0.0167 * 0.4 = 25
				// degrees and the last about 1.2 degrees.
				float step = roullet.mSpeed * Time.deltaTime * 0.4f;
				roullet.mCurAngle += step;
				if( roullet.mCurAngle > roullet.mTotalAngle )
				{
					roullet.mCurAngle = roullet.mTotalAngle;
				}
				roullet.mSpeed = 180f + roullet.mSpeedOri * (1f - roullet.mCurAngle / roullet.mTotalAngle);
				roullet.mObject.transform.Rotate( Vector3.forward * step );
				
				float remain = roullet.mTotalAngle - roullet.mCurAngle;
				if( roullet == mGrade )
				{
					// On the grade reel of a single draw, once less than 10% of the turn remains,
					// the sound loop ends and sound 34 plays after 0.1 s. The mbSoundLoop test
					// makes this happen once. Sound 36 marks the stop.
					if( remain / roullet.mTotalAngle < 0.1f && !is_ten && mbSoundLoop )
					{
						mbSoundLoop = false;
						StartCoroutine( SoundPlayGotcha(0.1f, 34) );
					}
					if( remain <= 0f && !is_ten )
					{
						ESoundManager.Instance.Play(36, false);
					}
				}
				if( remain <= 0f )
				{
					roullet.mbPlay = false;
				}
			}
			
			// Reels that have already stopped are skipped at the top of the loop, so these effects
			// fire once per reel: a spray on the battle-type centre light and a drop-in on the
			// grade light.
			if( !roullet.mbPlay && !is_ten )
			{
				if( roullet == mBattleType )
				{
					ESoundManager.Instance.Play(35, false);
					StartCoroutine( SpraySprLight(mSprBattleTypeCenterLight[roullet.mTargetIndex].gameObject, 1.0f) );
				}
				else if( roullet == mGrade )
				{
					StartCoroutine( MarkedSprLight(mSprGradeLight[roullet.mTargetIndex].gameObject, 0.5f) );
				}
			}
		}
		
		mbNotEscapeClose = mbRotate = (mBattleType != null && mBattleType.mbPlay) || mGrade.mbPlay;
		
		if( !mbRotate && !mbAlreadyShowResult )
		{
			StartCoroutine( ieShowResult() );
		}
	}
	
	/// <summary>
	/// Pops a slot light. It shows the light, scales it to 3 over time with an overshoot ease, and
	/// fades its alpha from 1 to 0 over twice that time through SprayAlphaUpdate. Then it restores
	/// position and scale. TempSprayObj holds the fade target, so only the most recent spray is
	/// faded.
	/// </summary>
	IEnumerator SpraySprLight(GameObject _SprayObj, float time)
	{
		TempSprayObj = _SprayObj;
		_SprayObj.SetActive(true);
		Vector3 OriPos = _SprayObj.transform.localPosition;
		Vector3 pos = _SprayObj.transform.localPosition;
		iTween.MoveTo(_SprayObj, iTween.Hash("position", pos, "time", time, "islocal", true));
		iTween.ScaleTo(_SprayObj, iTween.Hash("scale", new Vector3(3f, 3f, 3f), "time", time, "easetype", iTween.EaseType.easeOutBack, "islocal", true));
		iTween.ValueTo(_SprayObj, iTween.Hash("from", 1, "to", 0, "time", time * 2f, "easetype", iTween.EaseType.linear, "onupdatetarget", gameObject, "onupdate", "SprayAlphaUpdate"));
		
		yield return new WaitForSeconds(time * 2f);
		
		_SprayObj.transform.localPosition = OriPos;
		_SprayObj.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Tween update callback, called by name from SpraySprLight; sets the alpha of the current
	/// spray target's sprite.
	/// </summary>
	void SprayAlphaUpdate(float alpha)
	{
		TempSprayObj.GetComponent<UISprite>().alpha = alpha;
	}
	
	/// <summary>
	/// Drops a slot light into place. It starts 150 units up and right at 7 times scale, then
	/// tweens back to its position and unit scale while making one full turn. After 70% of the
	/// time, the popup shakes briefly.
	/// </summary>
	IEnumerator MarkedSprLight(GameObject _markedObj, float time)
	{
		_markedObj.SetActive(true);
		Vector3 pos = _markedObj.transform.localPosition;
		_markedObj.transform.localPosition = pos + new Vector3(150f, 150f, 0f);
		iTween.MoveTo(_markedObj, iTween.Hash("position", pos, "time", time, "islocal", true));
		
		_markedObj.transform.localScale = new Vector3(7f, 7f, 7f);
		iTween.ScaleTo(_markedObj, iTween.Hash("scale", Vector3.one, "time", time, "easetype", iTween.EaseType.easeOutBack, "islocal", true));
		
		float angle = -360f;
		int rotCount = 1;
		iTween.RotateAdd(_markedObj, iTween.Hash("amount", new Vector3(0f, 0f, angle * rotCount), "time", time, "islocal", true));
		
		yield return new WaitForSeconds(time * 0.7f);
		
		iTween.ShakePosition(gameObject, new Vector3(0.1f, 0.1f, 0f), 0.2f);
	}
	
	/// <summary>
	/// Sets mbOpen3DHero after the delay.
	/// </summary>
	IEnumerator Delay3DHeroTrue(float _time)
	{
		yield return new WaitForSeconds(_time);
		mbOpen3DHero = true;
	}
	
	/// <summary>
	/// State of one reel. play() picks a target slot and the total turn, Update advances mCurAngle
	/// toward mTotalAngle at mSpeed, and mbPlay stays true until the turn is complete.
	/// </summary>
	class cRoulletObject {
		public float mOriAngle;
		public GameObject mObject;
		public int mTargetIndex;
		public float mSpeedOri;
		public float mSpeed;
		public bool mbPlay;
		/// <summary>
		/// mCurAngle and mTotalAngle are degrees turned since play(); mPieceAngle is the width of
		/// one slot in degrees.
		/// </summary>
		public float mCurAngle, mTotalAngle, mPieceAngle;
		
		public cRoulletObject( GameObject obj, float ang )
		{
			mObject = obj;
			mOriAngle = ang;
			
			init();
		}
		
		/// <summary>
		/// Resets the speed to 3600 degrees per second and the rotation, and marks the reel as
		/// playing.
		/// </summary>
		public void init()
		{
			mbPlay = true;
			mSpeed = mSpeedOri = 360f * 10;
			initRotate();
		}
		
		/// <summary>
		/// Writes mOriAngle into the z component of the rotation quaternion (not an Euler angle).
		/// With the 0 that setData passes, this clears that component.
		/// </summary>
		public void initRotate()
		{
			Quaternion QuaternionTemp = mObject.transform.rotation;
			QuaternionTemp.z = mOriAngle;
			mObject.transform.rotation = QuaternionTemp;
		}
		
		/// <summary>
		/// Chooses the slot to stop on and how far to turn. Candidates are the slots whose
		/// type_list value equals data_type; one is picked at random, or slot 0 when none match.
		/// The stop point lies 20% to 80% into that slot's sector. The turn is 3 full turns for
		/// battle type or 7 for grade, plus the offset that brings the slot to the top.
		/// </summary>
		public void play( int object_type, int data_type, int[] type_list, int max )
		{
			List<int> temp_list = new List<int>();
			for ( int i = 0; i<type_list.Length; i++ )
			{
				if ( data_type == type_list[i] )
				{
					temp_list.Add(i);
				}
			}
			
			int target = temp_list.Count == 0 ? 0 : temp_list[UnityEngine.Random.Range (0,temp_list.Count)];
			
			init();
			
			mbPlay = true;
			mTargetIndex = target;
			mPieceAngle = 360f / max;
			mCurAngle = 0;
			
			Quaternion d = new Quaternion();
			// Example for the grade reel with target 2 and random 0.5: -(90 + 22.5) = -112.5 gives
			// eulerAngles.z 247.5, so the total is 2520 - 247.5 = 2272.5. That ends at 112.5
			// degrees, which brings slot 2 (laid out at -112.5) to 0.
			d.eulerAngles = new Vector3(0, 0, -(target * mPieceAngle + mPieceAngle * UnityEngine.Random.Range(0.2f, 0.8f)) % 360);
			
			// The battle-type reel subtracts 360 from the normalized angle, which adds a turn.
			// Target 1 at 0.5 gives z 292.5 and diff -67.5, so the total is 1080 + 67.5 = 1147.5,
			// ending at 67.5 degrees.
			float diff = object_type == _dOBJECT_TYPE_BATTLE_TYPE ? d.eulerAngles.z-360 : d.eulerAngles.z;
			mTotalAngle = 360 * (object_type == _dOBJECT_TYPE_BATTLE_TYPE ? 3 : 7 ) - diff;
		}
	}
	
	void doClose()
	{
		ClosePopup();
	}
	
	/// <summary>
	/// Saves user prefs, closes the ten-card popups, restores chat, clears the stage flags and
	/// destroys any open result popup before the base close runs.
	/// </summary>
	public override void ClosePopup()
	{
		cCustomPrefs.Save_UserData();
		if(mHeroCardTen != null) mHeroCardTen.ClosePopup();
		if(mEquipCardTen != null) mEquipCardTen.ClosePopup();
 
		cChatManager.Instance.ActiveChat(true);
		
		for (int i=0;i<mbEffectSequence.Length;i++)
		{
			mbEffectSequence[i] = false;
		}
		if(mShowCharacterObj != null)
		{
			GameObject.Destroy(mShowCharacterObj.gameObject);
			mShowCharacterObj = null;
		}
		if(RulletEquip != null)
		{
			GameObject.Destroy(RulletEquip.gameObject);
		}
		
		base.ClosePopup();
	}
	
	private bool isHeroSlotMax()
	{
		return GlobalData.Instance.UserInfo.isHeroSlotFull;
	}
	
	private bool isEquipSlotMax()
	{
		return GlobalData.Instance.UserInfo.isEquipSlotFull;
	}
	
	private bool isTenHeroSlotMax()
	{
		// True when fewer than 10 hero slots are free. Example: 100 slots with 91 heroes gives 100
		// < 101, so the draw is blocked; with 90 heroes, 100 < 100 is false, so it is allowed.
		return GlobalData.Instance.UserInfo.mMaxHeroSlot < GlobalData.Instance.UserInfo.mMercenaries.Count + 10;
	}
	
	private bool IsTenEquipSlotMax()
	{
		// Same test for equipment: blocks a ten draw unless at least 10 equipment slots are free.
		return GlobalData.Instance.UserInfo.mMaxEquipSlot < GlobalData.Instance.UserInfo.mEquips.Count + 10;
	}
	
	private void SetChildLayer(GameObject _obj, GameObject _layerObj)
	{
		// Sets the layer of every descendant of _obj (not _obj itself) recursively, stopping at a
		// null child.
		IEnumerator childEnum = _obj.transform.GetEnumerator();
		while( childEnum.MoveNext() )
		{
			Transform child_trans = (Transform)childEnum.Current;
			if( child_trans != null )
			{
				child_trans.gameObject.layer = _layerObj.layer;
				SetChildLayer(child_trans.gameObject, _layerObj);	
			}
			else
			{
				return;	
			}
		}
	}
		
	bool IsPossibleGaChaBuy()
	{
		// Compares the owned amount of the shop's currency with the price of the next purchase.
		// Example: with sale_cost 300 and straight_sale_cost 250, one earlier purchase and 260
		// owned passes; with no earlier purchase it fails. Callers handle free tries themselves.
		int my_cost = GetMyMoneyCount( mShopData.money_type );
		
		if( IsFirstTry ) // 일단 가격
		{
			if( my_cost < mShopData.sale_cost )
			{
				return false;
			}
		}
		else // 일단 가격이 아닌 연판
		{
			if( my_cost < mShopData.straight_sale_cost )
			{
				return false;
			}
		}
		
		return true;
	}
	
	private int GetMyMoneyCount( int money_type )
	{
		// Owned amount of the given currency. Type 0 and unknown types give 0, so any positive
		// price is unaffordable for them.
		switch ( money_type )
		{
			case 0 :
				return 0;
			case Types._dCOST_TYPE_STAR :
				return GlobalData.Instance.UserInfo.mStar;
			case Types._dCOST_TYPE_GOLD :
				return GlobalData.Instance.UserInfo.mGold;
			case (int)MoneyCostType.HONOR :
				return GlobalData.Instance.UserInfo.mHonor;
		}
		return 0;
	}
	
	/// <summary>
	/// Ten special hero draw. A failed check puts the machine back to idle and shows the matching
	/// notice. The checks are an ended hot-time sale, fewer than 10 free hero slots, and too little
	/// currency. Idle means hiding the blocker, stopping the idle spin, clearing
	/// mbEffectSequence[1] and hiding the active effects. Otherwise it records the draw time and
	/// sends the purchase with BuyStraight+1, and OnFinish increments BuyStraight on success.
	/// </summary>
	void doGotchaHeroRareTen()
	{
        if(mShopData.IsHotTimeShop() && !LocalDefine.IsProgressHotTimeShop(mShopData))
		{
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),DataString.Get("UI_LABEL_HOT_TIME_OVER_TIME_SHOP_DESC"));
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++)
				EffectActive[i].SetActive(false);
			return;
        }
		
		if(isTenHeroSlotMax())
		{
			AskBuyHeroInven();
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++)
				EffectActive[i].SetActive(false);
			return;
		}
		
		//돈을 가지고 있는지 체크를 한 다음...OK
		
		if( false == IsPossibleGaChaBuy() )
		{
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++) {EffectActive[i].SetActive(false);}
			ResetEffect();
			
			MoneyLackException();
			return ;
		}
		
		cCustomPrefs.SetInt( PlayerPrefsString.GetGachaHeroActionTime(), cTime.Now_Unix, true );
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success )=> {
			
			ScreenLock.Instance.UnLock();
			
			if( is_success )
			{
				cUIRootPopup.checkAchieveAlert();
				BuyStraight++;
			}
		};		
		Protocol.BuyShopItem( mShopData.shop_item_info_no, 1, BuyStraight+1, string.Empty, string.Empty, 
                             new tNetworkReceiver(this, ResultGotchaHeroRareTen, cNetworkManager.ERetryType.ForceRetry ) );
	}
	
	/// <summary>
	/// Status 414 or 418 shows the purchase-limit notice with buy_count_limit and closes the popup.
	/// On success, the server's currency totals are applied, and honor-priced shops reduce the
	/// honor item by sale_cost. Items with a positive add_count, heroes and equipment are added to
	/// the user data, and heroes are stored in mHeroArr in response order. Then the buy count is
	/// raised and tryPlay, ForceResultPlay (2 s) and ShowHeroCard (1 s) start.
	/// </summary>
	private void ResultGotchaHeroRareTen(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
		default	: 			
			{
				if( res.is_global_error == true )
				{
					next_step_callback (0);
					return;					
				}
				else
				{
					mPreventAction.SetActive(false);
					mbInfiniteSpin = false;
					mbEffectSequence[EFFECT_SILVER] = false;
					for(int i=0;i<EffectActive.Length;i++)
						EffectActive[i].SetActive(false);
					ResetEffect();
					switch(res.Status)
					{
					case 414:
					case 418:
						if(mShopData != null)
						{
							string desc = string.Format (DataString.Get("UI_TEXT_POPUP_SHOP_LIMIT_BUY_COUNT"), mShopData.buy_count_limit);
							Popup.Show(DataString.Get("UI_TITLE_NOTICE"), desc);
							ClosePopup();
						}
						break;
					default:
						Popup.ShowUpFader( 
							DataString.Get("NETWORK_ERROR_NOTICE"),
							DataString.GetNetErrMsg(res),
							Popup.Type.OK).clickOk = delegate() {
							next_step_callback (0);
						};
						break;
					}
					next_step_callback (0);
					return;
				}				
			}
			break; 				
		case 200	: /// 성공
			TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.PremiumSummon10);
			break; 
		} 
		
		JsonData data = res.ResultJson;
		JsonData result_data = data["result"];
		int add_gold = (int)result_data["add_gold"];
		int add_star = (int)result_data["add_star"];
		int add_ap = (int)result_data["add_ap"];
		int add_honor = (int)result_data["add_honor"];
		int add_hero_card = (int)result_data["add_hero_card"];
		
		Util.ApplyCurrency(data);
		
		// 아이템
		JsonData item_list_data = result_data["items"];
		// 용병
		JsonData hero_list_data = result_data["mercenaries"];
		// 장비
		JsonData equip_list_data = result_data["equips"];
	    // 우편함
		JsonData mail_box_list_data = result_data["mail_box"];
		
		// 물건 구매시 마이너스
		if( mShopData.money_type == (int)MoneyCostType.HONOR )
		{
			cItemInfo item_info = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no);
			if(item_info != null)
			{
				item_info.mCount -= mShopData.sale_cost;
			}	
		}
		
		for( int i=0;i<item_list_data.Count;i++ )
		{
			int add_count = (int)item_list_data[i]["add_count"];
			if( add_count > 0 )
			{
				int item_no = (int)item_list_data[i]["item_no"];
				int item_info_no = (int)item_list_data[i]["item_info_no"];
				int count = (int)item_list_data[i]["count"];
				cItemInfo item_info = GlobalData.Instance.UserInfo.AddItem(item_no, item_info_no, count);	// Item
			}
		}
		
		// Each new hero's next strengthen exp is computed from level 0 with its own rate and
		// grade.
		for( int i=0;i<hero_list_data.Count;i++ )
		{
			int hero_no = (int)hero_list_data[i]["mercenary_no"];
			int hero_info_no = (int)hero_list_data[i]["mercenary_info_no"];
			cHeroInfo hero_info = GlobalData.Instance.UserInfo.AddNewHero(hero_no, hero_info_no);  // Hero
			hero_info.UpgradeLevelInfo.mNextStrengthenExp
				= GameData.Instance.mLevelUpExp.GetStrenthenExp(0, hero_info.hero_data.strengthen_exp_rate, hero_info.hero_data.grade);
			mHeroArr[i] = hero_info;
		}
		
		for( int i=0;i<equip_list_data.Count;i++ )
		{
			cEquipInfo equip_info = LocalDefine.GetEquipInfoWithJson(equip_list_data[i]);
			GlobalData.Instance.UserInfo.AddEquip(equip_info, true);
		}

		mShopData.AddBuyCount(1);
		tryPlay();
        StartCoroutine(ForceResultPlay());
        StartCoroutine(ShowHeroCard(1.0f));
        TapjoyIntegration.TrackEvent("Economy", "SHOP", "GotchaHeroRareTen", string.Empty, "STAR", mShopData.sale_cost);
		next_step_callback (1);
	}

    /// <summary>
    /// Starts the result on a fixed 2-second timer, which the ten-draw types use. It marks the
    /// result as shown so that Update will not start it again, ends the sound loop and effect
    /// sounds, plays the stop sound, and runs ieShowResult.
    /// </summary>
    IEnumerator ForceResultPlay()
    {
        yield return new WaitForSeconds(2.0f);

        mbAlreadyShowResult = true;
        mbSoundLoop = false;

        ESoundManager.Instance.StopEffectSound();
        ESoundManager.Instance.Play(36, false);
        StartCoroutine(ieShowResult());
    }
	
	/// <summary>
	/// Ten normal hero draw, with the same checks and the same reset to idle as the ten special
	/// draw. It sends 1 as the purchase sequence argument and leaves BuyStraight unchanged.
	/// </summary>
	void doGotchaHeroNormalTen()
	{
        if(mShopData.IsHotTimeShop() && !LocalDefine.IsProgressHotTimeShop(mShopData))
		{
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),DataString.Get("UI_LABEL_HOT_TIME_OVER_TIME_SHOP_DESC"));
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++)
				EffectActive[i].SetActive(false);
			return;
        }
        
		if(isTenHeroSlotMax())
		{
			AskBuyHeroInven();
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++)
				EffectActive[i].SetActive(false);
			ResetEffect();		
			return;
		}
		
		//돈을 가지고 있는지 체크를 한 다음...OK
		
		if( false == IsPossibleGaChaBuy() )
		{
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++) {EffectActive[i].SetActive(false);}
			ResetEffect();
			
			MoneyLackException();
			return ;
		}
		
		cCustomPrefs.SetInt( PlayerPrefsString.GetGachaHeroActionTime(), cTime.Now_Unix, true );
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success )=> {
			
			ScreenLock.Instance.UnLock();
			
			if( is_success )
			{
				cUIRootPopup.checkAchieveAlert();
			}
		};
		Protocol.BuyShopItem( mShopData.shop_item_info_no, 1, 1, string.Empty, string.Empty, 
                             new tNetworkReceiver(this, ResultGotchaHeroNormalTen, cNetworkManager.ERetryType.ForceRetry ) );
	}
	/// <summary>
	/// Same reward handling as ResultGotchaHeroRareTen, without the purchase-limit case or the buy
	/// count update.
	/// </summary>
	private void ResultGotchaHeroNormalTen(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
		default	: 			
			{
				if( res.is_global_error == true )
				{
					next_step_callback (0);
					return;					
				}
				else
				{
					mPreventAction.SetActive(false);
					mbInfiniteSpin = false;
					mbEffectSequence[EFFECT_SILVER] = false;
					for(int i=0;i<EffectActive.Length;i++)
						EffectActive[i].SetActive(false);
					ResetEffect();
					Popup.ShowUpFader( 
						DataString.Get("NETWORK_ERROR_NOTICE"),
						DataString.GetNetErrMsg(res),
						Popup.Type.OK).clickOk = delegate() {
						next_step_callback (0);
					};
					return;
				}				
			}
			break; 				
		case 200	: /// 성공
			TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.normalSummon10);
			break; 
		} 
		
		JsonData data = res.ResultJson;
		JsonData result_data = data["result"];
		int add_gold = (int)result_data["add_gold"];
		int add_star = (int)result_data["add_star"];
		int add_ap = (int)result_data["add_ap"];
		int add_honor = (int)result_data["add_honor"];
		int add_hero_card = (int)result_data["add_hero_card"];
		
		Util.ApplyCurrency(data);
		
		// 아이템
		JsonData item_list_data = result_data["items"];
		// 용병
		JsonData hero_list_data = result_data["mercenaries"];
		// 장비
		JsonData equip_list_data = result_data["equips"];
	    // 우편함
		JsonData mail_box_list_data = result_data["mail_box"];
		
		// 물건 구매시 마이너스
		if( mShopData.money_type == (int)MoneyCostType.HONOR )
		{
			cItemInfo item_info = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no);
			if(item_info != null)
			{
				item_info.mCount -= mShopData.sale_cost;
			}	
		}
		
		for( int i=0;i<item_list_data.Count;i++ )
		{
			int add_count = (int)item_list_data[i]["add_count"];
			if( add_count > 0 )
			{
				int item_no = (int)item_list_data[i]["item_no"];
				int item_info_no = (int)item_list_data[i]["item_info_no"];
				int count = (int)item_list_data[i]["count"];
				cItemInfo item_info = GlobalData.Instance.UserInfo.AddItem(item_no, item_info_no, count);	// Item
			}
		}
		
		for( int i=0;i<hero_list_data.Count;i++ )
		{
			int hero_no = (int)hero_list_data[i]["mercenary_no"];
			int hero_info_no = (int)hero_list_data[i]["mercenary_info_no"];
			cHeroInfo hero_info = GlobalData.Instance.UserInfo.AddNewHero(hero_no, hero_info_no);  // Hero
			hero_info.UpgradeLevelInfo.mNextStrengthenExp
				= GameData.Instance.mLevelUpExp.GetStrenthenExp(0, hero_info.hero_data.strengthen_exp_rate, hero_info.hero_data.grade);
			mHeroArr[i] = hero_info;
		}
		
		for( int i=0;i<equip_list_data.Count;i++ )
		{
			cEquipInfo equip_info = LocalDefine.GetEquipInfoWithJson(equip_list_data[i]);
			GlobalData.Instance.UserInfo.AddEquip(equip_info, true);
		}
		
		tryPlay();
        StartCoroutine(ForceResultPlay());
        StartCoroutine(ShowHeroCard(1.0f));
        TapjoyIntegration.TrackEvent("Economy", "SHOP", "GotchaHeroNormalTen", string.Empty, "HONOR", mShopData.sale_cost);
		next_step_callback (1);
	}
	
	/// <summary>
	/// Shows the ten-draw active effect, then after _time switches the reels from idle spin to
	/// deceleration by setting mbRotate.
	/// </summary>
	IEnumerator ShowHeroCard(float _time)
	{
		EffectActive10.SetActive(true);
		yield return new WaitForSeconds(_time);
		mbNotEscapeClose = mbRotate = true;
		mbInfiniteSpin = false;
	}
	
	void ssmove()
	{
	}
	
	/// <summary>
	/// Offers to buy more equipment slots. At 300 slots or more, only the maximum notice appears.
	/// Price and amount default to 100 stars for 20 slots and are replaced by shop entry (115, 1)
	/// when it exists. Confirming with too few stars opens the star charge shop; otherwise
	/// QueryBuyEquipInven runs.
	/// </summary>
	void AskEquipSlot()
	{
		string title = DataString.Get("POPUP_ASK_BUY_EQUIP_INVEN_ADD_TITLE");
		cUserInfo user_info = GlobalData.Instance.UserInfo;
		int cur_slot = user_info.mMaxEquipSlot;
		
		// 맥스이면
		if( cur_slot >= 300 )
		{
            Popup.Show(title, DataString.Get("POPUP_ASK_BUY_EQUIP_INVEN_ADD_MAX"), Popup.Type.OK);
			return ;
		}
		
		int cost = 100;
		int add = 20;
		
		MetaData.cNetShopItemInfo info = MetaData.GetNetShopInfo(115, 1);
		if( null != info )
		{
			cost = info.prime_cost;
			add = info.amount;
		}
		
		string msg = DataString.Get("POPUP_ASK_BUY_EQUIP_INVEN_ADD",
			"<>STAR<>", cost, "<>SLOT<>", add);
		
		string text_yes = DataString.Get("POPUP_ASK_BUY_HERO_INVEN_EXPAND");
		string text_no = DataString.Get("UI_TEXT_CANCEL_GAP");
		
		Popup.Show(title, msg, Popup.Type.YESNO, 0.0f, null, text_yes, text_no).clickOk = () => {
			
			if( GlobalData.Instance.UserInfo.mStar < cost )
			{
				LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
			}
			else
			{
				QueryBuyEquipInven();
			}
		};
	}
	
	/// <summary>
	/// Buys equipment slots. On success, it shows the added amount (looked up as in AskEquipSlot)
	/// and the new maximum that ResultBuyEquipInven stored.
	/// </summary>
	void QueryBuyEquipInven()
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success ) =>
		{			
			ScreenLock.Instance.UnLock();
						
			if ( is_success )
			{
				int add = 20;
				
				MetaData.cNetShopItemInfo info = MetaData.GetNetShopInfo(115, 1);
				if( null != info )
				{
					add = info.amount;
				}
				
				cUserInfo user_info = GlobalData.Instance.UserInfo;
				
				Popup.Show(DataString.Get("POPUP_BUY_EQUIP_INVEN_TITLE"), DataString.Get("POPUP_BUY_EQUIP_INVEN_PHRASE"
					, "<>ADD<>", add, "<>EA<>", user_info.mMaxEquipSlot.ToString() ), Popup.Type.OK);
			}
		};
		
		Protocol.BuyEquipInven( new tNetworkReceiver(this, ResultBuyEquipInven, cNetworkManager.ERetryType.ForceRetry) );
	}
	
	/// <summary>
	/// On success, stores the new equipment slot count and star balance from the response.
	/// </summary>
	private void ResultBuyEquipInven( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
    {
        int status = res.Status;
        switch (status)
        {
            default:
                {
                    if (res.is_global_error == true)
                    {
                        next_step_callback(0);
                        return;
                    }
                    else
                    {
                        Popup.ShowUpFader(
                            DataString.Get("NETWORK_ERROR_NOTICE"),
                            DataString.GetNetErrMsg(res),
                            Popup.Type.OK).clickOk = delegate()
                            {
                                next_step_callback(0);
                            };
                        return;
                    }
                }
                break;
            case 200:
                break;
        }

        JsonData result_data = res.ResultJson;

        cUserInfo user_info = GlobalData.Instance.UserInfo;
        user_info.mMaxEquipSlot = (int)result_data["slot_cnt"];
        user_info.mStar = (int)result_data["star"];

        next_step_callback(1);
    }
	
	/// <summary>
	/// Offers to buy hero slots through the buy-slot popup. At 500 base slots, only a notice
	/// appears. Price and amount default to 200 stars for 10 slots unless shop entry (102, 1)
	/// exists. Buying with too few stars opens the star charge shop and keeps the popup open;
	/// otherwise the popup closes and QueryBuyHeroInven runs.
	/// </summary>
	void AskBuyHeroInven()
	{
		if(GlobalData.Instance.UserInfo.OriginalMaxHeroSlot >= 500)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_FIELD_STAGE_HEROSLOT_MAX"));
			return ;
		}
		
		int money_cost = 200;
		int add = 10;
		
		MetaData.cNetShopItemInfo info = MetaData.GetNetShopInfo(102, 1);
		if( null != info )
		{
			money_cost = info.prime_cost;
			add = info.amount;
		}
		
		string title = DataString.Get("UI_LABEL_SHOP_GOTCHA_DONTBUY_TITLE");
		string up_phrase = DataString.Get("UI_LABEL_SHOP_GOTCHA_HEROSLOT_MAX");
		string down_phrase = DataString.Get("POPUP_ASK_BUY_HERO_INVEN_ADD", "<>STAR<>", money_cost, 
			"<>SLOT<>", add);

        GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Buy_Slot");
        GameObject popupObject = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        cUIBuySomething ui = popupObject.GetComponent<cUIBuySomething>();
        ui.SetData(MoneyCostType.STAR, money_cost, title, up_phrase, down_phrase);
        ui.BuySomethingCallback = () =>
        {
            if (GlobalData.Instance.UserInfo.mStar < money_cost)
            {
                LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
            }
            else
            {
                ui.ClosePopup();
                QueryBuyHeroInven();
            }
        };
    }
	
	/// <summary>
	/// Buys hero slots. On success, it refreshes the star display, except for the normal hero and
	/// normal equipment types, whose top display shows honor.
	/// </summary>
	void QueryBuyHeroInven()
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success ) =>
		{			
			ScreenLock.Instance.UnLock();
			
			if ( is_success )
			{
				if(mType != _dTYPE_HERO_NORMAL && mType != _dTYPE_EQUIP_NORMAL)
				{
					SetEachInfo(MoneyCostType.STAR);
				}
			}
		};
		
		Protocol.BuyHeroInven(new tNetworkReceiver(this, ResultBuyHeroInven, cNetworkManager.ERetryType.ForceRetry) );
	}
	
	/// <summary>
	/// Stores the base and VIP hero slot counts and the star balance, then reports the added amount
	/// and mMaxHeroSlot.
	/// </summary>
	private void ResultBuyHeroInven( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
    {
        int status = res.Status;
        switch (status)
        {
            default:
                {
                    if (res.is_global_error == true)
                    {
                        next_step_callback(0);
                        return;
                    }
                    else
                    {
                        Popup.ShowUpFader(
                            DataString.Get("NETWORK_ERROR_NOTICE"),
                            DataString.GetNetErrMsg(res),
                            Popup.Type.OK).clickOk = delegate()
                            {
                                next_step_callback(0);
                            };
                        return;
                    }
                }
                break;
            case 200:
                break;
        }

        JsonData result_data = res.ResultJson;

        GlobalData.Instance.UserInfo.OriginalMaxHeroSlot = (int)result_data["slot_cnt"];

        GlobalData.Instance.UserInfo.VipMaxHeroSlot = (int)result_data["mercenary_add_cnt_for_vip"];

		GlobalData.Instance.UserInfo.mStar = (int)result_data["star"];

		
		int add = 10;
		
		MetaData.cNetShopItemInfo info = MetaData.GetNetShopInfo(102, 1);
		if( null != info )
		{
			add = info.amount;
		}

        Popup.Show(DataString.Get("POPUP_BUY_HERO_INVEN_TITLE"), DataString.Get("POPUP_BUY_HERO_INVEN_PHRASE"
				, "<>ADD<>", add, "<>EA<>", GlobalData.Instance.UserInfo.mMaxHeroSlot.ToString() ), Popup.Type.OK);

        next_step_callback(1);
    }
	
	/// <summary>
	/// Single special hero draw. During tutorial state 10205, all checks are skipped. Otherwise,
	/// missing currency blocks the draw only when no free try is due, that is, when
	/// mRareHeroFreeTime is positive or -1; a due free try sends the request even without funds. A
	/// reel index of -1 is reset to 2 before the request.
	/// </summary>
	void doGotchaHeroRare()
	{
		// 튜토리얼이면...
		if( cTutorialManager.Instance.IsTutorialCheckLastTutorialNo(10205) )
		{
			doOriginalGotchaHeroRare();
			return ;
		}
		
        if (mShopData.IsHotTimeShop() && !LocalDefine.IsProgressHotTimeShop(mShopData))
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HOT_TIME_OVER_TIME_SHOP_DESC"));
            mPreventAction.SetActive(false);
            mbInfiniteSpin = false;
            mbEffectSequence[EFFECT_SILVER] = false;
            for (int i = 0; i < EffectActive.Length; i++)
                EffectActive[i].SetActive(false);
            return;
        }

        if (isHeroSlotMax())
		{
			AskBuyHeroInven();
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++)
				EffectActive[i].SetActive(false);
			ResetEffect();		
			return;
		}
	
		cUserInfo user_info = GlobalData.Instance.UserInfo;
		
		if( false == IsPossibleGaChaBuy() )
		{
			if( user_info.mRareHeroFreeTime > 0 || user_info.mRareHeroFreeTime == -1)
			{
				mPreventAction.SetActive(false);
				mbInfiniteSpin = false;
				mbEffectSequence[EFFECT_SILVER] = false;
				for(int i=0;i<EffectActive.Length;i++) {EffectActive[i].SetActive(false);}
				ResetEffect();
			
				MoneyLackException();
				return ;
			}
		}
		
		if( Reelindex == -1)
		{			
			Reelindex = 2;
		}
		
		cCustomPrefs.SetInt( PlayerPrefsString.GetGachaHeroActionTime(), cTime.Now_Unix, true );		
		doOriginalGotchaHeroRare();
	}
	
	/// <summary>
	/// Sends the single special hero purchase. In the tutorial, it buys the fixed shop item 10518
	/// and on success runs the tutorial_focus_click delegate. Otherwise, it buys the current shop
	/// item and checks achievements on success. Both requests use ResultOriginalGotchaHeroRare,
	/// which starts the animation.
	/// </summary>
	void doOriginalGotchaHeroRare()
	{
		// 튜토리얼이면...
		if( cTutorialManager.Instance.IsTutorialCheckLastTutorialNo(10205) )
		{
			ScreenLock.Instance.LockNetwork();
			Protocol.OnFinish = ( bool is_success )=> {
				
				ScreenLock.Instance.UnLock();
				
				if( is_success )
				{					
					cDelegateManager.Instance.RunDelegate("tutorial_focus_click", true);
				}
			};
			Protocol.BuyShopItem( 10518, 1, 
                                 BuyStraight+1, string.Empty, string.Empty, new tNetworkReceiver(this, ResultOriginalGotchaHeroRare, cNetworkManager.ERetryType.ForceRetry ) );
			
			return ;
		}
		else
		{
            ScreenLock.Instance.LockNetwork();
            Protocol.OnFinish = (bool is_success) =>
            {

                ScreenLock.Instance.UnLock();

                if (is_success)
                {
                    cUIRootPopup.checkAchieveAlert();
                }
            };
            Protocol.BuyShopItem(mShopData.shop_item_info_no, 1,
                                 BuyStraight + 1, string.Empty, string.Empty, new tNetworkReceiver(this, ResultOriginalGotchaHeroRare, cNetworkManager.ERetryType.ForceRetry));
		}
	}
	
	/// <summary>
	/// Passes a coupon query result to the coupon_query_result delegate. On failure, if that
	/// delegate is registered, it runs with null and the step is reported as successful; otherwise
	/// the usual error handling applies. On success, the delegate runs with the response data.
	/// </summary>
	private void ResultUseCouponWithDirect( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status = res.Status;
		switch (status)
		{
		default	: 			
			{
				// 쿠폰체크중이라면...
				if( cDelegateManager.Instance.IsContainDelegate("coupon_query_result") )
				{
					cDelegateManager.Instance.RunDelegate("coupon_query_result", true, null);
					next_step_callback (1);
					return;
				}
					
				if( res.is_global_error == true )
				{					
					next_step_callback (0);
					return;					
				}
				else
				{
					Popup.ShowUpFader( 
						DataString.Get("NETWORK_ERROR_NOTICE"),
						DataString.GetNetErrMsg(res),
						Popup.Type.OK).clickOk = delegate() {
						next_step_callback (0);
					};
					return;
				}				
			}
			break; 				
		case 200	: /// 성공	
			break; 
		} 
		
		JsonData data = res.ResultJson;
		
		cDelegateManager.Instance.RunDelegate("coupon_query_result", true, data);
		
		next_step_callback (1);
	}
	
	/// <summary>
	/// Applies the rewards of a single special hero draw. The honor item is reduced only for a paid
	/// draw, by sale_cost on the first purchase or by straight_sale_cost afterwards. Only the last
	/// hero in the response is kept; it is passed to resultOriginalGotchaHeroRare, which adds it
	/// and continues the flow.
	/// </summary>
	private void ResultOriginalGotchaHeroRare( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status = res.Status;
		switch (status)
		{
		default	: 			
			{
				if( res.is_global_error == true )
				{
					next_step_callback (0);
					return;					
				}
				else
				{
					mPreventAction.SetActive(false);
					mbInfiniteSpin = false;
					mbEffectSequence[EFFECT_SILVER] = false;
					for(int i=0;i<EffectActive.Length;i++)
						EffectActive[i].SetActive(false);
					ResetEffect();
					Popup.ShowUpFader( 
						DataString.Get("NETWORK_ERROR_NOTICE"),
						DataString.GetNetErrMsg(res),
						Popup.Type.OK).clickOk = delegate() {
						next_step_callback (0);
					};
					return;
				}				
			}
			break; 				
		case 200	: /// 성공		
				TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.PremiumSummon1);
			break; 
		} 
		
		JsonData data = res.ResultJson;
		
		JsonData result_data = data["result"];
		int add_gold = (int)result_data["add_gold"];
		int add_star = (int)result_data["add_star"];
		int add_ap = (int)result_data["add_ap"];
		int add_honor = (int)result_data["add_honor"];
		int add_hero_card = (int)result_data["add_hero_card"];
		
		Util.ApplyCurrency(data);
		
		// 아이템
		JsonData item_list_data = result_data["items"];
		// 용병
		JsonData hero_list_data = result_data["mercenaries"];
		// 장비
		JsonData equip_list_data = result_data["equips"];
	    // 우편함
		JsonData mail_box_list_data = result_data["mail_box"];
		
		// 물건 구매시 마이너스
		if( mShopData.money_type == (int)MoneyCostType.HONOR )
		{
			cItemInfo item_info = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no);
			if( null != item_info && Is_Free_Try != 1 )
			{
				if( IsFirstTry )
				{
					item_info.mCount -= mShopData.sale_cost;
				}
				else
				{
					item_info.mCount -= mShopData.straight_sale_cost;
				}
			}
		}
		
		for( int i=0;i<item_list_data.Count;i++ )
		{
			int add_count = (int)item_list_data[i]["add_count"];
			if( add_count > 0 )
			{
				int item_no = (int)item_list_data[i]["item_no"];
				int item_info_no = (int)item_list_data[i]["item_info_no"];
				int count = (int)item_list_data[i]["count"];
				cItemInfo item_info = GlobalData.Instance.UserInfo.AddItem(item_no, item_info_no, count);	// Item
			}
		}
		
		// Both stay -1 when the response lists no hero.
		int hero_no = -1;
		int hero_info_no = -1;
		for( int i=0;i<hero_list_data.Count;i++ )
		{
			hero_no = (int)hero_list_data[i]["mercenary_no"];
			hero_info_no = (int)hero_list_data[i]["mercenary_info_no"];
		}
		
		for( int i=0;i<equip_list_data.Count;i++ )
		{
			cEquipInfo equip_info = LocalDefine.GetEquipInfoWithJson(equip_list_data[i]);
			GlobalData.Instance.UserInfo.AddEquip(equip_info, true);
		}
		
		// The tracking event records 0 for free draws and otherwise the price that matches
		// IsFirstTry.
		if( Is_Free_Try == 1 )
		{
			TapjoyIntegration.TrackEvent("Economy", "SHOP", "GotchaHeroRare", string.Empty, "Free", 0);
		}
		else
		{
			if( IsFirstTry )
			{
				TapjoyIntegration.TrackEvent("Economy", "SHOP", "GotchaHeroRare", string.Empty, "STAR", mShopData.sale_cost);
			}
			else
			{
				TapjoyIntegration.TrackEvent("Economy", "SHOP", "GotchaHeroRare", string.Empty, "STAR", mShopData.straight_sale_cost);
			}
		}

        resultOriginalGotchaHeroRare(hero_no, hero_info_no);

		next_step_callback (1);
	}
	
	/// <summary>
	/// Adds the drawn hero, sets its next strengthen exp from level 0, and stores it in mHero for
	/// tryPlay and the result popup. A free draw refreshes the free-try timers first, and
	/// GetFreeLeftTimeList starts tryPlay afterwards. A paid draw counts toward BuyStraight and
	/// starts tryPlay at once. If user info or the hero is null, it returns without animating.
	/// </summary>
	private void resultOriginalGotchaHeroRare( int hero_no, int hero_info_no )
	{
		if( null == GlobalData.Instance.UserInfo ) return ;
		
        cHeroInfo hero_info = GlobalData.Instance.UserInfo.AddNewHero(hero_no, hero_info_no);
		
		if( null == hero_info ) return ;
		
		hero_info.UpgradeLevelInfo.mNextStrengthenExp
				= GameData.Instance.mLevelUpExp.GetStrenthenExp(0, hero_info.hero_data.strengthen_exp_rate, hero_info.hero_data.grade);
		
		mHero = hero_info;
		
		if( Is_Free_Try == 1 )
		{
			GetFreeLeftTimeList();
		}
		else
		{
			BuyStraight++;
			tryPlay();	
		}
	}
	
	/// <summary>
	/// Alternative single special hero purchase through HeroHireGotchaPan, sending the free flag
	/// and IsFirstTry. After the funds check passes, it starts tryPlay when the request succeeds.
	/// </summary>
	private void doBuyGotchaHeroRare()
	{		
		//돈을 가지고 있는지 체크를 한 다음...OK

		if(false == IsPossibleGaChaBuy())
		{
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++) {EffectActive[i].SetActive(false);}
			ResetEffect();
			
			MoneyLackException();
			return ;
		}
		
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success )=> {
			
			ScreenLock.Instance.UnLock();
			
			if( is_success )
			{
				tryPlay();
			}
		};
		Protocol.HeroHireGotchaPan(Is_Free_Try, IsFirstTry, new tNetworkReceiver(this, ResultBuyGotchaHeroRare, cNetworkManager.ERetryType.ForceRetry ) );
	}
	
	/// <summary>
	/// Adds the hero from the response's mercenary entry, stores the star balance and sets mHero.
	/// </summary>
	private void ResultBuyGotchaHeroRare( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status = res.Status;
		switch (status)
		{
		default	: 			
			{
				if( res.is_global_error == true )
				{
					next_step_callback (0);
					return;					
				}
				else
				{
					mPreventAction.SetActive(false);
					mbInfiniteSpin = false;
					mbEffectSequence[EFFECT_SILVER] = false;
					for(int i=0;i<EffectActive.Length;i++)
						EffectActive[i].SetActive(false);
					ResetEffect();
					Popup.ShowUpFader( 
						DataString.Get("NETWORK_ERROR_NOTICE"),
						DataString.GetNetErrMsg(res),
						Popup.Type.OK).clickOk = delegate() {
						next_step_callback (0);
					};
					return;
				}				
			}
			break; 				
		case 200	: /// 성공	
			TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.PremiumSummon1);
			break; 
		} 
		
		JsonData data = res.ResultJson;
		JsonData hero_list_data = data["mercenary"];
		
		cNetResSimpleHeroWithJson temp_hero = LocalDefine.GetNetResSimpleHeroWithJson(hero_list_data);
		int hero_no = temp_hero.hero_no;
		int hero_info_no = temp_hero.hero_info_no;
		
        cHeroInfo hero_info = GlobalData.Instance.UserInfo.AddNewHero(hero_no, hero_info_no);
		hero_info.UpgradeLevelInfo.mNextStrengthenExp
				= GameData.Instance.mLevelUpExp.GetStrenthenExp(0, hero_info.hero_data.strengthen_exp_rate, hero_info.hero_data.grade);
		
		GlobalData.Instance.UserInfo.mStar = (int)data["star"];

		mHero = hero_info;
		
		next_step_callback (1);
	}
	
    /// <summary>
    /// Loads the model for mHero and sets mbLoadActor to 1 one frame later; MakePopupHero waits for
    /// that flag.
    /// </summary>
    private IEnumerator ieMakeActor()
    {
		mbLoadActor = 0;
        cActorManager am = cActorManager.Instance;
		am.LoadActorImmediately(mHero.hero_data, mHero.BossType, mHero.CostumeInfo.costume_info_no);
		yield return 0;
		mbLoadActor = 1;
    }
	
	/// <summary>
	/// Loads models for the ten-draw heroes marked new, one per frame, and appends the actor
	/// manager to actorList for MakePopupHero's mActorlistCount index. The ready flag is set after
	/// the first load and again at the end.
	/// </summary>
	private IEnumerator ieLoadActorList()
	{
		mbLoadActorList = 0;
        cActorManager am = cActorManager.Instance;
		for(int i = 0; i < mHeroArr.Length; i++)
		{
			if(mHeroArr[i].hero_data.isNew == true)
			{
				am.LoadActorImmediately(mHeroArr[i].hero_data, mHeroArr[i].BossType, mHeroArr[i].CostumeInfo.costume_info_no);
				yield return 0;
				actorList.Add(am);
				mbLoadActorList = 1;
			}
		}
		mbLoadActorList = 1;
	}
	
	/// <summary>
	/// Single normal hero draw, with the same free-try rule as the special draw but based on
	/// mNormalHeroFreeTime. Here the animation starts from OnFinish rather than from the result
	/// handler. A free try first refreshes the free-try timers; a paid draw increments BuyStraight
	/// and calls tryPlay.
	/// </summary>
	void doGotchaHeroNormal()
	{
        if (mShopData.IsHotTimeShop() && !LocalDefine.IsProgressHotTimeShop(mShopData))
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HOT_TIME_OVER_TIME_SHOP_DESC"));
            mPreventAction.SetActive(false);
            mbInfiniteSpin = false;
            mbEffectSequence[EFFECT_SILVER] = false;
            for (int i = 0; i < EffectActive.Length; i++)
                EffectActive[i].SetActive(false);
            return;
        }

        if (isHeroSlotMax())
		{
			AskBuyHeroInven();
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++)
				EffectActive[i].SetActive(false);
			ResetEffect();		
			return;
		}
	
		cUserInfo user_info = GlobalData.Instance.UserInfo;
		if( false == IsPossibleGaChaBuy() )
		{
			if( user_info.mNormalHeroFreeTime > 0 || user_info.mNormalHeroFreeTime == -1)
			{
				mPreventAction.SetActive(false);
				mbInfiniteSpin = false;
				mbEffectSequence[EFFECT_SILVER] = false;
				for(int i=0;i<EffectActive.Length;i++) {EffectActive[i].SetActive(false);}
				ResetEffect();
			
				MoneyLackException();
				return ;
			}
		}
			
		cCustomPrefs.SetInt( PlayerPrefsString.GetGachaHeroActionTime(), cTime.Now_Unix, true );
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success )=> {
			
			ScreenLock.Instance.UnLock();
			
			if( is_success )
			{	
				//무료 라면...
				if( Is_Free_Try == 1 )
				{
					GetFreeLeftTimeList();
				}
				else // 무료가 아니라면 프로토콜 보내면서 카운트잡아주고!
				{
					BuyStraight++;
					tryPlay();
				}
			}
		};
		Protocol.BuyShopItem( mShopData.shop_item_info_no, 1, BuyStraight+1, string.Empty, string.Empty,
                             new tNetworkReceiver(this, ResultGotchaHeroNormal, cNetworkManager.ERetryType.ForceRetry ) );
	}
	/// <summary>
	/// Same reward handling as ResultOriginalGotchaHeroRare, except that every hero in the response
	/// is added and the last one becomes mHero. The caller's OnFinish starts the animation.
	/// </summary>
	private void ResultGotchaHeroNormal( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status = res.Status;
		switch (status)
		{
		default	: 			
			{
				if( res.is_global_error == true )
				{
					next_step_callback (0);
					return;					
				}
				else
				{
					mPreventAction.SetActive(false);
					mbInfiniteSpin = false;
					mbEffectSequence[EFFECT_SILVER] = false;
					for(int i=0;i<EffectActive.Length;i++)
						EffectActive[i].SetActive(false);
					ResetEffect();
					Popup.ShowUpFader( 
						DataString.Get("NETWORK_ERROR_NOTICE"),
						DataString.GetNetErrMsg(res),
						Popup.Type.OK).clickOk = delegate() {
						next_step_callback (0);
					};
					return;
				}				
			}
			break; 				
		case 200	: /// 성공	
			TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.normalSummon1);
			break; 
		} 
		
		JsonData data = res.ResultJson;
		
		JsonData result_data = data["result"];
		int add_gold = (int)result_data["add_gold"];
		int add_star = (int)result_data["add_star"];
		int add_ap = (int)result_data["add_ap"];
		int add_honor = (int)result_data["add_honor"];
		int add_hero_card = (int)result_data["add_hero_card"];
		
		Util.ApplyCurrency(data);
		
		// 아이템
		JsonData item_list_data = result_data["items"];
		// 용병
		JsonData hero_list_data = result_data["mercenaries"];
		// 장비
		JsonData equip_list_data = result_data["equips"];
	    // 우편함
		JsonData mail_box_list_data = result_data["mail_box"];
		
		// 물건 구매시 마이너스
		if( mShopData.money_type == (int)MoneyCostType.HONOR )
		{
			cItemInfo item_info = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no);
			if( null != item_info && Is_Free_Try != 1 )
			{
				if( IsFirstTry )
				{
					item_info.mCount -= mShopData.sale_cost;
				}
				else
				{
					item_info.mCount -= mShopData.straight_sale_cost;
				}
			}
		}
		
		for( int i=0;i<item_list_data.Count;i++ )
		{
			int add_count = (int)item_list_data[i]["add_count"];
			if( add_count > 0 )
			{
				int item_no = (int)item_list_data[i]["item_no"];
				int item_info_no = (int)item_list_data[i]["item_info_no"];
				int count = (int)item_list_data[i]["count"];
				cItemInfo item_info = GlobalData.Instance.UserInfo.AddItem(item_no, item_info_no, count);	// Item
			}
		}
		
		for( int i=0;i<hero_list_data.Count;i++ )
		{
			int hero_no = (int)hero_list_data[i]["mercenary_no"];
			int hero_info_no = (int)hero_list_data[i]["mercenary_info_no"];
			cHeroInfo hero_info = GlobalData.Instance.UserInfo.AddNewHero(hero_no, hero_info_no);  // Hero
			hero_info.UpgradeLevelInfo.mNextStrengthenExp
				= GameData.Instance.mLevelUpExp.GetStrenthenExp(0, hero_info.hero_data.strengthen_exp_rate, hero_info.hero_data.grade);
			mHero = hero_info;
		}
		
		for( int i=0;i<equip_list_data.Count;i++ )
		{
			cEquipInfo equip_info = LocalDefine.GetEquipInfoWithJson(equip_list_data[i]);
			GlobalData.Instance.UserInfo.AddEquip(equip_info, true);
		}
		
		if( Is_Free_Try == 1 )
		{
			TapjoyIntegration.TrackEvent("Economy", "SHOP", "GotchaHeroNormal", string.Empty, "Free", 0);
		}
		else
		{
			if( IsFirstTry )
			{
				TapjoyIntegration.TrackEvent("Economy", "SHOP", "GotchaHeroNormal", string.Empty, "HONOR", mShopData.sale_cost);
			}
			else
			{
				TapjoyIntegration.TrackEvent("Economy", "SHOP", "GotchaHeroNormal", string.Empty, "HONOR", mShopData.straight_sale_cost);
			}
		}

		next_step_callback (1);
	}
	
	/// <summary>
	/// Single special equipment draw. It checks the sale period, a full equipment inventory
	/// (offering more slots) and funds, then sends the purchase. On success, OnFinish increments
	/// BuyStraight and calls tryPlay.
	/// </summary>
	void doGotchaEquipRare()
	{
        if (mShopData.IsHotTimeShop() && !LocalDefine.IsProgressHotTimeShop(mShopData))
        {
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_LABEL_HOT_TIME_OVER_TIME_SHOP_DESC"));
            mPreventAction.SetActive(false);
            mbInfiniteSpin = false;
            mbEffectSequence[EFFECT_SILVER] = false;
            for (int i = 0; i < EffectActive.Length; i++)
                EffectActive[i].SetActive(false);
            return;
        }

        if (isEquipSlotMax())
		{
			AskEquipSlot();
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++)
				EffectActive[i].SetActive(false);
			return;
		}
	
		//무료가 아닌경우 StarPoint로 지불!
		if( false == IsPossibleGaChaBuy() )
		{
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++) {EffectActive[i].SetActive(false);}
			
			MoneyLackException();
			return ;
		}
		cCustomPrefs.SetInt( PlayerPrefsString.GetGachaEquipActionTime(), cTime.Now_Unix, true );
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success )=> {
			
			ScreenLock.Instance.UnLock();
			
			if( is_success )
			{
				BuyStraight++;
				
				tryPlay();
			}
		};		
		Protocol.BuyShopItem( mShopData.shop_item_info_no, 1, BuyStraight+1, string.Empty, string.Empty,
                             new tNetworkReceiver(this, ResultGotchaEquipRare, cNetworkManager.ERetryType.ForceRetry ) );
	}
	/// <summary>
	/// Adds the rewards. The last equipment in the response becomes mEquip, which tryPlay and
	/// ieShowResult use. The honor deduction here uses sale_cost.
	/// </summary>
	private void ResultGotchaEquipRare( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status = res.Status;
		switch (status)
		{
		default	: 			
			{
				if( res.is_global_error == true )
				{
					next_step_callback (0);
					return;					
				}
				else
				{
					mPreventAction.SetActive(false);
					mbInfiniteSpin = false;
					mbEffectSequence[EFFECT_SILVER] = false;
					for(int i=0;i<EffectActive.Length;i++)
						EffectActive[i].SetActive(false);
					Popup.ShowUpFader( 
						DataString.Get("NETWORK_ERROR_NOTICE"),
						DataString.GetNetErrMsg(res),
						Popup.Type.OK).clickOk = delegate() {
						next_step_callback (0);
					};
					return;
				}				
			}
			break; 				
		case 200	: /// 성공	
			break; 
		} 
		
		JsonData data = res.ResultJson;
		JsonData result_data = data["result"];
		int add_gold = (int)result_data["add_gold"];
		int add_star = (int)result_data["add_star"];
		int add_ap = (int)result_data["add_ap"];
		int add_honor = (int)result_data["add_honor"];
		int add_hero_card = (int)result_data["add_hero_card"];
		
		Util.ApplyCurrency(data);
		
		// 아이템
		JsonData item_list_data = result_data["items"];
		// 용병
		JsonData hero_list_data = result_data["mercenaries"];
		// 장비
		JsonData equip_list_data = result_data["equips"];
	    // 우편함
		JsonData mail_box_list_data = result_data["mail_box"];
		
		// 물건 구매시 마이너스
		if( mShopData.money_type == (int)MoneyCostType.HONOR )
		{
			cItemInfo item_info = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no);
			if(item_info != null)
			{
				item_info.mCount -= mShopData.sale_cost;
			}	
		}
		
		for( int i=0;i<item_list_data.Count;i++ )
		{
			int add_count = (int)item_list_data[i]["add_count"];
			if( add_count > 0 )
			{
				int item_no = (int)item_list_data[i]["item_no"];
				int item_info_no = (int)item_list_data[i]["item_info_no"];
				int count = (int)item_list_data[i]["count"];
				cItemInfo item_info = GlobalData.Instance.UserInfo.AddItem(item_no, item_info_no, count);	// Item
			}
		}
		
		for( int i=0;i<hero_list_data.Count;i++ )
		{
			int hero_no = (int)hero_list_data[i]["mercenary_no"];
			int hero_info_no = (int)hero_list_data[i]["mercenary_info_no"];
			cHeroInfo hero_info = GlobalData.Instance.UserInfo.AddNewHero(hero_no, hero_info_no);  // Hero
			hero_info.UpgradeLevelInfo.mNextStrengthenExp
				= GameData.Instance.mLevelUpExp.GetStrenthenExp(0, hero_info.hero_data.strengthen_exp_rate, hero_info.hero_data.grade);
		}
		
		for( int i=0;i<equip_list_data.Count;i++ )
		{
			cEquipInfo equip_info = LocalDefine.GetEquipInfoWithJson(equip_list_data[i]);
			GlobalData.Instance.UserInfo.AddEquip(equip_info, true);
			mEquip = equip_info;// 장비
		}
		
		next_step_callback (1);
		
		TapjoyIntegration.TrackEvent("Economy", "SHOP", "GotchaEquipRare", string.Empty, "STAR", mShopData.sale_cost);
	}
	
	/// <summary>
	/// Ten equipment draw, which needs 10 free equipment slots. OnFinish increments BuyStraight and
	/// checks achievements, while the result handler starts the animation.
	/// </summary>
	void doGotchaEquipRareTen()
	{
        if(mShopData.IsHotTimeShop() && !LocalDefine.IsProgressHotTimeShop(mShopData))
		{
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"),DataString.Get("UI_LABEL_HOT_TIME_OVER_TIME_SHOP_DESC"));
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++)
				EffectActive[i].SetActive(false);
			return;
        }

        if (IsTenEquipSlotMax())
		{
			AskEquipSlot();
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++)
				EffectActive[i].SetActive(false);
			return;
		}
		
		//돈을 가지고 있는지 체크를 한 다음...OK
		
		if( false == IsPossibleGaChaBuy() )
		{
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++) {EffectActive[i].SetActive(false);}
			
			MoneyLackException();
			return ;
		}
		
		cCustomPrefs.SetInt( PlayerPrefsString.GetGachaEquipActionTime(), cTime.Now_Unix, true );
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success )=> {
			
			ScreenLock.Instance.UnLock();
			
			if( is_success )
			{
				BuyStraight++;
				cUIRootPopup.checkAchieveAlert();
			}
		};
		Protocol.BuyShopItem( mShopData.shop_item_info_no, 1, BuyStraight+1, string.Empty, string.Empty,
                             new tNetworkReceiver(this, ResultGotchaEquipRareTen, cNetworkManager.ERetryType.ForceRetry ) );
	}
	/// <summary>
	/// Fills mHeroArr with any heroes and mEquipArr with the equipment in response order, then runs
	/// the same timed sequence as the ten hero draws.
	/// </summary>
	private void ResultGotchaEquipRareTen( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status = res.Status;
		switch (status)
		{
		default	: 			
			{
				if( res.is_global_error == true )
				{
					next_step_callback (0);
					return;					
				}
				else
				{
					mPreventAction.SetActive(false);
					mbInfiniteSpin = false;
					mbEffectSequence[EFFECT_SILVER] = false;
					for(int i=0;i<EffectActive.Length;i++)
						EffectActive[i].SetActive(false);
					ResetEffect();
					Popup.ShowUpFader( 
						DataString.Get("NETWORK_ERROR_NOTICE"),DataString.GetNetErrMsg(res),
						Popup.Type.OK).clickOk = delegate() 
					{
						next_step_callback (0);
					};
					return;
				}				
			}
			break; 				
		case 200	: /// 성공
			TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.normalSummon10);
			break; 
		} 
		
		JsonData data = res.ResultJson;
		JsonData result_data = data["result"];
		int add_gold = (int)result_data["add_gold"];
		int add_star = (int)result_data["add_star"];
		int add_ap = (int)result_data["add_ap"];
		int add_honor = (int)result_data["add_honor"];
		int add_hero_card = (int)result_data["add_hero_card"];
		
		Util.ApplyCurrency(data);
		
		// 아이템
		JsonData item_list_data = result_data["items"];
		// 용병
		JsonData hero_list_data = result_data["mercenaries"];
		// 장비
		JsonData equip_list_data = result_data["equips"];
	    // 우편함
		JsonData mail_box_list_data = result_data["mail_box"];
		
		// 물건 구매시 마이너스
		if( mShopData.money_type == (int)MoneyCostType.HONOR )
		{
			cItemInfo item_info = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no);
			if(item_info != null)
			{
				item_info.mCount -= mShopData.sale_cost;
			}	
		}
		
		for( int i=0;i<item_list_data.Count;i++ )
		{
			int add_count = (int)item_list_data[i]["add_count"];
			if( add_count > 0 )
			{
				int item_no = (int)item_list_data[i]["item_no"];
				int item_info_no = (int)item_list_data[i]["item_info_no"];
				int count = (int)item_list_data[i]["count"];
				cItemInfo item_info = GlobalData.Instance.UserInfo.AddItem(item_no, item_info_no, count);	// Item
			}
		}
		
		for( int i=0;i<hero_list_data.Count;i++ )
		{
			int hero_no = (int)hero_list_data[i]["mercenary_no"];
			int hero_info_no = (int)hero_list_data[i]["mercenary_info_no"];
			cHeroInfo hero_info = GlobalData.Instance.UserInfo.AddNewHero(hero_no, hero_info_no);  // Hero
			hero_info.UpgradeLevelInfo.mNextStrengthenExp
				= GameData.Instance.mLevelUpExp.GetStrenthenExp(0, hero_info.hero_data.strengthen_exp_rate, hero_info.hero_data.grade);
			mHeroArr[i] = hero_info;
		}
		
		for( int i=0;i<equip_list_data.Count;i++ )
		{
			cEquipInfo equip_info = LocalDefine.GetEquipInfoWithJson(equip_list_data[i]);
			GlobalData.Instance.UserInfo.AddEquip(equip_info, true);
			mEquipArr[i] = equip_info;
		}
		
		tryPlay();
        StartCoroutine(ForceResultPlay());
		StartCoroutine(ShowHeroCard(1.0f));
		next_step_callback (1);
	}
	
	/// <summary>
	/// Single normal equipment draw. OnFinish increments BuyStraight and starts tryPlay on success,
	/// as in doGotchaEquipRare.
	/// </summary>
	void doGotchaEquipNormal()
	{
        if (mShopData.IsHotTimeShop() && !LocalDefine.IsProgressHotTimeShop(mShopData))
        {
            AskEquipSlot();
            mPreventAction.SetActive(false);
            mbInfiniteSpin = false;
            mbEffectSequence[EFFECT_SILVER] = false;
            for (int i = 0; i < EffectActive.Length; i++)
                EffectActive[i].SetActive(false);
            return;
        }

        if (isEquipSlotMax())
		{
			AskEquipSlot();
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++)
				EffectActive[i].SetActive(false);
			return;
		}
	
		//무료가 아닐경우 소지금이 충분하지 않을때 city_honor로 지불!
		if( false == IsPossibleGaChaBuy() )
		{
			mPreventAction.SetActive(false);
			mbInfiniteSpin = false;
			mbEffectSequence[EFFECT_SILVER] = false;
			for(int i=0;i<EffectActive.Length;i++) {EffectActive[i].SetActive(false);}
			
			MoneyLackException();
			return ;
		}
		
		cCustomPrefs.SetInt( PlayerPrefsString.GetGachaEquipActionTime(), cTime.Now_Unix, true );
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success )=> {
			
			ScreenLock.Instance.UnLock();
			
			if( is_success )
			{
				BuyStraight++;
				tryPlay();
			}
		};
		Protocol.BuyShopItem( mShopData.shop_item_info_no, 1, BuyStraight+1, string.Empty, string.Empty,
                             new tNetworkReceiver(this, ResultGotchaEquipNormal, cNetworkManager.ERetryType.ForceRetry ) );
	}
	/// <summary>
	/// Same handling as ResultGotchaEquipRare: the last equipment in the response becomes mEquip.
	/// </summary>
	private void ResultGotchaEquipNormal( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
	{
		int status = res.Status;
		switch (status)
		{
		default	: 			
			{
				if( res.is_global_error == true )
				{
					next_step_callback (0);
					return;					
				}
				else
				{
					mPreventAction.SetActive(false);
					mbInfiniteSpin = false;
					mbEffectSequence[EFFECT_SILVER] = false;
					for(int i=0;i<EffectActive.Length;i++)
						EffectActive[i].SetActive(false);
					Popup.ShowUpFader( 
						DataString.Get("NETWORK_ERROR_NOTICE"),
						DataString.GetNetErrMsg(res),
						Popup.Type.OK).clickOk = delegate() {
						next_step_callback (0);
					};
					return;
				}				
			}
			break; 				
		case 200	: /// 성공	
			break; 
		} 
		
		JsonData data = res.ResultJson;
		
		JsonData result_data = data["result"];
		int add_gold = (int)result_data["add_gold"];
		int add_star = (int)result_data["add_star"];
		int add_ap = (int)result_data["add_ap"];
		int add_honor = (int)result_data["add_honor"];
		int add_hero_card = (int)result_data["add_hero_card"];
		
		Util.ApplyCurrency(data);
		
		// 아이템
		JsonData item_list_data = result_data["items"];
		// 용병
		JsonData hero_list_data = result_data["mercenaries"];
		// 장비
		JsonData equip_list_data = result_data["equips"];
	    // 우편함
		JsonData mail_box_list_data = result_data["mail_box"];
		
		// 물건 구매시 마이너스
		if( mShopData.money_type == (int)MoneyCostType.HONOR )
		{
			cItemInfo item_info = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mShopData.item_info_no);
			if(item_info != null)
			{
				item_info.mCount -= mShopData.sale_cost;
			}	
		}
		
		for( int i=0;i<item_list_data.Count;i++ )
		{
			int add_count = (int)item_list_data[i]["add_count"];
			if( add_count > 0 )
			{
				int item_no = (int)item_list_data[i]["item_no"];
				int item_info_no = (int)item_list_data[i]["item_info_no"];
				int count = (int)item_list_data[i]["count"];
				cItemInfo item_info = GlobalData.Instance.UserInfo.AddItem(item_no, item_info_no, count);	// Item
			}
		}
		
		for( int i=0;i<hero_list_data.Count;i++ )
		{
			int hero_no = (int)hero_list_data[i]["mercenary_no"];
			int hero_info_no = (int)hero_list_data[i]["mercenary_info_no"];
			cHeroInfo hero_info = GlobalData.Instance.UserInfo.AddNewHero(hero_no, hero_info_no);  // Hero
			hero_info.UpgradeLevelInfo.mNextStrengthenExp
				= GameData.Instance.mLevelUpExp.GetStrenthenExp(0, hero_info.hero_data.strengthen_exp_rate, hero_info.hero_data.grade);
		}
		
		for( int i=0;i<equip_list_data.Count;i++ )
		{
			cEquipInfo equip_info = LocalDefine.GetEquipInfoWithJson(equip_list_data[i]);
			GlobalData.Instance.UserInfo.AddEquip(equip_info, true);
			mEquip = equip_info;// 장비
		}

		next_step_callback (1);
		
		TapjoyIntegration.TrackEvent("Economy", "SHOP", "GotchaEquipNormal", string.Empty, "HONOR", mShopData.sale_cost);
	}
	
	/// <summary>
	/// Refreshes the shop list after a free draw. On success, it clears Is_Free_Try and starts
	/// tryPlay, so a free draw's animation begins only after this request completes.
	/// </summary>
	private void GetFreeLeftTimeList()
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = ( bool is_success ) =>
		{		
			ScreenLock.Instance.UnLock();
			
			if ( is_success )
			{
				Is_Free_Try = 0; // 무료닫기
				tryPlay();
			}
		};
		
        Protocol.GetShopList(1, new tNetworkReceiver(this, ResultGetFreeLeftTimeList, cNetworkManager.ERetryType.ForceRetry) );
	}
	
	/// <summary>
	/// Registers every shop entry and every free-try entry with the shop manager. For entries 10003
	/// and 10004, it also stores the remaining seconds in the user info and sets navigation timer 0
	/// or 1 to the current time plus those seconds. Example: 3600 seconds remaining at time T sets
	/// the timer to T + 3600.
	/// </summary>
	private void ResultGetFreeLeftTimeList( tResult res, cNetworkManager.NextQueueDelegate next_step_callback )
    {
        int status = res.Status;
        switch (status)
        {
            default:
                {
                    if (res.is_global_error == true)
                    {
                        next_step_callback(0);
                        return;
                    }
                    else
                    {
                        Popup.ShowUpFader(
                            DataString.Get("NETWORK_ERROR_NOTICE"),
                            DataString.GetNetErrMsg(res),
                            Popup.Type.OK).clickOk = delegate()
                            {
                                next_step_callback(0);
                            };
                        return;
                    }
                }
                break;
            case 200:
                break;
        }
		
		JsonData shop_list_data = res.ResultJson["list"];
        
        for( int i = 0; i < shop_list_data.Count; i++ )
		{
			GameInfo.Instance.netShopManager.AddShopList(shop_list_data[i]);
		}
		
		JsonData shop_try_list_data = res.ResultJson["free_try_list"];
		
		for(int i = 0; i < shop_try_list_data.Count; i++)
		{
			GameInfo.Instance.netShopManager.AddFreeTryShopList(shop_try_list_data[i]);
			
			int shop_item_info_no = (int)shop_try_list_data[i]["shop_item_info_no"];
			int remainSec = (int)shop_try_list_data[i]["remain_try_second"];
			
		    switch(shop_item_info_no)
			{
			case 10003:
			GlobalData.Instance.UserInfo.mRareHeroFreeTime = remainSec;
            cNavNewContentManager.SetFreeGachaTime(0, GameInfo.Instance.GetCurrentUnixTime() + remainSec);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
			break;
			case 10004:
			GlobalData.Instance.UserInfo.mNormalHeroFreeTime = remainSec;
            cNavNewContentManager.SetFreeGachaTime(1, GameInfo.Instance.GetCurrentUnixTime() + remainSec);
            cNavigationManager.Instance.SaveLocalNewContent(cNavNewContentManager.EContent.Shop);
			break;
			default:
				break;
			}
		}
		
		// The next-step list is optional in the response and is added only when present.
		if(res.ResultJson.ContainKey("shop_buy_next_step"))
		{
			GameInfo.Instance.netShopManager.AddShopBuyNextStepList(res.ResultJson["shop_buy_next_step"]);
		}
		
		next_step_callback (1);
	}
	
	/// <summary>
	/// Reacts to missing funds according to the currency: star or gold opens the matching charge
	/// shop, honor shows a cannot-buy notice, and type 0 does nothing.
	/// </summary>
	private void MoneyLackException()
	{
		switch( mShopData.money_type )
		{
		case 0:
			break;
		case Types._dCOST_TYPE_STAR:
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.STAR);
			break;	
		case Types._dCOST_TYPE_GOLD:
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
			break;
		case (int)MoneyCostType.HONOR:
			Popup.Show(DataString.Get("UI_LABEL_SHOP_GOTCHA_DONTBUY_TITLE"), DataString.Get("UI_LABEL_SHOP_GOTCHA_DONTBUY_PHRASE2"), Popup.Type.OK);
			break;
		}
	}
}
