/*
 * Keeps one shared set of up to four battle item slots. ReadLastSetting rebuilds the slots from
 * saved preferences and zeroes any saved entry whose item is missing or not BATTLE_NORMAL.
 * SaveItemSetting writes every slot back, storing 0 for an empty one.
 */
using UnityEngine;

public class GlobalItemSetting
{
    const int MAX_ITEM_COUNT = 4;

    static GlobalItemSetting _this;
    /// <summary>
    /// Each index is a slot number and maps to the preference key
    /// PlayerPrefsString.GetBattleItem(index); a null entry means the slot is empty.
    /// </summary>
    cItemInfo[] _list = new cItemInfo[MAX_ITEM_COUNT];

    private GlobalItemSetting() { }

    public static GlobalItemSetting Instance()
    {
        if (_this == null)
        {
            _this = new GlobalItemSetting();
        }
        return _this;
    }

    public void Format()
    {
        // Replaces the array rather than clearing it, so an array returned earlier by GetItems
        // keeps its old contents.
        _list = new cItemInfo[MAX_ITEM_COUNT];
    }

    public void AddItem(int idx, cItemInfo item)
    {
        // idx must fall in 0..3, because the array has MAX_ITEM_COUNT entries.
        _list[idx] = item;
    }

    public cItemInfo[] GetItems()
    {
        return _list;
    }

    public void ReadLastSetting()
    {
        Format();
        // AddItem indexes the four-entry array, so a slot count above four throws once a saved
        // item in slot four or higher passes the filter.
        int max = GlobalData.Instance.UserInfo.mBattleItemSlotCount;
        for (int j = 0; j < max; j++)
        {
            int itemInfoNo = cCustomPrefs.GetInt(PlayerPrefsString.GetBattleItem(j), 0);
            // A stored 0 marks an empty slot, which is the same value SaveItemSetting writes for
            // null entries.
            if (itemInfoNo == 0) continue;
            cItemInfo item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(itemInfoNo);
            if (itemFilter(item))
            {
                AddItem(j, item);
            }
            else
            {
                // 이아이템은 현재 만료가 되어 셋팅에서 삭제시켜줌.
                cCustomPrefs.SetInt(PlayerPrefsString.GetBattleItem(j), 0, true);
            }
        }
        cCustomPrefs.Save_UserData();
    }

    public void SaveItemSetting()
    {
        for (int i = 0; i < _list.Length; i++)
        {
            cItemInfo item = _list[i];
            if (item == null)
            {
                cCustomPrefs.SetInt(PlayerPrefsString.GetBattleItem(i), 0, true);
            }
            else
            {
                cCustomPrefs.SetInt(PlayerPrefsString.GetBattleItem(i), item.mItemInfoNo, true);
            }
        }
        cCustomPrefs.Save_UserData();
    }

    public bool itemFilter(cItemInfo item)
    {
        // A null item comes back when the user no longer owns that item number, so it is treated
        // like an expired item.
        if (item == null) return false;
        if (item.ItemType == cItemInfo.EItemType.BATTLE_NORMAL) return true;
        return false;
    }
}
