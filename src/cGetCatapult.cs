/*
 * Fills a popup describing a raid weapon and closes it through an optional callback. setData looks
 * up the weapon's item for its name, shows the attack bonus only when positive and sets the
 * backdrop; doClose notifies the listener before destroying the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cGetCatapult : MonoBehaviour
{
	public UILabel mName;

	public UISprite mEquipImg;

	public GameObject mInfoAtkObj;

	public GameObject mInfoDefObj;

	public UILabel mInfo_Atk;

	public UILabel mInfo_Def;

	public UIGrid mDescGrid;

	public UISprite mAlphaBG;

	private cRoullete mRoullete;

	public cGetCatapult.CloseDelegate CloseCallback;

	public void setData(DataFormRaidWeapon weapon_data, bool _bshowAlphaBG = false, float _alpha = 255f)
	{
		DataFormItem dataFormItem = GameData.Instance.mItems.Get(weapon_data.item_info_no);
		this.mName.text = dataFormItem.name;
		this.mEquipImg.spriteName = weapon_data.main_icon;
		// Only turns the attack row on, e.g. atk_up 15 shows +15%; at zero the row keeps the state
		// it already had.
		if (weapon_data.atk_up > 0)
		{
			this.mInfoAtkObj.SetActive(true);
			this.mInfo_Atk.text = "+" + weapon_data.atk_up + "%";
		}
		this.mDescGrid.Reposition();
		this.mAlphaBG.gameObject.SetActive(_bshowAlphaBG);
		// _alpha is on a 0 to 255 scale, so the default 255 becomes full opacity 1.
		this.mAlphaBG.alpha = _alpha / 255f;
	}

	public void doClose()
	{
		if (this.CloseCallback != null)
		{
			this.CloseCallback();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// When run as a coroutine, closes the popup after 2.5 seconds.
	/// </summary>
	private IEnumerator AutoDestroy()
	{
		yield return new WaitForSeconds(2.5f);
		this.doClose();
		yield break;
	}

	public delegate void CloseDelegate();
}
