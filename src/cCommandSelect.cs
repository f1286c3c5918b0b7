/*
 * Drives the popup where the player picks one command for one slot (attack, defence or utility) of
 * the current command set. setData loads that type's command list and the player's owned list from
 * GameData, then draws all twelve buttons with their lock, group-lock, price and selection state,
 * and the running cost total. A tap on a button goes through SetCommand, which keeps the sum of
 * the set's three slot costs within MaxCommandCost and marks the set number as needing a save on
 * whichever choice screen is attached. Unowned commands lead to a level-limit popup or a purchase
 * popup instead. The network methods replace the stored slot choices, the owned list and currency
 * balances with the server's values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class cCommandSelect : MonoBehaviour, ICreateListener
{
	public delegate void DelegateCommandSelect();

	private const int MTYPE_STAR = 2;

	private const int MTYPE_GOLD = 3;

	private const int MTYPE_HONOR = 4;

	private cCommandSelect.DelegateCommandSelect mBuyCommandCallback;

	private cCommandSelect.DelegateCommandSelect mGetCommandListCallback;

	/// <summary>
	/// Three lock overlays, one per row of four buttons; index is button index / 4.
	/// </summary>
	public GameObject[] mGroupLock = new GameObject[3];

	public UILabel[] mGroupLockLevel = new UILabel[3];

	public UILabel mTitle;

	/// <summary>
	/// All twelve-element arrays are indexed by position in mCommandList, so that list needs at
	/// least twelve entries.
	/// </summary>
	public GameObject[] mButton = new GameObject[12];

	public UISprite[] mIcon = new UISprite[12];

	public UISprite[] mCost = new UISprite[12];

	public UILabel[] mLblCost = new UILabel[12];

	public UILabel mLblCurrCost;

	public UILabel mLblMaxCost;

	public UILabel[] mLevel = new UILabel[12];

	public UISprite[] mSelect = new UISprite[12];

	public UISprite[] mBuyImg = new UISprite[12];

	public UILabel[] mBuyPrice = new UILabel[12];

	public GameObject[] mEachLock = new GameObject[12];

	public UILabel mStepName;

	public UILabel mDesc;

	public UILabel mFuryCost;

	private List<DataFormCommand> mCommandList;

	private List<DataFormCommand> mHaveList;

	private cCommandFriendChoice mFriendMain;

	private cCommandWeaponChoice mWeaponMain;

	private cUICommandSet mUISet;

	private cUserInfo mUserInfo;

	/// <summary>
	/// Slot type shown by this popup: 0, 1 or 2, which is also the second index into mCommandSkill.
	/// </summary>
	private int mType;

	private int mSetNo;

	/// <summary>
	/// Sum of command_cost over the three slots of set mSetNo, shown in mLblCurrCost.
	/// </summary>
	private int mCurrCost;

	public string listener_name
	{
		get
		{
			return base.name;
		}
	}

	public bool IsNetworkFinished()
	{
		return true;
	}

	public void PlayEnterAnimation(LocalDefine.ICreateListenerDelegate callback = null)
	{
		this.PlayAnimation(callback);
	}

	public void CreateFinished()
	{
		cLockMenuManager.Instance.Run();
		cTutorialManager.Instance.LoadTutorial(null, false);
	}

	private void PlayAnimation(LocalDefine.ICreateListenerDelegate callback)
	{
		base.StartCoroutine(this._PlayAnimation(callback));
	}

	/// <summary>
	/// Plays the opening clip, waits its full length, runs the optional callback, then
	/// CreateFinished, so lock-menu and tutorial start only once the popup is fully shown.
	/// </summary>
	public IEnumerator _PlayAnimation(LocalDefine.ICreateListenerDelegate callback)
	{
		string anim_name = "command_popup_2";
		base.GetComponent<Animation>().Play(anim_name);
		AnimationClip clip = base.GetComponent<Animation>().GetClip(anim_name);
		yield return new WaitForSeconds(clip.length);
		if (callback != null)
		{
			callback(this);
		}
		this.CreateFinished();
		yield break;
	}

	/// <summary>
	/// Must run before any button handler, since it fills mCommandList, mHaveList, mUserInfo and
	/// mSetNo that all of them read. The friend and weapon screens are kept only when set, so an
	/// earlier reference stays if the new ui_set lacks one.
	/// </summary>
	public void setData(int _type, cUICommandSet ui_set)
	{
		this.mType = _type;
		this.mUISet = ui_set;
		if (this.mUISet.mFriendMain != null)
		{
			this.mFriendMain = this.mUISet.mFriendMain;
		}
		if (this.mUISet.mWeaponMain != null)
		{
			this.mWeaponMain = this.mUISet.mWeaponMain;
		}
		this.mUserInfo = GlobalData.Instance.UserInfo;
		this.mSetNo = this.mUserInfo.CommandSetNo;
		this.mCommandList = new List<DataFormCommand>();
		this.mCommandList = GameData.Instance.mCommand.GetTypeList(_type);
		this.mHaveList = new List<DataFormCommand>();
		this.mHaveList = GameData.Instance.mCommand.GetHaveList_Type(_type);
		for (int i = 0; i < 12; i++)
		{
			this.UpdateEachCommandUI(i);
			this.SelectCommandShowUI(i);
			this.SetEachLock(i);
			this.SetGroupLock(i);
		}
		// SetMaxCost and SetCost run before UpdateMainUI because it prints mCurrCost and
		// MaxCommandCost.
		this.SetMaxCost();
		this.SetCost();
		this.UpdateMainUI(_type);
	}

	private void UpdateMainUI(int _type)
	{
		switch (_type)
		{
		case 0:
			this.mTitle.text = DataString.Get("UI_LABEL_COMMAND_ATTACK");
			break;
		case 1:
			this.mTitle.text = DataString.Get("UI_LABEL_COMMAND_DEFENCE");
			break;
		case 2:
			this.mTitle.text = DataString.Get("UI_LABEL_COMMAND_UTILITY");
			break;
		}
		this.mLblCurrCost.text = this.mCurrCost.ToString();
		UILabel maxCostLabel = this.mLblMaxCost;
		int maxCost = this.mUserInfo.MaxCommandCost;
		// Custom format puts a literal slash before the number: 7 prints "/7".
		maxCostLabel.text = maxCost.ToString("/#");
	}

	/// <summary>
	/// Raises MaxCommandCost one step for each lock id that is open, in order 3, 7, 9, 12, 14, 15,
	/// and stops at the first that is still locked. If 3 is locked the stored value is left as it
	/// was. Example: 3 and 7 open, 9 locked gives 5; all six open gives 9.
	/// </summary>
	private void SetMaxCost()
	{
		if (cLockMenuManager.Instance.IsLock(3))
		{
			return;
		}
		this.mUserInfo.MaxCommandCost = 4;
		if (cLockMenuManager.Instance.IsLock(7))
		{
			return;
		}
		this.mUserInfo.MaxCommandCost = 5;
		if (cLockMenuManager.Instance.IsLock(9))
		{
			return;
		}
		this.mUserInfo.MaxCommandCost = 6;
		if (cLockMenuManager.Instance.IsLock(12))
		{
			return;
		}
		this.mUserInfo.MaxCommandCost = 7;
		if (cLockMenuManager.Instance.IsLock(14))
		{
			return;
		}
		this.mUserInfo.MaxCommandCost = 8;
		if (cLockMenuManager.Instance.IsLock(15))
		{
			return;
		}
		this.mUserInfo.MaxCommandCost = 9;
	}

	private void UpdateEachCommandUI(int idx)
	{
		this.mIcon[idx].spriteName = this.mCommandList[idx].icon;
		// The cost sprite name is built from the cost value, so each cost needs a matching sprite.
		this.mCost[idx].spriteName = "cs_hero_manager_command_" + this.mCommandList[idx].command_cost.ToString();
		this.mCost[idx].MakePixelPerfect();
		this.mLblCost[idx].text = this.mCommandList[idx].command_cost.ToString();
		this.mLevel[idx].text = this.mCommandList[idx].command_level.ToString();
	}

	/// <summary>
	/// A button is selected when its command_info_no equals the number stored for this set and slot
	/// type; the selected one also fills the step name, description and fury text.
	/// </summary>
	private void SelectCommandShowUI(int idx)
	{
		bool isSelected = this.mUserInfo.mCommandSkill[this.mSetNo][this.mType] == this.mCommandList[idx].command_info_no;
		this.mSelect[idx].gameObject.SetActive(isSelected);
		if (isSelected)
		{
			this.mStepName.text = this.mCommandList[idx].command_level + DataString.Get("UI_LABEL_COMMAND_STEP") + " " + this.mCommandList[idx].command_name;
			this.mDesc.text = this.mCommandList[idx].desc;
			this.mFuryCost.text = DataString.Get("UI_LABEL_COMMAND_FURY_GAGE", "<>VALUE<>", this.mCommandList[idx].fury_value);
		}
	}

	/// <summary>
	/// Owned commands hide the per-button lock; unowned ones show it along with their purchase
	/// price.
	/// </summary>
	private void SetEachLock(int idx)
	{
		if (!this.mHaveList.Contains(this.mCommandList[idx]))
		{
			this.mEachLock[idx].SetActive(true);
			this.SetLockMoney(idx);
		}
		else
		{
			this.mEachLock[idx].SetActive(false);
		}
	}

	/// <summary>
	/// Each row of four shares one lock overlay, driven only by its first button (idx 0, 4, 8); for
	/// idx 8 that is overlay 2. Every button's price image is greyed while its open_level is above
	/// the lord level.
	/// </summary>
	private void SetGroupLock(int idx)
	{
		if (this.mCommandList[idx].open_level > this.mUserInfo.LordInfo.Level)
		{
			if (idx % 4 == 0)
			{
				this.mGroupLock[idx / 4].SetActive(true);
				// "Lv ##" prints e.g. "Lv 12" for open level 12.
				this.mGroupLockLevel[idx / 4].text = this.mCommandList[idx].open_level.ToString("Lv ##");
			}
			this.mBuyImg[idx].color = Color.gray;
			this.mBuyPrice[idx].color = Color.gray;
		}
		else
		{
			if (idx % 4 == 0)
			{
				this.mGroupLock[idx / 4].SetActive(false);
			}
			this.mBuyImg[idx].color = Color.white;
			this.mBuyPrice[idx].color = Color.white;
		}
	}

	/// <summary>
	/// Totals the cost of the three slots (types 0 to 2) of the current set, looking each stored
	/// number up in GameData.
	/// </summary>
	private void SetCost()
	{
		this.mCurrCost = 0;
		for (int i = 0; i < 3; i++)
		{
			this.mCurrCost += GameData.Instance.mCommand.Get(this.mUserInfo.mCommandSkill[this.mSetNo][i]).command_cost;
		}
	}

	/// <summary>
	/// prime_cost is scaled by 0.0001 and formatted as a whole number followed by the literal
	/// suffix in the format string; 50000 becomes 5.
	/// </summary>
	private void SetLockMoney(int idx)
	{
		float price = 0f;
		switch (this.mCommandList[idx].money_type)
		{
		case MTYPE_STAR:
			price = this.mCommandList[idx].prime_cost * 0.0001f;
			this.mBuyImg[idx].spriteName = "cs_hero_manager_command_money";
			this.mBuyPrice[idx].text = price.ToString("##만");
			break;
		case MTYPE_GOLD:
			price = this.mCommandList[idx].prime_cost * 0.0001f;
			this.mBuyImg[idx].spriteName = "cs_hero_manager_command_money";
			this.mBuyPrice[idx].text = price.ToString("##만");
			break;
		case MTYPE_HONOR:
			price = this.mCommandList[idx].prime_cost * 0.0001f;
			this.mBuyImg[idx].spriteName = "cs_hero_manager_command_money";
			this.mBuyPrice[idx].text = price.ToString("##만");
			break;
		}
	}

	/// <summary>
	/// doSetCommand1 to doSetCommand12 map buttons one to twelve onto indexes 0 to 11.
	/// </summary>
	private void doSetCommand1()
	{
		this.SetCommand(0);
	}

	private void doSetCommand2()
	{
		this.SetCommand(1);
	}

	private void doSetCommand3()
	{
		this.SetCommand(2);
	}

	private void doSetCommand4()
	{
		this.SetCommand(3);
	}

	private void doSetCommand5()
	{
		this.SetCommand(4);
	}

	private void doSetCommand6()
	{
		this.SetCommand(5);
	}

	private void doSetCommand7()
	{
		this.SetCommand(6);
	}

	private void doSetCommand8()
	{
		this.SetCommand(7);
	}

	private void doSetCommand9()
	{
		this.SetCommand(8);
	}

	private void doSetCommand10()
	{
		this.SetCommand(9);
	}

	private void doSetCommand11()
	{
		this.SetCommand(10);
	}

	private void doSetCommand12()
	{
		this.SetCommand(11);
	}

	/// <summary>
	/// Tries the command at idx in this popup's slot. The new number is written first so the
	/// three-slot total can be recomputed, then written back if the total goes over MaxCommandCost.
	/// Example: max 5, slots costing 2, 2, 1, and a cost-3 command replacing the first gives 6, so
	/// the old choice is restored and a popup shown.
	/// </summary>
	private void SetCommand(int idx)
	{
		if (!this.mHaveList.Contains(this.mCommandList[idx]))
		{
			this.ExceptUseNotCommand(idx);
			return;
		}
		int prevCommandNo = this.mUserInfo.mCommandSkill[this.mSetNo][this.mType];
		this.mUserInfo.mCommandSkill[this.mSetNo][this.mType] = this.mCommandList[idx].command_info_no;
		this.mCurrCost = 0;
		for (int i = 0; i < 3; i++)
		{
			this.mCurrCost += GameData.Instance.mCommand.Get(this.mUserInfo.mCommandSkill[this.mSetNo][i]).command_cost;
		}
		if (this.mCurrCost > this.mUserInfo.MaxCommandCost)
		{
			this.mUserInfo.mCommandSkill[this.mSetNo][this.mType] = prevCommandNo;
			Popup.Show(DataString.Get("UI_LABEL_COMMAND_COST_OVER_TITLE"), DataString.Get("UI_LABEL_COMMAND_COST_OVER_PHRASE1"));
			return;
		}
		this.SetCost();
		this.UpdateMainUI(this.mType);
		// Adds the set number to MustSaveNo on the attached choice screen once, so the changed set
		// is sent to the server before battle starts.
		if (this.mFriendMain != null && !this.mFriendMain.IsContainMustSaveNo(this.mSetNo))
		{
			if (this.mFriendMain.MustSaveNo == null)
			{
				this.mFriendMain.MustSaveNo = new List<int>();
			}
			this.mFriendMain.MustSaveNo.Add(this.mSetNo);
		}
		if (this.mWeaponMain != null && !this.mWeaponMain.IsContainMustSaveNo(this.mSetNo))
		{
			if (this.mWeaponMain.MustSaveNo == null)
			{
				this.mWeaponMain.MustSaveNo = new List<int>();
			}
			this.mWeaponMain.MustSaveNo.Add(this.mSetNo);
		}
		// Redraws every selection mark, since the previously chosen button must lose its mark.
		for (int j = 0; j < 12; j++)
		{
			bool isSelected = this.mUserInfo.mCommandSkill[this.mSetNo][this.mType] == this.mCommandList[j].command_info_no;
			this.mSelect[j].gameObject.SetActive(isSelected);
		}
		this.mStepName.text = this.mCommandList[idx].command_level + DataString.Get("UI_LABEL_COMMAND_STEP") + " " + this.mCommandList[idx].command_name;
		this.mDesc.text = this.mCommandList[idx].desc;
		this.mFuryCost.text = DataString.Get("UI_LABEL_COMMAND_FURY_GAGE", "<>VALUE<>", this.mCommandList[idx].fury_value);
		if (this.mFriendMain != null)
		{
			// Click effects go on both the pressed button and the slot icon in cUICommandSet, each
			// removed after two seconds.
			GameObject friendButtonEffect = this.mFriendMain.MakeEffect("ui_command_button_click", this.mFriendMain.mEffectCamera.gameObject, this.mIcon[idx].gameObject, 0f, 0f, 0f);
			GameObject friendSlotEffect = this.mFriendMain.MakeEffect("ui_command_button_click", this.mFriendMain.mEffectCamera.gameObject, this.mUISet.mSprIcon[this.mType].gameObject, 0f, 0f, 0f);
			if (friendButtonEffect != null)
			{
				base.StartCoroutine(this.mFriendMain.DestroyEffect(friendButtonEffect, 2f));
			}
			if (friendSlotEffect != null)
			{
				base.StartCoroutine(this.mFriendMain.DestroyEffect(friendSlotEffect, 2f));
			}
		}
		if (this.mWeaponMain != null)
		{
			GameObject weaponButtonEffect = this.mWeaponMain.MakeEffect("ui_command_button_click", this.mWeaponMain.mEffectCamera.gameObject, this.mIcon[idx].gameObject, 0f, 0f, 0f);
			GameObject weaponSlotEffect = this.mWeaponMain.MakeEffect("ui_command_button_click", this.mWeaponMain.mEffectCamera.gameObject, this.mUISet.mSprIcon[this.mType].gameObject, 0f, 0f, 0f);
			if (weaponButtonEffect != null)
			{
				base.StartCoroutine(this.mWeaponMain.DestroyEffect(weaponButtonEffect, 2f));
			}
			if (weaponSlotEffect != null)
			{
				base.StartCoroutine(this.mWeaponMain.DestroyEffect(weaponSlotEffect, 2f));
			}
		}
		// Lets the parent command-set UI redraw with the new slot choice.
		this.mUISet.setData(null);
	}

	/// <summary>
	/// Unowned commands above the lord's level open the level-limit popup; otherwise the purchase
	/// popup opens.
	/// </summary>
	private void ExceptUseNotCommand(int idx)
	{
		int money_type = this.mCommandList[idx].money_type;
		if (this.mCommandList[idx].open_level > this.mUserInfo.LordInfo.Level)
		{
			GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Command_Limlt_Lv");
			NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab).GetComponent<cPopupCommandLimitLevel>().SetData(this.mCommandList[idx]);
		}
		else
		{
			this.AskCommandBuyPopup(idx);
		}
	}

	private void AskCommandBuyPopup(int idx)
	{
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("Popup_Command_Limlt_Money");
		cPopupCommandLimitMoney limitMoneyPopup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab).GetComponent<cPopupCommandLimitMoney>();
		limitMoneyPopup.SetData(this.mCommandList[idx]);
		// idx is captured by the lambda, so the OK handler plays the effect on the same button.
		limitMoneyPopup.clickOk = delegate
		{
			base.StartCoroutine(this.BuyCommandEffect(idx));
		};
	}

	/// <summary>
	/// Plays the unlock effect on the button, then after 0.3 s reruns setData so locks reflect the
	/// owned list as GameData now holds it, and removes the effect 1.5 s later. Only the friend
	/// screen is used when both are set.
	/// </summary>
	private IEnumerator BuyCommandEffect(int idx)
	{
		if (this.mFriendMain != null)
		{
			GameObject eff_obj = this.mFriendMain.MakeEffect("Lock_Brack", this.mFriendMain.mEffectCamera.gameObject, this.mIcon[idx].gameObject, 0f, 0f, 0f);
			yield return new WaitForSeconds(0.3f);
			this.setData(this.mType, this.mUISet);
			yield return new WaitForSeconds(1.5f);
			UnityEngine.Object.Destroy(eff_obj);
		}
		else if (this.mWeaponMain != null)
		{
			GameObject eff_obj = this.mWeaponMain.MakeEffect("Lock_Brack", this.mWeaponMain.mEffectCamera.gameObject, this.mIcon[idx].gameObject, 0f, 0f, 0f);
			yield return new WaitForSeconds(0.3f);
			this.setData(this.mType, this.mUISet);
			yield return new WaitForSeconds(1.5f);
			UnityEngine.Object.Destroy(eff_obj);
		}
		yield break;
	}

	/// <summary>
	/// Locks the screen, sends the purchase with forced retry, and calls callback only when the
	/// protocol reports success.
	/// </summary>
	private void BuyCommand(int idx, cCommandSelect.DelegateCommandSelect callback)
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success && callback != null)
			{
				callback();
			}
		};
		Protocol.BuyCommand(this.mCommandList[idx].command_info_no, new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultBuyCommand), cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// Status 200 applies the purchase and passes 1 to the queue. Global errors pass 0 at once;
	/// other errors show a popup and pass 0 only after OK is pressed.
	/// </summary>
	private void ResultBuyCommand(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), global::Popup.Type.OK).clickOk = delegate
				{
					next_step_callback(0);
				};
			}
			return;
		}
		JsonData resultJson = res.ResultJson;
		this.SetBuyCommand(resultJson);
		next_step_callback(1);
	}

	/// <summary>
	/// The server sends the new balance, so it replaces the local star or gold value rather than
	/// being subtracted. The honor type needs honor_no and returns with no change when it is
	/// missing.
	/// </summary>
	private void SetBuyCommand(JsonData data)
	{
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		int moneyType = 0;
		int goods;
		int honorNo = -1;
		moneyType = Util.ParseInt(data["money_type"]);
		goods = Util.ParseInt(data["currentGoods"]);
		if (((IDictionary)data).Contains("honor_no"))
		{
			honorNo = Util.ParseInt(data["honor_no"]);
		}
		switch (moneyType)
		{
		case MTYPE_STAR:
			userInfo.mStar = goods;
			break;
		case MTYPE_GOLD:
			userInfo.mGold = goods;
			break;
		case MTYPE_HONOR:
			if (honorNo == -1)
			{
				return;
			}
			userInfo.AddItem(honorNo, 10601, goods);
			break;
		}
	}

	public void QueryGetCommandList(cCommandSelect.DelegateCommandSelect callback = null)
	{
		ScreenLock.Instance.LockNetwork();
		Protocol.OnFinish = delegate(bool is_success)
		{
			ScreenLock.Instance.UnLock();
			if (is_success && callback != null)
			{
				callback();
			}
		};
		Protocol.GetCommandList(new tNetworkReceiver(this, new cNetworkManager.ResultDelegate(this.ResultGetCommandList), cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// For each set row, sort_no picks the set and command_slot1 to command_slot3 fill slot types 0
	/// to 2. Free commands (money_type 0) at or below the lord level are added to the owned list,
	/// then every paid command the server lists.
	/// </summary>
	private void ResultGetCommandList(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		if (status != 200)
		{
			if (res.is_global_error)
			{
				next_step_callback(0);
			}
			else
			{
				Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res), global::Popup.Type.OK).clickOk = delegate
				{
					next_step_callback(0);
				};
			}
			return;
		}
		JsonData commandListJson = res.ResultJson["command_list"];
		cUserInfo userInfo = GlobalData.Instance.UserInfo;
		for (int i = 0; i < commandListJson.Count; i++)
		{
			int setNo = Util.ParseInt(commandListJson[i]["sort_no"]);
			userInfo.mCommandSkill[setNo][0] = Util.ParseInt(commandListJson[i]["command_slot1"]);
			userInfo.mCommandSkill[setNo][1] = Util.ParseInt(commandListJson[i]["command_slot2"]);
			userInfo.mCommandSkill[setNo][2] = Util.ParseInt(commandListJson[i]["command_slot3"]);
		}
		JsonData paidCommandListJson = res.ResultJson["paid_command_list"];
		List<DataFormCommand> commandFormList = GameData.Instance.mCommand.ToList();
		for (int j = 0; j < commandFormList.Count; j++)
		{
			DataFormCommand item = commandFormList[j];
			if (item.open_level <= userInfo.LordInfo.Level && item.money_type == 0)
			{
				GameData.Instance.mCommand.Add_HaveList(item);
			}
		}
		for (int k = 0; k < paidCommandListJson.Count; k++)
		{
			int command_no = Util.ParseInt(paidCommandListJson[k]["command_info_no"]);
			DataFormCommand paidCommand = GameData.Instance.mCommand.Get(command_no);
			GameData.Instance.mCommand.Add_HaveList(paidCommand);
		}
		next_step_callback(1);
	}
}
