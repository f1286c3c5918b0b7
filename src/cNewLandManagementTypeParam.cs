// Notice of the new-land management tab shown.
public class cNewLandManagementTypeParam : cSubjectParam
{
	public cUIPlunderLobby.ManagementType Type;

	public cNewLandManagementTypeParam(cUIPlunderLobby.ManagementType type)
	{
		Type = type;
	}
}
