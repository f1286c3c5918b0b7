// The player's favorite shortcuts as saved in the user prefs ("my_favorite", comma separated).
using System.Collections.Generic;

public class cFavoriteStorage
{
	/// <summary>
	/// Favorite shortcut numbers; each favorite list item carries its own in the scene data.
	/// </summary>
	public enum FavorateType
	{
	}

	public List<FavorateType> Load()
	{
		List<FavorateType> list = new List<FavorateType>();
		string saved = cCustomPrefs.GetString(PlayerPrefsString.GetMyFavorite(), string.Empty);
		string[] parts = saved.Split(',');
		for (int i = 0; i < parts.Length; ++i)
		{
			int value;
			if (int.TryParse(parts[i], out value))
				list.Add((FavorateType)value);
		}
		return list;
	}

	public void Save(List<FavorateType> list)
	{
		string[] parts = new string[list.Count];
		for (int i = 0; i < list.Count; ++i)
			parts[i] = ((int)list[i]).ToString();
		cCustomPrefs.SetString(PlayerPrefsString.GetMyFavorite(), string.Join(",", parts), true);
	}
}
