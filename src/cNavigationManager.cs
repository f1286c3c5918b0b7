// Navigation front: the "go to" shortcuts (cGotoNavigationManager) and the per-content "new" badges (cNavNewContentManager).
using System;

public class cNavigationManager
{
	private static cNavigationManager gInstance;

	private cGotoNavigationManager mGoto = new cGotoNavigationManager();
	private cNavNewContentManager mNewContent = new cNavNewContentManager();

	/// <summary>
	/// Runs once, when the screen that a navigation left from is closed again.
	/// </summary>
	public Action NavigationPrevClosedCallback;

	public static cNavigationManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new cNavigationManager();
			}
			return gInstance;
		}
	}

	#region goto
	public bool GotoNavigation(cGotoNavigationManager.ENavigationInfo navigation_info, params object[] arg)
	{
		return mGoto.GotoNavigation(navigation_info, arg);
	}

	public bool IsPossibleGotoNavigation(cGotoNavigationManager.ENavigationInfo navigation_info, bool is_show_alert = true)
	{
		return !mGoto.CheckGotoImpossible(navigation_info, is_show_alert);
	}

	public string GetNavigationName(cGotoNavigationManager.ENavigationInfo navigation_info)
	{
		return mGoto.GetNavigationName(navigation_info);
	}
	#endregion

	#region new content
	public bool IsNewContent(cNavNewContentManager.EContent content, params int[] param)
	{
		return mNewContent.IsNewContent(content, param);
	}

	public void ReleaseNewContent(cNavNewContentManager.EContent content, params int[] param)
	{
		mNewContent.ReleaseNewContent(content, param);
	}

	public void SaveLocalNewContent(cNavNewContentManager.EContent content)
	{
		mNewContent.SaveLocalNewContent(content);
	}

	/// <summary>
	/// Reads the saved badges once the user's heroes, equipment and tables are loaded.
	/// </summary>
	public void LoadLocalNewContent()
	{
		mNewContent.LoadLocalContent();
	}

	public void InitLocalData()
	{
		mNewContent.InitLocalData();
	}
	#endregion
}
