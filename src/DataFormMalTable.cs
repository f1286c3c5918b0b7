#region using
#endregion

/// <summary>
/// character_no and talk are parallel five-slot arrays, read pairwise by index.
/// </summary>
public class DataFormMalTable : IDataForm
{
    public int infoNo; 
    public int type;    
    public int max;
    public int[] character_no = new int[5]; //교전중일 경우 말을 해야하는 유닛 대사
    public string[] talk = new string[5];  //말 문자열 번호                                                 
}
