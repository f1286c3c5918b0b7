using UnityEngine;

/// <summary>
/// One bonus ability row; every field holds zero or null until the loader assigns it.
/// </summary>
public class DataFormAdditive : IDataForm
{
    // 어빌리티 번호
    public int add_no;
    // 객체 이름
    public string name;
    // 어빌리티 설명
    public string desc;
    // 빌드 조건 값.
    public int condition;
    // 공격스킬 사용 시, 최대 HP의 N%의 HP를 소진. 소진된 HP N%만큼  필살기 게이지 증가 
    public int attack_remove_rate;

}
