/*
 * Shows one equipment entry in a scrolling choice list and sends touches to the owner's callbacks
 * according to the current choice mode. SetData stores the equipment, its list position and the
 * mode, then redraws the icon, grade, name, enchant text, new-content mark and jewel sockets.
 * Observer updates can change the mode later without new data. A long touch opens the shared
 * equipment info popup instead of calling back. Both kinds of touch first clear the equipment's
 * new-content mark.
 */
using UnityEngine;

public class cUIEquipChoiceRenewal : cUIScrollListBase, IObserver
{
    /// <summary>
    /// Called for mode 3 with the touched equipment and this row, so the receiver can change this
    /// row, for example its check mark.
    /// </summary>
    public delegate void EquipChoiceParamEquipInfoDelegate(cEquipInfo equip_info, cUIEquipChoiceRenewal equip_choice);
    /// <summary>
    /// Called for mode 0 with the position that was passed to SetData.
    /// </summary>
    public delegate void EquipChoiceParamIntDelegate(int pos);
    public delegate void EquipChoiceDelegate();

    public EquipChoiceParamEquipInfoDelegate TouchEquipForSellTypeCallback;
    public EquipChoiceParamIntDelegate TouchEquipForChangeTypeCallback;
    /// <summary>
    /// Raised from OnDestroy so the owner can drop its references to this row.
    /// </summary>
    public EquipChoiceDelegate DestroyCallback;

    public UISprite Sprite;
    public UISprite Grade;
    public UILabel Name;
    public UILabel Enchant;
    public UISprite Check;
    public GameObject Rare;
    public UILabel SpecialType;
    // 宝石.
    public UIGrid SlotGrid;
    public GameObject[] SlotObject;
    public GameObject[] IsJewelObject;
    public GameObject EmperorSlotObject;
    public GameObject IsEmperorJewelObject;
    public GameObject NewIcon;

    /// <summary>
    /// These are set only through SetData, so every method that reads mEquipInfo needs SetData to
    /// have run first.
    /// </summary>
    cEquipInfo mEquipInfo;
    /// <summary>
    /// Only 0 and 3 are acted on. With any other value a touch only clears the new-content mark.
    /// </summary>
    int mChoiceType;
    int mPos;

    public cEquipInfo EquipInfo
    {
        get { return mEquipInfo; }
    }

    public void SetData(int pos, cEquipInfo equip_info, int choice_type)
    {		
        mEquipInfo = equip_info;
        mChoiceType = choice_type;
        mPos = pos;

        UpdateUI();
    }
    
    void UpdateUI()
    {	
        Sprite.spriteName = mEquipInfo.form.mIcon;
        Grade.spriteName = mEquipInfo.getIconGrade();
        Grade.MakePixelPerfect();

        Name.text = mEquipInfo.getUIName();
        Enchant.text = mEquipInfo.getEnchantString();
        // The mark is shown while the navigation manager still lists this equipment number as new
        // content. OnTouchEquipItem and OnLongTouch clear it.
        NewIcon.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Equip, new int[1] { mEquipInfo.mEquipNo }));

        // Without a slot grid, no socket objects are touched at all, including the emperor ones.
        if (SlotGrid != null)
        {
            // The loop runs over the socket info array but is capped by each object array. For
            // example, with mSocketItemCnt 2 and three slot objects, slots 0 and 1 are shown and
            // slot 2 is hidden. A jewel marker is shown wherever that socket's info number is
            // above zero.
            for (int icnt = 0; icnt < mEquipInfo.mSocketItemInfoNo.Length; icnt++)
            {
                if (SlotObject != null && icnt < SlotObject.Length)
                {
                    SlotObject[icnt].SetActive(icnt < mEquipInfo.mSocketItemCnt);
                }

                if (IsJewelObject != null && icnt < IsJewelObject.Length)
                {
                    IsJewelObject[icnt].SetActive(mEquipInfo.mSocketItemInfoNo[icnt] > 0);
                }
            }

            if (EmperorSlotObject != null)
            {
                int emperorSlot = mEquipInfo.nEmperorSocketCnt;
                EmperorSlotObject.SetActive(emperorSlot > 0);
            }

            if (IsEmperorJewelObject != null)
            {
                // Only the first emperor socket entry decides whether the emperor jewel marker is
                // shown.
                int emperor_jewel = mEquipInfo.nEmperorSocketItemInfoNo[0];
                IsEmperorJewelObject.SetActive(emperor_jewel > 0);
            }
            // Shown and hidden slots change the grid layout, so the grid is laid out again after
            // every toggle.
            SlotGrid.Reposition();
        }

        SetRareItemUI();
    }

    void SetRareItemUI()
    {
        // The rare object is switched on for every entry, whatever the equipment.
        Rare.SetActive(true);
        if (SpecialType != null)
        {
            SpecialType.text = mEquipInfo.GetSpecialTypeString();
        }
    }

    void OnTouchEquipItem()
    {
        cNavigationManager.Instance.ReleaseNewContent(cNavNewContentManager.EContent.Equip, new int[1] { mEquipInfo.mEquipNo });

        switch (mChoiceType)
        {
            case 0:
                if (TouchEquipForChangeTypeCallback != null)
                {
                    TouchEquipForChangeTypeCallback(mPos);
                }
                break;
            case 3:
                if (TouchEquipForSellTypeCallback != null)
                {
                    TouchEquipForSellTypeCallback(mEquipInfo, this);
                }
                break;
        }
    }

    public void SetCheck(bool tf)
    {
        Check.gameObject.SetActive(tf);
    }

    public void UpdateSubject(cSubjectParam param)
    {
        if (param is cEquipChoiceTypeParam)
        {
            UpdateEquipChoiceType(param as cEquipChoiceTypeParam);
        }
    }

    void UpdateEquipChoiceType(cEquipChoiceTypeParam param)
    {
        // The mode is stored before the switch, so later touches follow the new mode. Switching to
        // mode 0 clears the check mark, while mode 3 leaves it as it is.
        mChoiceType = param.ChoiceType;

        switch (param.ChoiceType)
        {
            case 0:
                SetCheck(false);
                break;
            case 3:
                break;
        }
    }

    void OnLongTouch()
    {
        cNavigationManager.Instance.ReleaseNewContent(cNavNewContentManager.EContent.Equip, new int[1] { mEquipInfo.mEquipNo });
        ShowCommonEquipInfoPopup();
    }

    void ShowCommonEquipInfoPopup()
    {
        GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_CommonEquipItemInfo");
        // The popup is created as a child of the popup event handler's object and then filled with
        // this row's equipment.
        GameObject gameObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);
        cUICommonEquipItemInfo popup = gameObj.GetComponent<cUICommonEquipItemInfo>();
        popup.setData(mEquipInfo);
    }

    void OnDestroy()
    {
        if (DestroyCallback != null)
            DestroyCallback();
    }
}
