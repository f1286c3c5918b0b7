#region using
#endregion

/// <summary>
/// Summon group row; count gives how many mercenary numbers the list holds.
/// </summary>
public class DataFormSummonHeroInfo : IDataForm
{
	public int summon_hero_info_no;	//소환용병 번호
    public int count;    			//용병 그룹 인원수
    public int[] mercenary_info_no = null;  //용병 번호 리스트
}
