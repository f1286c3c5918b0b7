/*
 * Notice row with condition and value arrays that are null until set, a navigation info number and
 * three talk lines that start as empty strings.
 */
#region using
#endregion

public class DataFormNoticeNavi : IDataForm
{
    public int notice_no;
    public string notice_name;
    public int happen_type;
    public int order_no;        //happen_type이 qty일경우 대사 순서 
    public int[] condition = null;
    public int[] value = null;
    public int navigation_info_no;
	public string[] talk = new string[] { string.Empty, string.Empty, string.Empty };
}
