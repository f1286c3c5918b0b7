/*
 * Keeps the materials chosen for a costume enchant, keyed by item number, and tells registered
 * observers whenever a material count changes or the whole selection is cleared. InsertItem and
 * DeleteItem change the count held in a tMaterialData and then send a
 * cCostumeEnchantMaterialItemParam whose IsInsert flag says which of the two ran; Reset empties
 * the dictionary and sends a cCostumeEnchantMaterialResetParam. Slot use is counted per grade:
 * grades 0 and 1 pack 10 per slot, grade 2 packs 5, grade 3 packs 2, and any other grade takes one
 * slot per item. InsertItem does no limit check, so the six-slot and ownership limits only hold
 * when IsPossibleInsertItem is asked first.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Notification payload naming the material whose count changed; IsInsert is true when InsertItem
/// sent it and false when DeleteItem did.
/// </summary>
public class cCostumeEnchantMaterialItemParam : cSubjectParam
{
    int mItemNo;
    public int ItemNo{ get { return mItemNo; } }

    bool mIsInsert;
    public bool IsInsert { get { return mIsInsert; } }

    public cCostumeEnchantMaterialItemParam(int item_no, bool is_insert)
    {
        mItemNo = item_no;
        mIsInsert = is_insert;
    }
}

/// <summary>
/// Carries no data; its type alone tells observers that Reset cleared every selected material.
/// </summary>
public class cCostumeEnchantMaterialResetParam : cSubjectParam
{
    public cCostumeEnchantMaterialResetParam()
    {

    }
}

public class cCostumeEnchantController
{
    /// <summary>
    /// Slot cap that IsPossibleInsertItem checks against the total from GetNeedSlotCount.
    /// </summary>
    const int MAX_SLOT_COUNT = 6;
    /// <summary>
    /// How many of one material fit in a single slot for each grade; grade 0 uses the grade 1
    /// limit.
    /// </summary>
    public const int LIMIT_COUNT_GRADE1 = 10;
    public const int LIMIT_COUNT_GRADE2 = 5;
    public const int LIMIT_COUNT_GRADE3 = 2;


    /// <summary>
    /// Selected amount of one material; item_grade decides how many of it share one slot.
    /// </summary>
    public class tMaterialData
    {
        public int item_no;
        public int item_info_no;
        public int item_grade;
        public int item_cnt;

        public tMaterialData(int no, int info_no, int grade, int cnt)
        {
            item_no = no;
            item_info_no = info_no;
            item_grade = grade;
            item_cnt = cnt;
        }

        public void InsertItemCnt(int cnt)
        {
            item_cnt += cnt;
        }

        /// <summary>
        /// The count is clamped at 0 and the entry is not removed from the dictionary, so slot
        /// counting and IsPossibleInsertItem treat a count of 0 as holding no slot.
        /// </summary>
        public void DeleteItemCnt(int cnt)
        {
            if (item_cnt < cnt)
            {
                item_cnt = 0;
            }
            else
            {
                item_cnt -= cnt;
            }
        }
    }

    /// <summary>
    /// Subject that the enchant scroll items register with, so every one of them receives every
    /// notification.
    /// </summary>
    cSubject mNotifier = new cSubject();
    Dictionary<int, tMaterialData> mMaterialList = new Dictionary<int, tMaterialData>();

    //----------------------------------------------------------
    // Income Methods

    public void AddObserver(IObserver observer)
    {
        mNotifier.Attach(observer);
    }

    public void RemoveObserver(IObserver observer)
    {
        mNotifier.Deatch(observer);
    }

    public void NotifyObserver(cSubjectParam param)
    {
        mNotifier.Notify(param);
    }

    public void ClearObserver()
    {
        mNotifier.Clear();
    }

    /// <summary>
    /// Returns the live dictionary; changes made through it send no notification.
    /// </summary>
    public Dictionary<int, tMaterialData> MaterialList { get { return mMaterialList; } }

    public tMaterialData GetMaterialData(int item_no)
    {
        if (!mMaterialList.ContainsKey(item_no))
        {
            return null;
        }

        return mMaterialList[item_no];
    }

    /// <summary>
    /// For an item already in the list only the count is added; item_info_no and item_grade given
    /// in later calls are ignored.
    /// </summary>
    public void InsertItem(int item_no, int item_info_no, int item_grade, int item_cnt)
    {
        if (mMaterialList.ContainsKey(item_no) == true)
        {
            mMaterialList[item_no].InsertItemCnt(item_cnt);
        }
        else
        {
            tMaterialData item = new tMaterialData(item_no, item_info_no, item_grade, item_cnt);
            mMaterialList.Add(item_no, item);
        }
          
        NotifyObserver(new cCostumeEnchantMaterialItemParam(item_no, true));
    }

    /// <summary>
    /// An item number not in the list is ignored and no notification is sent.
    /// </summary>
    public void DeleteItem(int item_no, int item_cnt)
    {
        if (!mMaterialList.ContainsKey(item_no))
        {
            return;
        }

        mMaterialList[item_no].DeleteItemCnt(item_cnt);
        NotifyObserver(new cCostumeEnchantMaterialItemParam(item_no, false));
    }

    /// <summary>
    /// Returns whether item_cnt more of item_no still fit. Above six slots nothing fits; at exactly
    /// six, only an item already holding a count may grow, and only without needing a new slot.
    /// Grade 2 with 3 selected, adding 2: (3-1)/5 = 0 and (3+2-1)/5 = 0, so it is allowed; with 5
    /// selected, adding 1 gives 4/5 = 0 versus 5/5 = 1, so it is refused.
    /// </summary>
    public bool IsPossibleInsertItem(int item_no, int item_cnt)
    {
        if (GetNeedSlotCount() > MAX_SLOT_COUNT)
        {
            return false;
        }
        else if (GetNeedSlotCount() == MAX_SLOT_COUNT)
        {
            if (!mMaterialList.ContainsKey(item_no))
            {
                return false;
            }

            tMaterialData target_material_data = GetMaterialData(item_no);
            if (target_material_data.item_cnt <= 0)
            {
                return false;
            }
            
            int old_count = 0;
            int cur_count = 0;
            switch(target_material_data.item_grade)
            {
                case 0:
                case 1:
                    old_count = (target_material_data.item_cnt - 1) / LIMIT_COUNT_GRADE1;
                    cur_count = (target_material_data.item_cnt + item_cnt - 1) / LIMIT_COUNT_GRADE1;
                    if (old_count != cur_count)
                    {
                        return false;
                    }
                    break;
                case 2:
                    old_count = (target_material_data.item_cnt - 1) / LIMIT_COUNT_GRADE2;
                    cur_count = (target_material_data.item_cnt + item_cnt - 1) / LIMIT_COUNT_GRADE2;
                    if (old_count != cur_count)
                    {
                        return false;
                    }
                    break;
                case 3:
                    old_count = (target_material_data.item_cnt - 1) / LIMIT_COUNT_GRADE3;
                    cur_count = (target_material_data.item_cnt + item_cnt - 1) / LIMIT_COUNT_GRADE3;
                    if (old_count != cur_count)
                    {
                        return false;
                    }
                    break;
                default:
                    return false;
            }
        }

        // Below six slots only this ownership check applies: the already selected count plus the
        // request must not exceed what the user owns, e.g. owned 12, selected 10, request 3 gives
        // 13 > 12 and returns false.
        cItemInfo user_item = GlobalData.Instance.UserInfo.GetItem(item_no);

        int resource_cnt = 0;
        if (mMaterialList.ContainsKey(item_no))
        {
            resource_cnt = mMaterialList[item_no].item_cnt;
        }
        resource_cnt += item_cnt;

        return user_item.mCount >= resource_cnt;
    }

    /// <summary>
    /// Sums the slots of every material using ceil(count / limit) written as (count - 1) / limit +
    /// 1, e.g. 11 of grade 1 gives 10 / 10 + 1 = 2 slots. Counts of 0 or below add nothing for
    /// grades 0 to 3; other grades add their raw count.
    /// </summary>
    int GetNeedSlotCount()
    {
        int count = 0;
        foreach (KeyValuePair<int, tMaterialData> item in mMaterialList)
        {            
            int temp_count = 0;
            switch(item.Value.item_grade)
            {
                case 0:
                case 1:
                    if (item.Value.item_cnt <= 0)
                    {
                        continue;
                    }

                    temp_count = ((item.Value.item_cnt - 1) / LIMIT_COUNT_GRADE1) + 1;
                    break;
                case 2:
                    if (item.Value.item_cnt <= 0)
                    {
                        continue;
                    }

                    temp_count = ((item.Value.item_cnt - 1) / LIMIT_COUNT_GRADE2) + 1;
                    break;
                case 3:
                    if (item.Value.item_cnt <= 0)
                    {
                        continue;
                    }

                    temp_count = ((item.Value.item_cnt - 1) / LIMIT_COUNT_GRADE3) + 1;
                    break;
                default:
                    temp_count = item.Value.item_cnt;
                    break;
            }

            count += temp_count;
        }

        return count;
    }

    /// <summary>
    /// Same per-grade formula for any grade and count, independent of the current list; a count of
    /// 0 or below returns 0 for grades 0 to 3, and other grades return the count unchanged.
    /// </summary>
    public int GetSlotCount(int material_grade, int material_cnt)
    {
        switch (material_grade)
        {
            case 0:
            case 1:
                if (material_cnt <= 0)
                {
                    return 0;
                }
                else
                {
                    return ((material_cnt - 1) / LIMIT_COUNT_GRADE1) + 1;
                }
            case 2:
                if (material_cnt <= 0)
                {
                    return 0;
                }
                else
                {
                    return ((material_cnt - 1) / LIMIT_COUNT_GRADE2) + 1;
                }
            case 3:
                if (material_cnt <= 0)
                {
                    return 0;
                }
                else
                {
                    return ((material_cnt - 1) / LIMIT_COUNT_GRADE3) + 1;
                }
            default:
                return material_cnt;
        }
    }

    /// <summary>
    /// Raw sum of selected counts, not slots; entries left at 0 add nothing.
    /// </summary>
    public int GetTotalMaterialItemCount()
    {
        int count = 0;
        foreach (KeyValuePair<int, tMaterialData> item in mMaterialList)
        {
            count += item.Value.item_cnt;
        }

        return count;
    }

    /// <summary>
    /// Each row is [item_no, item_cnt]; entries whose count fell to 0 are still included, in
    /// dictionary enumeration order.
    /// </summary>
    public int[][] GetMaterialListToArray()
    {
        List<int[]> material_list = new List<int[]>();
        foreach (KeyValuePair<int, tMaterialData> item in mMaterialList)
        {
            int[] data = new int[2];
            data[0] = item.Value.item_no;
            data[1] = item.Value.item_cnt;
            material_list.Add(data);
        }

        return material_list.ToArray();
    }

    /// <summary>
    /// The list is cleared before the notification so observers that read the controller already
    /// see it empty.
    /// </summary>
    public void Reset()
    {
        mMaterialList.Clear();
        NotifyObserver(new cCostumeEnchantMaterialResetParam());
    }
}
