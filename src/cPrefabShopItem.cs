/*
 * Shows one shop item slot and sets the GameObject name from the item's form. Type 3 items get a
 * name built from the form name; every other type shares one fixed name.
 */
using UnityEngine;

public class cPrefabShopItem : cUIScrollListBase
{
    public UISprite mSprite;
    public string IconSprite
    {
        set
        {
            // Any exception from the assignment is caught and dropped, so SetData goes on to the
            // naming step.
            try
            {
                mSprite.spriteName = value;
            }
            catch (System.Exception e)
            {
                // 코드 세이브
            }
        }
    }
    cItemInfo mItemInfo;

    // Use this for initialization
    void Start()
    {
    }

    public void SetData(cItemInfo itemInfo)
    {
        mItemInfo = itemInfo;
        IconSprite = itemInfo.mForm.icon;
        if (itemInfo.mForm.itemType == 3)
        {
            name = "AT_itemSlot" + mItemInfo.mForm.name;
        }
        else
        {
            name = "XXX_itemSlot";
        }
    }

    void selectItem()
    {
        
    }
}
