// Notice of the inventory mode (view / sell).
public class cInventoryChoiceTypeParam : cSubjectParam
{
	public cUIInventory.EChoiceType Type;

	public cInventoryChoiceTypeParam(cUIInventory.EChoiceType type)
	{
		Type = type;
	}
}
