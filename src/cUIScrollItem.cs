/*
 * Scroll cell for one item. SetData stores the cItemInfo and fills icon, name and count from it.
 * OnClickItem passes that item to ClickCallback when one is set.
 */
using UnityEngine;

public class cUIScrollItem : cUIScrollListBase 
{
	public ScrollItemDelegate ClickCallback;
	public UISprite Select;
	public UISprite Icon;
	public UILabel Name;
	public UILabel Count;

	private cItemInfo mItemInfo = null;
	
	public void SetData(cItemInfo item_info)
	{		
		mItemInfo = item_info;
		BuildUI();
	}
	
	private void BuildUI()
	{
		Icon.spriteName		= mItemInfo.mForm.icon;
		Name.text			= mItemInfo.mForm.name;
		Count.text			= mItemInfo.mCount.ToString();
	}
		
	private void OnClickItem()
	{
		if (ClickCallback != null)
		{
			ClickCallback(mItemInfo);
		}
	}
	
	// Delegates
	public delegate void ScrollItemDelegate(cItemInfo item);
}
