// My favorite shortcuts: the chosen favorite types, saved in the user prefs; the rows and the favorites popup are told of each change.
using System.Collections.Generic;

public class cFavoritesManager
{
	private static cFavoritesManager gInstance;

	private cFavoriteStorage mStorage = new cFavoriteStorage();
	private List<cFavoriteStorage.FavorateType> mMyFavorite;
	private cSubject mSubject = new cSubject();

	public static cFavoritesManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new cFavoritesManager();
			}
			return gInstance;
		}
	}

	private List<cFavoriteStorage.FavorateType> MyFavorite
	{
		get
		{
			if (mMyFavorite == null)
				mMyFavorite = mStorage.Load();
			return mMyFavorite;
		}
	}

	public void AddObserver(IObserver observer)
	{
		mSubject.Attach(observer);
	}

	public void RemoveObserver(IObserver observer)
	{
		mSubject.Deatch(observer);
	}

	/// <summary>
	/// The open favorites popup follows the changes like the rows do.
	/// </summary>
	public void AddFavoritePopup(cUIFavoritePopup popup)
	{
		mSubject.Attach(popup);
	}

	public bool HasMyFavorite(cFavoriteStorage.FavorateType favorite_type)
	{
		return MyFavorite.Contains(favorite_type);
	}

	public int GetMyFavoriteListCount()
	{
		return MyFavorite.Count;
	}

	public void AddMyFavorite(cFavoriteStorage.FavorateType favorite_type)
	{
		if (HasMyFavorite(favorite_type))
			return;

		MyFavorite.Add(favorite_type);
		mStorage.Save(MyFavorite);
		mSubject.Notify(new cFavoriteTypeParam(favorite_type));
	}

	public void RemoveMyFavorite(cFavoriteStorage.FavorateType favorite_type)
	{
		if (!MyFavorite.Remove(favorite_type))
			return;

		mStorage.Save(MyFavorite);
		mSubject.Notify(new cFavoriteTypeParam(favorite_type));
	}
}
