/*
 * Groups the nested tFriendInfo record shared by the infinite modes: one friend or guild member
 * entry parsed from JSON. friend_type is not read from JSON and must be set afterwards through
 * SetFriendType.
 */
using UnityEngine;
using LitJson;

public class tInfiniteInfo
{
	public class tFriendInfo
	{
		#region Enumeration Types
		public enum eFType
		{
			Friend,
			Guild,
		}
		#endregion

		#region Field Values
		public int stage_id;
		public int user_no;
		public int leader_mercenary_info_no;
		public int leader_costume_info_no;
		public int level;
		public string nickname;
		public eFType friend_type;
		#endregion


		#region Public Methods
		public void GetWithJsonData(JsonData json_data)
		{
			stage_id = (int)json_data["stage_id"];
			user_no = (int)json_data["user_no"];
			leader_mercenary_info_no = (int)json_data["leader_mercenary_info_no"];
			level = (int)json_data["level"];
			nickname = (string)json_data["nickname"];
			// The costume number is optional. When it is missing, the field keeps its previous
			// value, which is 0 on a new instance.
			if (json_data.ContainKey("leader_costume_info_no"))
			{
				leader_costume_info_no = (int)json_data["leader_costume_info_no"];
			}
		}

		public void SetFriendType(eFType f_type)
		{
			friend_type = f_type;
		}
		#endregion
	}
}
