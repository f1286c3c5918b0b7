// Notice of the equipment choice mode of the hero detail screens.
public class cEquipChoiceTypeParam : cSubjectParam
{
	public int ChoiceType;

	public cEquipChoiceTypeParam(int choice_type)
	{
		ChoiceType = choice_type;
	}
}
