// Notice of the hero choice mode of the hero management screen.
public class cHeroChoiceTypeParam : cSubjectParam
{
	public EHeroChoiceType ChoiceType;

	public cHeroChoiceTypeParam(EHeroChoiceType choice_type)
	{
		ChoiceType = choice_type;
	}
}
