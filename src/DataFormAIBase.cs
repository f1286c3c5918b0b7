// Row of a skill-AI weight table: which skills it fits and the weights it gives.
public class DataFormAIBase : IDataForm
{
	public int ai_info_no;
	public int ai_range_type;		// 스킬 범위 타입
	public int ai_attribute;		// 스킬 ai 속성
	public int ai_condition1;		// 대상 수 조건
	public int ai_value1_min;		// 조건1 가중치
	public int ai_value1_max;
	public int ai_condition2;		// 추가 조건
	public int ai_value2_min;		// 조건2 가중치
	public int ai_value2_max;
}
