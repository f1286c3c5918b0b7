// Notice that the hero came back to life.
public class cHeroRevive : cSubjectParam
{
}
