/*
 * Shows one material item in a scroll-list cell, with its icon, name and count. SetData stores the
 * item and count and redraws the cell. A click invokes ClickCallback with the current item, then
 * lowers the local count and clears the item at zero, so the cell empties itself after its last
 * unit.
 */
using UnityEngine;

public class cUIHeroUpgradeMaterial : cUIScrollListBase {
    public MaterialItemDelegate ClickCallback;
    public UISprite Icon;
    public UILabel Name;
    public UILabel Count;

    cItemInfo mItemInfo;
    int mItemCount;

    public cItemInfo ItemInfo { get { return mItemInfo; } }
    public int ItemCount { get { return mItemCount; } }

    public void SetData(cItemInfo item_info, int item_count) {
        mItemInfo = item_info;
        mItemCount = item_count;
        UpdateUI();
    }

    void UpdateUI() {
        if(mItemInfo == null) {
            Icon.gameObject.SetActive(false);
            Name.text = string.Empty;
            Count.text = string.Empty;
        }
        else {
            Icon.gameObject.SetActive(true);
            Icon.spriteName = mItemInfo.mForm.icon;
            Name.text = mItemInfo.mForm.name;
            // The format adds group separators, for example 12345 becomes "12,345" with the
            // current culture's separator.
            Count.text = mItemCount.ToString("#,##0");
        }
    }

    /// <summary>
    /// Clears the item and hides the icon but leaves mItemCount as it is. SetData overwrites both
    /// values.
    /// </summary>
    public void Reset() {
        mItemInfo = null;
        Icon.gameObject.SetActive(false);
        Name.text = string.Empty;
        Count.text = string.Empty;
    }

    /// <summary>
    /// The callback runs before the decrement. Example: with count 1, a click passes the item, the
    /// count drops to 0, the item is cleared and the icon is hidden.
    /// </summary>
    void OnClickItem() {
        if (ClickCallback != null) {
            ClickCallback(mItemInfo);
        }
        mItemCount--;
        if (mItemCount <= 0)
            mItemInfo = null;
        UpdateUI();
    }

    public delegate void MaterialItemDelegate(cItemInfo item);
}
