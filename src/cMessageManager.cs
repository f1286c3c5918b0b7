/*
 * Keeps mailbox messages parsed from server JSON, keyed by message number, and sorts them into
 * tabs. addMessage builds one record, GetAchieve finds one by number, and Clear empties the store.
 * getMessageList picks messages for a tab by their message type and target type and, for item
 * rewards, by the item's type in the game data.
 */
using System.Collections.Generic;
using LitJson;


/// <summary>
/// Plain record whose fields mirror the JSON keys that addMessage reads.
/// </summary>
public class cMessageItem
{
	public int message_no;
	public int message_type;
	public int send_user_no;
	public string nickname;
	public int leader_mercenary_info_no;
	public int leader_costume_info_no;
	public string msg;
	public int target_type;
	public int target_info_no;
	public int target_cnt;
	public int is_new;
	public int expire_date;
}

public class cMessageManager
{
	private Dictionary<int, cMessageItem> mMessageDict = new Dictionary<int, cMessageItem>();

	public enum EMessageItemType
	{
		ALL = 1,
		HONOR = 2,
		ITEM = 3,
		AP = 4,
		MESSAGE = 5, // message_type 10 이하는 그냥 텍스트전용
	}
	
	public cMessageManager()
	{
	}
	
	public void Clear()
	{
		mMessageDict.Clear();
	}
	
	public void addMessage(JsonData data)
	{
		cMessageItem item = new cMessageItem();
		item.message_no = Util.ParseInt(data["message_no"]);
		item.message_type = Util.ParseInt(data["message_type"]);
		item.send_user_no = Util.ParseInt(data["send_user_no"]);
		item.nickname = (string)data["nickname"];
		item.leader_mercenary_info_no = Util.ParseInt(data["leader_mercenary_info_no"]);
		// This key is optional, and when it is absent the field stays 0; every other key is read
		// unconditionally.
		if (data.ContainKey("leader_costume_info_no"))
			item.leader_costume_info_no = Util.ParseInt(data["leader_costume_info_no"]);
		item.msg = (string)data["msg"];
		item.target_type = Util.ParseInt(data["target_type"]);
		item.target_info_no = Util.ParseInt(data["target_info_no"]);
		item.target_cnt = Util.ParseInt(data["target_cnt"]);
		item.is_new = Util.ParseInt(data["is_new"]);
		item.expire_date = Util.ParseInt(data["expire_date"]);
		// Dictionary.Add throws on a duplicate message_no, so Clear must run before the same
		// messages are loaded again.
		mMessageDict.Add(item.message_no, item);
	}
	
	public cMessageItem GetAchieve(int message_no)
	{
		if (mMessageDict.ContainsKey(message_no))
			return mMessageDict[message_no];
		return null;
	}
	
	public List<cMessageItem> getMessageList(EMessageItemType item_type)
	{
		List<cMessageItem> result = new List<cMessageItem>();
		cMessageItem message = null;
		foreach(var pair in mMessageDict)
		{
			message = pair.Value;
			
			// In the MESSAGE tab these are listed without any target checks; in other tabs they
			// still go through the target filtering below.
			if (message.message_type <= 10 && item_type == EMessageItemType.MESSAGE)
			{
				result.Add(message);
				continue;				
			}			
			
			// An item target counts only with a nonzero number that is found in the item table.
			// ALL takes every such item, HONOR only honor items, AP both AP types, and ITEM
			// everything else, so an AP item shows under ALL and AP but not ITEM.
			if (message.target_type == 1) // item
			{
				if (message.target_info_no != 0)
				{
					DataFormItem item = GameData.Instance.mItems.Get(message.target_info_no);
					if (item != null)
					{
						if (item_type == EMessageItemType.ALL)
						{
							result.Add(message);
							continue;
						}
						else if (item_type == EMessageItemType.HONOR && item.itemType == (int)cItemInfo.EItemType.HONOR)
						{
							result.Add(message);
							continue;
						}
						else if (item_type == EMessageItemType.AP && 
								(item.itemType == (int)cItemInfo.EItemType.AP || 
								item.itemType == (int)cItemInfo.EItemType.AP_DONT_ALL_RECEIVE))
						{
							result.Add(message);
							continue;
						}
						else if (item_type == EMessageItemType.ITEM)
						{
							switch ((cItemInfo.EItemType)item.itemType)
							{
							case cItemInfo.EItemType.HONOR:
							case cItemInfo.EItemType.AP:
							case cItemInfo.EItemType.AP_DONT_ALL_RECEIVE:
								break;							
							default:
								result.Add(message);
								break;
							}
						}
					}
				}
			}
			else if (message.target_type == 2) // hero
			{
				if (item_type == EMessageItemType.ITEM || item_type == EMessageItemType.ALL)
				{
					result.Add(message);
					continue;
				}
			}
			else if (message.target_type == 3) // mercenary
			{
				if (item_type == EMessageItemType.ITEM || item_type == EMessageItemType.ALL)
				{
					result.Add(message);
					continue;
				}
			}
			else if (message.target_type == 4) // equip
			{
				if (item_type == EMessageItemType.ITEM || item_type == EMessageItemType.ALL)
				{
					result.Add(message);
					continue;
				}
			}
		}
				
		return result;
	}
}
