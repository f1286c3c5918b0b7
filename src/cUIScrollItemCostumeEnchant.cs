/*
 * Scroll entry for an owned item in the enchant material list, showing how many of it are selected
 * next to how many are owned. SetData registers it as an observer of the enchant controller; item
 * notifications redraw the count only for the matching item, and a reset goes back to the owned
 * count. Click, long press and release go to the callbacks, and a long press is ignored once a
 * drag has started, until release.
 */
using UnityEngine;
using System;


public class cUIScrollItemCostumeEnchant : cUIScrollItemBase, IObserver
{
    public ScrollItemDelegate ClickCallback = null;
    public ScrollItemDelegate PressCallback = null;
    public ScrollItemDelegate ReleaseCallback = null;
    public delegate void ScrollItemDelegate(cItemInfo item);

    bool mIsDrag = false;

    //----------------------------------------------------------
    // Override method

    public override void SetData(cItemInfo item_info)
    {
        cCostumeManager.Instance.CostumeEnchant.AddObserver(this);
        base.SetData(item_info);
    }

    protected override void BuildUI()
    {
        cCostumeEnchantController.tMaterialData target_material_data = cCostumeManager.Instance.CostumeEnchant.GetMaterialData(mItemInfo.mItemNo);
        int count = 0;
        if (target_material_data != null)
        {
            count = target_material_data.item_cnt;
        }

        Icon.spriteName = mItemInfo.mForm.icon;
        Name.text = mItemInfo.mForm.name;
        if (count <= 0)
        {
            Count.text = mItemInfo.mCount.ToString("#,##0");
        }
        else
        {
            // Shows the selected count wrapped in green colour markup, then " / " and the owned
            // count, e.g. 3 selected of 1200 reads "3 / 1,200" with the 3 in green.
            Count.text = LocalDefine.GetConcatString("<00ff00>", count, "<->", " / ", mItemInfo.mCount.ToString("#,##0"));
        }
    }

    //----------------------------------------------------------
    // UI event method

    void OnPressItem()
    {

    }

    /// <summary>
    /// mIsDrag is set by OnDrag and cleared only in OnReleaseItem, so a long press after any drag
    /// in the same touch is dropped.
    /// </summary>
    void OnLongTouch()
    {
        if (mIsDrag)
        {
            return;
        }

        if (PressCallback != null)
        {
            PressCallback(mItemInfo);
        }
    }

    void OnDrag()
    {
        mIsDrag = true;
    }

    void OnReleaseItem()
    {
        mIsDrag = false;
        if (ReleaseCallback != null)
        {
            ReleaseCallback(mItemInfo);
        }
    }

    void OnClick()
    {
        OnClickItem();
    }

    void OnClickItem()
    {
        if (ClickCallback != null)
        {
            ClickCallback(mItemInfo);
        }
    }

    //----------------------------------------------------------
    // IObserver interface members

    public void UpdateSubject(cSubjectParam param)
    {
        if (param is cCostumeEnchantMaterialItemParam)
        {
            UpdateMaterialItemParamUI(param as cCostumeEnchantMaterialItemParam);
        }
        else if (param is cCostumeEnchantMaterialResetParam)
        {
            UpdateResetUI(param as cCostumeEnchantMaterialResetParam);
        }
    }

    void UpdateMaterialItemParamUI(cCostumeEnchantMaterialItemParam param)
    {
        cCostumeEnchantController.tMaterialData item_data = cCostumeManager.Instance.CostumeEnchant.GetMaterialData(param.ItemNo);
        // Every item notification names an item still in the list, so the lookup succeeds; the
        // item number check is needed because every scroll item receives every notification.
        if (item_data.item_no != mItemInfo.mItemNo)
        {
            return;
        }

        if (item_data.item_cnt <= 0)
        {
            Count.text = mItemInfo.mCount.ToString("#,##0");
        }
        else
        {
            Count.text = LocalDefine.GetConcatString("<00ff00>", item_data.item_cnt, "<->", " / ", mItemInfo.mCount.ToString("#,##0"));
        }
    }

    void UpdateResetUI(cCostumeEnchantMaterialResetParam param)
    {
        // After a reset nothing is selected, so only the owned count is shown.
        Count.text = mItemInfo.mCount.ToString();
    }
}
