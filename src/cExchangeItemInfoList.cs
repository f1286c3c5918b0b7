// The item exchanges open to the player (hero pieces / evolution stones): the server lists them by number, the item exchange table gives their terms.
using System.Collections.Generic;
using LitJson;

public class cExchangeItemInfoList
{
	public class cExchangeItemInfo
	{
		public int item_exchange_info_no;
		public int material_item_info_no;
		public int material_item_cnt;
		public int target_type;			// Types.REWARD_TYPE_*
		public int target_info_no;
		public int target_cnt;
		public int world_no;
	}

	private List<cExchangeItemInfo> mList = new List<cExchangeItemInfo>();

	/// <summary>
	/// Rebuilds the list from the reply's "list" of item_exchange_info_no; numbers the table does
	/// not know are skipped.
	/// </summary>
	public void Build(JsonData data)
	{
		mList.Clear();
		if (!data.ContainKey("list"))
			return;

		JsonData list = data["list"];
		for (int i = 0; i < list.Count; i++)
		{
			DataFormItemExchangeInfo form = GameData.Instance.mItemExchangeInfo.Get((int)list[i]["item_exchange_info_no"]);
			if (form == null)
				continue;

			cExchangeItemInfo info = new cExchangeItemInfo();
			info.item_exchange_info_no	= form.item_exchange_info;
			info.material_item_info_no	= form.material_item_info_no;
			info.material_item_cnt		= form.material_item_cnt;
			info.target_type			= form.target_type;
			info.target_info_no			= form.target_info_no;
			info.target_cnt				= form.target_cnt;
			info.world_no				= form.world_no;
			mList.Add(info);
		}
	}

	// 재료 아이템으로 찾는다.
	public cExchangeItemInfo GetExchangeInfoItem(int material_item_info_no)
	{
		return mList.Find(obj => obj.material_item_info_no == material_item_info_no);
	}

	public int GetExchangeInfoItemCount()
	{
		return GetExchangeInfoItemList().Count;
	}

	// 교환 재료 중 내가 가진 아이템들 (교환 목록 순서)
	public List<cItemInfo> GetExchangeInfoItemList()
	{
		List<cItemInfo> items = new List<cItemInfo>();
		for (int i = 0; i < mList.Count; i++)
		{
			cItemInfo item = GlobalData.Instance.UserInfo.GetItemByItemInfoNo(mList[i].material_item_info_no);
			if (item != null && item.mCount > 0 && !items.Contains(item))
				items.Add(item);
		}
		return items;
	}

	public List<cExchangeItemInfo> GetExchangeItemInfoListByWorldNo(int world_no)
	{
		return mList.FindAll(obj => obj.world_no == world_no);
	}
}
