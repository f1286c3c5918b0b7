/*
 * Lists every raid weapon from game data in a scroll panel and lets the player toggle one as the
 * guild's selected weapon, stored in GlobalData.Instance.GuildDataInfo.SelectedWeapon. The panel's
 * Init callback binds each item and records it in mListItem by index, which selectHeroItem uses to
 * clear all check marks before updating the tapped one.
 */
using UnityEngine;
using System.Collections.Generic;


public class cChooseWeaponList : MonoBehaviour
{
	private cUserInfo mUserInfo;

	private List<DataFormRaidWeapon> mWeaponList;
	public UIDraggablePanel2	mScrollView;
	private cWeaponListItem[]	mListItem;

	public void setData()
	{
		mUserInfo = GlobalData.Instance.UserInfo;

        initWeaponList();
	}

	private void initWeaponList()
	{
        List<DataFormRaidWeapon> weapon_list = GameData.Instance.mRaidWeapon.ToList();

        mListItem = new cWeaponListItem[weapon_list.Count];
        mScrollView.Init(weapon_list.Count, (UIListItem item, int index) =>
        {
            cWeaponListItem weaponItem = item.Target.GetComponent<cWeaponListItem>();

            weaponItem.setData(this, weapon_list[index]);

            mListItem[index] = weaponItem;
        });

        mScrollView.ScrollRatio = 0;
	}

	public void selectHeroItem(DataFormRaidWeapon data , cUIScrollListBase in_item)
	{
        cWeaponListItem listItem = (cWeaponListItem)in_item;

        // Tapping the weapon that is already selected (matched by weapon_info_no) clears the
        // selection; any other weapon replaces it.
        if (GlobalData.Instance.GuildDataInfo.SelectedWeapon != null && GlobalData.Instance.GuildDataInfo.SelectedWeapon.weapon_info_no == data.weapon_info_no)
        {
            // 해제하고 없엔다
            GlobalData.Instance.GuildDataInfo.SelectedWeapon = null;
        }
        else
        {
            // 선택
            GlobalData.Instance.GuildDataInfo.SelectedWeapon = data;
        }

        for (int i = 0; i < mListItem.Length; ++i)
        {
            if (mListItem[i] != null)
                mListItem[i].SetChoiceCheck(false);
        }

		// The tapped row stays checked only when the tap selected a weapon rather than clearing
		// one.
		listItem.SetChoiceCheck(GlobalData.Instance.GuildDataInfo.SelectedWeapon != null);
	}
}
