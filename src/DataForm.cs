using System;

/// <summary>
/// 폼 데이터
/// </summary>
public class DataFormTalent : IDataForm
{
    /// <summary>
    /// Talent row as a typed record. The three parent pairs each hold a prerequisite talent number
    /// and the count that prerequisite needs.
    /// </summary>
    public int talent_info_no;
    public string name; 
    public string icon; // 스킬 아이콘 파일 명
    public string simple_desc; 
    public string desc;
    public string group_name; // 특성분류 (EX 공격, 방어, 진화, 추가 ..)
    public int open_level; // 용병 기준 레벨
    public int max_point; // 최대 레벨
    public int need_point; // 활성화 포인트 
    public int parent1_no; // 선행스킬
    public int parent1_need_count; // 선행스킬필요업
    public int parent2_no; // 선행스킬
    public int parent2_need_count; // 선행스킬필요업
    public int parent3_no; // 선행스킬
    public int parent3_need_count; // 선행스킬필요업

    /// <summary>
    /// PVP 에서만 체크
    /// </summary>
    public int who; // 1:하수인 2:용병 3:0/null 모두 허용
    /// <summary>
    /// PVP 에서만 체크
    /// </summary>
    public int battle_type; // 1. 물, 2. 불, 3. 나무, 4. Light, 5. dark
    /// <summary>
    /// PVP 에서만 체크
    /// </summary>
    public int tribe_type; // 1. 중간, 2. 인간, 3. 언데드, 4. 짐승, 5.악마
    /// <summary>
    /// null || 0 이면 적용 X
    /// </summary>
    public int[] additive_info_no; // 어빌리티 1
    /// <summary>
    /// additive_info_no 와 매칭된 최대 증가치
    /// </summary>
    public int[] value_increase; 
}
/// <summary>
/// tempPostingHero 폼데이터
/// </summary>
public class DataFormTempPostingHero : IDataForm
{
    public int info_no;
    /// <summary>
    /// Starts with five slots on every new instance, so a record always has five entries unless the
    /// array is replaced.
    /// </summary>
    public int[] heros = new int[5];
}
/// <summary>
/// trade_shop 폼데이터
/// </summary>
public class DataFormTradeShop : IDataForm
{
    // shop_item_info_no
    public int trade_shop_info_no;
    public string icon;
    // 캐쉬, 공트, 명예, 무료
    public int shop_type;
    // 슬롯 번호
    public int slot_no;
    public int slot_seq;
    // 지급 아이템 
    public int reward_info_no;
    // 획득 아이템
    public int trade_item_no;
    public int cost;
    // 획득 아이템 변수
    public int target_type;
    public int target_info_no;
    public int target_cnt;

    /// <summary>
    /// Builds a trade-shop record from a shop list entry so both sources can be handled as one
    /// type.
    /// </summary>
    public static DataFormTradeShop Convert(MetaData.tShopListData data)
    {
        DataFormTradeShop v = new DataFormTradeShop();
        v.trade_shop_info_no = data.shop_item_info_no;
        v.icon = data.icon;
        // The shop's sort number is stored as the slot number; slot_seq and reward_info_no are
        // never set here and stay 0.
        v.slot_no = data.sort_no;
        v.cost = data.prime_cost;
        v.target_cnt = data.provide_item_cnt;
        // Both the traded item and the target point at the same provided item, so they always
        // match on converted records.
        v.trade_item_no = v.target_info_no = data.provide_item_info_no;
        // Always 1 for converted records, whatever the source entry holds.
        v.target_type = 1;
        // The shop group number becomes the shop type.
        v.shop_type = data.shop_group_no;
        return v;
    }
}
/// <summary>
/// tutorial_info 폼데이터
/// </summary>
public class DataFormTutorial : IDataForm
{
    public int tutorial_info_no; // 튜토리얼 단위별 번호
    public int tutorial_no; // 튜토리얼 묶어서 사용하는 번호
    public int tutorial_index; // 튜토리얼 순서

    public int command; // 스크립트 명령
    public int value; // 스크립트 명령 결과값 중 상황에 따른 숏컷 번호

    public string focus_tag; // 대상 오브젝트 찾을 태그
    public string focus_text;
    public int focus_type;

    public int font_size;
    /// <summary>
    /// Only 0, 1 and 2 are given a meaning.
    /// </summary>
    public int font_position; // 0:left 1:center 2:right
    
    /// <summary>
    /// Counted in seconds.
    /// </summary>
    public int auto_next_time; // 자동 진행 시간 (1초 기준)
}
/// <summary>
/// 튜토리얼 그룹 정보
/// </summary>
public class DataFormTutorialGroup : IDataForm
{
    public int tutorial_group_info_no;
    public int index;
    public int last_tutorial_no;
    public int tutorial_no; // 현재 튜토리얼 진행 번호
    public int next_tutorial_no;
    public int save_type; // 튜토리얼 진행상황 저장위치

    #region Property
    public int skip;
    public int[] type;
    public string[] value;
    public int clear_stage_info_no;
    #endregion
}
/// <summary>
/// tutorial_opening_info 의 폼
/// </summary>
public class DataFormTutorialOpening : IDataForm
{
    public int opening_no;
    public int type;
    public int procedure;
    public int mercenary_info_no;
    public int mercenary_level;
}
/// <summary>
/// VIP bonus row: the bonus type and count granted for a VIP type at a given level.
/// </summary>
public class DataFormVipBonusInfo : IDataForm
{
    public int vip_type;
    public int vip_level;
    public int bonus_type;
    public int bonus_cnt;
}
/// <summary>
/// vip_level_info 폼데이터
/// </summary>
public class DataFormVipLevelInfo : IDataForm
{
    public int vip_level;
    /// <summary>
    /// The paid total tied to this VIP level.
    /// </summary>
    public int paid_amount;
}
