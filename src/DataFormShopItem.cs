#region using
#endregion

/// <summary>
/// Shop product row; name and description text come from the table as is.
/// </summary>
public class DataFormShopItem : IDataForm
{
	public int shop_item_info_no;               //상점 아이템 인포 번호
	public int shop_group_type;                 //상점 타입
	public int shop_group_no;                   //상점 번호
	public int sort_no;                         //정렬 순서
	public string name;                         //제품명(아이템 정보 상에서 읽어오는 값)
	public string description;                  //상점에서 쓰지 않는 정보임
    public string banner_description;           //상품 상세 정보
    public string button_description;           //구매 버튼에 출력할 제품 설명
	public string icon;                         //상점 아이콘
	/// <summary>
	/// money_type chooses the currency in which prime_cost and sale_cost are paid.
	/// </summary>
	public int money_type;                      //판매 재화 타입
	public int item_info_no;                    //아이템 인포 번호
	public int prime_cost;                      //정가
	public int sale_cost;                       //할인가
	public int straight_discount;               //직결 할인율
	public int provide_bonus_percent;           //보너스 지금률
    /// <summary>
    /// product_code is the store purchase code used for paid items.
    /// </summary>
    public string product_code;              // 결제 코드 (iOS, Android)
    public string adjust_code;              // Adjust 코드
    public string is_promotion;              // 프로모션 장터, 기본 장터 구분
    public string is_sale_date;              // 할인 장터가 노출될 날짜  
    /// <summary>
    /// buy_count_limit is reset by the rule in buy_count_limit_reset_type and its value.
    /// </summary>
    public int buy_count_limit;                 //구매 제한 횟수
    public int buy_count_limit_reset_type;      //구매 제한 초기화 기준
    public int buy_count_limit_reset_value;     //구매 제한 초기화 값
    public int free_try_time;                   //무료 체험 횟수
	public int client_buy_type;                 //클라이언트측에서 구매 타입(2016-08-02 임시로 발굴단(상점 번호가 1002)만 스테미너 구매에 관련된 형식으로 쓸수도 있다.)
	public int shop_item_buy_change_info_no;    //이건 아직 쓰지 않음
	public int is_save_mileage;                 //마일리지 저장 여부
	/// <summary>
	/// Rows sharing step_no form one staged product line.
	/// </summary>
	public int step_no;                         //상점 아이템을 단계별 설정 관련으로 번호를 그룹으로 묶을때 사용한다.
	public int step_time_limit; //단계별 시간 제한이 있을 경우 이전 소유 단계의 시간을 초기화 시킴(미소유한 경우는 진행 상황이 없으므로 전단계 포함해서 모두 기준 되는 단계와 문제 되지 않는다.
	public string status;				//상점 타입
}
