// Notice that an achievement reward is waiting (shows the achievement button).
public class cAchieveExistParam : cSubjectParam
{
}
