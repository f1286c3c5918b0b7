/*
 * One scroll-list row that holds a single equipment form. setData records the row index and fills
 * the attached button. A tap on slot 0 opens the equipment info popup for that form.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIMonBookEquipItem : cUIScrollListBase
{
    public GameObject mImgBtn = null;
    public int mIndex;

    List<DataFormEquip> mList;
    int mCnt = 0;
    int mType;
    DataFormEquip mForm;


    void Awake()
    {
    }

    public void setData(int index, DataFormEquip form)
    {
        mIndex = index;

        updateData(form);
    }

    public void updateData(DataFormEquip form)
    {
        mForm = form;
        // Rebuilt as a one-element list on each update, so only index 0 can be selected.
        mList = new List<DataFormEquip>() { form };
        cUIMonBookEquipItemButton button = mImgBtn.GetComponent<cUIMonBookEquipItemButton>();
        if (button != null)
        {
            button.setData(form);
        }
    }

    void doSelectItem0()
    {
        selectItem(0);
    }

    /// <summary>
    /// Ignores indexes outside mList. mList holds the item given to updateData.
    /// </summary>
    void selectItem(int idx)
    {
        int viewIdx = mIndex % (cMonBook.mDividValue);
        int itemIdx = idx;
        if (itemIdx < 0 || mList.Count <= itemIdx)
        {
            return;
        }
        DataFormEquip equipForm = mList[itemIdx];

        var popupPrefab = LocalDefine.GetPopupPrefab("Popup_MonBookEquipItemInfo");
        // The popup is parented under NGUI's current popup event handler.
        var popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupPrefab);
        var popup = popupObj.GetComponent<cUIMonBookEquipItemPopup>();
        popup.setData(equipForm);
    }

    void Update()
    {
    }
}
