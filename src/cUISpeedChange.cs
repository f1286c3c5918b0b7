// Notice that the battle speed was switched (speed index).
public class cUISpeedChange : cSubjectParam
{
	public int SpeedIndex;

	public cUISpeedChange(int speed_index)
	{
		SpeedIndex = speed_index;
	}
}
