/*
 * Lets the player add an emperor socket to a piece of equipment by spending another item as
 * material plus a fixed gold cost. SetData builds the candidate list from the user's equipment,
 * binds it to a scroll view and fills the icons and sort menu. Choosing an item runs
 * OnSelectedMtrlDrill, which toggles the single selected material and refreshes the preview.
 * OnPressedTry checks the preconditions, and a confirmation leads to REQ_TrySocket, whose server
 * reply opens a result popup. That popup's close callback applies the outcome to the local
 * inventory and rebuilds the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class cUIAddEmperorSocket : PopupBase {

	/// <summary>
	/// Shown in lbl_cost, checked against the user's gold before asking, and subtracted locally
	/// once the server answers 200.
	/// </summary>
	private const int N_COST_GOLD = 100000;

	#region UIs
	public GameObject mTopAddInfo;

	[Header("Icons")]
	public cUIEquipIcon EquipBaseUI;
	public cUIEquipIcon EquipMaterialUI;
	public GameObject MaterialUIObject;

	[Header("Simulate UI")]
	[Space(5)]
	public UILabel lbl_currentSocketCount;
	public UILabel lbl_simulate_percent;
	public UILabel lbl_simulate_result;

	[Header("Cost")]
	[Space(5)]
	public UILabel lbl_cost;

	public cUISortMenu SortMenu;
	#endregion

	#region Scroll View
	public UILabel lbl_EquipCur;
	public UILabel lbl_EquipMax;
	public UIDraggablePanel2 ScrollView;

	public UILabel DescEmpty;
	#endregion

	#region Members
	cEquipInfo mEquipBase;
	/// <summary>
	/// The currently selected material, or null; mPrevEquipItem is the list row showing its check
	/// mark.
	/// </summary>
	cEquipInfo mMaterialEquip;

	List<cEquipInfo> mMaterialList = new List<cEquipInfo>();
	#endregion

	//Selected info...
	cEquipChoice_New mPrevEquipItem = null;
	public override void Start()
	{
		base.Start();

		Util.makeTopAdd(mTopAddInfo, MoneyCostType.HONOR, true, true, MoneyCostType.AP);
	}

	public void SetData(cEquipInfo equip_base)
	{
		mEquipBase = equip_base;
		MakeMaterialList();
		MakeScrollView();
		BuildUI();
		BuildSortMenu();
	}

	void BuildUI()
	{
		SetEquipIconUI(EquipBaseUI, mEquipBase);
		OnSelectedMtrlDrill(null, null);
		lbl_cost.text = Util.getValueWithCommaToString(N_COST_GOLD);
	}
	
	void BuildSortMenu()
	{
		cUISortMenu.tSortData[] arrSort = new cUISortMenu.tSortData[]
		{
			new cUISortMenu.tSortData
			(
				DataString.Get("UI_LABEL_HERO_ALIGN_GRADE"), 
				SortMenuGrade
			)
		};
		
		SortMenu.MakeMenu(arrSort, 0);
	}

	/// <summary>
	/// Only equipment whose form has only_type 1 qualifies. The list is sorted by grade high to
	/// low, then socket count high to low, then equip number low to high; for example, of two
	/// grade-5 items with 2 and 0 sockets, the 2-socket one comes first.
	/// </summary>
	void MakeMaterialList()
	{
		mMaterialList.Clear();

		cUserInfo userinfo = GlobalData.Instance.UserInfo;
		List<cEquipInfo> socketEquipList = new List<cEquipInfo>();
		
		using(var it = userinfo.mEquips.GetEnumerator())
		{
			while(it.MoveNext())
			{
				if(it.Current.Value.form.only_type == 1)
				{
					socketEquipList.Add(it.Current.Value);
				}
			}
		}

		mMaterialList = socketEquipList
			.OrderByDescending(a=>a.form.mGrade)
			.ThenByDescending(b => b.mSocketItemCnt)
			.ThenBy(c => c.mEquipNo).ToList<cEquipInfo>();

		DescEmpty.gameObject.SetActive(mMaterialList.Count == 0);

	}

	void MakeScrollView()
	{
		// With no candidates the view is emptied instead of being initialised with zero rows.
		if(mMaterialList.Count <= 0)
		{
			ScrollView.RemoveAll();
			return;
		}
		
		// The delegate binds a row to the list entry at its index, and the check mark is derived
		// from mMaterialEquip each time a row is bound.
		ScrollView.Init(mMaterialList.Count, delegate(UIListItem item, int index)
		                {
			cEquipChoice_New equip_item = item.Target.GetComponent<cEquipChoice_New>();

			equip_item.setData(index, null, mMaterialList[index], 5);
			equip_item.EmperorSocketChoiceCallback = OnSelectedMtrlDrill;

			if(mMaterialEquip != null)
			{
				if(mMaterialEquip.mEquipNo == mMaterialList[index].mEquipNo)
					equip_item.SetCheck(true);
				else
					equip_item.SetCheck(false);
			}
			else
				equip_item.SetCheck(false);
		});
		
		ScrollView.ScrollRatio = 0f;
	}

	#region EventCallbacks
	/// <summary>
	/// Acts as a toggle: picking the selected item again, or passing null, clears the selection,
	/// and picking another item replaces it. The previous row is unchecked before the new row is
	/// stored and checked.
	/// </summary>
	public void OnSelectedMtrlDrill(cEquipInfo drill, cEquipChoice_New equip_item = null)
	{
		if(mMaterialEquip != null)
		{
			if(drill != null)
			{
				if(mMaterialEquip.mEquipNo == drill.mEquipNo)
				{
					mMaterialEquip = null;
				}else{
					mMaterialEquip = drill;
				}
			}
			else
				mMaterialEquip = null;

		}else{

			mMaterialEquip = drill;
		}

		SetEquipIconUI(EquipMaterialUI, mMaterialEquip);

		if(mPrevEquipItem != null)
			mPrevEquipItem.SetCheck(false);
		
		mPrevEquipItem = equip_item;
		
		if(mPrevEquipItem != null)
			mPrevEquipItem.SetCheck(mMaterialEquip != null ? true : false);

		SetSimulateUI();
	}

	void SetEquipIconUI(cUIEquipIcon target, cEquipInfo data)
	{
		#region null equip icon unset.
		// A null item hides every part of the icon, including the name text and all socket
		// markers.
		if(data == null)
		{
			target.mMatIcon.gameObject.SetActive(false);
			
			target.mMatGrade.gameObject.SetActive(false);
			
			target.mMatEnchant.gameObject.SetActive(false); 
			
			target.mMatRare.SetActive(false);
			
			target.mMatName.text = string.Empty;
			
			target.mEmpty2.SetActive(false);
			target.mEmpty1.SetActive(false);
			target.EmperorEmpty.SetActive(false);
			
			target.mSlot1.SetActive(false);
			target.mSlot2.SetActive(false);
			target.EmperorSlot.SetActive(false);
			
			return;
		}
		#endregion
		
		target.mMatIcon.gameObject.SetActive(true);
		target.mMatIcon.spriteName = data.getIcon();
		
		target.mMatGrade.gameObject.SetActive(true);
		target.mMatGrade.enabled = true;
		target.mMatGrade.spriteName = data.getIconGrade();
		target.mMatGrade.MakePixelPerfect();
		
		target.mMatEnchant.gameObject.SetActive(true);
		target.mMatEnchant.text = data.getEnchantString();
		
		target.mMatRare.SetActive(true);
		target.MatSpecialType.text = data.GetSpecialTypeString();
		
		target.mMatName.text = data.getUIName();
		
		// Empty-socket markers follow the socket count and filled markers follow the socket item
		// ids. For example, a count of 1 with ids {7, 0} shows mEmpty1 and mSlot1 but not mEmpty2
		// or mSlot2.
		target.mEmpty2.SetActive(data.mSocketItemCnt > 1);
		target.mEmpty1.SetActive(data.mSocketItemCnt > 0);
		target.EmperorEmpty.SetActive(data.nEmperorSocketCnt > 0);
		
		target.mSlot1.SetActive(data.mSocketItemInfoNo[0] > 0);
		target.mSlot2.SetActive(data.mSocketItemInfoNo[1] > 0);
		target.EmperorSlot.SetActive(data.nEmperorSocketItemInfoNo[0] > 0);
	}

	void SetSimulateUI()
	{
		lbl_currentSocketCount.text = string.Format(DataString.Get("UI_LABEL_EQUIP_SOCKET_BEFORE"), mEquipBase.nEmperorSocketCnt);
		
		// socket_rate is divided by 100 and floored; for example, 2550 shows 25.
		if(mMaterialEquip != null)
			lbl_simulate_percent.text = string.Format(DataString.Get("UI_LABEL_EQUIP_SOCKET_PERCENT"),Mathf.FloorToInt(mMaterialEquip.form.socket_rate * 0.01f));
		else
			lbl_simulate_percent.text = string.Format(DataString.Get("UI_LABEL_EQUIP_SOCKET_PERCENT").Replace("D2", "D1"), 0);
		
		// The predicted count is capped at 1: a count of 0 shows 1, and a count of 1 still shows
		// 1.
		lbl_simulate_result.text = string.Format(DataString.Get("UI_LABEL_EQUIP_SOCKET_AFTER"), Mathf.Clamp(mEquipBase.nEmperorSocketCnt + 1, 0, 1));
	}
	#endregion

	void doReset()
	{
		OnSelectedMtrlDrill(null, null);
	}

	/// <summary>
	/// Checks run in order: a material must be chosen, the base must have had no socket added
	/// before and must have no emperor socket, and then gold must cover the cost. If gold is short,
	/// the gold charge shop opens instead of the confirmation.
	/// </summary>
	public void OnPressedTry()
	{
		if(mMaterialEquip == null)
		{
			Popup.Show(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_EQUIP_SOCKET_ERR_NO_MTRL"));
			return;
		}
		#region Error Prevention
		if(mEquipBase.nEmperorSocketAddeddCount > 0)
		{
			Popup.Show(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_EQUIP_SOCKET_ERR_MAX_COUNT"));
			return;
		}

		if(mEquipBase.nEmperorSocketCnt > 0)
		{
			Popup.Show(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_EQUIP_SOCKET_ERR_MAX_SLOT"));
			return;
		}
		#endregion

		if(GlobalData.Instance.UserInfo.mGold >= N_COST_GOLD)
		{
			var confirmPopup = Popup.Show(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_EQUIP_SOCKET_ADD_ASK"), Popup.Type.OKCANCEL);
			confirmPopup.clickOk = REQ_TrySocket;
		}else{

			LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD, false);
		}

	}

	void REQ_TrySocket()
	{
		// The OnFinish delegate releases the network lock whether the request succeeds or fails.
		ScreenLock.Instance.LockNetwork();

		Protocol.OnFinish = delegate(bool is_success){ 
			ScreenLock.Instance.UnLock (); };
		
		Protocol.EquipSocketAdd(mEquipBase.mEquipNo, mMaterialEquip.mEquipNo,
		                        new tNetworkReceiver(this, CALLBACK_RECVED_RESULT, cNetworkManager.ERetryType.ForceRetry));
	}

	void UI_EFFECT_TEST_ROUTINE()
	{
		// Opens the result popup from a local roll instead of a server request: a draw from 0 to
		// 9999 below socket_rate counts as success, and no close callback is passed.
		GameObject prefEff = LocalDefine.GetPopupPrefab("Popup_Socket_Equip_Result");
		GameObject objResult = (GameObject)NGUITools.AddChild(UICamera.eventHandler.gameObject, prefEff);
		cPopupHeroDetailAddSocketResult popupResult = objResult.GetComponent<cPopupHeroDetailAddSocketResult>();

		bool is_success = Random.Range(0, 10000) < mMaterialEquip.form.socket_rate;
		popupResult.Init(cPopupHeroDetailAddSocketResult.ESocketType.Emperor, mEquipBase, is_success, null);
	}

	void CALLBACK_RECVED_RESULT(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		switch(res.Status)
		{
		case 200:
			bool IS_SUCCESS = false;
			System.Action CLOSE_CALLBACK = null;

			// A result of 1 means success. Inventory changes are left to the callback handed to
			// the result popup rather than made here.
			if( (int)res.ResultJson["result"] == 1)
			{
				IS_SUCCESS = true;
				CLOSE_CALLBACK = PlayAnimSuccess;
			}else{

				CLOSE_CALLBACK = PlayAnimFail;
			}

			mPrevEquipItem = null;

			// Gold is taken locally on any 200 reply, whether the attempt succeeded or failed.
			GlobalData.Instance.UserInfo.mGold -= N_COST_GOLD;
			
			GameObject prefEff = LocalDefine.GetPopupPrefab("Popup_Socket_Equip_Result");
			GameObject objResult = (GameObject)NGUITools.AddChild(UICamera.eventHandler.gameObject, prefEff);
			cPopupHeroDetailAddSocketResult popupResult = objResult.GetComponent<cPopupHeroDetailAddSocketResult>();

			popupResult.Init(cPopupHeroDetailAddSocketResult.ESocketType.Emperor, mEquipBase, IS_SUCCESS, CLOSE_CALLBACK);

			// The 200 case calls next_step_callback with 1 right away; every error case calls it
			// with 0 only after the user presses OK on its popup.
			next_step_callback(1);
			break;
		case 401:
			Popup.ShowUpFader(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_HAVE_NOT_EQUIP")).clickOk = delegate(){ next_step_callback(0); };
			break;
		case 402:
			Popup.ShowUpFader(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_EQUIP_SOCKET_ERR_MAX_SLOT")).clickOk = delegate(){ next_step_callback(0); };
			break;
		case 403:
			Popup.ShowUpFader(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_LABEL_EQUIP_SOCKET_ERR_MAX_COUNT")).clickOk = delegate(){ next_step_callback(0); };
			break;
		case 404:
			Popup.ShowUpFader(DataString.Get("UI_LABEL_EQUIP_SOCKET"), DataString.Get("UI_TEXT_MONEY_LACK_DSC")).clickOk = delegate(){ next_step_callback(0); };
			break;
		default:
			Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), Popup.Type.OK).clickOk = delegate(){ next_step_callback(0); };
			break;
		}
	}
	
	void PlayAnimSuccess()
	{
		cEquipInfo info = null;

		// The base may be missing from the user's equipment map. In that case the matching weapon,
		// armor or accessory of cHeroDetail.mHero is updated instead, chosen by the base item's
		// type.
		if(GlobalData.Instance.UserInfo.mEquips.ContainsKey(mEquipBase.mEquipNo))
		{
			info = GlobalData.Instance.UserInfo.mEquips[mEquipBase.mEquipNo];
		}else{

			if(mEquipBase.isWeapon())
				info = cHeroDetail.mHero.getWeapon();
			else if(mEquipBase.isArmor())
				info = cHeroDetail.mHero.getArmor();
			else
				info = cHeroDetail.mHero.GetAccessory();

		}

		if(info == null)
			return;

		// Both counters go up by one, which makes OnPressedTry refuse this item afterwards.
		info.nEmperorSocketCnt ++;
		info.nEmperorSocketAddeddCount ++;

		// The material is consumed whatever the outcome, so it is removed both here and in
		// PlayAnimFail before the list is rebuilt.
		GlobalData.Instance.UserInfo.mEquips.Remove(mMaterialEquip.mEquipNo);

		SetEquipIconUI(EquipBaseUI, info);
		OnSelectedMtrlDrill(null, null);

		MakeMaterialList();
		MakeScrollView();
	}

	void PlayAnimFail()
	{
		GlobalData.Instance.UserInfo.mEquips.Remove(mMaterialEquip.mEquipNo);

		OnSelectedMtrlDrill(null, null);

		MakeMaterialList();
		MakeScrollView();
	}

	#region Sort Menu Callbacks
	/// <summary>
	/// Sorts the current list in place and rebinds the view; a later MakeMaterialList call restores
	/// the default order.
	/// </summary>
	public void SortMenuGrade(cUISortMenu.tSortData data, cUISortMenu.EAlign align)
	{
		mMaterialList.Sort(new CompareGrade(align));
		MakeScrollView();
		
	}
	#endregion

	#region Sorter Classes
	public abstract class CompareBase : IComparer<cEquipInfo>
	{
		cUISortMenu.EAlign mAlign;
		
		public CompareBase(cUISortMenu.EAlign align)
		{
			this.mAlign = align;
		}
		
		/// <summary>
		/// Ascending keeps the comparison as it is and descending flips its sign. For example,
		/// grade 3 against 5 gives -1 ascending and 1 descending, which puts 5 first.
		/// </summary>
		protected int ParseAlign(int ret)
		{
			switch (mAlign)
			{
			case cUISortMenu.EAlign.Ascending:
				return ret;
			case cUISortMenu.EAlign.Descending:
				if (ret < 0)
				{
					return 1;
				}
				if (ret > 0)
				{
					return -1;
				}
				return 0;
			default:
				return ret;
			}
		}
		
		protected abstract int CompareImpl(cEquipInfo s1, cEquipInfo s2);
		
		/// <summary>
		/// Ties in CompareImpl fall back to comparing form names, with the same direction applied.
		/// </summary>
		public int Compare(cEquipInfo s1, cEquipInfo s2)
		{
			int ret = CompareImpl(s1, s2);
			
			if (ret != 0)
			{
				return ret;
			}
			
			return DefaultCompare(s1, s2);
		}
		
		protected int DefaultCompare(cEquipInfo s1, cEquipInfo s2)
		{
			return ParseAlign(s1.form.mName.CompareTo(s2.form.mName));
		}
	}

	public class CompareGrade : CompareBase
	{
		public CompareGrade(cUISortMenu.EAlign align) : base(align)
		{
		}
		
		protected override int CompareImpl(cEquipInfo s1, cEquipInfo s2)
		{
			return ParseAlign(s1.form.mGrade.CompareTo(s2.form.mGrade));
		}
	}

	#endregion
}
