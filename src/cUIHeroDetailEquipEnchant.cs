/*
 * Drives the equipment enchant panel: a base item is chosen from a slide-out list of every owned
 * item, up to five material items are toggled into slots, and the gold cost and per-material
 * success rates are recomputed on each change. setData fills the base view and setData_NoneBase
 * clears it, and both rebuild the base list. insertEquipMaterial and doMatEquipItem edit the three
 * parallel five-slot arrays, keeping slot icons and check marks in step. doEnchant validates, then
 * QueryEquipEnchant sends the request and ResulteEnchant applies the server result to the user's
 * gold and items before showing the result popup, which receives setData to refresh this panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Serializable so the grid and stat labels can be assigned as one nested group in the Unity
/// inspector.
/// </summary>
[Serializable]
public class cUIEquipStatusCollection
{
	public UIGrid grid_root;

	public UILabel lbl_STR;
	public UILabel lbl_DEF;
	public UILabel lbl_HP;
	public UILabel lbl_DEX;
	public UILabel lbl_INT;

	public UILabel[] lbl_Additive;
	public UILabel[] lbl_ExtraAdditive;
}

public class cUIHeroDetailEquipEnchant : MonoBehaviour
{
	public UIImageButton mBase;
	public UILabel mBaseName;
	public UISprite mBaseGrade;
	public UILabel mBaseEnchant;
	public GameObject mBaseRare;
	public UILabel SpecialType;
	
	public UILabel mDescName;

	public GameObject mSlot1;
	public GameObject mEmpty1;
	public GameObject mSlot2;
	public GameObject mEmpty2;

	public GameObject EmperorSlot;
	public GameObject EmperorEmpty;

	public UISprite mTargetEquip;

	/// <summary>
	/// mMaterialEquip, mEquipMaterial and mEquipMat_Item are parallel by slot index: the icon
	/// widgets, the chosen material item, and the list entry whose check mark shows it is chosen.
	/// </summary>
	public cUIEquipIcon[] mMaterialEquip = new cUIEquipIcon[5];
	public cEquipInfo[] mEquipMaterial = new cEquipInfo[5];
	public cEquipChoice_New[] mEquipMat_Item = new cEquipChoice_New[5];

	public UILabel NextGradeValue;
	public UILabel BonusRate;

	public UILabel Gold;
	public UILabel Status;
	public UILabel NextStatusValue;

	public UILabel CapacityPercent;
	public UILabel NextCapacityPercent;

	public UILabel mLblGoldcost;

	public GameObject mBaseListParent;
	public UIButton mBaseListButton;
	public UISprite mBaseListMark;
	public UIDraggablePanel2 mBaseScrollView;

	public UILabel mVIPBonusRate;

	//--------------[HideInInspector]----------------

	[HideInInspector]
	public cPopupHeroDetailEquip mEquipMain;
	private cEquipInfo mEquipBase;
	private cHeroDetail mMain;

	/// <summary>
	/// True while the base list is slid into view; doOpenEquipBase flips it on each call.
	/// </summary>
	private bool IsOpenEquipBaseList = false;
	private List<cEquipInfo> mList;
	private cEquipBaseList[] mEquipBaseList;

	[HideInInspector]
	public cEquipInfo mTempEquipBase = null;

	/// <summary>
	/// Last cost from updateCost, passed to the result popup as totalCostGold.
	/// </summary>
	private int mTotalCostGold;

	/// <summary>
	/// Starts with the target icon and every socket marker hidden and all material slots blank, so
	/// nothing shows before a base is set.
	/// </summary>
	void Awake()
	{
		mTargetEquip.gameObject.SetActive(false);
		mTargetEquip.spriteName = string.Empty;

		mSlot1.SetActive(false);
		mSlot2.SetActive(false);
		EmperorSlot.SetActive(false);

		mEmpty2.SetActive(false);
		mEmpty1.SetActive(false);
		EmperorEmpty.SetActive(false);

		SetMaterialEmpty();
	}

	/// <summary>
	/// Number of list entries recorded into mEquipBaseList; reset by MakeEquipBaseList.
	/// </summary>
	private int mEquipBaseCount = 0;

	/// <summary>
	/// Puts the panel into the "no base chosen" state and slides the base list open. ResetUI is a
	/// coroutine that waits for end of frame, so the labels are cleared after this call returns,
	/// not before the list is rebuilt.
	/// </summary>
	public void setData_NoneBase(cPopupHeroDetailEquip equip_main = null)
	{
		if (equip_main != null)
		{
			mEquipMain = equip_main;
			equip_main.mBackGroundObj.SetActive(true);
		}

		mEquipBase = null;
		StartCoroutine(ResetUI());

		MakeEquipBaseList();
		doOpenEquipBase();

		SetMaterialEmpty();
	}

	/// <summary>
	/// Nulls every chosen material and hides the widgets of every slot icon; the check marks in
	/// mEquipMat_Item are left alone.
	/// </summary>
	public void SetMaterialEmpty()
	{
		if (mEquipMaterial == null)
			return;

		for (int i = 0; i < mEquipMaterial.Length; ++i)
		{
			mEquipMaterial[i] = null;
		}

		for (int i = 0; i < mMaterialEquip.Length; ++i)
		{
			_setMaterialNone(mMaterialEquip[i]);
		}
	}

	/// <summary>
	/// Hides every part of one slot icon; each widget is null-checked so partly wired icons are
	/// tolerated.
	/// </summary>
	void _setMaterialNone(cUIEquipIcon _icon)
	{
		if (_icon == null)
			return;

		if (_icon.mMatIcon != null)
		{
			_icon.mMatIcon.gameObject.SetActive(false);
			_icon.mMatIcon.spriteName = string.Empty;
		}

		if (_icon.mEmpty1 != null)
			_icon.mEmpty1.SetActive(false);
		if (_icon.mEmpty2 != null)
			_icon.mEmpty2.SetActive(false);
		if (_icon.EmperorEmpty != null)
			_icon.EmperorEmpty.SetActive(false);

		if (_icon.mSlot1 != null)
			_icon.mSlot1.SetActive(false);
		if (_icon.mSlot2 != null)
			_icon.mSlot2.SetActive(false);
		if (_icon.EmperorSlot != null)
			_icon.EmperorSlot.SetActive(false);

		if (_icon.mMatGrade != null)
			_icon.mMatGrade.gameObject.SetActive(false);

		if (_icon.mMatEnchant != null)
			_icon.mMatEnchant.gameObject.SetActive(false);

		if (_icon.mMatRare != null)
			_icon.mMatRare.SetActive(false);

		if (_icon.mMatSuccessRate != null)
			_icon.mMatSuccessRate.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows material _idx in its slot. Needs mEquipBase to be set, because the success rate comes
	/// from the base's rate for the material's grade minus addRandRate; e.g. 60 and 5 would display
	/// "55%". Socket markers follow the same rules as the base view.
	/// </summary>
	void SetMaterialData(int _idx)
	{
		if (mEquipMaterial[_idx] == null)
			return;

		mMaterialEquip[_idx].mMatIcon.gameObject.SetActive(true);
		mMaterialEquip[_idx].mMatIcon.spriteName = mEquipMaterial[_idx].getIcon();

		mMaterialEquip[_idx].mMatGrade.gameObject.SetActive(true);
		mMaterialEquip[_idx].mMatGrade.enabled = true;
		mMaterialEquip[_idx].mMatGrade.spriteName = mEquipMaterial[_idx].getIconGrade();
		mMaterialEquip[_idx].mMatGrade.MakePixelPerfect();

		mMaterialEquip[_idx].mMatSuccessRate.gameObject.SetActive(true);
		mMaterialEquip[_idx].mMatSuccessRate.text = (mEquipBase.getEnchantSuccessRate(mEquipMaterial[_idx].form.mGrade) - mEquipBase.addRandRate()).ToString() + "%";

		mMaterialEquip[_idx].mMatEnchant.gameObject.SetActive(true);
		mMaterialEquip[_idx].mMatEnchant.text = mEquipMaterial[_idx].getEnchantString();

		mMaterialEquip[_idx].mMatRare.SetActive(true);
		mMaterialEquip[_idx].MatSpecialType.text = mEquipMaterial[_idx].GetSpecialTypeString();

		mMaterialEquip[_idx].mEmpty2.SetActive(mEquipMaterial[_idx].mSocketItemCnt > 1);
		mMaterialEquip[_idx].mEmpty1.SetActive(mEquipMaterial[_idx].mSocketItemCnt > 0);
		mMaterialEquip[_idx].EmperorEmpty.SetActive(mEquipMaterial[_idx].nEmperorSocketCnt > 0);

		mMaterialEquip[_idx].mSlot1.SetActive(mEquipMaterial[_idx].mSocketItemInfoNo[0] > 0);
		mMaterialEquip[_idx].mSlot2.SetActive(mEquipMaterial[_idx].mSocketItemInfoNo[1] > 0);
		mMaterialEquip[_idx].EmperorSlot.SetActive(mEquipMaterial[_idx].nEmperorSocketItemInfoNo[0] > 0);
	}

	/// <summary>
	/// Makes equip_base the current base: clears all materials, fills the base and next-step
	/// labels, recomputes cost, and rebuilds the base list so the new base is checked. Optional
	/// arguments only replace stored references when non-null.
	/// </summary>
	public void setData(cEquipInfo equip_base, cPopupHeroDetailEquip equip_main = null, cHeroDetail main = null, cPopupEquipBuildupPlay.showEquipUpgradeDelegate callback = null)
	{
		if (callback != null)
			mPlayCallback = callback;

		if (main != null)
		{
			mMain = main;
		}

		mBaseListParent.SetActive(false);

		if (equip_main != null)
		{
			mEquipMain = equip_main;
		}
		mEquipBase = equip_base;
		mTempEquipBase = equip_base;

		SetMaterialEmpty();

		mTargetEquip.gameObject.SetActive(true);
		mTargetEquip.spriteName = mEquipBase.getIcon();
		// Shows the grade one step above the base's grade.
		NextGradeValue.text = " + " + (mEquipBase.form.mGrade + 1).ToString();

		Status.text = "+" + mEquipBase.getEnchant().ToString() + DataString.Get("UI_LABEL_UPGRADE_EQUIP");
		NextStatusValue.text = "+" + (mEquipBase.getEnchant() + 1).ToString() + DataString.Get("UI_LABEL_UPGRADE_EQUIP");

		// getCapacityPercent is a fraction; e.g. 0.3 shows "30%)" now and "40%)" for the next
		// step, which is always ten points higher.
		CapacityPercent.text = DataString.Get("UI_LABEL_CAPACITY") + " " + (mEquipBase.getCapacityPercent() * 100.0f).ToString() + "%)";
		NextCapacityPercent.text = DataString.Get("UI_LABEL_CAPACITY") + " " + ((mEquipBase.getCapacityPercent() * 100.0f) + 10.0f).ToString() + "%)";

		string equipment_name = mEquipBase.getUIName();

		mBaseName.text = equipment_name;
		mDescName.text = equipment_name;

		mBaseGrade.spriteName = mEquipBase.getIconGrade();
		mBaseGrade.MakePixelPerfect();

		mBaseEnchant.text = mEquipBase.getEnchantString();

		mBaseRare.SetActive(true);

		if (SpecialType != null)
			SpecialType.text = mEquipBase.GetSpecialTypeString();

		// Empty-socket markers show when the socket count is over 1 or over 0; a slot marker shows
		// when that socket holds an item number above 0.
		mEmpty2.SetActive(mEquipBase.mSocketItemCnt > 1);
		mEmpty1.SetActive(mEquipBase.mSocketItemCnt > 0);
		EmperorEmpty.SetActive(mEquipBase.nEmperorSocketCnt > 0);

		mSlot1.SetActive(mEquipBase.mSocketItemInfoNo[0] > 0);
		mSlot2.SetActive(mEquipBase.mSocketItemInfoNo[1] > 0);
		EmperorSlot.SetActive(mEquipBase.nEmperorSocketItemInfoNo[0] > 0);

		updateCost();

		MakeEquipBaseList();
	}

	/// <summary>
	/// Recomputes the gold cost and stores it in mTotalCostGold, then refreshes the VIP and
	/// bonus-rate labels.
	/// </summary>
	void updateCost()
	{
		int total = GetTotalCost();
		Gold.text = total.ToString();

		mTotalCostGold = total;

		mLblGoldcost.text = Util.getValueWithCommaToString(total);

		SetVIPUI();

		if (mEquipMaterial != null)
			BonusRate.text = mEquipBase.addRandRate().ToString() + "%";
		else
		{
			BonusRate.text = "%";
			SetMaterialEmpty();
		}

		
	}

	/// <summary>
	/// Charges per filled slot, scaled by the base's grade and an enchant counter. While the
	/// counter is 3 or less it rises after each material; above 3 every material costs the same.
	/// E.g. grade 3, enchant 1, two materials: 3*2*200 = 1200, then 3*3*200 = 1800. Each cost goes
	/// through GetGold_DC(12, cost) before summing.
	/// </summary>
	int GetTotalCost()
	{
		int enchant_count = mEquipBase.mEnchant;
		int total = 0;
		int cost = 0;

		for (int i = 0; i < mEquipMaterial.Length; ++i)
		{
			if (mEquipMaterial[i] == null)
				continue;

			if (enchant_count > 3)
			{
				cost = mEquipBase.form.mGrade * ((enchant_count + 1) * 200);
			}
			else
			{
				cost = mEquipBase.form.mGrade * ((enchant_count + 1) * 200);
				enchant_count++;
			}

			total += GlobalData.Instance.mEventManager.GetGold_DC(12, cost);
		}

		return total;
	}


	/// <summary>
	/// The VIP label shows only at a nonzero VIP level, with text such as "(VIP 3)+5%".
	/// </summary>
	void SetVIPUI()
	{
		int VipLevel = cVIPManager.Instance.GetMyVipLevel();

		mVIPBonusRate.gameObject.SetActive(VipLevel != 0);

		int BonusCount = cVIPManager.Instance.GetVipBonusMaxCount(cVIPManager.EType.EquipUpgradeSuccessRate);

		mVIPBonusRate.text = LocalDefine.GetConcatString("(VIP ", VipLevel, ")+", BonusCount, "%");
	}
	
	/// <summary>
	/// Resets the base view to blank; runs at end of frame when started as a coroutine.
	/// </summary>
	private IEnumerator ResetUI()
	{
		yield return new WaitForEndOfFrame();

		mTargetEquip.gameObject.SetActive(false);
		mTargetEquip.spriteName = string.Empty;

		NextGradeValue.text = string.Empty;
		Status.text = string.Empty;
		NextStatusValue.text = string.Empty;

		CapacityPercent.text = string.Empty;
		NextCapacityPercent.text = string.Empty;

		mBaseName.text = string.Empty;
		mDescName.text = string.Empty;

		mBaseGrade.spriteName = string.Empty;
		mBaseEnchant.text = string.Empty;
		mBaseRare.SetActive(false);

		BonusRate.text = "%";

		SetMaterialEmpty();

		Gold.text = "0";

		mLblGoldcost.text = "0";
	}

	/// <summary>
	/// Acts as a toggle. If a slot already holds an item with the same mEquipNo, that slot is
	/// cleared and unchecked, even when all slots are full. Otherwise the item goes into the first
	/// empty slot, and nothing happens when all five are full. The cost is recomputed in each case
	/// that changes a slot.
	/// </summary>
	public void insertEquipMaterial(cEquipInfo equip_mat, cEquipChoice_New equip_item = null)
	{
		if (mEquipMaterial == null)
			return;
		
		bool is_all_full = true;
		
		for (int i = 0; i < mEquipMaterial.Length; ++i)
		{
			if(mEquipMaterial[i] == null)
			{
				is_all_full = false;
				continue;
			}
			
			if(mEquipMaterial[i].mEquipNo == equip_mat.mEquipNo)
			{
				_setMaterialNone(mMaterialEquip[i]);
				mEquipMaterial[i] = null;

				if (equip_item != null)
					equip_item.SetCheck(false);
				mEquipMat_Item[i] = null;
				updateCost();
				return;
			}
		}
		
		if (is_all_full == true)
			return;

		for (int i = 0; i < mEquipMaterial.Length; ++i)
		{
			if (mEquipMaterial[i] == null)
			{
				mEquipMaterial[i] = equip_mat;

				SetMaterialData(i);

				// 장비창 체크표시
				if (equip_item != null)
				{
					mEquipMat_Item[i] = equip_item;
					mEquipMat_Item[i].SetCheck(true);
				}

				updateCost();
				break;
			}
		}

		updateCost();
	}

	void doEquipItemDetail()
	{
	}

	/// <summary>
	/// Slot click handler: clears slot _idx only when it has a list entry recorded, which
	/// insertEquipMaterial sets only when equip_item was given.
	/// </summary>
	void doMatEquipItem(int _idx)
	{
		if (mEquipMaterial != null && mEquipMat_Item[_idx] != null)
		{
			mEquipMat_Item[_idx].SetCheck(false);
			mEquipMat_Item[_idx] = null;
			mEquipMaterial[_idx] = null;

			_setMaterialNone(mMaterialEquip[_idx]);
			updateCost();
		}
	}

	/// <summary>
	/// Per-slot entry points that forward a fixed index to doMatEquipItem.
	/// </summary>
	void doMatEquipItem_0()
	{
		doMatEquipItem(0);
	}

	void doMatEquipItem_1()
	{
		doMatEquipItem(1);
	}

	void doMatEquipItem_2()
	{
		doMatEquipItem(2);
	}

	void doMatEquipItem_3()
	{
		doMatEquipItem(3);
	}

	void doMatEquipItem_4()
	{
		doMatEquipItem(4);
	}

	/// <summary>
	/// Unchecks every recorded list entry, blanks the cost and bonus labels and empties all
	/// material slots; called after a successful enchant.
	/// </summary>
	void doReset()
	{
		if (mEquipMat_Item != null)
		{
			for (int i = 0; i < mEquipMat_Item.Length; ++i)
			{
				if (mEquipMat_Item[i] == null)
					continue;

				mEquipMat_Item[i].SetCheck(false);
				mEquipMat_Item[i] = null;
			}
		}

		BonusRate.text = "%";
		mLblGoldcost.text = "0";

		SetMaterialEmpty();

		if(mEquipMaterial != null)
		{
			for(int i = 0; i < mEquipMaterial.Length; ++i)
			{
				mEquipMaterial[i] = null;
			}
		}
	}

	/// <summary>
	/// Checks in order: at least one material, base enchant below 5, enough gold for GetTotalCost.
	/// Failing the gold check opens the gold charge shop. If any material is already enchanted, the
	/// request is sent only after the user confirms.
	/// </summary>
	void doEnchant()
	{
		bool is_all_empty = true;
		
		if (mEquipMaterial == null)
			is_all_empty = true;
		
		for (int i = 0; i < mEquipMaterial.Length; ++i)
		{
			if (mEquipMaterial[i] != null)
			{
				is_all_empty = false;
			}
		}

		if (is_all_empty == true)
		{
			Popup.Show(DataString.Get("POPUP_ALERT_EQUIPITEM_NOT_ENCHANT"), DataString.Get("POPUP_ALERT_EQUIPITEM_ENCHANT_EQUIPMAT_NULL"), Popup.Type.OK);
			return;
		}

		if (mEquipBase != null && mEquipBase.getEnchant() >= 5)
		{
			Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("POPUP_ALERT_EQUIPITEM_CANNOT_ENCHANT2"), Popup.Type.OK);
			return;
		}

		if (mEquipBase != null && GlobalData.Instance.UserInfo.mGold < GetTotalCost())
		{
			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);

			return;
		}

		// 소모자원이 업글, 인챈트 한 경우
		for (int i = 0; i < mEquipMaterial.Length; ++i)
		{
			if (mEquipMaterial[i] == null)
				continue;

			if (mEquipMaterial[i].mEnchant > 0)
			{
				Popup.Show(DataString.Get("UI_TITLE_ALERT"), DataString.Get("UI_LABEL_HERO_DETAIL_EQUIP_MATERIAL_ENCHANT"), Popup.Type.YESNO).clickOk = () =>
				{
					QueryEquipEnchant();
				};

				return;
			}
		}

		QueryEquipEnchant();
	}

	/// <summary>
	/// Records the action time, locks the screen for the network call, and sends the base number
	/// with all five material slots. OnFinish unlocks the screen and, on success, rebuilds and
	/// sorts the owner's list and resets this panel.
	/// </summary>
	void QueryEquipEnchant()
	{
		if (mEquipBase != null && mEquipMaterial != null)
		{
			cCustomPrefs.SetInt(PlayerPrefsString.GetEquipUpgradeActionTime(), cTime.Now_Unix, true);

			ScreenLock.Instance.LockNetwork();

			Protocol.OnFinish = (bool is_success) =>
			{
				ScreenLock.Instance.UnLock();

				if (is_success == true)
				{
					mEquipMain.mHeroDetailEquip.makeList(true);
					doReset();

					mEquipMain.mHeroDetailEquip.ListSort();
				}
			};

			Protocol.EquipStraightEnchant(mEquipBase.mEquipNo, mEquipMaterial, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(ResulteEnchant), cNetworkManager.ERetryType.ForceRetry));
		}
	}

	/// <summary>
	/// Status 200 applies the result; any other status calls next_step_callback(0), right away for
	/// global errors and otherwise after the error popup's OK.
	/// </summary>
	private void ResulteEnchant(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;

		switch (status)
		{
			// success
			case 200:
				{
					cUIRootPopup.checkAchieveAlert();

					int equip_no = (int)res.ResultJson["equip_no"];
					List<int> mat_equip_no_list = new List<int>();
					LitJson.JsonData mat_equip_no_list_json = res.ResultJson["mat_equip_no_list"];

					mat_equip_no_list.Clear();
					for (int i = 0; i < mat_equip_no_list_json.Count; ++i)
					{
						mat_equip_no_list.Add(Util.ParseInt(mat_equip_no_list_json[i]));
					}

					int before_enchant_count = (int)res.ResultJson["equip_enchant_cnt"];
					int enchant_bonus_point = (int)res.ResultJson["equip_bonus_point"];
					int use_gold = (int)res.ResultJson["used_gold"];

					int current_gold = (int)res.ResultJson["current_gold"];

					// Latches to true at the first material with is_success above 0.
					bool is_any_success = false;

					// mat_equip_no, is_success
					Dictionary<int, int> result_success = new Dictionary<int, int>();
					// mat_equip_no, equip_bonus_poin;
					Dictionary<int, int> result_bonusPoint = new Dictionary<int, int>();
					mat_equip_no_list_json = res.ResultJson["result"];
					result_success.Clear();
					result_bonusPoint.Clear();
					for (int i = 0; i < mat_equip_no_list_json.Count; ++i)
					{
						if (is_any_success == false)
						{
							is_any_success = Util.ParseInt(mat_equip_no_list_json[i]["is_success"]) > 0;
						}
						// Dictionary.Add throws if the result array repeats a mat_equip_no.
						result_success.Add(Util.ParseInt(mat_equip_no_list_json[i]["mat_equip_no"]), Util.ParseInt(mat_equip_no_list_json[i]["is_success"]));
						result_bonusPoint.Add(Util.ParseInt(mat_equip_no_list_json[i]["mat_equip_no"]), Util.ParseInt(mat_equip_no_list_json[i]["equip_bonus_point"]));
					}

					cUserInfo user_info = GlobalData.Instance.UserInfo;
					user_info.mGold = current_gold;
					// Falls back to the panel's own base item if the user data has no item with
					// that number.
					cEquipInfo equip_base = user_info.GetEquip(equip_no);

					if (equip_base == null)
					{
						equip_base = mEquipBase;
					}

					// The enchant before the update is kept so the hero status change and the
					// popup can compare it with the new value.
					int before_enchant_count2 = equip_base.mEnchant;
					equip_base.mEnchant = before_enchant_count;
					equip_base.mBonusEnchantPoint = enchant_bonus_point;

					// 강화 재료로 사용된 장비를 보유 장비에서 제거
					for (int i = 0; i < mat_equip_no_list.Count; ++i)
					{
						if (result_success.ContainsKey(mat_equip_no_list[i]))
						{
							user_info.RemoveEquip(mat_equip_no_list[i]);
						}
					}


					// 착용된 장비 강화 변화 반영
					if (cHeroDetail.mHero != null)
					{
						if (cHeroDetail.mHero.getWeapon() != null && 
						    equip_base.mEquipNo == cHeroDetail.mHero.getWeapon().mEquipNo && 
						    is_any_success == true)
						{
							cHeroDetail.mHero.ChangeStrengthenEquipStatus(equip_base, before_enchant_count2);
						}
						
						if (cHeroDetail.mHero.getArmor() != null && 
						    equip_base.mEquipNo == cHeroDetail.mHero.getArmor().mEquipNo &&
						    is_any_success == true)
						{
							cHeroDetail.mHero.ChangeStrengthenEquipStatus(equip_base, before_enchant_count2);
						}
					}

					GameObject prefab = LocalDefine.GetPopupPrefab("Popup_HeroDetailEquip_Upgrade");
					GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
					cPopupEquipEnchantResult popup = go.GetComponent<cPopupEquipEnchantResult>();
					
					cEquipEnchantResultData popup_data = new cEquipEnchantResultData();
					
					popup_data.before_enchant_count = before_enchant_count2;
					popup_data.enchant_bonus_point = enchant_bonus_point;
					popup_data.useGold = use_gold;
					popup_data.totalCostGold = mTotalCostGold;
					popup_data.mat_equip_list = mat_equip_no_list;
					popup_data.result_success = result_success;
					popup_data.result_bonusPoint = result_bonusPoint;
					popup_data.mEquipBase = mEquipBase;
					popup_data.mEquipMaterial = mEquipMaterial;
					
					// setData is passed so the result popup can reload this panel with the updated
					// base.
					popup.SetData(popup_data, setData);

					next_step_callback(1);

				}
				break;

				//error
			default:
				{
					if (res.is_global_error == true)
					{
						next_step_callback(0);
                    }
					else
					{
						Popup popup = Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"),  DataString.GetNetErrMsg(res) , Popup.Type.OK);

						popup.clickOk = () =>
						{
							next_step_callback(0);
						};
					}
				}
				break;
		}
	}

	/// <summary>
	/// Hides the owner's background, then closes the owner popup.
	/// </summary>
	void doBack()
	{
		if (mEquipMain != null)
		{
			mEquipMain.mBackGroundObj.SetActive(false);
		}

		mEquipMain.ClosePopup();
	}

	/// <summary>
	/// Rebuilds the base list from every item the user owns, in dictionary order.
	/// </summary>
	void MakeEquipBaseList()
	{
		mList = new List<cEquipInfo>();
		mEquipBaseCount = 0;

		cUserInfo UserInfo = GlobalData.Instance.UserInfo;

		foreach (KeyValuePair<int, cEquipInfo> pair in UserInfo.mEquips)
		{
			mList.Add(pair.Value);
		}

		UpdateBaseList();
	}

	/// <summary>
	/// Leaves the old list unchanged when there are no items. The bind callback fills
	/// mEquipBaseList for each index it sees until the count reaches the list size, and checks the
	/// entry whose item is mTempEquipBase.
	/// </summary>
	void UpdateBaseList()
	{
		if (mList == null)
			return;
		
		if (mList.Count <= 0)
			return;

		mEquipBaseList = new cEquipBaseList[mList.Count];

		mBaseScrollView.Init(mList.Count, (item, index) =>
		{
			cEquipBaseList script = item.Target.GetComponent<cEquipBaseList>();

			cEquipInfo data = mList[index];

			script.setData(index, data, this);

			if (mEquipBaseCount < mList.Count)
			{
				mEquipBaseList[index] = script;
				mEquipBaseCount++;
			}

			bool is_check = false;

			if(mTempEquipBase == script.mEquipInfo)
			{
				is_check = true;
			}

			script.SetChoiceCheck(is_check);
		});
			
		// 위치 초기화 (맨 위부터 보여준다)
		mBaseScrollView.ScrollRatio = 0.0f;
	}

	/// <summary>
	/// Slides the base list to local x 0 when opening or -598 when closing over one second; the
	/// open button is hidden while the list is open.
	/// </summary>
	public void doOpenEquipBase()
	{
		if (IsOpenEquipBaseList == false)
		{
			iTween.MoveTo(mBaseListParent, iTween.Hash("x", 0, "islocal", true, "time", 1.0f, "easetype", iTween.EaseType.easeOutExpo));
			IsOpenEquipBaseList = !IsOpenEquipBaseList;

			mBaseListButton.gameObject.SetActive(false);
		}
		else if (IsOpenEquipBaseList == true)
		{
			iTween.MoveTo(mBaseListParent, iTween.Hash("x", -598, "islocal", true, "time", 1.0f, "easetype", iTween.EaseType.easeOutExpo));
			IsOpenEquipBaseList = !IsOpenEquipBaseList;

			mBaseListButton.gameObject.SetActive(true);

		}
	}

	/// <summary>
	/// Unchecks every list entry recorded by UpdateBaseList.
	/// </summary>
	public void ChoiceCheckReset()
	{
		if (mEquipBaseList == null)
			return;

		for (int j = 0; j < mEquipBaseList.Length; ++j)
		{
			if (mEquipBaseList[j] == null)
				continue;

			mEquipBaseList[j].SetChoiceCheck(false);
		}
	}

	private cPopupEquipBuildupPlay.showEquipUpgradeDelegate mPlayCallback;
}
