/*
 * Shows a reward notice read from JSON. Every entry supplies target_type, target_info_no and
 * target_cnt, and is shown through cUISimpleRewardInfo.setData with the atlases and the
 * "hero_star_" prefix. SetDataBySingleReward reads one object directly. setData reads
 * "reward_list", which may be an array or a single object, and uses the single panel for one entry
 * or the scroll list for more.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUIPopupSimpleRewardAlram : PopupBase {

	public UILabel mLblTitle;
	public UILabel mLblDesc;

	public cUISimpleRewardInfo mSingleSimpleRewardInfo;
	public GameObject mSingleObject;
	public GameObject mMultiObject;

	public UIDraggablePanel2 mScrollView;
	public GameObject mArrowObject;

	public UIAtlas[] mAtlas;

	private List<cSimpleRewardInfo> mList;
	private cUISimpleRewardInfo[] mSimpleRewardInfoListItems;
	public class cSimpleRewardInfo
	{
		public int target_type;
		public int target_info_no;
		public int target_cnt;

		/// <summary>
		/// The parameters are stored in the order type, info number, count.
		/// </summary>
		public cSimpleRewardInfo(int a, int b, int c)
		{
			target_type=a;
			target_info_no=b;
			target_cnt=c;
		}
	}

    public override void Awake()
    {
        base.Awake();
    }

	public void SetDataBySingleReward(string str_title, string str_sub_title, LitJson.JsonData data)
	{
		mLblTitle.text=str_title;
		mLblDesc.text=str_sub_title;

		mSingleObject.SetActive(true);
		mMultiObject.SetActive(false);

		int target_type=Util.ParseInt(data["target_type"]);
		int target_info_no=Util.ParseInt(data["target_info_no"]);
		int target_cnt=Util.ParseInt(data["target_cnt"]);
		
		mSingleSimpleRewardInfo.setData(mAtlas, 
		                                target_type, target_info_no, target_cnt, 
		                                "hero_star_");
	}

	public void setData(string str_title, string str_sub_title, LitJson.JsonData data)
	{
		mLblTitle.text=str_title;
		mLblDesc.text=str_sub_title;

		int Count=0;
		LitJson.JsonData reward_list=null;

		// The JSON object is tested as an IDictionary for the key. If the key is missing, Count
		// stays 0, both panels are hidden and nothing else is filled.
		if(((IDictionary)data).Contains("reward_list"))
		{
			reward_list=data["reward_list"];
			
			// A non-array value counts as exactly one entry.
			Count=reward_list.IsArray? reward_list.Count : 1;
		}

		bool BIsSingle=Count==1;

		mSingleObject.SetActive(BIsSingle);
		mMultiObject.SetActive(Count > 1);

		if(Count==1)
		{
			// A one-element array uses element 0, and a plain object is used as is.
			LitJson.JsonData singleData=reward_list.IsArray?
				reward_list[0] : reward_list;

			int target_type=Util.ParseInt(singleData["target_type"]);
			int target_info_no=Util.ParseInt(singleData["target_info_no"]);
			int target_cnt=Util.ParseInt(singleData["target_cnt"]);
			
			mSingleSimpleRewardInfo.setData(mAtlas, 
			                                target_type, target_info_no, target_cnt, 
			                                "hero_star_");
		}
		else if(Count >1)
		{
			// The arrow and ScrollRatio 0 apply above four entries. Four or fewer, for example
			// three, use ScrollRatio 0.5 instead.
			mArrowObject.SetActive(Count > 4);

			mList=new List<cSimpleRewardInfo>();

			for(int i=0;i < reward_list.Count; i++)
			{
				int target_type=Util.ParseInt(
					reward_list[i]["target_type"]);
				
				int target_info_no=Util.ParseInt(
					reward_list[i]["target_info_no"]);
				
				int target_cnt=Util.ParseInt(
					reward_list[i]["target_cnt"]);

				mList.Add(new cSimpleRewardInfo(target_type, target_info_no, target_cnt));
			}

			mSimpleRewardInfoListItems=new cUISimpleRewardInfo[mList.Count];

			// Each bound row component is stored at its index in mSimpleRewardInfoListItems.
			mScrollView.Init(mSimpleRewardInfoListItems.Length, delegate(UIListItem item, int index) {
				
				cUISimpleRewardInfo comp = item.Target.GetComponent<cUISimpleRewardInfo>();
				comp.gameObject.SetActive(true);
				
				cSimpleRewardInfo temp=mList[index];
				
				comp.setData(mAtlas, 
				             temp.target_type, temp.target_info_no, temp.target_cnt, 
				             "hero_star_");
				
				mSimpleRewardInfoListItems[index] = comp;
			});
			
			if(Count > 4)
			{
				mScrollView.ScrollRatio=0.0f;
			}
			else
			{
				mScrollView.ScrollRatio=0.5f;
			}
		}
	}
	
	void doClose()
	{
		ClosePopup();
	}
}
