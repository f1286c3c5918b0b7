/*
 * Stage definition row: unlock conditions, next stage and field links, level and AP needs,
 * first-clear rewards, a wave list, two battle-type property blocks and needed items. It has no
 * methods.
 */
#region using
#endregion

public class DataFormStage : IDataForm
{
	public int stage_info_no;
	public int field_info_no;
	public string map_name;
    public string stage_icon;
	public string stage_name;
	public string stage_desc;
	/// <summary>
	/// Three open_type and open_value pairs; each type goes with the value of the same number.
	/// </summary>
	public int open_type1;
	public int open_value1;
	public int open_type2;
	public int open_value2;
	public int open_type3;
	public int open_value3;
	public int next_stage_info_no;
	public int next_field_info_no;
	public int needLv;
	public int stageAp;
	public int limitTime; //초단위 변경, 초과시 스테이지 패배
	public int type;

	public int firstClearItemType;
	public int firstClearItemInfoNo;
	public int firstClearItemCnt;
	public int firstClearMerNo;
	public int firstClearMerLv;
	
	public int monLv;
	public int bossLv;
	public int waveCnt;
	/// <summary>
	/// waves always starts with ten slots, whatever waveCnt holds.
	/// </summary>
	public int[] waves = new int[10];
	public int[] wave_reward_info = new int[3]; //웨이브 보상 조각 (드랍 아이템 API로 대체됨)
	public int wave_reward_info_cnt;		//웨이브 보상 조각 (드랍 아이템 API로 대체됨)
	public int[] wave_reward_rate = new int[3]; //웨이브 보상 확률 (드랍 아이템 API로 대체됨)

	/// <summary>
	/// Two property blocks of the same shape: a battle type plus two add and value pairs.
	/// </summary>
	public int property1_battleType;
	public int property1_add1;
	public int property1_add1_value;
	public int property1_add2;
	public int property1_add2_value;
	public int property2_battleType;
	public int property2_add1;
	public int property2_add1_value;
	public int property2_add2;
	public int property2_add2_value;
	public int hunt_exp_rate;
	public int needItemInfoType;
	public int needItemInfoNo;
	public int needItemCnt;

	public int hero_run_type;

	public int mission_info_no;
	public int stage_event_no;

	public int sound_info_no;

	public int first_clear_reward_info_no;  //40090 퍼스트 클리어
	/// <summary>
	/// clearCnt and bestStarCnt sit beside the definition fields and start at 0 like every int
	/// field.
	/// </summary>
	public int clearCnt;
	public int bestStarCnt;
}
