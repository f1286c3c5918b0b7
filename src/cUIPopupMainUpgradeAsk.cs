/*
 * Confirms a single home land upgrade. The main upgrade screen calls BuildUI with a row index and
 * itself, and BuildUI shows that index's section and fills current and next values the same way
 * the main screen does. OnUpgrade sends the chosen type number to cNewLandManager and, on success,
 * closes and has the main screen rebuild.
 */
using System;
using UnityEngine;

public class cUIPopupMainUpgradeAsk : PopupBase
{
	[Serializable]
	public class cUIUpgradeInfo
	{
		public UILabel[] CurrentValue;

		public UILabel[] NextValue;

		public GameObject UpgradeObject;
	}

	/// <summary>
	/// One section per upgrade type, in the same order as the upgrade table; BuildUI switches on
	/// only the chosen one.
	/// </summary>
	public cUIUpgradeInfo[] UpgardeInfo;

	private DataFormHomeLandUpgradeInfo currentDataInfo;

	private cUIPopupMainUpgrade mainUpgrade;

	public override void Start()
	{
		base.Start();
	}

	public void BuildUI(int nIndex, cUIPopupMainUpgrade popup)
	{
		mainUpgrade = popup;
		cUIUpgradeInfo upgradeInfoUI = UpgardeInfo[nIndex];
		// Fetched by position, matching how cUIPopupMainUpgrade orders its rows, so one index
		// picks the same upgrade type on both screens.
		currentDataInfo = GameData.Instance.mHomeLandUpgradeInfo.ToList()[nIndex];
		upgradeInfoUI.UpgradeObject.gameObject.SetActive(true);
		int upgradeLevel = 0;
		switch ((DataFormHomeLandInfo.UpgradeTypeNo)currentDataInfo.home_land_upgrade_info_no)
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
		// Uses the same formula as the main screen: value 5 at level 3 shows 10 now and 15 next.
		int currentValue = currentDataInfo.value * (upgradeLevel - 1);
		int nextValue = currentDataInfo.value * upgradeLevel;
		int home_land_level = cNewLandManager.Instance.MyHomeLandInfo.home_land_level;
		switch ((DataFormHomeLandInfo.UpgradeTypeNo)currentDataInfo.home_land_upgrade_info_no)
		{
		case DataFormHomeLandInfo.UpgradeTypeNo.ATTACK:
		case DataFormHomeLandInfo.UpgradeTypeNo.DEFENCE:
		case DataFormHomeLandInfo.UpgradeTypeNo.HP:
		case DataFormHomeLandInfo.UpgradeTypeNo.MINING:
			upgradeInfoUI.CurrentValue[0].text = LocalDefine.GetConcatString(currentValue, "%");
			upgradeInfoUI.NextValue[0].text = LocalDefine.GetConcatString(nextValue, "%");
			break;
		case DataFormHomeLandInfo.UpgradeTypeNo.STORAGE:
		{
			DataFormHomeLandInfo dataFormHomeLandInfo = GameData.Instance.mHomeLandInfo.Get(home_land_level);
			upgradeInfoUI.CurrentValue[0].text = (currentValue + dataFormHomeLandInfo.item_storage_capacity).ToString();
			upgradeInfoUI.NextValue[0].text = (nextValue + dataFormHomeLandInfo.item_storage_capacity).ToString();
			upgradeInfoUI.CurrentValue[1].text = (currentValue + dataFormHomeLandInfo.gold_storage_capacity).ToString();
			upgradeInfoUI.NextValue[1].text = (nextValue + dataFormHomeLandInfo.gold_storage_capacity).ToString();
			break;
		}
		}
	}

	private void OnCloseButton()
	{
		ClosePopup();
	}

	private void OnUpgrade()
	{
		// BuildUI must have run first, since it sets currentDataInfo and mainUpgrade; on a failed
		// result the popup stays open.
		cNewLandManager.Instance.QueryHomeLandUpgrade(currentDataInfo.home_land_upgrade_info_no, delegate(cNewLandManager.EResult result)
		{
			if (result == cNewLandManager.EResult.Success)
			{
				ClosePopup();
				mainUpgrade.BuildUI();
			}
		});
	}
}
