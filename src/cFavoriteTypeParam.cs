// Notice of the favorite type whose rows must redraw.
public class cFavoriteTypeParam : cSubjectParam
{
	public cFavoriteStorage.FavorateType FavoriteType;

	public cFavoriteTypeParam(cFavoriteStorage.FavorateType favorite_type)
	{
		FavoriteType = favorite_type;
	}
}
