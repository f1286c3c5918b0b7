/*
 * Shows one sorted list of raid reward entries in a scroll view. SetData stores the caller's list
 * and sorts it in place, so the caller also sees the new order, then binds each row to an entry by
 * index.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUINetherRaidRewardDetailGroup : cUIScrollListBase
{
    public UIDraggablePanel2 RewardScrollView;

    List<MetaData.tRaidRewardData> mDataList = null;

    public void SetData(List<MetaData.tRaidRewardData> data_list)
    {
        mDataList = data_list;

        SortingData();
        MakeRewardScrollView();
    }

    private void SortingData()
    {
        // Orders entries by item type ascending. Within a type, equipment (type 2) and heroes
        // (type 3) go by grade, highest first. Missing table rows and other types compare as
        // equal.
        mDataList.Sort((x, y) =>
        {
            if (x.item_type_no != y.item_type_no)
                return x.item_type_no.CompareTo(y.item_type_no);

            switch (x.item_type_no)
            {
                case 2:
                    {
                        DataFormEquip info_x = GameData.Instance.mEquip.Get(x.item_info_no);
                        DataFormEquip info_y = GameData.Instance.mEquip.Get(y.item_info_no);

                        if(info_x == null || info_y == null)
                            return 0;

                        return info_y.mGrade.CompareTo(info_x.mGrade);
                    }
                case 3:
                    {
                        DataFormHero info_x = GameData.Instance.mHeros.GetHero(x.item_info_no);
                        DataFormHero info_y = GameData.Instance.mHeros.GetHero(y.item_info_no);

                        if(info_x == null || info_y == null)
                            return 0;

                        return info_y.grade.CompareTo(info_x.grade);	// Grade가 높은 순	
                    }
                default:
                    return 0;
            }
        });
    }

    private void MakeRewardScrollView()
    {
        RewardScrollView.Init(mDataList.Count, delegate(UIListItem item, int index)
        {
            cUINetherRaidRewardDetailItem script = item.Target.GetComponent<cUINetherRaidRewardDetailItem>();
            script.SetData(mDataList[index]);
        }
        );
    }
}
