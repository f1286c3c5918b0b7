using UnityEngine;

/// <summary>
/// 상점 슬롯 정보
/// </summary>
public class cShopSlotInfoBase
{
	public int slot_no;						// 슬롯번호
	public int slot_seq;					// 슬롯시퀀스
	public int target_type;					// 타겟타입
	public int target_info_no;				// 타겟정보번호
	/// <summary>
	/// Changing any field here affects every slot type that derives from this base.
	/// </summary>
	public int target_cnt;					// 타겟개수 (영웅정보번호 1개의 경우는 0개임)
	public int trade_item_info_no;			// 교환재료정보번호
	public int cost;						// 교환재료갯수
	public int is_buy;						// 오늘 구매 카운트
}
