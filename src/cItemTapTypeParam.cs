// Notice of the inventory tab shown.
public class cItemTapTypeParam : cSubjectParam
{
	public cUIInventory.TapType Type;

	public cItemTapTypeParam(cUIInventory.TapType type)
	{
		Type = type;
	}
}
