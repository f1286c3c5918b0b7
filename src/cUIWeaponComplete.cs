/*
 * Popup showing a raid weapon: the icon comes from the form's main_icon, and the name from its
 * item entry, left unchanged if none matches.
 */
using UnityEngine;

public class cUIWeaponComplete : PopupBase {
    public UISprite WeaponIcon;
    public UILabel WeaponName;

    public void SetData(DataFormRaidWeapon data_form) {
        var itemData = GameData.Instance.mItems.Get(data_form.item_info_no);

        WeaponIcon.spriteName = data_form.main_icon;

        if (itemData != null) {
            WeaponName.text = itemData.name;
        }
    }

    void doClose() {
        ClosePopup();
    }
}
