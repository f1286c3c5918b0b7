/*
 * One scroll row of the equipment collection, banded by mIndex into weapons, armors and
 * accessories using cMonBook.mDividValue. The category lists and owned counts are static: they are
 * built on the first setData from GameData's equipment table and shared by every row. The first
 * row of each band is a title showing owned out of total. Every other row shows one slice of that
 * category, with one item per button.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIMonBookEquipItem_All : cUIScrollListBase
{
    /// <summary>
    /// The slice size is this array's length, seven by default.
    /// </summary>
    public GameObject[] mImgBtnList = new GameObject[7];

    public UILabel mLblTitle;
    public UILabel mLblInfo;

    public GameObject mTitle;
    public GameObject mButtons;
    public int mIndex;

    List<DataFormEquip> mList;
    /// <summary>
    /// Static, so every row shares one copy. They are built only while mDataEquip is null, and the
    /// owned counts reflect isHave4MonBook at that moment.
    /// </summary>
    static List<DataFormEquip> mListWeapon;
    static List<DataFormEquip> mListArmor;
    static List<DataFormEquip> mListAccessory;
    static int mWeaponCnt = 0;
    static int mArmorCnt = 0;
    static int mAccessoryCnt = 0;

    int mCnt = 0;
    int mType;
    DataFormEquip mForm;

    static DataEquip mDataEquip = null;

    public void setData(int index)
    {
        if (mDataEquip == null)
        {
            mDataEquip = GameData.Instance.mEquip;
            mListWeapon = new List<DataFormEquip>();
            mListArmor = new List<DataFormEquip>();
            mListAccessory = new List<DataFormEquip>();
            mWeaponCnt = 0;
            mArmorCnt = 0;
            mAccessoryCnt = 0;
            foreach (KeyValuePair<int, DataFormEquip> kv in mDataEquip.list)
            {
                switch (kv.Value.mType)
                {
                    case (int)cEquipInfo.EType.Weapon:
                    // Type 3 is filed with the weapons. Types matching no case go into no list.
                    case 3:
                        mListWeapon.Add(kv.Value);
                        if (kv.Value.isHave4MonBook)
                        {
                            mWeaponCnt++;
                        }
                        break;
                    case (int)cEquipInfo.EType.Armor:
                        mListArmor.Add(kv.Value);
                        if (kv.Value.isHave4MonBook)
                        {
                            mArmorCnt++;
                        }
                        break;
                    case (int)cEquipInfo.EType.Accessory:
                        mListAccessory.Add(kv.Value);
                        if (kv.Value.isHave4MonBook)
                        {
                            mAccessoryCnt++;
                        }
                        break;
                }
            }
        }
        mIndex = index;

        updateData();
    }

    public void updateData()
    {
        setType();

        // viewIdx 0 is a band's title row; all other rows show the buttons.
        int viewIdx = mIndex % cMonBook.mDividValue;
        mTitle.SetActive(viewIdx == 0);
        mButtons.SetActive(viewIdx != 0);
        // With a mDividValue of 10, indices 0, 10 and 20 are the weapon, armor and accessory title
        // rows.
        if (mIndex == 0 || mIndex == cMonBook.mDividValue || mIndex == cMonBook.mDividValue * 2)
        {
            mLblInfo.enabled = true;
            if (mIndex == 0)
            {
                mLblTitle.text = DataString.Get("UI_LABEL_WEAPON");
            }
            else if (mIndex == cMonBook.mDividValue)
            {
                mLblTitle.text = DataString.Get("UI_LABEL_ARMOR");
            }
            else
            {
                mLblTitle.text = DataString.Get("UI_LABEL_ACCESSORY");
            }
            // Owned count in green, then the category total in white.
            mLblInfo.text = LocalDefine.GetConcatString("  <9ce123>", mCnt, " <ffffff>/ ", mList.Count);
        }
        else
        {
            mLblInfo.enabled = false;
            // Rows after the title map to consecutive slices. With mDividValue 10, mIndex 13 has
            // viewIdx 3 and startIdx 14, so the slots show armor items 14 to 20. Slots past the
            // list's end are hidden.
            int startIdx = (viewIdx - 1) * mImgBtnList.Length;
            mButtons.SetActive(true);
            int idx = 0;
            Color unUsedColor = new Color(0.3f, 0.3f, 0.3f);
            for (int i = 0; i < mImgBtnList.Length; ++i)
            {
                idx = startIdx + i;
                if (mList.Count <= startIdx + i)
                {
                    mImgBtnList[i].gameObject.SetActive(false);
                    continue;
                }
                else
                {
                    mImgBtnList[i].gameObject.SetActive(true);
                    cUIMonBookEquipItemButton button = mImgBtnList[i].GetComponent<cUIMonBookEquipItemButton>();
                    if (button != null)
                    {
                        button.setData(mList[idx]);
                    }
                }
            }
        }
    }

    void setType()
    {
        // Bands: [0, D) is weapons, [D, 2D) is armors, and D times 2 or more is accessories, where
        // D is mDividValue. A negative index also falls into weapons.
        if (mIndex < cMonBook.mDividValue)
        {
            mType = (int)cEquipInfo.EType.Weapon;
            mList = mListWeapon;
            mCnt = mWeaponCnt;
        }
        else if (mIndex >= cMonBook.mDividValue && mIndex < cMonBook.mDividValue * 2)
        {
            mType = (int)cEquipInfo.EType.Armor;
            mList = mListArmor;
            mCnt = mArmorCnt;
        }
        else if (mIndex >= cMonBook.mDividValue * 2)
        {
            mType = (int)cEquipInfo.EType.Accessory;
            mList = mListAccessory;
            mCnt = mAccessoryCnt;
        }
    }
}
