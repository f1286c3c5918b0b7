/*
 * Shows the home land upgrade screen, with one row per upgrade type holding its level, current and
 * next bonus, and an upgrade button. Start loads the upgrade table once and wires each row's
 * button by index, then BuildUI fills every row from cNewLandManager's home land info. Pressing a
 * button opens cUIPopupMainUpgradeAsk with the same index and a reference back here, and that
 * popup calls BuildUI again after a successful upgrade. Rows and table entries are matched by
 * position, so their order must agree.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class cUIPopupMainUpgrade : PopupBase
{
	[Serializable]
	public class cUIPopupMainUpgradeInfo
	{
		public UILabel CurrentLevel;

		public UILabel[] CurrentValue;

		public UILabel[] NextValue;

		public UIButton UpgradeButton;

		public GameObject UpgradeInfoParent;

		public GameObject MaxLevelParent;

		public UILabel MaxCapacityValue;
	}

	/// <summary>
	/// Rows in scene order; entry i is filled from entry i of m_listHomeUpgradeInfo, and its button
	/// calls OnSelectUpgrade(i+1).
	/// </summary>
	public cUIPopupMainUpgradeInfo[] UpgardeInfo;

	public UILabel CurrentPoint;

	private List<DataFormHomeLandUpgradeInfo> m_listHomeUpgradeInfo;

	public override void Start()
	{
		base.Start();
		// Cached once here; BuildUpgardeInfo indexes it by row, so the table needs at least as
		// many entries as UpgardeInfo has rows.
		m_listHomeUpgradeInfo = GameData.Instance.mHomeLandUpgradeInfo.ToList();
		for (int i = 0; i < UpgardeInfo.Length; i++)
		{
			cUIPopupMainUpgradeInfo upgradeInfo = UpgardeInfo[i];
			SetButtonDelegate(upgradeInfo.UpgradeButton, i);
		}
		BuildUI();
	}

	public void BuildUI()
	{
		CurrentPoint.text = cNewLandManager.Instance.MyHomeLandInfo.remainUpgradePoint.ToString();
		for (int i = 0; i < UpgardeInfo.Length; i++)
		{
			BuildUpgardeInfo(i);
		}
	}

	private void SetButtonDelegate(UIButton button, int nIndex)
	{
		// Binds by method name: index 0 resolves to OnSelectUpgrade1 and index 4 to
		// OnSelectUpgrade5, so each row needs a matching handler below.
		EventDelegate eventDelegate = new EventDelegate(this, "OnSelectUpgrade" + (nIndex + 1));
		button.onClick.Add(eventDelegate);
	}

	private void OnSelectUpgrade1()
	{
		HomeLandUpgrade(0);
	}

	private void OnSelectUpgrade2()
	{
		HomeLandUpgrade(1);
	}

	private void OnSelectUpgrade3()
	{
		HomeLandUpgrade(2);
	}

	private void OnSelectUpgrade4()
	{
		HomeLandUpgrade(3);
	}

	private void OnSelectUpgrade5()
	{
		HomeLandUpgrade(4);
	}

	private void HomeLandUpgrade(int nIndex)
	{
		GameObject popupPrefab = LocalDefine.GetPopupPrefab("popup_plunder_upgrade_ask");
		GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
		cUIPopupMainUpgradeAsk askPopup = popupObj.GetComponent<cUIPopupMainUpgradeAsk>();
		askPopup.BuildUI(nIndex, this);
	}

	private void OnResetHomeLandUpgrade()
	{
		// Equal counts are treated as nothing to reset (for example home land level 5 with 4
		// points left), so the OK message is shown and no reset is offered.
		if (cNewLandManager.Instance.MyHomeLandInfo.remainUpgradePoint == cNewLandManager.Instance.MyHomeLandInfo.home_land_level - 1)
		{
			Popup.Show(DataString.Get("UI_TEXT_ALREADY_LAND_UPGRADE_RESET"), Popup.Type.OK);
			return;
		}
		Popup popup = Popup.Show(DataString.Get("UI_TEXT_BUY_NEW_LAND_UPGRADE_RESET"), Popup.Type.YESNO);
		popup.clickOk = delegate
		{
			// With fewer than 200 mStar the gold charge shop opens instead of sending the reset
			// query.
			if (GlobalData.Instance.UserInfo.mStar < 200)
			{
				LocalDefine.ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE.GOLD);
			}
			else
			{
				cNewLandManager.Instance.QueryResetHomeLandUpgrade(delegate(cNewLandManager.EResult result)
				{
					if (result == cNewLandManager.EResult.Success)
					{
						// The rows and the lobby's top menu are refreshed only on success; a
						// failed reset leaves the screen as it was.
						BuildUI();
						cNewLandManager.Instance.m_uiPlunderLobby.UpdataTopMenu();
					}
				});
			}
		};
	}

	private void BuildUpgardeInfo(int nIndex)
	{
		cUIPopupMainUpgradeInfo upgradeInfoUI = UpgardeInfo[nIndex];
		DataFormHomeLandUpgradeInfo dataFormHomeLandUpgradeInfo = m_listHomeUpgradeInfo[nIndex];
		int upgradeLevel = 0;
		switch ((DataFormHomeLandInfo.UpgradeTypeNo)dataFormHomeLandUpgradeInfo.home_land_upgrade_info_no)
		{
		case DataFormHomeLandInfo.UpgradeTypeNo.ATTACK:
			upgradeLevel = cNewLandManager.Instance.MyHomeLandInfo.attack_plus_level;
			break;
		case DataFormHomeLandInfo.UpgradeTypeNo.DEFENCE:
			upgradeLevel = cNewLandManager.Instance.MyHomeLandInfo.defense_plus_level;
			break;
		case DataFormHomeLandInfo.UpgradeTypeNo.HP:
			upgradeLevel = cNewLandManager.Instance.MyHomeLandInfo.hp_plus_level;
			break;
		case DataFormHomeLandInfo.UpgradeTypeNo.MINING:
			upgradeLevel = cNewLandManager.Instance.MyHomeLandInfo.mining_plus_level;
			break;
		case DataFormHomeLandInfo.UpgradeTypeNo.STORAGE:
			upgradeLevel = cNewLandManager.Instance.MyHomeLandInfo.storage_plus_level;
			break;
		}
		upgradeInfoUI.CurrentLevel.text = LocalDefine.GetConcatString("LV.", upgradeLevel);
		// The bonus grows linearly with level: with value 5 at level 3, current is 5*2 = 10 and
		// next is 5*3 = 15.
		int currentValue = dataFormHomeLandUpgradeInfo.value * (upgradeLevel - 1);
		int nextValue = dataFormHomeLandUpgradeInfo.value * upgradeLevel;
		int home_land_level = cNewLandManager.Instance.MyHomeLandInfo.home_land_level;
		switch ((DataFormHomeLandInfo.UpgradeTypeNo)dataFormHomeLandUpgradeInfo.home_land_upgrade_info_no)
		{
		case DataFormHomeLandInfo.UpgradeTypeNo.ATTACK:
		case DataFormHomeLandInfo.UpgradeTypeNo.DEFENCE:
		case DataFormHomeLandInfo.UpgradeTypeNo.HP:
		case DataFormHomeLandInfo.UpgradeTypeNo.MINING:
			upgradeInfoUI.CurrentValue[0].text = LocalDefine.GetConcatString(currentValue, "%");
			upgradeInfoUI.NextValue[0].text = LocalDefine.GetConcatString(nextValue, "%");
			upgradeInfoUI.MaxCapacityValue.text = LocalDefine.GetConcatString(currentValue, "%");
			break;
		case DataFormHomeLandInfo.UpgradeTypeNo.STORAGE:
		{
			// Storage shows the per-level bonus on top of the base capacity for the current home
			// land level; for example value 100 at level 2 with base item capacity 1000 gives 1100
			// now and 1200 next. Index 0 holds items and index 1 holds gold.
			DataFormHomeLandInfo dataFormHomeLandInfo = GameData.Instance.mHomeLandInfo.Get(home_land_level);
			upgradeInfoUI.CurrentValue[0].text = (currentValue + dataFormHomeLandInfo.item_storage_capacity).ToString();
			upgradeInfoUI.NextValue[0].text = (nextValue + dataFormHomeLandInfo.item_storage_capacity).ToString();
			upgradeInfoUI.CurrentValue[1].text = (currentValue + dataFormHomeLandInfo.gold_storage_capacity).ToString();
			upgradeInfoUI.NextValue[1].text = (nextValue + dataFormHomeLandInfo.gold_storage_capacity).ToString();
			upgradeInfoUI.MaxCapacityValue.text = (currentValue + dataFormHomeLandInfo.item_storage_capacity).ToString();
			break;
		}
		}
		// The button state is re-evaluated on every rebuild, so spending the last point disables
		// every row.
		if (cNewLandManager.Instance.MyHomeLandInfo.remainUpgradePoint <= 0)
		{
			upgradeInfoUI.UpgradeButton.isEnabled = false;
		}
		else
		{
			upgradeInfoUI.UpgradeButton.isEnabled = true;
		}
		// At or above max_level the details are swapped for the max-level panel, and the button
		// state set above still applies.
		if (upgradeLevel >= dataFormHomeLandUpgradeInfo.max_level)
		{
			upgradeInfoUI.UpgradeInfoParent.SetActive(false);
			upgradeInfoUI.MaxLevelParent.SetActive(true);
		}
		else
		{
			upgradeInfoUI.UpgradeInfoParent.SetActive(true);
			upgradeInfoUI.MaxLevelParent.SetActive(false);
		}
	}
}
