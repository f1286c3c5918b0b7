/*
 * Collapsible group menu. MakeMenu rebuilds one cUIGroupTypeMenuItem per data entry under
 * MenuGrid, numbers each entry's Index by its position, shows the entry at mSelectedMenuIndex as
 * the main text, and closes the list. Clicking an item calls SelectMenuCallback, which clears the
 * old highlight, stores the new index, highlights the new item, closes the list and runs the
 * entry's own callback. OnSelectMenuButton toggles the list open or shut.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class cUIGroupTypeMenu : MonoBehaviour {
	public UIGrid MenuGrid;
	public UILabel MainMenuText;
	public GameObject MenuPrefab;
	List<cUIGroupTypeMenuItem> mItems = new List<cUIGroupTypeMenuItem>();
	tGroupMenuData[] mData;
	bool mIsSelectMenu = false;
	/// <summary>
	/// Call SetSelectMenuIndex before MakeMenu to choose the initial entry; an index outside the
	/// data leaves the main text unset.
	/// </summary>
	int mSelectedMenuIndex = 0;
	/// <summary>
	/// MakeMenu overwrites Index with the entry's array position, so the 0 set by the constructor
	/// does not last.
	/// </summary>
	public struct tGroupMenuData
	{
		public delegate void GroupMenuDataClickDelegate(tGroupMenuData data);
		public int Index;
		public string MenuName;
		public GroupMenuDataClickDelegate ClickCallback;
		public tGroupMenuData(string menu_name, GroupMenuDataClickDelegate callback)
		{
			Index = 0;
			MenuName = menu_name;
			ClickCallback = callback;
		}
		public void RunCallback()
		{
			if (null != ClickCallback)
			{
				ClickCallback(this);
			}
		}
	}

	public void SetSelectMenuIndex(int index) {
		mSelectedMenuIndex = index;
	}
	void RemoveAllItems()
	{
		
		
		for (int i=0; i<mItems.Count; i++) {
			
			// DestroyImmediate removes the old items at once, so they are gone before the new ones
			// are added and repositioned.
			UnityEngine.Object.DestroyImmediate(mItems[i].gameObject);
		}
		mItems.Clear();
	}
	public void MakeMenu(tGroupMenuData[] data) {
		mData = data;
		RemoveAllItems();

		for(int i=0;i<data.Length;i++)
		{
			// Writing into the caller's array keeps mData in step, and each item receives a struct
			// copy that already carries its Index.
			data[i].Index = i;
			GameObject obj = NGUITools.AddChild( MenuGrid.gameObject, MenuPrefab );

			
			
			
			cUIGroupTypeMenuItem menu = obj.GetComponent<cUIGroupTypeMenuItem>(); 
			menu.SetData(data[i], mSelectedMenuIndex);
			menu.ClickCallback = new cUIGroupTypeMenuItem.MenuSelectDelegate(this.SelectMenuCallback);
			
			mItems.Add( menu );
			if (i == mSelectedMenuIndex) {
				SetMainMenu(data[i]);
			}
		}

		MenuGrid.Reposition();
		SetSelectMenu(false);
	}
	void SelectMenuCallback(tGroupMenuData data) {
		SelectMenu(data);
	}
	void SelectMenu(int index) {
		if ((index < 0) || (index >= mData.Length)) {
			return;
		}
		SelectMenu(mData[index]);
	}
	void SelectMenu(tGroupMenuData data) {
		// The stored index is range-checked before unhighlighting, but data.Index is used
		// unchecked, so it must be a position assigned by MakeMenu.
		if(((mSelectedMenuIndex)>=0) && (mSelectedMenuIndex<mItems.Count))
			mItems[mSelectedMenuIndex].Selected(false);
		
		SetSelectMenuIndex(data.Index);
		mItems[mSelectedMenuIndex].Selected(true);
		SetSelectMenu(false);
		data.RunCallback();
	}
	public void SetMainMenu(tGroupMenuData data) {
		MainMenuText.text = data.MenuName;
	}
	void OnSelectMenuButton() {
		SetSelectMenu(!mIsSelectMenu);
	}
    /// <summary>
    /// The grid is repositioned only when the list is shown.
    /// </summary>
    public void SetSelectMenu(bool is_visible)
    {
        mIsSelectMenu = is_visible;
        if (mIsSelectMenu)
        {
            MenuGrid.gameObject.SetActive(true);
            MenuGrid.Reposition();
        }
        else
        {
            MenuGrid.gameObject.SetActive(false);
        }
    }
}
