/*
 * Popup listing every part of a multi reward. SetData sets the title and, if the reward has a
 * target list, passes its count to the scroll view with a callback that binds each row by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class cUIRewardSystemDetail : PopupBase
{
	public UILabel				    Title;
    public UIDraggablePanel2		ScrollView;

    public void SetData(string title, tEventRewardDatailInfo.tReward info)
    {
        Title.text = title;

        if (info.target_data_list == null)
        {
            return;
        }

        List <tEventRewardDatailInfo.ttReward> rewards = info.target_data_list;

        ScrollView.Init(rewards.Count, (item, index) =>
        {
            cUIRewardSystemDetailItem comp = item.Target.GetComponent<cUIRewardSystemDetailItem>();
            comp.SetData(rewards[index]);
        });
    }
}
