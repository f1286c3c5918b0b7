/*
 * Drives a costume enchant screen: it shows the costume on a rotatable 3D actor, fills material
 * slots while a preview bar, predicted level and gold cost update, and plays back the result once
 * the server answers. Material changes arrive through UpdateSubject, which changes preview exp in
 * the costume's enchant data and then recomputes cost and slot stacking. A server result goes
 * through ResulteEnchantCostume into EnchantCostumePlay and the ieEnchantMatRemove coroutine,
 * which consumes slots one by one and then sets isProgress. From then on Update drives the gauge
 * each frame until AfterStrengthEffect stops it, reverts the preview, unlocks the screen and runs
 * the stored completion callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class cUICostumeEnchantLayout : MonoBehaviour, IObserver 
{
	//=================================================================================
	// ¸â¹öº¯¼ö.
	//=================================================================================
	
	private cUICostumeEnchantParent mCostumeEnchantParent;

	private cActor mActor;
	private DataFormHero mHeroData = null;
	private tCostumeData mMyCostume = null;
	private DataFormCostume mCostumeData = null;

	private bool IsOpenHeroBaseList = false;
	private List<cHeroInfo> mList = new List<cHeroInfo>();
	
	[HideInInspector]
	public cHeroInfo mTempHeroBase;
	private List<int> material_no_list = new List<int>();
	private int mHeroBaseCount = 0;
	private int heromat_count = 0;
	

	private bool isPreProgress = false;
	private bool isProgress = false;

	private float PreProAcc = 0f;
	private float ProAcc = 0f;

	private const float DEFAULT_FACTOR = 0.5f;
	/// <summary>
	/// Scales each frame's gauge step and grows by 0.05 every frame, so the bar speeds up; it goes
	/// back to 0.5 after a big-success pause and at the end of playback.
	/// </summary>
	private float Factor = 0.5f;

	/// <summary>
	/// Level the gauge animation is filling now; it starts at the pre-enchant count and rises by
	/// one per full bar until it equals mMyCostume.enchant_cnt.
	/// </summary>
	private int mStepStrengthLev = 0;
	/// <summary>
	/// Level and absolute exp predicted from the preview exp, recomputed by updateCost and doReset.
	/// </summary>
	private int mSucStrengthLev = 0;
	private int mSucStrengthExp = 0;
	
	/// <summary>
	/// Holds the server "result" during playback; ShowSuccessType puts it back to NORMAL_SUCCESS
	/// once the big or super big effect has been shown.
	/// </summary>
	private int mSuccessResult = 0;
	private const int NORMAL_SUCCESS	= 0;
	private const int BIG_SUCCESS		= 1;
	private const int SUPER_BIG_SUCCESS	= 2;

	/// <summary>
	/// These three flags make one-shot effects fire once per playback; AfterStrengthEffect clears
	/// all of them.
	/// </summary>
	private bool isNormalSuccessActive = false;
	private bool isNormalPreBarSetting = false;
	private bool isBigSuccessPreBarSetting = false;

	private const int MAT_MAX = 6;
	

	//[28746] ÀÔÃÄÁö´Â ¼Ó¼ºÁÖ¹®¼­ 2°³ ÀÌ»ó ÀÔÃÄ ÀÌÆÑÆ®°¡ ½Ã°£º¸´Ù ~1.5ÃÊ °îÇÕ¿¡ ¿À·§µ¿¾È ¶°¾ßÇÔ. 
	private bool isWaitProgress= false;
	
	//=================================================================================
	// Unity°ü·Ã.
	//=================================================================================

	public Camera mEffectCamera;
	public UIScrollView mHeroMatScroll;
	public UILabel mLblHeroBaseName;
	public cUICostumeEnchantMaterial[] mItemMaterials = new cUICostumeEnchantMaterial[MAT_MAX];

	public UISlider mSliderUpLevel;
	public UISlider mSliderpreUpLevel;
	public UISlider mSliderpreUpLevelDepthOver;
	public UISprite mPreUpBackGround;
	public UISprite mPreUpForeGround;
	
	public UILabel mLblUpExp;
	public UILabel mLblcurrUpLevel;
	public UILabel mLblnextUpLevel;
	
	public UILabel mLblcurrCapaPer;
	public UILabel mLblnextCapaPer;

	public UILabel mLblUpgradeCost;

	public UISprite mSprHeroBattleType;
	
	public GameObject mHeroDetailPos;
	public GameObject mUpgradeEffectPos;
	private GameObject[] mInchantProEffect = new GameObject[MAT_MAX];
	private GameObject[] mInchantMatEffect = new GameObject[MAT_MAX];
	private GameObject[] mInchantBombEffect = new GameObject[MAT_MAX];
	
	public GameObject mButtonBack;
	public GameObject mBtnSelectHeroBase;
	
	public GameObject mLevUpEffect;
	public GameObject mSuccessParent;
	public GameObject mSuccessPlay;
	public GameObject[] mBigSuccessPlay;
	public GameObject[] mSuperBigSuccessPlay;
	public GameObject[] MaterialEffect;
	
	public cUICostumeEnchantParent CostumeEnchantParent
	{
		get { return mCostumeEnchantParent; }
	}


	//=================================================================================
	// Utility
	//=================================================================================
	public void SetData(DataFormHero hero_data, tCostumeData my_costume_data, cUICostumeEnchantParent enchant_parent=null)
	{
		// A null parent keeps the one set by an earlier call.
		if (enchant_parent != null)
			mCostumeEnchantParent = enchant_parent;

		mHeroData = hero_data;
		mMyCostume = my_costume_data;

		mCostumeData = GameData.Instance.mCostume.Get(my_costume_data.costume_info_no);

		if (mCostumeData == null)
		{
			return;
		}

		for (int i=0; i<mItemMaterials.Length; ++i)
		{
			mItemMaterials[i].SetData(null);
			mItemMaterials[i].ClickCallback = DeleteMaterialItem;
		}

		makeActor(hero_data, mCostumeData, mHeroDetailPos);

		mLblHeroBaseName.text = mCostumeData.costume_name + " <01f97c>+" + mMyCostume.enchant_cnt;

		float next_level_unit = mMyCostume.CostumeEnchantData.GetEnchantExpValue();
		mSliderUpLevel.value = next_level_unit;
		ProAcc = next_level_unit;

		float pre_level_unit = mMyCostume.CostumeEnchantData.GetPreEnchantExpValue();
		mSliderpreUpLevel.value = pre_level_unit;
		ActiveSliderPreUpLevelDepthOver(true);

		mLblcurrUpLevel.text =  "+" + mMyCostume.enchant_cnt;
		// Capacity is ten percent per enchant step, e.g. +3 gives "30%)".
		mLblcurrCapaPer.text = (mMyCostume.enchant_cnt * 10).ToString() + "%)";

		mSprHeroBattleType.spriteName = cHeroInfo.GetIconAttribute(mCostumeData.battle_type);
		mSprHeroBattleType.MakePixelPerfect();

		updateCost();
		doReset();

		ActiveSelectHeroBaseBtn(false);
	}

	/// <summary>
	/// Sets both the current and the next labels to the actual enchant count, so the next side
	/// matches the current one until updateCost shows a prediction.
	/// </summary>
	private void UpdateShow()
	{
		mLblHeroBaseName.text = mCostumeData.costume_name + " <01f97c>+" + mMyCostume.enchant_cnt;
		mLblUpExp.text	= GetPreStrengthenExpDesc();



		mLblcurrUpLevel.text =  "+" + mMyCostume.enchant_cnt;
		mLblnextUpLevel.text =  "+" + mMyCostume.enchant_cnt;

		mLblcurrCapaPer.text = (mMyCostume.enchant_cnt * 10).ToString() + "%)";
		mLblnextCapaPer.text = (mMyCostume.enchant_cnt * 10).ToString() + "%)";

		mLblUpExp.text	= GetPreStrengthenExpDesc();
	}

	/// <summary>
	/// Builds "shown / threshold", where threshold is GetStrengthenRemainExp and shown is the
	/// preview's relative exp capped at that threshold; e.g. relative 180 against threshold 150
	/// reads 150 / 150.
	/// </summary>
	private string GetPreStrengthenExpDesc()
	{
		// °­È­¿¹»ó°æÇèÄ¡ (±âÁ¸Ä¡+¾÷ÈÄÄ¡ > ´ÙÀ½·¹º§exp) 
		// ÇöÀç°­È­·¹º§ x ´ÙÀ½ °­È­·¹º§ °æÇèÄ¡
		if (mMyCostume.CostumeEnchantData.GetPreNextEnchantExpByRelative () >  GetStrengthenRemainExp())
			return 	"<f1b842>" + GetStrengthenRemainExp () + " <ffffff>/ " + GetStrengthenRemainExp ();
		else
			return 	"<f1b842>" + mMyCostume.CostumeEnchantData.GetPreNextEnchantExpByRelative () + " <ffffff>/ " + GetStrengthenRemainExp ();
	}
	
	//=================================================================================
	// Select item
	//=================================================================================
	public void UpdateSubject(cSubjectParam param)
	{
		// Only material-item notifications are handled; any other subject param is ignored.
		if (param is cCostumeEnchantMaterialItemParam)
		{
			UpdateCostumeEnchantMaterialItem(param as cCostumeEnchantMaterialItemParam);
		}
	}

	/// <summary>
	/// A material was added or removed: its exp doubles when its battle type matches the costume's,
	/// e.g. 100 becomes 200, and is then added to or taken back from the preview exp. updateCost
	/// refreshes bar, prediction and cost, and only inserts go on to slot placement.
	/// </summary>
	private void UpdateCostumeEnchantMaterialItem(cCostumeEnchantMaterialItemParam param)
	{
		cItemInfo item = GlobalData.Instance.UserInfo.GetItem(param.ItemNo);
		if (mCostumeData == null)
		{
			return;
		}
		
		int item_exp = item.mForm.exp;
		
		if (item.mForm.battleType == mCostumeData.battle_type)
		{
			item_exp *= 2;
		}
		
		if (param.IsInsert)
		{
			mMyCostume.CostumeEnchantData.SetUpPreNextExp(item_exp);
		}
		else
		{
			mMyCostume.CostumeEnchantData.SetUpPreNextExpRestore(item_exp);
		}
		
		updateCost();
		
		UpdateSetMaterialItem(param);
	}

	/// <summary>
	/// Places an inserted item: it first tries to stack onto a slot with the same item number,
	/// otherwise puts one unit into the first empty slot; when all slots are full and no stack has
	/// room, nothing is shown.
	/// </summary>
	private void UpdateSetMaterialItem(cCostumeEnchantMaterialItemParam param)
	{
		if (!param.IsInsert)
			return;
		
		cItemInfo item_info = GlobalData.Instance.UserInfo.GetItem(param.ItemNo);
		if (item_info == null)
			return;
		
		if (IsPossibleInsertMaterialToOccupySlot(item_info))
			return;
		
		for (int i=0; i<mItemMaterials.Length; ++i)
		{
			if (mItemMaterials[i].ItemInfo == null)
			{
				mItemMaterials[i].SetData(item_info,1);
				break;
			}
		}
	}

	/// <summary>
	/// Returns true only after adding one unit to an existing slot with the same item number. Stack
	/// size depends on grade: 0 and 1 stack to 10, 2 to 5, 3 to 2, any other grade to 1. A grade 2
	/// item whose slot already holds 5 skips that slot, giving false unless another slot has room.
	/// </summary>
	private bool IsPossibleInsertMaterialToOccupySlot(cItemInfo item_info)
	{
		int pack_count = 1;
		
		switch (item_info.mForm.grade)
		{
		case 0:
		case 1:   pack_count = 10;  break;
		case 2:   pack_count = 5;   break;
		case 3:   pack_count = 2;   break;
		default:  pack_count = 1;   break;
		}
		
		for (int i=0; i<mItemMaterials.Length; ++i)
		{
			// Å¸ÀÔÀÌ °°°í , Ä«¿îÆ®°¡ °ÉÄ§ 
			if (mItemMaterials[i].ItemInfo != null && mItemMaterials[i].ItemInfo.mItemNo == item_info.mItemNo)
			{
				int cur_count = mItemMaterials[i].ItemCount;
				if (cur_count < pack_count)
				{
					mItemMaterials[i].SetData(item_info, cur_count+1);
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Slot click callback: asks the enchant controller to remove one unit of that item number;
	/// empty slots are ignored.
	/// </summary>
	private void DeleteMaterialItem(cItemInfo item_info)
	{
		if (item_info == null)
			return;

		cCostumeManager.Instance.CostumeEnchant.DeleteItem(item_info.mItemNo, 1);
	}

	/// <summary>
	/// »ç¿ëÇã°¡ µÈ ¾ÆÀÌÅÛµéÀÌ Ä«¿îÆ®¸¦ ¡æ ½½·ÔÆÑÄ¡ÀÔ·ÂÀ¸·Î º¯°æ.
	/// Ä«¿îÆ®·Î¸¸ ÀÖ´ø¾ÆÀÌÅÛµéÀ» »ç¿ëÇÒ ¼ö ÀÖ°Ô µÉ °æ¿ì, º»°ÔÀÓ¿¡¼­ N°³ÀÇ ½½·Ô¿¡ ÀÛ¾÷ºÐÇÒÇÏ¿©
	/// ¸ÞÅ¸µ¥ÀÌÅÍ»óÀÇ ¾ÆÀÌÅÛ ¹øÈ£¸¦ ¼¼ÆÃ ÇÑ´Ù.
	/// 1. „µÐÇÑ°ÝÀÇ ¼ö¹Î¼èÃ÷ (ÀÏ¹Ý +5)
	/// 4. „µÐÇÑ°ÝÀÇ ¼¼ÀÌ¿Õ¼èÃ÷ (¹Ì±Ï +10)
	
	/// 7. „µÐÇÑ°ÝÀÇ ´ý±Û¸£»ß¼èÃ÷(¾ð¸® +2) 
	/// ... Áõ°¡
	/// </summary>
	private void OnSortMaterialItemUI()
	{
		cCostumeEnchantController inchant_ctrl = cCostumeManager.Instance.CostumeEnchant;

		Dictionary<int, cCostumeEnchantController.tMaterialData> material_list = inchant_ctrl.MaterialList;

		// ½½·ÔÈ¿À²ÀûÀ¸·Î ¹èÄ¡ 
		List<cCostumeEnchantController.tMaterialData> new_material_list = new List<cCostumeEnchantController.tMaterialData>();
		foreach (var enum_item_info in material_list)
		{
			if (enum_item_info.Value.item_cnt <= 0)
				continue;

			// Á¾·ù, ¼ö·®¿¡ µû¶ó °¡¿îÆ®, Ä«¿îÆ® µÇÇØ ´ãÀ¸¸é µÇ´Â ¼ø¼¿¡ ÀÇÇÑ ÀÎµ¦½º
			int slot_cnt = inchant_ctrl.GetSlotCount(enum_item_info.Value.item_grade, enum_item_info.Value.item_cnt);
			for (int j=0; j<slot_cnt; ++j)
			{
				cCostumeEnchantController.tMaterialData m_data;

				switch (enum_item_info.Value.item_grade)
				{
				case 0: // 10°³ ´ãÀ¸¸é ÇÏ³ªÀÇ ½½·ÔÀ» ¹«Á¶°Ç ÀÌ ¾ÆÀÌÅÛÀ», D~C·»Å© ¼è ÀÔ·ÂÇÔÀ¸·Î±âÀÓ.
				case 1:
					if (j < (slot_cnt -1)) {
						m_data = new cCostumeEnchantController.tMaterialData(enum_item_info.Value.item_no, enum_item_info.Value.item_info_no, enum_item_info.Value.item_grade, 10);
					}
					else {
						int remain_cnt = enum_item_info.Value.item_cnt - (10 * (slot_cnt-1));
						m_data = new cCostumeEnchantController.tMaterialData(enum_item_info.Value.item_no, enum_item_info.Value.item_info_no, enum_item_info.Value.item_grade, remain_cnt);
					}
					break;
				case 2:
					if (j < (slot_cnt -1)) {
						m_data = new cCostumeEnchantController.tMaterialData(enum_item_info.Value.item_no, enum_item_info.Value.item_info_no, enum_item_info.Value.item_grade, 5);
					}
					else {
						int remain_cnt = enum_item_info.Value.item_cnt - (5 * (slot_cnt-1));
						m_data = new cCostumeEnchantController.tMaterialData(enum_item_info.Value.item_no, enum_item_info.Value.item_info_no, enum_item_info.Value.item_grade, remain_cnt);
					}
					break;
				case 3:
					if (j < (slot_cnt -1)) {
						m_data = new cCostumeEnchantController.tMaterialData(enum_item_info.Value.item_no, enum_item_info.Value.item_info_no, enum_item_info.Value.item_grade, 2);
					}
					else {
						int remain_cnt = enum_item_info.Value.item_cnt - (2 * (slot_cnt-1));
						m_data = new cCostumeEnchantController.tMaterialData(enum_item_info.Value.item_no, enum_item_info.Value.item_info_no, enum_item_info.Value.item_grade, remain_cnt);
					}
					break;
				default: // ³ª¸ÓÁö´Â 1°³ ½½·Ô¾¿ »ç¿ë
					m_data = new cCostumeEnchantController.tMaterialData(enum_item_info.Value.item_no, enum_item_info.Value.item_info_no, enum_item_info.Value.item_grade, 1);
					break;
				}

				if (m_data != null)
					new_material_list.Add(m_data);
			}
		}

		// ÀÎº¥Åä¸® ¸®½ºÆ® ÃÊ±âÈ­ 
		for (int i=0; i<mItemMaterials.Length; ++i)
		{
			if (mItemMaterials[i] == null)
				continue;
			
			mItemMaterials[i].SetData(null);
		}

		// ÀÎº¥Åä¸® ¸®½ºÆ® ÀçÁ¶Á¤ 
		for (int i=0; i<new_material_list.Count; i++)
		{
			if (mItemMaterials[i] == null)
				continue;
			
			cItemInfo item_info = GlobalData.Instance.UserInfo.GetItem(new_material_list[i].item_no);
			if (item_info == null)
				continue;
			
			mItemMaterials[i].SetData(item_info, new_material_list[i].item_cnt);
		}
	}

	//=================================================================================
	// Gage Control
	//=================================================================================



	void Update()
	{
		// The gauge runs only while isProgress is set, which ieEnchantMatRemove sets and
		// AfterStrengthEffect clears.
		if (isProgress == true)
		{
			GageProgressing();
		}
	}

	private void PreGageProgressing()
	{
		if (PreProAcc >= 1f)
		{
			PreProAcc = mMyCostume.CostumeEnchantData.GetPreEnchantExpValue();
			isPreProgress = false;
			return;
		}
		PreProAcc = PreProAcc + 0.05f;

		// °ÔÀÌÁö.
		mSliderpreUpLevel.value = mMyCostume.CostumeEnchantData.GetPreEnchantExpValue() * PreProAcc;
	}

	/// <summary>
	/// One gauge frame; while isWaitProgress is set the bar holds still. A full bar below the final
	/// level triggers a level-up and restarts from 0; at the final level it starts
	/// AfterStrengthEffect, which clears isProgress so it starts once. Going from +2 to +4, the bar
	/// fills to 1 twice (step 3, then 4) and then fills to the final fraction.
	/// </summary>
	private void GageProgressing()
	{
		if (isWaitProgress == true)
			return;

		// ¸¸Å»àì
		if (ProAcc >= 1f) { 
			// +1 °­È­ ±îÁö´Â
			if (mStepStrengthLev < mMyCostume.enchant_cnt) {
				NextStrengthLevUpPlay ();
			} else {
				//ÃÖÁ¾µ¿ÀÛ
				StartCoroutine (AfterStrengthEffect ());
			}
		} else {
			//ÁøÇà
			ProgressPlaying();
		}
	}

	/// <summary>
	/// SetAccelator returns this frame's fill before advancing ProAcc, and the success checks and
	/// the slider all use that same value.
	/// </summary>
	private void ProgressPlaying()
	{
		float per = SetAccelator ();
		SetSuccessPreGage ();
		StartCoroutine (SuccessEffectPlay (per));
		SetSlider (per);

	}

	/// <summary>
	/// Below the final level the main slider just follows per. At the final level, once per reaches
	/// the costume's actual exp fraction, the slider is clamped to it and ProAcc is forced to 1, so
	/// the next frame ends playback.
	/// </summary>
	private void SetSlider(float per)
	{
		// 5°­µµ ´Ü°èÀ§
		if (mStepStrengthLev < mMyCostume.enchant_cnt) {
			mSliderUpLevel.value = per;
		} else {
			// For a big or super big result the preview bar moves once, after the normal success
			// effect is up and while no pause is running.
			if (mSuccessResult != NORMAL_SUCCESS && !isBigSuccessPreBarSetting && isNormalSuccessActive && !isWaitProgress) {
				SetBigOrSuperBigPreGage();
				isBigSuccessPreBarSetting = true;
			}

			if (per >= mMyCostume.CostumeEnchantData.GetEnchantExpValue()) { 
				mSliderUpLevel.value = mMyCostume.CostumeEnchantData.GetEnchantExpValue();
				ProAcc = 1f;
				ShowSuccessType();
			} else {
				mSliderUpLevel.value = per;
			}
		}
	}

	/// <summary>
	/// Step per frame is 0.025 * Factor * deltaTime * 100. At 60 frames per second with Factor 0.5
	/// the first step is about 0.021, and since Factor rises 0.05 each frame, later steps grow.
	/// </summary>
	private float SetAccelator()
	{
		float per = 1f * ProAcc;
		//ÃÊ±â°¡¼Ó.
		ProAcc = ProAcc + (0.025f * Factor * (Time.deltaTime*100f));
		Factor += 0.05f;
		return per;
	}

	/// <summary>
	/// Started every gauge frame, but acts only when the animated level equals the predicted level,
	/// per has reached the predicted fraction or the level is 5, and the normal effect is not yet
	/// shown. For a big or super big result below level 5 it pauses the gauge for 0.8 seconds,
	/// restarts acceleration at 0.5 and then moves the preview bar.
	/// </summary>
	private IEnumerator SuccessEffectPlay(float per)
	{
		if (mStepStrengthLev == mSucStrengthLev) 
		{
			if(per >= mMyCostume.CostumeEnchantData.GetSuccessEnchantExpValue(mSucStrengthLev, mSucStrengthExp) || mStepStrengthLev == 5)
			{
				// ´ë¼º°ø
				if (!isNormalSuccessActive)
				{
					mSuccessPlay.SetActive(true);
					isNormalSuccessActive = true;
					StartCoroutine (StartAnimation());

					if (mSuccessResult != NORMAL_SUCCESS && mStepStrengthLev != 5) 
					{
						isWaitProgress = true;
						Factor = 0.5f;
						yield return new WaitForSeconds (0.8f);
						isWaitProgress = false;
						
						SetBigOrSuperBigPreGage ();
					}
				}
			}
		}
	}

	/// <summary>
	/// Below the final level the preview bar is shown full; at the final level it shows the
	/// costume's actual exp fraction.
	/// </summary>
	private void SetBigOrSuperBigPreGage()
	{
		if (mStepStrengthLev < mMyCostume.enchant_cnt) {
			mSliderpreUpLevel.value = 1f;
		} else if (mStepStrengthLev == mMyCostume.enchant_cnt) {
			mSliderpreUpLevel.value = mMyCostume.CostumeEnchantData.GetEnchantExpValue ();
		}
	}

	/// <summary>
	/// Once per playback, when the animated level reaches the predicted level, the preview bar is
	/// set to the predicted fraction.
	/// </summary>
	private void SetSuccessPreGage()
	{
		// ¼º°øÆÈÀÚ : ÇöÀç°­È­·¹º§ == ´ãÀº¾ÆÀÌÅÛ »Ñ·È´µ¥ ¸ÓÇÔ
		if (mStepStrengthLev == mSucStrengthLev && !isNormalPreBarSetting) {
			mSliderpreUpLevel.value = mMyCostume.CostumeEnchantData.GetSuccessEnchantExpValue(mSucStrengthLev, mSucStrengthExp);
			isNormalPreBarSetting = true;
		}
	}

	/// <summary>
	/// For big or super big, swaps the normal success object for that set and replays the success
	/// animation; resetting mSuccessResult afterwards stops SetSlider from moving the preview bar
	/// again.
	/// </summary>
	private void ShowSuccessType()
	{
			switch (mSuccessResult) {
			case BIG_SUCCESS:
				isNormalSuccessActive = false;
				mSuccessPlay.SetActive (false);

				for (int i=0; i<mBigSuccessPlay.Length; ++i)
				{
					mBigSuccessPlay[i].SetActive (true);
				}




				StartCoroutine (StartAnimation());
				break;

			case SUPER_BIG_SUCCESS:
				isNormalSuccessActive = false;
				mSuccessPlay.SetActive (false);

				for (int i=0; i<mSuperBigSuccessPlay.Length; ++i)
				{
					mSuperBigSuccessPlay[i].SetActive (true);
				}


				StartCoroutine (StartAnimation());
				break;
		}

		mSuccessResult = NORMAL_SUCCESS;
	}

	/// <summary>
	/// Level-up step: replays the level-up effect, advances the animated level and empties the bar.
	/// </summary>
	private void NextStrengthLevUpPlay()
	{
		ShowStrengthLevUpEffect ();
		mStepStrengthLev = mStepStrengthLev + 1;
		ProAcc = 0f;
	}

	/// <summary>
	/// Ends playback: ProAcc keeps the final fraction as the next run's start, flags and Factor are
	/// cleared and doReset reverts the preview. After one second the lock taken in
	/// EnchantCostumePlay is released, the completion callback runs once and is cleared, and the
	/// success objects are hidden.
	/// </summary>
	private IEnumerator AfterStrengthEffect()
	{
		ProAcc = mMyCostume.CostumeEnchantData.GetEnchantExpValue ();
		isProgress = false;
		isNormalSuccessActive = false;
		isNormalPreBarSetting = false;
		isBigSuccessPreBarSetting = false;
		Factor = 0.5f;
		doReset ();
		
		yield return new WaitForSeconds (1f);

		ScreenLock.Instance.UnLock ();

		if (ProgressCompleteCallback != null) {
			ProgressCompleteCallback.Invoke ();
			ProgressCompleteCallback = null;
		}

		SuccessPlayDiabled ();
	}

	private void ShowStrengthLevUpEffect()
	{
		// Turning it off and then on restarts the effect even when it is already active.
		mLevUpEffect.SetActive (false);
		mLevUpEffect.SetActive (true);
	}

	private void SuccessPlayDiabled()
	{
		mSuccessPlay.SetActive (false);
		
		for (int i=0; i<mBigSuccessPlay.Length; ++i)
		{
			mBigSuccessPlay [i].SetActive (false);
			mSuperBigSuccessPlay [i].SetActive (false);
		}
	}

	//=================================================================================
	// Cost
	//=================================================================================

	private void updateCost()
	{
		// pre¹Ù
		float pre_level_unit = mMyCostume.CostumeEnchantData.GetPreEnchantExpValue();
		mSliderpreUpLevel.value = pre_level_unit;
		ActiveSliderPreUpLevelDepthOver(true);
		
		// Predicted level comes from the preview's absolute exp via GetStrengthenLevel.
		mSucStrengthExp = mMyCostume.CostumeEnchantData.GetPreNextEnchantExpByAbs ();
		mSucStrengthLev = GetStrengthenLevel (mSucStrengthExp);

		int[][] material_list = cCostumeManager.Instance.CostumeEnchant.GetMaterialListToArray();
		// Cost is based on the materials the controller currently holds.
		int pre_cost = mMyCostume.CostumeEnchantData.GetEnchantCost(material_list);
		mLblUpgradeCost.text = Util.getValueWithCommaToString(pre_cost);

		int pre_str_lev;
		// The display caps the predicted level at 5: a prediction of 7 shows "+5" and "50%)".
		if (mSucStrengthLev > 5)
		{
			pre_str_lev = 5;
		}
		else
		{
			pre_str_lev = mSucStrengthLev;
		}

		mLblnextUpLevel.text = "+" + pre_str_lev;
		mLblnextCapaPer.text = (pre_str_lev * 10).ToString () + "%)";

		mLblUpExp.text	= GetPreStrengthenExpDesc();
	}

	//=================================================================================
	// Button
	//=================================================================================
	public void doReset()
	{
		heromat_count = 0;
		// Reverts the preview exp first, so the prediction recomputed below falls back to the
		// current state.
		mMyCostume.CostumeEnchantData.doBackPreNextExp ();
		
		mSucStrengthExp = mMyCostume.CostumeEnchantData.GetPreNextEnchantExpByAbs ();
		mSucStrengthLev = GetStrengthenLevel (mSucStrengthExp);
		
		float pre_level_unit = mMyCostume.CostumeEnchantData.GetPreEnchantExpValue();

		mSliderpreUpLevel.value = pre_level_unit;
		ActiveSliderPreUpLevelDepthOver(true);
		
		PreProAcc = mMyCostume.CostumeEnchantData.GetPreEnchantExpValue();


		// Cost is requested with no material list, matching the empty controller after the reset
		// below.
		mLblUpgradeCost.text = Util.getValueWithCommaToString(mMyCostume.CostumeEnchantData.GetEnchantCost(null));
		
		for (int i=0; i<mItemMaterials.Length; ++i)
		{
			if (mItemMaterials[i].ItemInfo != null)
			{
				mItemMaterials[i].Reset();
			}
		}

		// ÀÎÃ¦Æ® Àç·á ¸®¼Â. 
		cCostumeManager.Instance.CostumeEnchant.Reset();

		// Runs last so the labels show the reverted state.
		UpdateShow ();
	}

	/// <summary>
	/// With false, or when PreUpCnt is zero or less, only the main slider shows, and the overflow
	/// slider and level-up effect are hidden. With PreUpCnt 1 the overflow slider shows the
	/// level-up fraction, and the main slider stays visible only while that fraction is below the
	/// current one; at 2 or more the main slider is hidden.
	/// </summary>
	private void ActiveSliderPreUpLevelDepthOver(bool tf)
	{
		bool is_true = true;
		if (tf == false) 
		{
			mSliderUpLevel.gameObject.SetActive(true);
			mLevUpEffect.SetActive(false);
			mSliderpreUpLevelDepthOver.gameObject.SetActive(false);
		}
		else if (tf == is_true) 
		{
			//preUpÄ«¿îÆ® 1ÀÌ»ó
			if (mMyCostume.CostumeEnchantData.PreUpCnt <=0) 
			{
				mSliderUpLevel.gameObject.SetActive(true);
				mLevUpEffect.SetActive(false);
				mSliderpreUpLevelDepthOver.gameObject.SetActive(false);
			} 
			else if (mMyCostume.CostumeEnchantData.PreUpCnt == 1)
			{
				float curr_level_unit = mMyCostume.CostumeEnchantData.GetEnchantExpValue();
				float pre_level_unit = mMyCostume.CostumeEnchantData.GetPreEnchantExpValueByLevUp();
				
				if (pre_level_unit < curr_level_unit) 
				{
					mSliderUpLevel.gameObject.SetActive(true);
				}
				else 
				{
					mSliderUpLevel.gameObject.SetActive(false);
				}
				
				mSliderpreUpLevelDepthOver.gameObject.SetActive(true);
				SetPreUpSliderColor();
				
				float pre_level_unit1 = mMyCostume.CostumeEnchantData.GetPreEnchantExpValueByLevUp();
				mSliderpreUpLevelDepthOver.value = pre_level_unit1;
			}
			else 
			{
				mSliderUpLevel.gameObject.SetActive(false);
				
				mSliderpreUpLevelDepthOver.gameObject.SetActive(true);
				SetPreUpSliderColor();
				
				float pre_level_unit = mMyCostume.CostumeEnchantData.GetPreEnchantExpValueByLevUp();
				mSliderpreUpLevelDepthOver.value = pre_level_unit;
			}
		}
	}

	/// <summary>
	/// Picks a background and foreground colour pair by PreUpCnt; each count's foreground is reused
	/// as the next count's background, and 4 or more share the last pair. At 0 the background is
	/// hidden.
	/// </summary>
	private void SetPreUpSliderColor()
	{
		switch (mMyCostume.CostumeEnchantData.PreUpCnt)
		{
			case 0:
				mPreUpBackGround.gameObject.SetActive(false);
				break;
				
			case 1:
				mPreUpBackGround.gameObject.SetActive(true);
				mPreUpBackGround.color = new Color(0.2f,0.941176471f,0.482352941f);
				mPreUpForeGround.color = new Color(0.058823529f,0.960784314f,1f);
				break;
				
			case 2:
				mPreUpBackGround.gameObject.SetActive(true);
				mPreUpBackGround.color = new Color(0.058823529f,0.960784314f,1f);
				mPreUpForeGround.color = new Color(0.098039216f,0.537254902f,0.972549f);
				break;
				
			case 3:
				mPreUpBackGround.gameObject.SetActive(true);
				mPreUpBackGround.color = new Color(0.098039216f,0.537254902f,0.972549f);
				mPreUpForeGround.color = new Color(0.803921569f,0.215686275f,0.972549f);
				break;

			default:
				mPreUpBackGround.gameObject.SetActive(true);
				mPreUpBackGround.color = new Color(0.803921569f,0.215686275f,0.972549f);
				mPreUpForeGround.color = new Color(0.949019608f,0.203921569f,0.203921569f);
				break;
		}
	}

	/// <summary>
	/// Checks in order: enough gold for the cost of the current materials, else the gold charge
	/// popup; at least one material, else a notice; then the warning popup, whose OK runs
	/// QueryCostumeEnchant.
	/// </summary>
	private void OnEnchantCostume()
	{
		// °ñµå È®ÀÎ!
		if (GlobalData.Instance.UserInfo.mGold < mMyCostume.CostumeEnchantData.GetEnchantCost(cCostumeManager.Instance.CostumeEnchant.GetMaterialListToArray()))
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
			return;
		}
		else if (cCostumeManager.Instance.CostumeEnchant.GetTotalMaterialItemCount() <= 0)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NOT_HERO_UPGRADE_BY_NONE_MATERIAL"));
			return;
		}

		ShowPopupHeroUpgradeWarning(false);
	}
	
	private void ShowPopupHeroUpgradeWarning(bool is_three_grade_over)
	{
		GameObject obj = LocalDefine.GetPopupPrefab("Popup_HeroUpgrade_Warning");
		GameObject player = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, obj);

		cUIAskHeroUpgradeWarning popup = player.GetComponent<cUIAskHeroUpgradeWarning>();
		popup.SetData(is_three_grade_over, cUIAskHeroUpgradeWarning.EWarningType.CostumeEnchant);
		popup.clickOk = QueryCostumeEnchant;
	}

	private void QueryCostumeEnchant()
	{
		// The network lock is released here only on failure; on success it stays on.
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = (is_success) => {
			if (is_success)
			{
			}
			else
			{ 
				ScreenLock.Instance.UnLock(); 
			}
		} ;
	}

	/// <summary>
	/// Server response handler. On a non-200 status, a global error continues the queue with 0 at
	/// once; other errors first show a popup and continue with 0 when it is closed. On success it
	/// applies enchant count, gold and item counts from the JSON, empties the controller, starts
	/// playback and continues with 1.
	/// </summary>
	private void ResulteEnchantCostume(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int wStatus = res.Status;
		if (wStatus != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
				return;
			}

			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate() {
				next_step_callback(0);
			};
			
			return; 
		}

		// The back button stays disabled until the callback built in EnchantCostumePlay turns it
		// on again.
		mButtonBack.GetComponent<BoxCollider> ().enabled = false;

		JsonData m_Result = res.ResultJson;
		
		int costume_no = (int) m_Result["costume_no"];
		int enchant_cnt = (int) m_Result["enchant_cnt"];
		int use_gold = (int) m_Result["use_gold"];
		int after_gold = (int) m_Result["current_gold"];
		int result = (int) m_Result["result"];

		tCostumeData costume_data = cCostumeManager.Instance.GetMyCostume(costume_no);
		// The old count is kept before being overwritten so playback can start from it; if the
		// costume isn't found, old and new are equal and no level-up steps play.
		int pre_enchant_cnt = enchant_cnt;
		if (costume_data != null)
		{
			pre_enchant_cnt = costume_data.enchant_cnt;
			costume_data.enchant_cnt = enchant_cnt;
		}
		
		// Gold is replaced by current_gold only when some gold was spent.
		if (use_gold > 0)
		{
			GlobalData.Instance.UserInfo.mGold = after_gold;
		}
		 
		JsonData used_item_list = m_Result["used_item_list"];
		for (int i=0; i<used_item_list.Count; ++i)
		{
			int item_no	  = (int) used_item_list[i]["item_no"];
			int item_cnt  = (int) used_item_list[i]["item_cnt"];
			cItemInfo item_info = GlobalData.Instance.UserInfo.GetItem(item_no);
			// Counts are set to the server's remaining value, not decremented here.
			item_info.mCount = item_cnt;
		}

		// ÀÎº¥Åä¸® ¸ñ·Ï clear 
		cCostumeManager.Instance.CostumeEnchant.Reset();

		// ÀÎÃ¦Æ® °á°ú Ç¥½Ã ¹æ¹ý ¼³Á¤.
		EnchantCostumePlay(result, pre_enchant_cnt, enchant_cnt);

		// pre¹Ù
		ActiveSliderPreUpLevelDepthOver(false);

		cUIRootPopup.checkAchieveAlert();
		next_step_callback( 1 );
	}

	private void EnchantCostumePlay(int result, int pre_enchant_cnt, int curr_enchant_cnt)
	{
		// This lock is released by AfterStrengthEffect at the end of playback.
		ScreenLock.Instance.LockWithoutImg();

		mSuccessResult = result;
		mStepStrengthLev = pre_enchant_cnt;

		// Setting the drag amount to 1 and then 0 returns the material scroll to its start before
		// the slots empty.
		mHeroMatScroll.SetDragAmount (0, 1, false);
		mHeroMatScroll.SetDragAmount (0, 1, true);
		mHeroMatScroll.SetDragAmount (0, 0, false);
		mHeroMatScroll.SetDragAmount (0, 0, true);

		StartCoroutine (ieEnchantMatRemove(pre_enchant_cnt, curr_enchant_cnt, () => {
			mButtonBack.GetComponent<BoxCollider>().enabled = true;

			// At +5 or above, the screen resets and closes its parent popup.
			if (curr_enchant_cnt >= 5)
			{
				doBack();
			}
		}));
	}

	//***************************************************************
	// ÃÊÁ¦°øÄ¡ °è»ê.
	//***************************************************************

	private int GetStrengthenRemainExp()
	{
		// Threshold for the predicted level; at 5 or above it uses the level minus one, so a
		// prediction of 5 reads level 4's threshold and 7 reads level 6's.
		int next_exp = 0;
		if (mSucStrengthLev < 5)
		{
			next_exp = GameData.Instance.mLevelUpExp.GetStrenthenExp (mSucStrengthLev, mCostumeData.enchant_exp_rate, mCostumeData.grade);
		}
		else
		{
			next_exp = GameData.Instance.mLevelUpExp.GetStrenthenExp (mSucStrengthLev - 1, mCostumeData.enchant_exp_rate, mCostumeData.grade);
		}
		return next_exp;
	}

	/// <summary>
	/// Returns the first level from 0 to 8 whose threshold exceeds exp, or 9 when exp reaches all
	/// nine; e.g. exp at or above the level 0 and 1 thresholds but below level 2's returns 2.
	/// </summary>
	private int GetStrengthenLevel(int exp)
	{
		int lev;
		int n_exp;
		
		for (lev=0; lev<9; lev++)
		{
			n_exp = GameData.Instance.mLevelUpExp.GetStrenthenExp (lev, mCostumeData.enchant_exp_rate, mCostumeData.grade);
			if( exp < n_exp ) { return lev; } 
		}
		
		return 9;
	}

	private delegate void CostumeEnchantLayoutDelegate();
	private CostumeEnchantLayoutDelegate CostumeEnchantPlayCallback;
	/// <summary>
	/// Set at the end of ieEnchantMatRemove and run once by AfterStrengthEffect.
	/// </summary>
	private CostumeEnchantLayoutDelegate ProgressCompleteCallback;
	/// <summary>
	/// Plays material consumption: the back key is ignored, each filled slot in order gets its
	/// effect and is emptied 0.25 seconds apart, and after one more second the gauge starts.
	/// </summary>
	private IEnumerator ieEnchantMatRemove(int pre_enchant_cnt, int curr_enchant_cnt, CostumeEnchantLayoutDelegate Callback=null)
	{
		CostumeEnchantPlayCallback = Callback;
		bool mustNextMatPlay = true;
		
		if (mCostumeEnchantParent != null)
			mCostumeEnchantParent.IgnoreBackKey = true;
		
		for(int i=0; i<mItemMaterials.Length; i++)
		{
			if (mItemMaterials[i].ItemInfo == null)
				continue;
			
			// The effect coroutine runs on its own, so effects of several slots overlap.
			StartCoroutine(ActiveMaterialEffect(i));
			
			material_no_list.Remove(mItemMaterials[i].ItemInfo.mItemNo);
			mItemMaterials[i].SetData(null);
			
			yield return new WaitForSeconds(0.25f);
			
			if (i+1 >= mItemMaterials.Length)
				break;
			
			// 5¹øÂ° ¼¼·Î¿­ Ãâ·Â
			if (mustNextMatPlay && i >= 5 && mItemMaterials[i+1].ItemInfo != null)
			{
				yield return new WaitForSeconds(1f);
				mustNextMatPlay = false;
				
				for (int z=1; z<21; z++)
				{
					mHeroMatScroll.SetDragAmount (0, (float)z/20, false);
					mHeroMatScroll.SetDragAmount (0, (float)z/20, true);
					yield return new WaitForSeconds(0.000000001f);
				}
			}
		}
		
		yield return new WaitForSeconds (1f);
		
		// ProgressCompleteCallback is assigned in this same step, before Update can run the gauge,
		// so AfterStrengthEffect finds it set.
		isProgress = true;
		mActor.Victory (false);    // °æÇèÄ¡ °ÔÀÌÁö ½ºÆ®·¹ÀÌÆ® ½ÃÀÛ.
		
		
		ProgressCompleteCallback = () => {
			mHeroMatScroll.SetDragAmount (0, 0, false);
			mHeroMatScroll.SetDragAmount (0, 0, true);

			if ( (pre_enchant_cnt) != curr_enchant_cnt) {
			}
			
			// The back key is restored only when a callback was given.
			if (Callback != null) {
				Callback();
				
				if (mCostumeEnchantParent != null)
					mCostumeEnchantParent.IgnoreBackKey = false;
			}

		};
	}

	private void SoundMaterialPlay()
	{
		ESoundManager.Instance.Play(1781);
	}

	private void SoundMaterial2Play()
	{
		ESoundManager.Instance.Play(1832);
	}

	/// <summary>
	/// Per-slot effect: shows the slot's effect with a sound, and after 1.2 seconds tints the
	/// actor, hides the effect, plays a second sound and spawns a hit effect that is destroyed 1.5
	/// seconds later. index is used for MaterialEffect and mInchantBombEffect, so both need an
	/// entry for each slot.
	/// </summary>
	private IEnumerator ActiveMaterialEffect(int index)
	{
		SoundMaterialPlay ();

		MaterialEffect[index].SetActive (true);

		yield return new WaitForSeconds (1.2f);

		mActor.StartCoroutine (mActor.HitColorChange (new Color (0.55f,0.55f,0.55f)));
		MaterialEffect [index].SetActive (false);
		SoundMaterial2Play ();
		mInchantBombEffect [index] = MakeEffect ("ui_cha_inchant_hit2", mEffectCamera.gameObject, mUpgradeEffectPos, 0,0,0);

		yield return new WaitForSeconds (1.5f);

		if (mInchantBombEffect [index] != null) 
		{
			Destroy (mInchantBombEffect [index]);
		}
	}
	
	public void ActiveSelectHeroBaseBtn(bool tf)
	{
		mBtnSelectHeroBase.SetActive(tf);
	}

	/// <summary>
	/// Replaces the preview actor; the old one is destroyed first, and a null costume leaves no new
	/// actor. The new actor is parented to ActorPos at scale 360, turned 160 degrees about Y and
	/// put on ActorPos's layer. It also gets a collider and UIForwardEvents, so clicks, presses and
	/// drags reach this component's OnClick and OnDrag.
	/// </summary>
	private void makeActor(DataFormHero hero_data, DataFormCostume costume_data, GameObject ActorPos)
	{
		if (mActor != null) {
			Destroy(mActor.gameObject);
		}
		
		cActorManager actor_manager = cActorManager.Instance;

		if (costume_data == null)
		{
			return;
		}

		actor_manager.LoadActorImmediately(hero_data, cHeroInfo.EBossType.Normal, costume_data.costume_info_no);
		mActor = actor_manager.MakeActor(hero_data, cHeroInfo.EBossType.Normal, costume_data.costume_info_no, true);

		if( mActor != null ) {
			mActor.SetBattleView(null);
			mActor.transform.parent = ActorPos.transform;
			mActor.transform.localPosition = Vector3.zero;
			mActor.transform.localScale = new Vector3(360f, 360f, 360f);
			mActor.transform.localEulerAngles = new Vector3(0f,160.0f,0f);
			
			NGUITools.SetLayer(mActor.gameObject, ActorPos.layer);
			
			// ÂüÁ¶
			
			cHeroInfo info = new cHeroInfo(-1, hero_data);
			mActor.SetActorInfo(info);
			
			GlobalData.TempSetScalePlacement(mActor);
			GlobalData.SetHeroDefaultShader(mActor);
			GlobalData.TempSetUseLightProbes(mActor, false);
			
			UIForwardEvents fe = mActor.gameObject.AddComponent<UIForwardEvents>();
			fe.target = gameObject;
			fe.onClick = fe.onPress = fe.onDrag = true;
			
			BoxCollider col = mActor.gameObject.AddComponent<BoxCollider>();
			col.center = new Vector3(0f, 1.0f, 0f);
			col.size = new Vector3(1f, 1.6f, 1f);
			
			// Victory is called only when MakeActor returns an actor.
			mActor.Victory(false);
		}
	}

	public void removeActor()
	{
		if( mActor != null ) {
			Destroy(mActor.gameObject);
			mActor = null;
		}
	}

	public void OnDrag(Vector2 delta)
	{
		// Rotates the actor's parent about the down axis by the horizontal drag, in degrees.
		mHeroDetailPos.transform.Rotate(Vector3.down, delta.x);
	}

	public void OnClick()
	{
		mActor.randomAction();
	}

	private void doBack()
	{
		// Clears materials and preview before the parent popup closes.
		doReset();

		if (mCostumeEnchantParent != null)
		{
			mCostumeEnchantParent.ClosePopup();
		}
	}

	//***************************************					
	// Effect
	//***************************************
	private GameObject MakeEffect(string Eff_Name, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z)
	{
		// Instantiates an active copy of the named effect template on _layerObj's layer, under
		// _ParentObj at the given local position, with shadows turned off.
		GameObject origin = cEffectManager.GetEffect(Eff_Name);
		GameObject newObj = Instantiate(origin) as GameObject;
		newObj.SetActive(true);
		NGUITools.SetLayer(newObj, _layerObj.layer);
		newObj.transform.parent = _ParentObj.transform;
		newObj.transform.localPosition = new Vector3(_x,_y,_z);
		
		Util.offShadows(newObj);
		
		return newObj;
	}

	private AnimationState mCurrentAnimationState;

	/// <summary>
	/// Stops and replays the success clip on mSuccessParent from its start, then waits for the
	/// clip's length.
	/// </summary>
	private IEnumerator StartAnimation() {
		
		string anim_name = GetAnimationName ();
		
		AnimationClip clip = mSuccessParent.GetComponent<Animation>().GetClip(anim_name);
		mSuccessParent.GetComponent<Animation>().Stop();
		mSuccessParent.GetComponent<Animation>().Play(anim_name);
		mCurrentAnimationState = mSuccessParent.GetComponent<Animation>()[anim_name];
		yield return new WaitForSeconds(clip.length);
	}

	string GetAnimationName() {
		return "success_ani";
	}
}
