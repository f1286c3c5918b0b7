// Notice of the new-land search category picked.
public class cSearchTypeParam : cSubjectParam
{
	public cNewLandManager.SearchType SearchType;

	public cSearchTypeParam(cNewLandManager.SearchType search_type)
	{
		SearchType = search_type;
	}
}
