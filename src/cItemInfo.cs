/*
 * Holds one owned item: its numbers, counts, new and used flags, and its static item form. The
 * item type and group are cast from that form. A static Sort orders item lists by grade, name,
 * exchange target grade, count or item number.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class cItemInfo
{
    /// <summary>
    /// Cast from the form's item_group_type, so these values must match the item data.
    /// </summary>
    public enum EItemGroupType
    { 
        NORMAL = 0,
        HERO_PIECE = 1,
        STRENGTHEN_STONE = 2,
        MATERIAL = 3,
        JEWEL = 4,
    }


    /// <summary>
    /// Cast from the form's itemType; the numbers have gaps, so any value outside the list casts to
    /// an unnamed member.
    /// </summary>
    public enum EItemType
    {
        BATTLE_PASSIVE          = 1,
        BATTLE_NORMAL           = 2,
        STAT_UPGRADE            = 3,
        MER_UPGRADE             = 4,
        MATER_UPGRADE           = 5,
        NORMAL                  = 6,
        RANDOMBOX               = 7,
        BUNDLEBOX               = 8,
        STAR                    = 9,
        HONOR                   = 10,
        AP                      = 11,
        LP                      = 12,
        GOLD                    = 13,
        COUPON_HONOR            = 14,
        COUPON_STAR             = 15,
        GOLD_BOX                = 16,
        HERO_EXP                = 17,
        MER_BOX                 = 18,
        EVENT                   = 19,
        STAR_BOX                = 20,
        POINT                   = 21,
        SIEGE_MATERIAL          = 22,
        SIEGE_ITEM              = 23,
        BP                      = 24,
        GUILD_UP_RATE           = 25,
        HONORBOX                = 26,
        CHANGE_GUILD_NAME       = 27,
        CHANGE_GUILD_FLAG       = 28,
        TUTORIAL                = 29,
        JEWEL                   = 30,
        PLUNDER                 = 31,
        EQUIP_BOX               = 32,
        CHOICE_COUPON           = 33,
        EMPEROR_JEWEL           = 34,
        HERO_EXP_POINT          = 51,
        SKILL_EXP_POINT         = 52,
        PIECE                   = 60,
        PVP_SHOP_POINT          = 61,
        GUILD_SHOP_POINT        = 62,
        CHALLENGE_SHOP_POINT    = 63,
        OKSAE_POINT             = 64,
        STRENGTHEN_STONE        = 65,
        GOLD_BOOST              = 70,
        EXP_BOOST               = 71,
        ITEM_DROP_BOOST         = 72,
        GOLD_BOOST_LEVEL        = 73,
        EXP_BOOST_LEVEL         = 74,
        ITEM_DROP_BOOST_LEVEL   = 75,
        AP_DONT_ALL_RECEIVE       = 80,
    }

    private int _itemNo;
    private int _itemInfoNo;
    private int _count;
    private int _count4Battle;
    private bool mIsNew;
    private DataFormItem _mForm;
    private int _UseItem;

    public cItemInfo(int itemNo, int itemInfoNo, bool is_new = true)
    {
        _itemNo = itemNo;
        _itemInfoNo = itemInfoNo;
        // The form is looked up in game data by info number.
        _mForm = GameData.Instance.mItems.Get(itemInfoNo);
        SetIsNew(is_new);
    }

    public cItemInfo(int itemNo, DataFormItem form, bool is_new = true)
    {
        _itemNo = itemNo;
        // This constructor takes the info number from the given form instead.
        _itemInfoNo = form.itemInfoNo;
        _mForm = form;
        SetIsNew(is_new);
    }

    public int mItemNo
    {
        get
        {
            return _itemNo;
        }
    }

    public int mItemInfoNo
    {
        get
        {
            return _itemInfoNo;
        }
    }

    public int mCount
    {
        set
        {
            _count = value;
        }
        get
        {
            return _count;
        }
    }

    public int mCount4Battle
    {
        get
        {
            return _count4Battle;
        }
        set
        {
            _count4Battle = value;
        }
    }

    public bool IsNew
    {
        get
        {
            return mIsNew;
        }
    }

    public void SetIsNew(bool is_new)
    {
        mIsNew = is_new;
    }

    public DataFormItem mForm
    {
        get
        {
            return _mForm;
        }
    }

    public EItemType ItemType
    {
        get
        {
            return (EItemType)mForm.itemType;
        }
    }

    public EItemGroupType ItemGroupType
    {
        get
        {
            return (EItemGroupType)mForm.item_group_type;
        }
    }

    public bool mIsUsed
    {
        set
        {
            if (value)
                _UseItem = 1;
            else
                _UseItem = 0;
        }
        get
        {
            return _UseItem != 0;
        }
    }

    public enum ESortType
    { 
        IsNew = 0,
        Grade = 1,
        ExchangeGrade = 2,
        Count = 3,
        Name = 4,
    }

    public static List<cItemInfo> Sort(List<cItemInfo> source, ESortType sortType, cUISortMenu.EAlign sortOrder)
    {
        // Every case sorts descending, and the result is reversed for any order other than
        // Descending. For example, grades 1, 3, 2 give 3, 2, 1 for Descending and 1, 2, 3
        // otherwise. The source list itself is not reordered.
        IOrderedEnumerable<cItemInfo> orderedData = null;

        switch (sortType)
        { 
            case ESortType.Grade:
            // Grade is also used for any sort type without its own case.
            default:
                orderedData = source.OrderByDescending(a => a.mForm.grade);
                break;
            case ESortType.Name:
                // Names are compared with the default string comparer.
                orderedData = source.OrderByDescending(a => a.mForm.name);
                break;
            case ESortType.ExchangeGrade:
                orderedData = source.OrderByDescending(
                    a =>
                    {
                        // Each item's exchange entry is looked up by info number; target type 2
                        // ranks by equipment grade, 3 by hero grade, and any other type ranks as
                        // 0.
                        cExchangeItemInfoList.cExchangeItemInfo info = GlobalData.Instance.mHeroPieceExchangeInfo.GetExchangeInfoItem(a.mItemInfoNo);
                        int exchange_info_no = info.target_info_no;

                        switch (info.target_type)
                        { 
                            case 2:
                                return GameData.Instance.mEquip.Get(exchange_info_no).mGrade;
                            case 3:
                                return GameData.Instance.mHeros.GetHero(exchange_info_no).grade;
                            default:
                                return 0;
                        }
                    });
                break;
            case ESortType.Count:
                orderedData = source.OrderByDescending(a => a.mCount);
                break;
            case ESortType.IsNew:
                // Higher item numbers come first.
                orderedData = source.OrderByDescending(a => a.mItemNo);
                break;
        }

        // Reversing also reverses the order of items with equal keys.
        return sortOrder == cUISortMenu.EAlign.Descending ? new List<cItemInfo>(orderedData) : new List<cItemInfo>(orderedData.Reverse());
    }
}
