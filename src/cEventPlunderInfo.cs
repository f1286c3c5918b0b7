/*
 * Holds an event plunder's progress as read from server JSON: the lands that appear, the try, max
 * and added-max counts, and the number of the land currently shown. The remaining tries and the
 * star cost of adding more are worked out from these counts. SetEventType picks which land
 * GetCurrentEventInfo and GetCurrentEventDataInfo return.
 */
using UnityEngine;
using LitJson;

using System.Collections.Generic;

/// <summary>
/// イベント略奪の進行情報.
/// </summary>
public class cEventPlunderInfo
{
	/// <summary>
	/// 最大数の追加回数.
	/// </summary>
	public int m_addMaxCount;

	/// <summary>
	/// 最大の攻略数.
	/// </summary>
	public int m_maxCount;

	/// <summary>
	/// 戦闘回数.
	/// </summary>
	public int m_tryCount;
	
	/// <summary>
	/// イベント種別のインデックス.
	/// </summary>
	public int m_nEventTypeIndex;

	/// <summary>
	/// 表示すべきイベントの番号.
	/// </summary>
	private int m_nEventInfoNo;

	//出現するランドのリスト
	public List<cEventLandInfo>	m_listEventLandInfo	= new List<cEventLandInfo>();


	/// <summary>
	/// 残りのプレイ回数
	/// </summary>
	public int TryCount
	{
		get
		{
			// Clamped at zero, so a try count above the max never gives a negative remainder; for
			// example, max 3 and tried 5 gives 0, not -2.
			return Mathf.Max(0,m_maxCount - m_tryCount);
		}
	}

	public void SetEventType(int nEventInfoNo)
	{
		m_nEventInfoNo	= nEventInfoNo;
	}

	//現在表示しているイベントの情報を返す
	public cEventLandInfo GetCurrentEventInfo()
	{
		// List.Find returns null when no land's event_home_land_info_no equals m_nEventInfoNo, as
		// after Build resets the number to 0 and no land has number 0.
		return m_listEventLandInfo.Find((cEventLandInfo obj)=>{
			return obj.event_home_land_info_no == m_nEventInfoNo;
		});
	}

	public DataFormEventHomeLandInfo GetCurrentEventDataInfo()
	{
		// currentInfo is used without a null check, so SetEventType must first select a number
		// that is present in m_listEventLandInfo.
		cEventLandInfo currentInfo	= this.GetCurrentEventInfo();
		return GameData.Instance.mEventHomeLandInfo.Get(currentInfo.event_home_land_info_no);
	}

	public int GetCostStar()
	{
		// A star cost applies only when no tries remain. With TryCount 0 and m_addMaxCount 1 the
		// cost is 250; at 3 or more additions it falls through to 0.
		if(this.TryCount != 0)
		{
			return 0;
		}
		if(this.m_addMaxCount == 0)
		{
			return 100;
		}else if(this.m_addMaxCount == 1)
		{
			return 250;
		}else if(this.m_addMaxCount == 2)
		{
			return 500;
		}

		return 0;
	}

	//データのセット
	public void Build(JsonData data)
	{
		//ランドのリストを作成
		if(data.ContainKey("list"))
		{
			m_listEventLandInfo.Clear();
			// Resetting the selected number means a SetEventType call is needed after each rebuild
			// of the list.
			m_nEventInfoNo	= 0;
			
			for(int i=0;i<data["list"].Count;i++)
			{
				cEventLandInfo info	= new cEventLandInfo();
				info.Build(data["list"][i]);
				m_listEventLandInfo.Add(info);
			}
		}
		//プレイ回数
		if(data.ContainKey("try_cnt"))
		{
			// Each count changes only when its key is present, so a response without a key keeps
			// the earlier value.
			m_tryCount	= (int)data["try_cnt"];
		}
		if(data.ContainKey("max_cnt"))
		{
			m_maxCount	= (int)data["max_cnt"];
		}
		if(data.ContainKey("add_max_cnt"))
		{
			m_addMaxCount	= (int)data["add_max_cnt"];
		}
	}
}
