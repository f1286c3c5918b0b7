// Notice that showing the macro icon in battle was switched.
public class cUIShowMacroChange : cSubjectParam
{
	public bool IsShowMacroIcon;

	public cUIShowMacroChange(bool is_show_macro_icon)
	{
		IsShowMacroIcon = is_show_macro_icon;
	}
}
