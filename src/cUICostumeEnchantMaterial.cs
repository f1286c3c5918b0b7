/*
 * Shows one chosen material item as an icon, a name and a count, and lets a tap pass that item to
 * a listener and use up one of its count. SetData stores the item and count and redraws, and each
 * tap reports the item before the count drops, so the callback still gets the item when the last
 * one is used.
 */
using UnityEngine;

public class cUICostumeEnchantMaterial : cUIScrollListBase
{
    public delegate void MaterialItemDelegate(cItemInfo item);			//! 아이템 박스 터치 delegate
    public MaterialItemDelegate ClickCallback;
    
    public UISprite Icon;
    public UILabel Name;
    public UILabel Count;

    private cItemInfo mItemInfo = null;                                  //! 선택된 아이템
    public cItemInfo ItemInfo
    {
        get { return mItemInfo; }
    }
    private int mItemCount = 0;                                         //! 선택한 아이템 갯수
    public int ItemCount
    {
        get{ return mItemCount; }
    }
    

    public void SetData(cItemInfo item_info, int item_count = 0)
    {
        mItemInfo = item_info;
        mItemCount = item_count;
        
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (mItemInfo == null)
        {
            Icon.gameObject.SetActive(false);
            Name.text = string.Empty;
            Count.text = string.Empty;
        }
        else
        {
            Icon.gameObject.SetActive(true);
            Icon.spriteName = mItemInfo.mForm.icon;
            Name.text = mItemInfo.mForm.name;
            // The count has thousands separators, so 1234 reads "1,234".
            Count.text = mItemCount.ToString("#,##0");
        }
    }

    public void Reset()
    {
        mItemInfo = null;

        Icon.gameObject.SetActive(false);
        Name.text = string.Empty;
        Count.text = string.Empty;
    }

    void OnClickItem()
    {

        if (ClickCallback != null)
            ClickCallback(mItemInfo);
        
        //! 선택된 만큼 갯수 Update
        --mItemCount;
        // When the count reaches zero the item is dropped, and UpdateUI then hides the icon and
        // blanks both labels.
        if (mItemCount <= 0)
            mItemInfo = null;

        UpdateUI();
    }
}
