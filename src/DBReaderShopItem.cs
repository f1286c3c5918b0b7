/// <summary>
/// Reads thirty-one-column shop_item_info rows into shop item records holding grouping, text,
/// pricing, store codes, purchase limits and step settings.
/// </summary>
public class DBReaderShopItem : DBReader<DataShopItem>
{
	public DBReaderShopItem(DataShopItem data) : base(data) {}

	public override string file_name { get {return "shop_item_info";}}

	protected override bool MakeData(string[] arr)
	{
		if(arr.Length != 31)
		{
			ShowLengthError(arr);
			return false;
		}
		
		// Any status other than "A" returns false, the same result as a width error. MonBook
		// returns true for the same kind of row.
		if(arr[30] != "A")
			return false;

		DataFormShopItem data = new DataFormShopItem ();
		data.shop_item_info_no = int.Parse(arr[0]);			// 인덱스                    
		data.shop_group_type = int.Parse(arr[1]);			// 상점탭종류                         
		data.shop_group_no = int.Parse(arr[2]);				// 상점종류                        
		data.sort_no = int.Parse(arr[3]);					// 순서                    
		data.name = arr[4];									// 이름                    
		data.description = arr[5];							// 설명
		data.banner_description = arr[6];					// 배너설명                        
		data.button_description = arr[7];					// 버튼설명                        
		data.icon = arr[8];									// 아이콘                    
		data.money_type = int.Parse(arr[9]);				// 가격타입                        
		data.item_info_no = int.Parse(arr[10]);				// 상품정보                    
		data.prime_cost = int.Parse(arr[11]);				// 정가                   
		data.sale_cost = int.Parse(arr[12]);				// 판가                   
		data.straight_discount = int.Parse(arr[13]);		// 직판할인                        
		// The product and tracking codes stay as raw strings, unparsed.
		data.product_code = arr[14];						// 프로덕트코드                        
		data.adjust_code = arr[15];							// 추적코드
		// The promotion and sale-period flags are kept as text, not converted to bool or int.
		data.is_promotion = arr[16];						// 프로모션여부                        
		data.is_sale_date	= arr[17];						// 판매기간여부                        
		// Columns 18 and 19 are skipped; reading resumes at column 20.
		data.provide_bonus_percent = int.Parse(arr[20]);	// 지급보너스                    
		data.buy_count_limit = int.Parse(arr[21]);			// 구입카운트제한                        
		// The limit reset type and reset value are stored separately, and their meaning is left to
		// the code that reads them.
		data.buy_count_limit_reset_type = int.Parse(arr[22]);// 구입카운트제한초기화타입
		data.buy_count_limit_reset_value = int.Parse(arr[23]);// 구입카운트제한초기화값                        
		data.free_try_time = int.Parse(arr[24]);			// 무료시도시간                        
		data.client_buy_type = int.Parse(arr[25]);			// 클라이언트개별구매타입                        
		data.shop_item_buy_change_info_no = int.Parse(arr[26]);// 상점아이템구매변경정보
		data.is_save_mileage = int.Parse(arr[27]);			// 마일리지저장여부                        
		data.step_no = int.Parse(arr[28]);					// 스텝번호                    
		data.step_time_limit = int.Parse(arr[29]);			// 스텝시간제한                        
		// Because of the check above, status is always "A" here.
		data.status = arr[30];								// 상태                    
		
		return mData.Add(data);
	}
}
