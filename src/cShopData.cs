/*
 * Holds the latest server data for six trade shops, one cTradeShopInfo per ShopType. Init must run
 * before Build, because it creates the six holders that Build fills. The Get methods send one
 * request per shop type. Each result reads trade_shop_type from its request input and passes the
 * response JSON to Build, which hands it to the matching holder. A holder replaces its slot list
 * and updates only the counters the response contains.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class cShopData
{
    public enum ShopType
    {
        /// <summary>
        /// These values are the numbers sent in requests and matched in Build; Build ignores any
        /// other number.
        /// </summary>
        PVP_SHOP = 1,
        GUILD_SHOP = 2,
        VIP_SHOP = 3,
        MILEAGE_SHOP = 4,
        CHALLENGE_SHOP = 5,
		OKSAE_SHOP = 6,
    }

    public cShopData.cTradeShopInfo PVPShopInfo;
    public cShopData.cTradeShopInfo GuildShopInfo;
    public cShopData.cTradeShopInfo VIPShopInfo;
    public cShopData.cTradeShopInfo MileageShopInfo;
    public cShopData.cTradeShopInfo ChallengeShopInfo;
	public cShopData.cTradeShopInfo OksaeShopInfo;

	public void Init()
    {
        PVPShopInfo = new cShopData.cTradeShopInfo();
        GuildShopInfo = new cShopData.cTradeShopInfo();
        VIPShopInfo = new cShopData.cTradeShopInfo();
        MileageShopInfo = new cShopData.cTradeShopInfo();
        ChallengeShopInfo = new cShopData.cTradeShopInfo();
		OksaeShopInfo = new cShopData.cTradeShopInfo();
    }

    public void Build(int type, JsonData data)
    {
        switch(type)
        {
            case (int)cShopData.ShopType.PVP_SHOP: //PVP...
                PVPShopInfo.Build(data);
                break;

            case (int)cShopData.ShopType.GUILD_SHOP: //길드
                GuildShopInfo.Build(data);
                break;

            case (int)cShopData.ShopType.VIP_SHOP: //VIP
                VIPShopInfo.Build(data);
                break;

            case (int)cShopData.ShopType.MILEAGE_SHOP: //마일리지
                MileageShopInfo.Build(data);
                break;

            case (int)cShopData.ShopType.CHALLENGE_SHOP:
                ChallengeShopInfo.Build(data);
                break;

            case (int)cShopData.ShopType.OKSAE_SHOP: //옥새
                OksaeShopInfo.Build(data);
                break;
        }
    }

    //모든 교환 상점정보를 요청한다.
	public void GetALLTradeShopInfo()
    {
        // Goes through every ShopType value, so six separate requests are queued and each is
        // answered on its own.
        System.Collections.IEnumerator enumerator = System.Enum.GetValues(typeof(ShopType)).GetEnumerator();
        while (enumerator.MoveNext()) {
            GetTradeShopInfo((ShopType)(int)enumerator.Current);
        }
    }

	/// <summary>
	/// Requests four of the six shops, leaving out VIP and mileage.
	/// </summary>
	public void GetNormalShopTradeShopInfos()
	{
		GetTradeShopInfo(ShopType.PVP_SHOP);
		GetTradeShopInfo(ShopType.GUILD_SHOP);
		GetTradeShopInfo(ShopType.CHALLENGE_SHOP);
		GetTradeShopInfo(ShopType.OKSAE_SHOP);
	}

	public void GetTradeShopInfo(ShopType type)
	{
		Protocol.GetTradeShopInfo((int)type,
            new tNetworkReceiver(this, this.ResultGetTradeShopInfo, cNetworkManager.ERetryType.ForceRetry)
        );
	}
	void ResultGetTradeShopInfo(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int status = res.Status;
        switch (status)
        {
            case 200:
                {
					// The type comes from the request input, so each response updates the shop
					// that was requested.
					JsonData jsonRoot = LitJson.JsonMapper.ToObject(res.Input);
					int type = (int)jsonRoot["trade_shop_type"];
					Build(type, res.ResultJson);
                    next_step_callback(1);
                }
                break;

            default:
                {
					if (res.is_global_error)
                    {
                        next_step_callback(0);
                        break;
                    }

                    // Non-global errors show a popup and advance the queue with 0 only once OK is
                    // pressed.
                    Popup popup = Popup.ShowUpFader(
                        DataString.Get("NETWORK_ERROR_NOTICE"),
                        DataString.GetNetErrMsg(res),
                        Popup.Type.OK
                        );
                    popup.clickOk = () =>
                    {
                        next_step_callback(0);
                    };
                }
                break;
        }
    }

    /// <summary>
    /// 상점 정보
    /// </summary>
    public class cTradeShopInfo
    {
        public class cTradeShopSlotInfo : cShopSlotInfoBase
        {
            public void Build(JsonData data)
            {
                // Every slot field is required and is parsed with Util.ParseInt.
                slot_no = Util.ParseInt(data["slot_no"]);
                slot_seq = Util.ParseInt(data["slot_seq"]);
                target_type = Util.ParseInt(data["target_type"]);
                target_info_no = Util.ParseInt(data["target_info_no"]);
                target_cnt = Util.ParseInt(data["target_cnt"]);
                trade_item_info_no = Util.ParseInt(data["trade_item_info_no"]);
                cost = Util.ParseInt(data["cost"]);
                is_buy = Util.ParseInt(data["is_buy"]);
            }
        }

    	/// <summary>
    	/// Build stores the remaining seconds plus cTime.ToTimestamp() here, not a plain duration.
    	/// </summary>
    	public int next_change_left_sec;		// 다음 변경시까지 남은 시간
		public int need_star_for_forced_change; //강제로 변경하기위해 필요한 별
		public int max_change_cnt;				//최대로 변경가능한 횟수
		public int today_use_change_cnt; 		//사용한 변경 횟수
		public List<cTradeShopSlotInfo> slot_list = new List<cTradeShopSlotInfo>();

        public void Build(JsonData data)
        {
			// Example: 3600 seconds left and a timestamp of 1,000,000 store 1,003,600.
			next_change_left_sec = Util.ParseInt(data["next_change_left_sec"]) + cTime.ToTimestamp();
			// These keys are optional; when one is absent, the value from an earlier Build is
			// kept.
			if(((IDictionary)data).Contains("need_star_for_forced_change"))
			{
				need_star_for_forced_change = Util.ParseInt(data["need_star_for_forced_change"]);
			}
			if(((IDictionary)data).Contains("max_change_cnt"))
			{
				max_change_cnt = Util.ParseInt(data["max_change_cnt"]);
			}
			if(((IDictionary)data).Contains("today_use_change_cnt"))
			{
				today_use_change_cnt = Util.ParseInt(data["today_use_change_cnt"]);
			}
			if(((IDictionary)data).Contains("current_star"))
			{
				  // When present, current_star overwrites the global user's star count.
				  GlobalData.Instance.UserInfo.mStar = Util.ParseInt(data["current_star"]);
			}


			JsonData slot_list_data = data["trade_shop_slot_list"];
			// Cleared and rebuilt in response order; trade_shop_slot_list must be present.
			slot_list.Clear();
			for (int i = 0; i < slot_list_data.Count; ++i) {
				cTradeShopSlotInfo slot_info = new cTradeShopSlotInfo();
				slot_info.Build(slot_list_data[i]);
				slot_list.Add(slot_info);
			}
        }
    }
}
