// Notice that an upgrade stone count rose (IsInsert) or fell.
public class cHeroUpgradeMaterialItemParam : cSubjectParam
{
	public int ItemNo;
	public bool IsInsert;

	public cHeroUpgradeMaterialItemParam(int item_no, bool is_insert)
	{
		ItemNo = item_no;
		IsInsert = is_insert;
	}
}
