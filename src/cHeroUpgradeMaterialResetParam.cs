// Notice that the hero upgrade materials were cleared.
public class cHeroUpgradeMaterialResetParam : cSubjectParam
{
}
