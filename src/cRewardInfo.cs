/*
 * Keeps the status of each attendance or reward event type, keyed by type. ParseDetailInfo
 * rebuilds the table from the server list. GetDetailInfo returns the entry for a type, creating a
 * default one with status None when it is absent. IsPossible treats an event as available whenever
 * its status is anything but None.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class cRewardInfo
{
	public enum EStatus
	{
		None	= -1,
		Active	= 1,
		Fail	= 0,		// 구 출석 호환용
		Success	= 9,		// MK3
		End		= 19,		// 숙박 체류 만기
	}
	
	public enum EType
	{
		OpenEvent		= 1,
		NewAttendance	= 2,
		ReturnAttendance= 3,
		KeepAlive		= 4,
		LordLevel		= 5,
		VipLevel		= 6,
		VipDaily		= 7,
		
		//성장
        GrowthLordLevel = 115,
        GrowthLordLevel2 = 116,
        GrowthLordLevel3 = 117,

       	NoblessAttendance = 1001,
		JownAttendance = 1002,
		GosuAttendance = 1003,
		HeoJeoAttendance = 1004,
		DreamAttendance = 1005,
		HwataAttendance = 1006,
		DreamMk2Attendance = 1007,
        DreamMk3Attendance = 1008,
        StruggleAttendance = 1009,
        GwanwooAttendance = 1010,
		ChosunPosamrangAttendance = 1011,
		HwangyongAttendance = 1012,
		LightAttendance = 1013,//2017 여름 이벤트 - 광도여왕
		LightAttendance2 = 1014,//2017 여름 이벤트 - 광도여왕 2
		MayAttendance = 1015,//2017 가정의달 이벤트 - 명(8월)
		YeopoAttendance = 1016,

        JunAttendance = 1017,//2018 여름 이벤트
	}

	Dictionary<EType, tEventRewardDatailInfo> mDetailDict = new Dictionary<EType, tEventRewardDatailInfo>();
	
	public void Init()
	{
		mDetailDict.Clear();
	}

	/// <summary>
	/// The table is cleared first, so types missing from the new list vanish. Dictionary.Add throws
	/// if the same attendance_type appears twice in one list.
	/// </summary>
	public void ParseDetailInfo( JsonData json_data )
	{
		Init();
		JsonData attend_list = json_data["attendance_event_list"];
		for( int i=0; i<attend_list.Count; ++i )
		{
			JsonData attend_info = attend_list[i];
			tEventRewardDatailInfo tInfo = new tEventRewardDatailInfo();
			tInfo.type = (EType)(int)attend_info["attendance_type"];
			tInfo.status = (EStatus)(int)attend_info["status"];
			mDetailDict.Add( tInfo.type, tInfo );
		}
	}

	/// <summary>
	/// A missing type is cached as a default entry, so later calls return that same object. Its
	/// status stays None until ParseDetailInfo runs again.
	/// </summary>
	public tEventRewardDatailInfo GetDetailInfo( EType type )
	{
		tEventRewardDatailInfo tInfo = null;
		if( !mDetailDict.ContainsKey( type ) )
		{
			tInfo = new tEventRewardDatailInfo();
			tInfo.type = type;
			tInfo.Init();
			mDetailDict.Add( type, tInfo );
		}
		else
			tInfo = mDetailDict[type];
		return tInfo;
	}

	public bool IsPossible( EType type )
	{
		tEventRewardDatailInfo tInfo = GetDetailInfo( type );
		return	tInfo.status != EStatus.None;
	}
}
