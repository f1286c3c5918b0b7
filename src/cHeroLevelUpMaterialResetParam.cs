// Notice that the hero level-up material list was cleared.
public class cHeroLevelUpMaterialResetParam : cSubjectParam
{
}
