using System;
using UnityEngine;

/// <summary>
/// Confirmation popup for one upgrade, showing the before and after values of the chosen stat.
/// </summary>
public class cUIPopupMainUpgradeAsk : PopupBase
{
	[Serializable]
	public class cUIUpgradeInfo
	{
		public UILabel[] CurrentValue;

		public UILabel[] NextValue;

		public GameObject UpgradeObject;
	}

	public cUIUpgradeInfo[] UpgardeInfo;

	private DataFormHomeLandUpgradeInfo currentDataInfo;

	private cUIPopupMainUpgrade mainUpgrade;

	public override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// nIndex must match the index used by cUIPopupMainUpgrade, both reading the upgrade table in
	/// the same order.
	/// </summary>
	public void BuildUI(int nIndex, cUIPopupMainUpgrade popup)
	{
		mainUpgrade = popup;
		cUIUpgradeInfo cUIUpgradeInfo = UpgardeInfo[nIndex];
		currentDataInfo = GameData.Instance.mHomeLandUpgradeInfo.ToList()[nIndex];
		// Only the chosen slot is shown; the others keep their prefab state.
		cUIUpgradeInfo.UpgradeObject.gameObject.SetActive(true);
		int num = 0;
		switch ((DataFormHomeLandInfo.UpgradeTypeNo)currentDataInfo.home_land_upgrade_info_no)
		{
		case DataFormHomeLandInfo.UpgradeTypeNo.ATTACK:
			num = cNewLandManager.Instance.MyHomeLandInfo.attack_plus_level;
			break;
		case DataFormHomeLandInfo.UpgradeTypeNo.DEFENCE:
			num = cNewLandManager.Instance.MyHomeLandInfo.defense_plus_level;
			break;
		case DataFormHomeLandInfo.UpgradeTypeNo.HP:
			num = cNewLandManager.Instance.MyHomeLandInfo.hp_plus_level;
			break;
		case DataFormHomeLandInfo.UpgradeTypeNo.MINING:
			num = cNewLandManager.Instance.MyHomeLandInfo.mining_plus_level;
			break;
		case DataFormHomeLandInfo.UpgradeTypeNo.STORAGE:
			num = cNewLandManager.Instance.MyHomeLandInfo.storage_plus_level;
			break;
		}
		// Same formula as the main popup: value times (level minus one) now, value times level
		// after.
		int num2 = currentDataInfo.value * (num - 1);
		int num3 = currentDataInfo.value * num;
		int home_land_level = cNewLandManager.Instance.MyHomeLandInfo.home_land_level;
		switch ((DataFormHomeLandInfo.UpgradeTypeNo)currentDataInfo.home_land_upgrade_info_no)
		{
		case DataFormHomeLandInfo.UpgradeTypeNo.ATTACK:
		case DataFormHomeLandInfo.UpgradeTypeNo.DEFENCE:
		case DataFormHomeLandInfo.UpgradeTypeNo.HP:
		case DataFormHomeLandInfo.UpgradeTypeNo.MINING:
			cUIUpgradeInfo.CurrentValue[0].text = LocalDefine.GetConcatString(num2, "%");
			cUIUpgradeInfo.NextValue[0].text = LocalDefine.GetConcatString(num3, "%");
			break;
		case DataFormHomeLandInfo.UpgradeTypeNo.STORAGE:
		{
			DataFormHomeLandInfo dataFormHomeLandInfo = GameData.Instance.mHomeLandInfo.Get(home_land_level);
			cUIUpgradeInfo.CurrentValue[0].text = (num2 + dataFormHomeLandInfo.item_storage_capacity).ToString();
			cUIUpgradeInfo.NextValue[0].text = (num3 + dataFormHomeLandInfo.item_storage_capacity).ToString();
			cUIUpgradeInfo.CurrentValue[1].text = (num2 + dataFormHomeLandInfo.gold_storage_capacity).ToString();
			cUIUpgradeInfo.NextValue[1].text = (num3 + dataFormHomeLandInfo.gold_storage_capacity).ToString();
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
		// The popup stays open on failure so the player can retry or cancel.
		cNewLandManager.Instance.QueryHomeLandUpgrade(currentDataInfo.home_land_upgrade_info_no, delegate(cNewLandManager.EResult result)
		{
			if (result == cNewLandManager.EResult.Success)
			{
				ClosePopup();
				// The main popup is rebuilt only after success so points and levels come from the
				// updated data.
				mainUpgrade.BuildUI();
			}
		});
	}
}
