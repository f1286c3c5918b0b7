/*
 * Drives one of three buff choices in the land shop, picked by Index: 0 attack, 1 defence, 2 HP.
 * SetData shows the price constant for that buff and switches the selected or unselected objects
 * according to the shared NewLandShopInfo.Type. A tap toggles that shared type between this buff
 * and None, then fires UpdateCallback. Because the type is held once in GlobalData, choosing one
 * buff replaces any other. The other items show that change only after their SetData runs again.
 */
using System;
using UnityEngine;


public class cUINewLandBuffListItem : MonoBehaviour {
    public int Index;

    public UILabel Price;

    public GameObject[] SelectedObject;
    public GameObject[] UnselectedObject;

    public cBattleControllerLoader.VoidDelegate UpdateCallback;

    public void SetData() {
        // An Index outside 0..2 leaves the price text untouched and changes neither object set.
        switch ( Index) {
            case 0:
            Price.text = cDataUtil.GetConstant("newland_buff_price_atk").ToString();
            break;
            case 1:
            Price.text = cDataUtil.GetConstant("newland_buff_price_def").ToString();
            break;
            case 2:
            Price.text = cDataUtil.GetConstant("newland_buff_price_hp").ToString();
            break;
        }

        switch (Index) {
            case 0:
            if (GlobalData.Instance.NewLandShopInfo.Type == tNewLandShopInfo.EType.AtkUp) {
                Selected();
            }
            else {
                UnSelected();
            }
            break;
            case 1:
            if (GlobalData.Instance.NewLandShopInfo.Type == tNewLandShopInfo.EType.DefUp) {
                Selected();
            }
            else {
                UnSelected();
            }
            break;
            case 2:
            if (GlobalData.Instance.NewLandShopInfo.Type == tNewLandShopInfo.EType.HpUp) {
                Selected();
            }
            else {
                UnSelected();
            }
            break;
        }
    }
    /// <summary>
    /// Selected and UnSelected are mirror images that set every listed object, so an empty array is
    /// simply skipped.
    /// </summary>
    private void Selected() {
        for (int i = 0;i < SelectedObject.Length;i ++) {
            SelectedObject[i].SetActive(true);
        }

        for ( int i = 0; i < UnselectedObject.Length; i++) {
            UnselectedObject[i].SetActive(false);
        }
    }

    private void UnSelected() {
        for (int i = 0; i < SelectedObject.Length; i++) {
            SelectedObject[i].SetActive(false);
        }

        for (int i = 0; i < UnselectedObject.Length; i++) {
            UnselectedObject[i].SetActive(true);
        }
    }

    private void OnItemSelect() {
        switch (Index) {
            case 0:
            // Example: when Type is AtkUp, tapping item 0 sets None; when Type is DefUp, tapping
            // it sets AtkUp.
            GlobalData.Instance.NewLandShopInfo.Type = (GlobalData.Instance.NewLandShopInfo.Type == tNewLandShopInfo.EType.AtkUp)
                ? tNewLandShopInfo.EType.None : tNewLandShopInfo.EType.AtkUp;
            break;
            case 1:
            GlobalData.Instance.NewLandShopInfo.Type = (GlobalData.Instance.NewLandShopInfo.Type == tNewLandShopInfo.EType.DefUp)
                ? tNewLandShopInfo.EType.None : tNewLandShopInfo.EType.DefUp;
            break;
            case 2:
            GlobalData.Instance.NewLandShopInfo.Type = (GlobalData.Instance.NewLandShopInfo.Type == tNewLandShopInfo.EType.HpUp)
                ? tNewLandShopInfo.EType.None : tNewLandShopInfo.EType.HpUp;
            break;
        }

        // The callback runs even when Index matched no case and Type is unchanged.
        if ( UpdateCallback != null) {
            UpdateCallback();
        }
    }
}
