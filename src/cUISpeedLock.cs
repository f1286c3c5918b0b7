// Notice that the battle speed button is unlocked.
public class cUISpeedLock : cSubjectParam
{
}
