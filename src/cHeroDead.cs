// Notice that the hero died.
public class cHeroDead : cSubjectParam
{
}
