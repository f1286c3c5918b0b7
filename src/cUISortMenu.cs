/*
 * Drop-down sort menu. MakeMenu builds one item per tSortData under MenuGrid, restores the
 * ascending/descending choice from prefs, shows the selected entry's name, collapses the list and
 * runs that entry's sort callback. Clicking an item goes through SelectMenuCallback to SelectMenu.
 * SelectMenu moves the highlight, updates the label, collapses the list, runs the entry's callback
 * with the current align, then reports the index through SelectMenuClickCallback. The align button
 * flips the order, saves it and re-runs the current sort.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 정렬 메뉴에 사용
/// </summary>
public class cUISortMenu : MonoBehaviour 
{
    public struct tSortData
    {
        public delegate void SortDataClickDelegate(tSortData data, EAlign align);

        public int Index;
        public string MenuName;
        public SortDataClickDelegate ClickCallback;
        /// <summary>
        /// Index starts at 0; MakeMenu overwrites it with the entry's position in the array.
        /// </summary>
        public tSortData(string menu_name, SortDataClickDelegate callback)
        {
            Index = 0;
            MenuName = menu_name;
            ClickCallback = callback;
        }

        /// <summary>
        /// In a struct, this is passed by value, so the callback receives a copy of the entry.
        /// </summary>
        public void RunCallback(EAlign align)
        {
            if (ClickCallback != null)
            {
                ClickCallback(this, align);
            }
        }
    }

    public enum EAlign
    {
        Ascending   = 0,
        Descending,
    }    

    public SortMenuIndexDelegate SelectMenuClickCallback;
    public UIGrid MenuGrid;
    public GameObject MenuPrefab;
    public GameObject ActiveBackground;
    public UILabel MainMenuText;
    public UISprite MenuStateIcon;

    /// <summary>
    /// Index of the last clicked item, used by the parameterless SelectMenu.
    /// </summary>
    private int mIdx;
    private tSortData[] mData;
    private List<cUISortMenuItem> mItems = new List<cUISortMenuItem>();
    private bool mIsSelectMenu;
    private int mSelectedMenuIndex;

    private EAlign mAlign;

    public tSortData[] Data { get { return mData; } }
    public int SelectedMenuIndex { get { return mSelectedMenuIndex; } }
    public EAlign Align { get { return mAlign; } }

    private void Start()
    {
        ActiveBackground.transform.localPosition = Vector3.zero;
        UIWidget tmp_widget = ActiveBackground.GetComponent<UIWidget>();
        // Centred and sized 4000x4000; it is shown and hidden together with the item list in
        // SetSelectMenu.
        tmp_widget.width = 4000;
        tmp_widget.height = 4000;        
    }

    public delegate void SortMenuIndexDelegate(int select_index);

    void RemoveAllItems()
    {
        for (int i = 0; i < mItems.Count; ++i)
        {
            DestroyImmediate(mItems[i].gameObject);
        }

        mItems.Clear();
    }

    /// <summary>
    /// @brief 메뉴를 만든다
    /// @anchor cUISortMenu.tSortData[].mData 정렬 데이터 배열
    /// @anchor int select_menu_index : 처음 선택될 메뉴 인덱스
    /// </summary>
    public void MakeMenu(tSortData[] data, int select_menu_index = 0)
    {
        mData = data;
        mSelectedMenuIndex = select_menu_index;
        // The stored value is clamped to 0..1, so any saved number maps to Ascending or
        // Descending; a stored 5, for example, becomes Descending.
        mAlign = (EAlign)Mathf.Clamp(cCustomPrefs.GetInt(PlayerPrefsString.GetAlignIndex(), 0), 0, 1);              

        // DestroyImmediate removes the old items at once, so they are no longer children of the
        // grid when it repositions the new ones in this frame.
        RemoveAllItems();

        for (int i = 0; i < data.Length; ++i)
        {
            // Writes into the caller's array element itself, so both the caller's data and the
            // copy handed to the item carry the real index.
            data[i].Index = i;

            GameObject obj = NGUITools.AddChild(MenuGrid.gameObject, MenuPrefab);
            cUISortMenuItem item = obj.GetComponent<cUISortMenuItem>();
            item.SetData(data[i], mSelectedMenuIndex);
            item.ClickCallback = SelectMenuCallback;

            mItems.Add(item);
        }

        MenuGrid.Reposition();

        // select_menu_index must be a valid index into data; an empty array fails here.
        SetMainMenu(data[mSelectedMenuIndex]);
        SetSelectMenu(false);

        SetAlignMenuIcon();

        // The initial sort runs here, but SelectMenuClickCallback is not invoked during MakeMenu.
        data[mSelectedMenuIndex].RunCallback(mAlign);
    }

    private void SelectMenuCallback(tSortData data)
    {
        mIdx = data.Index;
        SelectMenu(data);
    }

    /// <summary>
    /// @brief OnSort 의 인덱스로 데이터를 정렬합니다.(Binding 되어있음)
    /// </summary>
    public void SelectMenu()
    {
        SelectMenu(mData[mIdx]);
    }

    /// <summary>
    /// @brief OnSort 의 인덱스로 데이터를 정렬합니다.(Binding 되어있음)
    /// </summary>
    private void SelectMenu(int index)
    {
        if (index < 0 || index >= mData.Length) return;
        SelectMenu(mData[index]);
    }

    private void SelectMenu(tSortData data)
    {
        // The previous index is range-checked before it is unhighlighted; the new index taken from
        // data.Index is not.
        if (mSelectedMenuIndex >= 0 && mSelectedMenuIndex < mItems.Count)
        {
            mItems[mSelectedMenuIndex].Selected(false);
        }

        mSelectedMenuIndex = data.Index;

        mItems[mSelectedMenuIndex].Selected(true);

        SetMainMenu(data);
        SetSelectMenu(false);

        // The entry's sort runs before the external index callback, so a listener sees the data
        // already re-sorted.
        data.RunCallback(mAlign);

        if (SelectMenuClickCallback != null)
        {
            SelectMenuClickCallback(mSelectedMenuIndex);
        }
    }

    public void ReSortMenu()
    {
        SelectMenu(mData[mSelectedMenuIndex]);
    }

    public void SetMainMenu(tSortData data)
    {
        MainMenuText.text = data.MenuName;
    }

    private void OnSelectMenuButton()
    {
        SetSelectMenu(!mIsSelectMenu);
    }

    private void OnAlignChangeButton()
    {
        // Toggles the order, persists it under the same prefs key MakeMenu reads, then re-sorts
        // with the current entry.
        if(mAlign == EAlign.Ascending)
        {
            mAlign = EAlign.Descending;
        }
        else
        {
            mAlign = EAlign.Ascending;
        }

        SetAlignMenuIcon();
        cCustomPrefs.SetInt(PlayerPrefsString.GetAlignIndex(), (int)mAlign);
        SelectMenu(mData[mSelectedMenuIndex]);
    }

    private void SetAlignMenuIcon()
    {
        if (mAlign == EAlign.Ascending)
        {
            if(MenuStateIcon != null)
            {
                // Ascending turns the icon 180 degrees around X; Descending shows it unrotated.
                MenuStateIcon.transform.localEulerAngles = new Vector3(180f, 0f, 0f);
            }
        }
        else
        {
            if (MenuStateIcon != null)
            {
                MenuStateIcon.transform.localEulerAngles = Vector3.zero;
            }
        }
    }

    public void SetSelectMenu(bool is_visible)
    {
        mIsSelectMenu = is_visible;
        MenuGrid.Reposition();

        if (mIsSelectMenu)
        {
            MenuGrid.gameObject.SetActive(true);
            MenuGrid.Reposition();
            ActiveBackground.SetActive(true);
        }
        else
        {
            MenuGrid.gameObject.SetActive(false);
            MenuGrid.Reposition();
            ActiveBackground.SetActive(false);
        }
    }    
}
