/*
 * Shows one guild-battle reward, either an item or gold, as a box that first shows a placeholder
 * icon and then reveals the real icon and count behind a short flash. SetData or SetDataByGold
 * fills the sprites and tooltip. ShowAnimation then fades the flash sprite in after the given
 * delay. When that fade ends, the flash fades back out and the placeholder is swapped for the real
 * icon and count. The tooltip text depends on the data type stored by the most recent setter, and
 * two handlers show and hide the tooltip panel.
 */
using static MetaData;
using UnityEngine;

public class cUIGuildBattleRewardBox : MonoBehaviour
{
    public enum DataSetType
    {
        Item,
        Gold
    }

    public GameObject ItemParent;

    public UISprite PreItemIcon;

    public UISprite ItemIcon;

    public UILabel ItemCount;

    public UISprite FlashSprite;

    public GameObject ToolTipParent;

    public UILabel ToolTipName;

    private cItemInfo mReward;

    /// <summary>
    /// Holds the data type chosen by the most recent setter, and SetToolTip reads it to pick the
    /// tooltip text; it starts as Item.
    /// </summary>
    private cUIGuildBattleRewardBox.DataSetType mDataType;

    private void SetDataType(cUIGuildBattleRewardBox.DataSetType data_type)
    {
        this.mDataType = data_type;
    }

    public void SetData(cItemInfo item)
    {
        this.ItemParent.SetActive(false);
        this.mReward = item;
        this.SetDataType(cUIGuildBattleRewardBox.DataSetType.Item);
        // The icon comes from the item table entry for the reward's info number, while the count
        // comes from the reward itself.
        this.SetItem(GameData.Instance.mItems.Get(item.mItemInfoNo).icon, item.mCount);
        this.SetToolTip();
    }

    public void SetDataByGold(int add_gold)
    {
        // mReward is not cleared here, so an earlier item can stay stored, but SetToolTip ignores
        // it while the type is Gold.
        this.ItemParent.SetActive(false);
        this.SetDataType(cUIGuildBattleRewardBox.DataSetType.Gold);
        this.SetItem("Icon_03", add_gold);
        this.SetToolTip();
    }

    public void SetItem(string icon, int count)
    {
        this.ItemParent.SetActive(true);
        this.PreItemIcon.gameObject.SetActive(true);
        // Only the placeholder is visible at first; ShowReal later shows the real icon and count.
        this.ItemIcon.gameObject.SetActive(false);
        this.ItemCount.gameObject.SetActive(false);
        this.ItemIcon.spriteName = icon;
        // With "#,##0", 12345 becomes "12,345" (the separator follows the current culture) and 0
        // prints as "0".
        this.ItemCount.text = count.ToString("#,##0");
    }

    private void SetToolTip()
    {
        switch (this.mDataType)
        {
            case cUIGuildBattleRewardBox.DataSetType.Item:
                // For an Item box with no stored reward, the tooltip label keeps its previous
                // text.
                if (this.mReward == null)
                {
                    return;
                }
                this.ToolTipName.text = this.mReward.mForm.name;
                break;
            case cUIGuildBattleRewardBox.DataSetType.Gold:
                this.ToolTipName.text = DataString.Get("UI_LABEL_SHOP_GOLD");
                break;
        }
    }

    public float ShowAnimation(float delay)
    {
        this.Flash(delay);
        // The returned 0.5 s covers the two 0.25 s fades and does not include the delay.
        return 0.5f;
    }

    private void Flash(float delay)
    {
        // iTween calls the onupdate and oncomplete targets by method name on this game object, so
        // renaming those methods stops the animation without a compile error.
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
            "from",
            0,
            "to",
            1,
            "time",
            0.25f,
            "delay",
            delay,
            "easetype",
            iTween.EaseType.linear,
            "onupdate",
            "FlashAlphaUpdate",
            "oncomplete",
            "FlashShowComplete"
        }));
    }

    private void FlashAlphaUpdate(float a)
    {
        this.FlashSprite.alpha = a;
    }

    private void FlashShowComplete()
    {
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
            "from",
            1,
            "to",
            0,
            "time",
            0.25f,
            "easetype",
            iTween.EaseType.linear,
            "onupdate",
            "FlashAlphaUpdate",
            "oncomplete",
            "FlashHideComplete"
        }));
        // The swap happens when the flash is at full alpha, so the flash hides the change of
        // icons.
        this.ShowReal();
    }

    private void ShowReal()
    {
        this.PreItemIcon.gameObject.SetActive(false);
        this.ItemIcon.gameObject.SetActive(true);
        this.ItemCount.gameObject.SetActive(true);
    }

    private void FlashHideComplete()
    {
    }

    private void OnPressToolTip()
    {
        this.ToolTipParent.SetActive(true);
    }

    private void OnReleaseToolTip()
    {
        this.ToolTipParent.SetActive(false);
    }
}
