// Notice of the land position picked in the new-land position list.
public class cNewLandLandPositionParam : cSubjectParam
{
	public int LandPosition;

	public cNewLandLandPositionParam(int land_position)
	{
		LandPosition = land_position;
	}
}
