// Notice that showing additive icons in battle was switched.
public class cUIShowAddtiveIconChange : cSubjectParam
{
	public bool IsShowAddtiveIcon;

	public cUIShowAddtiveIconChange(bool is_show_addtive_icon)
	{
		IsShowAddtiveIcon = is_show_addtive_icon;
	}
}
