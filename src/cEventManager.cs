/*
 * Parses server JSON into open-control entries, hot-time events and hero buff events, and answers
 * game queries about them. HotTimeEventBuild fills the full hot-time list, a list filtered to
 * today's weekday, and lookup dictionaries keyed by event type, field and stage. Every progress
 * query goes through IsProgressHotTimeEvent, which re-checks the date range, the time-of-day
 * window and the weekday against the current clock on each call. Event values use 100 as the
 * neutral point, so the effect is always event_value - 100. The hero buff list is refreshed
 * through a network request whose result handler rebuilds it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using LitJson;
using UnityEngine;

public class cEventManager
{
    #region sub class

    /// <summary>
    /// One entry of the "list" array read by OpenControlBuild.
    /// </summary>
    public class cOpenControlData
    {

        public int type;        //* 0 : 테마상점
        public bool is_enable;        //	오류 상점 노출 여부 (y/n)
        public int open_time_unix;  //	2015-07-07 00:00:00 (이 날짜가 0 일때, 00:00:00)


        public cOpenControlData()
        {
        }

        /// <summary>
        /// Returns false only for null input; a present entry is always accepted, and the casts
        /// expect every key to be present.
        /// </summary>
        public bool Build(LitJson.JsonData data)
        {
            if (data == null)
                return false;

            type = (int)data["type"];
            // Only "y" in any letter case enables the entry; any other string leaves it disabled.
            is_enable = ((string)data["is_enable"]).ToLower() == "y";
            open_time_unix = (int)data["open_time_unix"];
			
            return true;
        }
               

    }

    /// <summary>
    /// One hot-time event from the "all_events" array, plus a localized description built once in
    /// Build.
    /// </summary>
    public class cHotTimeEventData
    {
        /*
		 * //core.event_all_select_list : 이벤트 데이터
        구분	이름	타입	비고
        event_seq	이벤트번호	int	
        event_name	이벤트명	string	
        event_type	이벤트 타입	int	
		 1 : 경험치 획득 DC
        2 : 드랍율 증가
        3 : 골드 드랍율 DC
        4 : 합성 골드 DC
        5 : 뽑기 등급 확률
        6 : 도감 확률
        7 : 뽑기 D.PT할인
        8 : 승급(영웅,소환,진화) D.PT할인
        9 : 합성 D.PT할인
        10 : 숙련훈련 D.PT할인
        11 : 보석 폭발확률
        12 : 보석 폭발보석 2배확률
        13 : 베팅포인트 D.PT할인
		 
        event_value	이벤트값	int	event_type에 따른 값
		 - 할인 : 90
         - 확률 : 150
         - 증가 : 150
         *
        stage_type	스테이지 타입	int	0이면 전체 스테이지
        stage_value	스테이지 값	int	지역:5,스테이지:2002관련
        start_date_unix	이벤트 시작일	int	
        end_date_unix	이벤트 종료일	int	
        start_time	이벤트 시작 시간	int	(시간(2자리)*10000)+(분(2자리)*100)+(초(2자리))
        ex) 20:13:00 --> 201300
        end_time	이벤트 종료 시간	int	(시간(2자리)*10000)+(분(2자리)*100)+(초(2자리))
        day_of_week	이벤트 요일	string	byte(월(0x01),화(0x02),수(0x4),목(0x08),금(0x10),토(0x20),일(0x40)
        */

        public int event_seq;
        public string event_name;
        public int event_type;
        public int event_value;
        public int stage_type;
        public int stage_value;
        public int start_date_unix;
        public int end_date_unix;
        public int start_time;
        public int end_time;
        public int day_of_week;
        public string desc;
        
        public cHotTimeEventData()
        {
        }        

        /// <summary>
        /// Rejects null input and entries whose event_seq is 0; otherwise fills every field and
        /// builds desc from localized templates keyed by event_type.
        /// </summary>
        public bool Build(LitJson.JsonData data)
        {
            if (data == null)
                return false;

            event_seq = (int)data["event_seq"];
            if (event_seq == 0)
                return false;

            event_name = (string) data["event_name"];
            event_type = (int) data["event_type"];
            event_value = (int) data["event_value"];
            stage_type = (int)data["stage_type"];
            stage_value = (int)data["stage_value"];
            start_date_unix = (int)data["start_date_unix"];
            end_date_unix = (int)data["end_date_unix"];
            start_time = (int)data["start_time"];
            end_time = (int)data["end_time"];
            day_of_week = (int)data["day_of_week"];
            desc = string.Empty;
            // Checked on the raw template before desc is built; when the template holds the
            // "<>VALUE<>" placeholder, a plus or minus word is appended at the end.
            bool is_plus = DataString.Get(LocalDefine.GetConcatString("UI_TEXT_HOTTIME_EVT_TYPE_", event_type)).Contains("<>VALUE<>");

            /* 1 : 경험치 획득 DC
             * 2 : 드랍율 증가
             * 3 : 골드 드랍율 DC
             * 4 : 합성 골드 DC
             * 15 : 골드 버프*/
            switch (event_type) 
            { 
                case 1:
                case 2:
                case 3:
                case 4:
                case 15:
                    //* 전체
                    if (stage_type == 0)
                    { 
                        // Whole-map scope: the all-fields label followed by the type template,
                        // passed the distance from 100. For example, an event_value of 90 gives 10
                        // and one of 150 gives 50.
                        desc = LocalDefine.GetConcatString(DataString.Get("UI_TEXT_HOTTIME_ALL_FIELD"), DataString.Get(LocalDefine.GetConcatString("UI_TEXT_HOTTIME_EVT_TYPE_", event_type), "<>VALUE<>", Mathf.Abs(event_value - 100)));
                    }
                    //* 지역
                    else if (stage_type == 1)
                    {
                        // Field scope: stage_value is looked up as a field number and that field's
                        // worldName goes in front. Any other stage_type, such as 2, leaves desc
                        // empty for these types.
                        DataFormField fieldform = GameData.Instance.mField.Get(stage_value);
                        desc = LocalDefine.GetConcatString(fieldform.worldName, " ", DataString.Get(LocalDefine.GetConcatString("UI_TEXT_HOTTIME_EVT_TYPE_", event_type), "<>VALUE<>", Mathf.Abs(event_value - 100)));
                    }
                    break;
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
                // These types have no scope prefix. Types outside both case groups keep an empty
                // desc.
                desc = DataString.Get(LocalDefine.GetConcatString("UI_TEXT_HOTTIME_EVT_TYPE_", event_type), "<>VALUE<>", Mathf.Abs(event_value - 100));
                break;
            }
            if (is_plus)
				desc = LocalDefine.GetConcatString(desc, event_value - 100 > 0 ? DataString.Get("UI_TEXT_HOTTIME_PLUS") : DataString.Get("UI_TEXT_HOTTIME_MINUS"));
            return true;
        }
	}

	/// <summary>
	/// Stat buffs for one hero from "recommended_hero_list". Each stat is a percentage with 100 as
	/// no change.
	/// </summary>
	public class cHeroBuffEventData
	{
		public int hero_info_no;
		public int hp_buff;
		public int str_buff;
        public int def_buff;
		public int int_buff;
		public int dex_buff;
		public int spd_buff;
		public int buff_type;
		public int map_type;
		public int map_info_no;
		public int boost_info_no;
		public string str_info;
		public string str_info_list_desc;

		// 스탯 버프 적용 방식
		public enum EBuffType
		{
			None = 0,		// 없음
			Team = 1,		// 팀
			individual = 2, // 개인
		}

		// 맵버프 적용 방식
		public enum EMapType
		{
			None = 0,		// 없음
			Field = 1,		// 특정 지역
			Stage = 2,		// 특정 스테이지
			All = 3,		// 모든 지역
		}

		public cHeroBuffEventData()
		{
			// The stat buffs start at the neutral 100, so a stat missing from the JSON adds
			// nothing to the text built in Build.
			hero_info_no = hp_buff = str_buff = def_buff = int_buff = dex_buff = spd_buff =  100;
			buff_type = map_type = map_info_no = boost_info_no = 0;
			str_info = string.Empty;
			str_info_list_desc = string.Empty;
		}

		/// <summary>
		/// Casts the raw int without range checks, so values the server sends outside the enum
		/// still come through as numbers.
		/// </summary>
		public EBuffType get_buff_type
		{
			get { return (EBuffType)buff_type; }
		}

		public EMapType get_map_type
		{
			get { return (EMapType)map_type; }
		}

        public bool Build(LitJson.JsonData data)
		{
			// Cleared first because the loop below appends to these strings; a second Build on the
			// same object would otherwise repeat the text.
			str_info = string.Empty;
			str_info_list_desc = string.Empty;
			if (data == null)
                return false;

			if (((IDictionary)data).Contains("mercenary_info_no"))
				hero_info_no = (int)data["mercenary_info_no"];

			// Entries whose hero number is 0 are rejected before any stat is read.
			if (hero_info_no == 0)
				return false;

			if (((IDictionary)data).Contains("hp_buff"))
				hp_buff = (int)data["hp_buff"];

			if (((IDictionary)data).Contains("str_buff"))
				str_buff = (int)data["str_buff"];

			if (((IDictionary)data).Contains("def_buff"))
				def_buff = (int)data["def_buff"];

			if (((IDictionary)data).Contains("int_buff"))
				int_buff = (int)data["int_buff"];

			if (((IDictionary)data).Contains("dex_buff"))
				dex_buff = (int)data["dex_buff"];		

			if (((IDictionary)data).Contains("spd_buff"))
				spd_buff = (int)data["spd_buff"];

			if (data.ContainKey("buff_type"))
				buff_type = (int)data["buff_type"];		

			if (data.ContainKey("map_type"))
				map_type = (int)data["map_type"];		

			if (data.ContainKey("map_info_no"))
				map_info_no = (int)data["map_info_no"];		

			if (data.ContainKey("boost_info_no"))
				boost_info_no = (int)data["boost_info_no"];

			// Only five stats are described, in this order; spd_buff is read but never shown, and
			// both arrays must stay index-aligned.
			int[] arr_buff = {hp_buff, str_buff, def_buff, dex_buff, int_buff};
			string[] strBuffName = {"UI_LABEL_HP", "UI_LABEL_STR", "UI_LABEL_DEF", "UI_LABEL_DEX", "UI_LABEL_INT"};
			int idx = 0;
			for (int i = 0; i < arr_buff.Length; ++i)
			{
				if (arr_buff[i] != 100)
				{
					int buff_value = arr_buff[i] - 100;
					// Each changed stat adds a new line holding its label, a green tag for a gain
					// or a red tag for a loss, the signed delta and a percent sign. For example,
					// hp_buff 120 adds the HP label, " <00ff00>", "20" and "%<-> ", then the plus
					// word.
					str_info = LocalDefine.GetConcatString(str_info, "\n", DataString.Get(strBuffName[i]), buff_value > 0 ? " <00ff00>" : " <ff0000>", buff_value, "%<-> ");

					str_info = LocalDefine.GetConcatString(str_info, DataString.Get(arr_buff[i] > 100 ? "UI_TEXT_HOTTIME_PLUS" : "UI_TEXT_HOTTIME_MINUS"));

					// A comma is added only between entries, so the short form has no leading
					// separator. For example, HP at 120 and DEF at 90 give the HP part, then ", ",
					// then the DEF part with -10 in red.
					if (str_info_list_desc != string.Empty)
						str_info_list_desc = LocalDefine.GetConcatString(str_info_list_desc, ", ");

					str_info_list_desc = LocalDefine.GetConcatString(str_info_list_desc, DataString.Get(strBuffName[i]), buff_value > 0 ? " <00ff00>" : " <ff0000>", buff_value, "%<->");
				}
			}

			return true;
		}
	}

	#endregion region sub class

	#region private member

    /// <summary>
    /// These lists stay null until a build method or FormatAll runs, and several methods below
    /// index them without a null check.
    /// </summary>
    private List<cOpenControlData> mOpenControlList = null;
    private List<cHotTimeEventData> mHotTimeEventList = null;
	private List<cHotTimeEventData> mTodayHotTimeEventList = null;
	private List<cHeroBuffEventData> mHeroBuffEventList = null;
    /// <summary>
    /// Maps event type to the sum of event_value over all hot-time events, whatever their scope,
    /// weekday or progress.
    /// </summary>
    private Dictionary<int, int> mDicEvtSt = new Dictionary<int, int>();
    /// <summary>
    /// Maps field number to a map from event type to event_value for field-scoped events; a later
    /// event of the same type overwrites an earlier one.
    /// </summary>
    private Dictionary<int, Dictionary<int, int>> mDicFieldValue = new Dictionary<int, Dictionary<int, int>>();
    /// <summary>
    /// Maps stage number to a map from event type to event_value for stage-scoped events; a later
    /// event of the same type overwrites an earlier one.
    /// </summary>
    private Dictionary<int, Dictionary<int, int>> mDicStageValue = new Dictionary<int, Dictionary<int, int>>();
    /// <summary>
    /// Maps event type to the summed event_value of events that are neither field- nor
    /// stage-scoped, so two 90 events store 180.
    /// </summary>
    private Dictionary<int, int> mDicAllStageValue = new Dictionary<int, int>();	
	/// <summary>
	/// Maps hero number to its buff data; a later entry for the same hero replaces an earlier one.
	/// </summary>
	private Dictionary<int, cHeroBuffEventData> mDicHeroBuff = new Dictionary<int, cHeroBuffEventData>();
    #endregion private member

    #region public method
    public cEventManager()
	{
	}

    public List<cOpenControlData> OpenControlList { get { return mOpenControlList; } }
    public List<cHotTimeEventData> TodayHotTimeEventList { get { return mTodayHotTimeEventList; } }
	public List<cHeroBuffEventData> HeroBuffEventList { get { return mHeroBuffEventList; } }
    /// <summary>
    /// True whenever any event is scheduled for today's weekday, even if none is inside its date or
    /// time window right now.
    /// </summary>
    public bool isHotTimeEvent
    {
        get
        {
            return mTodayHotTimeEventList != null && mTodayHotTimeEventList.Count > 0;
        }
    }
	public bool isHeroBuffEvent
	{
		get
		{
			return mHeroBuffEventList != null && mHeroBuffEventList.Count > 0;
		}
	}

    /// <summary>
    /// Needs HotTimeEventBuild or FormatAll first. It skips type 5 and stops at the first event
    /// that passes all progress checks.
    /// </summary>
    public bool IsTodayHotTimeEventProgress()
    {
        for( int i=0, max=mTodayHotTimeEventList.Count; i<max; ++i )
        {
            if (mTodayHotTimeEventList[i].event_type == 5)      //* SSS 선택권뽑기는 SSS확률 보임 으로 최외곽에서 노출 하지 않는다.
                continue;

            if (IsProgressHotTimeEvent(mTodayHotTimeEventList[i].event_seq, mTodayHotTimeEventList[i]))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Uses the same filter as IsTodayHotTimeEventProgress, but returns a new list of every
    /// matching event in list order.
    /// </summary>
    public List<cHotTimeEventData> GetTodayHotTimeEventListProgress()
    {
        List<cHotTimeEventData> retList = new List<cHotTimeEventData>();
        for( int i=0, max=mTodayHotTimeEventList.Count; i<max; ++i )
        {
			if (mTodayHotTimeEventList[i].event_type == 5)      //* SSS 선택권뽑기는 SSS확률 보임 으로 최외곽에서 노출 하지 않는다.
                continue;

            if( IsProgressHotTimeEvent( mTodayHotTimeEventList[i].event_seq, mTodayHotTimeEventList[i] ) )
                retList.Add( mTodayHotTimeEventList[i] );
        }
        return retList;
    }

    /// <summary>
    /// Replaces every list and dictionary with an empty one, after which all queries see no events.
    /// </summary>
    public void FormatAll()
    {
        mOpenControlList = new List<cOpenControlData>();
        mHotTimeEventList = new List<cHotTimeEventData>();
		mTodayHotTimeEventList = new List<cHotTimeEventData>();
		mHeroBuffEventList = new List<cHeroBuffEventData>();
        mDicEvtSt = new Dictionary<int, int>();
        mDicFieldValue = new Dictionary<int, Dictionary<int, int>>();
        mDicStageValue = new Dictionary<int, Dictionary<int, int>>();
        mDicAllStageValue = new Dictionary<int, int>();
		mDicHeroBuff = new Dictionary<int, cHeroBuffEventData>();
    }

    /// <summary>
    /// Resets the open-control list and all lookup dictionaries, but keeps the hot-time and hero
    /// buff lists.
    /// </summary>
    public void FormatOpenControl()
    {
        mOpenControlList = new List<cOpenControlData>();
        mDicEvtSt = new Dictionary<int, int>();
        mDicFieldValue = new Dictionary<int, Dictionary<int, int>>();
        mDicStageValue = new Dictionary<int, Dictionary<int, int>>();
        mDicAllStageValue = new Dictionary<int, int>();
		mDicHeroBuff = new Dictionary<int, cHeroBuffEventData>();
    }

    /// <summary>
    /// Adds to any existing sum rather than overwriting, so totals keep growing across builds until
    /// a reset.
    /// </summary>
    void SetDicEvtSt(int evt_type, int value)
    {
        int key = evt_type;
        if( mDicEvtSt.ContainsKey( key ) == false )
        {
            mDicEvtSt.Add( key, value );
        }
        else
        {
            mDicEvtSt[key] += value;
        }
    }

    public int GetDicEvtSt(int key)
    {
        if (mDicEvtSt.ContainsKey(key) == false)
            return 0;

        return mDicEvtSt[key];
    }

    /// <summary>
    /// The inner map is created on the first event for a field; later events set one key per event
    /// type.
    /// </summary>
    void SetDicFieldValue(int field_info_no, int evt_type, int evt_value)
    {
        int key = field_info_no;
        if( mDicFieldValue.ContainsKey( key ) == false )
        {
            Dictionary<int, int> dic = new Dictionary<int,int>();
            dic.Add( evt_type, evt_value );
            mDicFieldValue.Add( key, dic );
        }
        else
        {
            mDicFieldValue[key][evt_type] = evt_value;
        }
    }

    /// <summary>
    /// Returns null when the field has no entry. It also returns null when the in-progress deltas
    /// of types 1, 2, 3, 4 and 15 sum to zero, counted over all events and not just this field's.
    /// Otherwise it returns the stored inner dictionary itself.
    /// </summary>
    public Dictionary<int, int> getDicFieldValue(int field_info_no)
    {
        int key = field_info_no;

        if (mDicFieldValue.ContainsKey(key) == false)
            return null;



        int hotTimeProgress_exp_up = CheckHotTimeProgressByEventType(1);
        int hotTimeProgress_get_item_dc = CheckHotTimeProgressByEventType(2);
        int hotTimeProgress_gold_item_dc = CheckHotTimeProgressByEventType(3);
        int hotTimeProgress_create_gold_dc = CheckHotTimeProgressByEventType(4);
        int hotTimeProgress_gold_buff = CheckHotTimeProgressByEventType(15);

        // Cancelling events also count as zero here: one event at 150 and one at 50 give +50 and
        // -50, so null is returned.
        if (hotTimeProgress_exp_up + hotTimeProgress_get_item_dc + hotTimeProgress_gold_item_dc + hotTimeProgress_create_gold_dc + hotTimeProgress_gold_buff == 0)
            return null;

       
        return mDicFieldValue[key];
    }

    void SetDicStageValue(int stage_info_no, int evt_type, int evt_value)
    {
        int key = stage_info_no;
        if( mDicStageValue.ContainsKey( key ) == false )
        {
            Dictionary<int, int> dic = new Dictionary<int,int>();
            dic.Add( evt_type, evt_value );
            mDicStageValue.Add( key, dic );
        }
        else
        {
            mDicStageValue[key][evt_type] = evt_value;
        }
    }

    /// <summary>
    /// Same rule as getDicFieldValue, except the in-progress check runs before the key lookup; it
    /// returns the stored inner dictionary, not a copy.
    /// </summary>
    public Dictionary<int, int> GetDicStageValue( int stage_info_no )
    {
        int key = stage_info_no;


        int hotTimeProgress_exp_up = CheckHotTimeProgressByEventType(1);
        int hotTimeProgress_get_item_dc = CheckHotTimeProgressByEventType(2);
        int hotTimeProgress_gold_item_dc = CheckHotTimeProgressByEventType(3);
        int hotTimeProgress_create_gold_dc = CheckHotTimeProgressByEventType(4);   
        int hotTimeProgress_gold_buff = CheckHotTimeProgressByEventType(15);
		
        if (hotTimeProgress_exp_up + hotTimeProgress_get_item_dc + hotTimeProgress_gold_item_dc + hotTimeProgress_create_gold_dc + hotTimeProgress_gold_buff == 0)
            return null;


        if( mDicStageValue.ContainsKey( key ) == false )
            return null;

        return mDicStageValue[key];
    }

    

    /* 진행하고 있는 지역에 이벤트가 있으면 true 가 리턴됨.
     */
    public bool CheckHotTimeField(int field_info_no)
    {
        // Null unless the field has its own entry and some relevant event is in progress.
        Dictionary<int, int> dicValue = getDicFieldValue(field_info_no);

        int evt_all_exp_up = GetAllStageValue(1);
        int evt_all_get_item_dc = GetAllStageValue(2);
        int evt_all_gold_item_dc = GetAllStageValue(3);
        int evt_all_create_arena_gold_dc = GetAllStageValue(4);    
        int evt_all_gold_buff = GetAllStageValue(15);

        // False only when the field lookup gave null and the whole-map values for types 1, 2, 3, 4
        // and 15 add up to zero.
        if (dicValue == null && ((evt_all_exp_up + evt_all_get_item_dc + evt_all_gold_item_dc + evt_all_create_arena_gold_dc + evt_all_gold_buff) == 0))
            return false;

        return true;
    }

    /// <summary>
    /// Re-creates the dictionary if it is null, and adds values of the same type together.
    /// </summary>
    void SetAllStageValue(int evt_type, int value)
    {
        if (mDicAllStageValue == null)
            mDicAllStageValue = new Dictionary<int, int>();
        if (mDicAllStageValue.ContainsKey(evt_type))
            mDicAllStageValue[evt_type] += value;
        else
            mDicAllStageValue.Add(evt_type, value);
    }

    /// <summary>
    /// Returns 0 when no event of this type passes the progress checks; otherwise the result is
    /// drawn from the whole-map sum for the type, minus 100.
    /// </summary>
    int GetAllStageValue(int evt_type)
    {
        int key = evt_type;
        var listHotTime = GetHotTimeListByEventType(evt_type);
        int cntAll = listHotTime.Count;

        // -1 means no event of this type is in progress. The first loop resets it to 0 if any
        // event of the type passes, whatever that event's scope.
        int result = -1;
        for( int j=0; j<cntAll; ++j )
        {
            if (IsProgressHotTimeEvent(listHotTime[j].event_seq))
                result = 0;
        }
        
        if (result == -1)
            return 0;   // none

        cntAll = mDicAllStageValue.Count;
        for( int i=0; i<cntAll; ++i )
        {
            if( mDicAllStageValue.ContainsKey(key) )
                result += mDicAllStageValue[key]-100;
        }

        return result;
    }

    /// <summary>
    /// Applies in-progress type 4 events from today's list to an AP cost. Whole-map events always
    /// count, field events count when stage_value equals field_info_no, and stage events count when
    /// stage_value equals stage_info_no.
    /// </summary>
    public int GetStageAP_DC(int field_info_no, int stage_info_no = -1, int ap = -1)
    {
        // With no ap given, it is read from the stage data, so stage_info_no must then name a
        // valid stage.
        if (ap == -1)
        {
            DataFormStage form = GameData.Instance.mStages.GetStage( stage_info_no );
            ap = form.stageAp;
        }

        int cntTodayHotTimeEvent = mTodayHotTimeEventList.Count;

        int dc_ap = 100;

        for( int i=0; i<cntTodayHotTimeEvent; ++i )
        {
            if (mTodayHotTimeEventList[i].event_type != 4)
                continue;
            if (IsProgressHotTimeEvent(mTodayHotTimeEventList[i].event_seq, mTodayHotTimeEventList[i]) == false)
                continue;

            switch( mTodayHotTimeEventList[i].stage_type )
            {
            case 0:     //* 전체
                {
                    dc_ap += (mTodayHotTimeEventList[i].event_value - 100);
                }
                break;
            case 1:     //* 지역
                {
                    if( mTodayHotTimeEventList[i].stage_value == field_info_no )
                        dc_ap += (mTodayHotTimeEventList[i].event_value - 100);
                }
                break;
            case 2:     //* 스테이지
                {
                    if( mTodayHotTimeEventList[i].stage_value == stage_info_no )
                        dc_ap += (mTodayHotTimeEventList[i].event_value - 100);
                }
                break;
            }
        }

        // The float result is truncated. For example, ap 10 with a whole-map 90 event and a
        // matching field 80 event gives dc_ap 70, so 7; ap 15 with dc_ap 90 gives 13.5, which
        // becomes 13.
        return (int)((float) ap * dc_ap / 100.0f);
    }

    /// <summary>
    /// Adds the summed in-progress deltas of every event of this type, whatever its scope, to 100
    /// and scales the gold by that. For example, 1000 gold with one 80 event gives 800.
    /// </summary>
    public int GetGold_DC(int event_type, int gold)
    {
        int dc_gold = 100 + CheckHotTimeProgressByEventType(event_type);
        return (int)((float)gold * dc_gold / 100.0f);
    }

    /// <summary>
    /// The same scaling with event type 14.
    /// </summary>
    public int GetGold_SHOP_BUFF(int gold)
    {
        return GetGold_DC( 14, gold );
    }

	#region 용병버프 기능

	/// <summary>
	/// The last entry for a hero wins, so a later JSON element for the same hero replaces the
	/// earlier one.
	/// </summary>
	void SetDicHeroBuff(int hero_info_no, cHeroBuffEventData data)
	{
		int key = hero_info_no;
		if (mDicHeroBuff.ContainsKey(key) == false)
		{
			mDicHeroBuff.Add(key, data);
		}
		else
		{
			mDicHeroBuff[key] = data;
		}
	}

	public cHeroBuffEventData GetDicHeroBuff(int hero_info_no)
	{
		int key = hero_info_no;
		if (mDicHeroBuff.ContainsKey(key) == false)
			return null;

		return mDicHeroBuff[key];
	}

	/// <summary>
	/// Returns an empty string when the hero has no buff data or no stat differs from 100.
	/// Otherwise it returns the heading label followed by the per-line text, which starts with its
	/// own newline.
	/// </summary>
	public string GetDicHeroBuffInfo(int hero_info_no)
	{
		cHeroBuffEventData data = GetDicHeroBuff(hero_info_no);

		if (data == null)
			return string.Empty;

		if (data.str_info == string.Empty)
			return string.Empty;

		return LocalDefine.GetConcatString(DataString.Get("UI_LABEL_HERO_BUFF"), data.str_info);
	}

	#endregion

    #endregion public method

    #region private method

    /// <summary>
    /// Replaces the list with the entries of the "list" array, skipping null elements.
    /// </summary>
    public void OpenControlBuild(LitJson.JsonData data)
    {
       mOpenControlList = new List<cOpenControlData>();
        LitJson.JsonData jsonList = data["list"];
        int cnt = jsonList.Count;
        for (int i = 0; i < cnt; ++i)
        {
            cOpenControlData open_control_data = new cOpenControlData();
            if (open_control_data.Build(jsonList[i]) == false)
                continue;

            mOpenControlList.Add(open_control_data);
        }
    }

    /// <summary>
    /// Replaces both hot-time lists, but only adds to the lookup dictionaries, so FormatAll or
    /// FormatOpenControl must run first or the sums in mDicEvtSt and mDicAllStageValue would
    /// include older data.
    /// </summary>
    public void HotTimeEventBuild(LitJson.JsonData data)
    {
        mHotTimeEventList = new List<cHotTimeEventData>();
        mTodayHotTimeEventList = new List<cHotTimeEventData>();
        LitJson.JsonData jsonList = data["all_events"];
        int cnt = jsonList.Count;
        // The weekday filter uses GameInfo's current time, while the progress checks later read
        // cTime.Now_Unix.
        DateTime dtCurrent = cTime.ToDateTime( GameInfo.Instance.GetCurrentUnixTime() );
        for (int i = 0; i < cnt; ++i)
        {
            cHotTimeEventData hot_data = new cHotTimeEventData();
            if (hot_data.Build(jsonList[i]) == false)
                continue;

            mHotTimeEventList.Add(hot_data);
            // Maps DayOfWeek onto the Monday-first mask in the field notes above: Monday at bit 0
            // (1) up to Sunday at bit 6 (64).
            int todayOfWeek = (1 << (((int)dtCurrent.DayOfWeek + 6) % 7));
            if ((hot_data.day_of_week & todayOfWeek) != 0)
                mTodayHotTimeEventList.Add( hot_data );

            // 사전 정리
            SetDicEvtSt( hot_data.event_type, hot_data.event_value );
            // Only types 1, 2, 3, 4 and 15 are sorted by scope; stage_type 2 goes to the stage
            // map, 1 to the field map, and any other value, including 0, to the whole-map sums.
            switch( hot_data.event_type )
            {
            case 1:
            case 2:
            case 3:
            case 4:
            case 15:
                // 사전 정리
                if( hot_data.stage_type == 2 )
                {
                    SetDicStageValue( hot_data.stage_value, hot_data.event_type, hot_data.event_value );
                }
                else if( hot_data.stage_type == 1 )
                {
                    SetDicFieldValue( hot_data.stage_value, hot_data.event_type, hot_data.event_value );
                }
                else
                {
                    SetAllStageValue( hot_data.event_type, hot_data.event_value );
                }
                break;
            }
        }
    }

	/// <summary>
	/// Replaces the list with the heroes from "recommended_hero_list", skipping rejected entries,
	/// and indexes each one by hero number.
	/// </summary>
	public void HeroBuffEventBuild(LitJson.JsonData data)
	{
		mHeroBuffEventList = new List<cHeroBuffEventData>();
		LitJson.JsonData jsonList = data["recommended_hero_list"];
		int cnt = jsonList.Count;

		for (int i = 0; i < cnt; ++i)
		{
			cHeroBuffEventData hot_data = new cHeroBuffEventData();
			if (hot_data.Build(jsonList[i]) == false)
				continue;

			mHeroBuffEventList.Add(hot_data);
			SetDicHeroBuff(hot_data.hero_info_no, hot_data);
		}
	}

    /// <summary>
    /// A linear search that returns the first event with this number, or null. It needs the full
    /// list to be built, because it reads Count without a null check.
    /// </summary>
    public cHotTimeEventData GetHotTimeData( int event_seq )
    {
        for( int i=0; i<mHotTimeEventList.Count; ++i )
        {
            if (mHotTimeEventList[i].event_seq == event_seq)
                return mHotTimeEventList[i];
        }
        return null;
    }

    /// <summary>
    /// Sums event_value - 100 over every event of the type that passes all progress checks, so no
    /// running event gives 0. For example, events at 90 and 120 give +10.
    /// </summary>
    public int CheckHotTimeProgressByEventType( int event_type )
    {
        int result = 0;
        var list = GetHotTimeListByEventType( event_type );
        for (int i = 0; i < list.Count; ++i)
        {
            if (IsProgressHotTimeEvent(list[i].event_seq) == false)
                continue;

            result += (list[i].event_value - 100);
        }
        return result;
    }

    /// <summary>
    /// Returns a new list on each call, empty if the events were never built.
    /// </summary>
    public List<cHotTimeEventData> GetHotTimeListByEventType( int event_type )
    {
        List<cHotTimeEventData> list = new List<cHotTimeEventData>();
        if( mHotTimeEventList == null )
            return list;

        for( int i=0; i<mHotTimeEventList.Count; ++i )
        {
            if (mHotTimeEventList[i].event_type == event_type)
                list.Add(mHotTimeEventList[i]);
        }

        return list;
    }

	/// <summary>
	/// Returns type 5 events whose event_value matches exactly, without checking whether they are
	/// in progress.
	/// </summary>
	public List<cHotTimeEventData> GetHotTimeListByHeroGachaRateWithEventValue(int event_value)
	{
		List<cHotTimeEventData> list = new List<cHotTimeEventData>();

		var eventHotTimeList = GetHotTimeListByEventType(5);
		for (int i = 0; i < eventHotTimeList.Count; ++i)
		{
			if (eventHotTimeList[i].event_value == event_value)
				list.Add(eventHotTimeList[i]);
		}

		return list;
	}

    /// <summary>
    /// Passing data skips the lookup by event_seq. The event counts as running only if the date
    /// range, the daily time window and the weekday mask all pass.
    /// </summary>
    public bool IsProgressHotTimeEvent( int event_seq, cHotTimeEventData data = null )
    {
        if( data == null )
        {
            data = GetHotTimeData( event_seq );
        }
        if( data == null )
            return false;

        if( IsProgressHotTimeByDate( data ) == false )
            return false;

        if (IsProgressHotTimeByTime(data) == false)
            return false;

        if (IsProgressHotTimeByDay(data) == false)
            return false;

        return true;
    }

    

    /// <summary>
    /// Before start_date_unix the event is not running, and up to end_date_unix it is. After that,
    /// it still counts for the rest of the calendar day containing a point 1000 seconds past the
    /// end.
    /// </summary>
    bool IsProgressHotTimeByDate( cHotTimeEventData data )
    {
        int cur_unix = cTime.Now_Unix;

        if (cur_unix < data.start_date_unix)
            return false;
        if (cur_unix > data.end_date_unix )
        {
            DateTime dtCur = cTime.ToDateTime(cur_unix);
            // For example, an end time at 00:00:00 of a day puts end + 1000 on that same day, so
            // any later time on that day still passes.
            DateTime dtEnd = cTime.ToDateTime(data.end_date_unix + 1000);
            return dtCur.Year == dtEnd.Year && dtCur.Month == dtEnd.Month && dtCur.Day == dtEnd.Day;
        }
        
        return true;
    }
    /// <summary>
    /// The start and end bounds are both inclusive, compared hour first, then minute, then second.
    /// </summary>
    bool IsProgressHotTimeByTime(cHotTimeEventData data)
    {
        DateTime dtCur = cTime.ToDateTime( cTime.Now_Unix );
        int dataEndHour = 0, dataEndMinute = 0, dataEndSecond = 0;
        // Splits the HHMMSS integer: 201300 gives hour 20, minute 13 and second 0.
        int dataStartHour = data.start_time / 10000;
        int dataStartMinute = (data.start_time - dataStartHour * 10000 ) / 100;
        int dataStartSecond = data.start_time - dataStartHour * 10000 - dataStartMinute * 100;

        dataEndHour = data.end_time / 10000;
        dataEndMinute = (data.end_time - dataEndHour * 10000) / 100;
        dataEndSecond = data.end_time - dataEndHour * 10000 - dataEndMinute * 100;

        if (dtCur.Hour < dataStartHour)
            return false;
        if (dtCur.Hour == dataStartHour)
        {
            if (dtCur.Minute < dataStartMinute)
                return false;
            else if (dtCur.Minute == dataStartMinute)
            {
                if (dtCur.Second < dataStartSecond)
                    return false;
            }
        }

        // The window does not wrap past midnight. With a start of 220000 and an end of 020000,
        // 23:00 fails the end test and 01:00 fails the start test.
        if (dtCur.Hour > dataEndHour)
            return false;
        if (dtCur.Hour == dataEndHour)
        {
            if (dtCur.Minute > dataEndMinute)
                return false;
            else if (dtCur.Minute == dataEndMinute)
            {
                if (dtCur.Second > dataEndSecond)
                    return false;
            }
        }

        return true;
    }
    bool IsProgressHotTimeByDay(cHotTimeEventData data)
    {
        DateTime dtCur = cTime.ToDateTime(cTime.Now_Unix);
        // The same Monday-first mask mapping as in HotTimeEventBuild, here based on
        // cTime.Now_Unix.
        int todayOfWeek = (1 << (((int)dtCur.DayOfWeek + 6) % 7));
        return (data.day_of_week & todayOfWeek) != 0;
    }

	/// <summary>
	/// Sends the hero buff request with forced retry; the reply is handled by ResultHeroBuffEvent.
	/// </summary>
	public void CheckHeroBuff()
	{
		// 용병 버프 체크 / 초기화 
		Protocol.HeroBuffEvent(new tNetworkReceiver(
			this,
			new cNetworkManager.ResultDelegate(ResultHeroBuffEvent),
			cNetworkManager.ERetryType.ForceRetry));
	}

	/// <summary>
	/// On status 200 it rebuilds the hero buff list, tells the user info to update its hero buffs,
	/// then continues with 1.
	/// </summary>
	public void ResultHeroBuffEvent(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
	{
		int status = res.Status;
		switch (status)
		{
            case 200:
                {
                    LitJson.JsonData data = res.ResultJson;
                    HeroBuffEventBuild(data);
                    GlobalData.Instance.UserInfo.UpdateHeroBuff();
                }
                next_step_callback(1);
                break;
            default:
                // A global error continues with 0; any other failure continues with 1, the same as
                // success, and keeps the old list.
                if (res.is_global_error)
                {
                    next_step_callback(0);
                }
                else
                {
                    next_step_callback(1);
                }
                break;
        }
	}

    #endregion private method
}
