/*
 * A scroll-list row that shows one piece of equipment. SetData stores the cEquipInfo and at once
 * redraws the icon, grade, name, enchant text, new-item marker, socket and jewel markers and
 * special-type label. The click handler clears the equipment's new-content flag and passes this
 * row to ClickEquipItemCallback. The long-touch handler clears the same flag and opens the shared
 * equipment info popup. Both handlers read mEquipInfo, so SetData must run before any input
 * reaches the row.
 */
using UnityEngine;
/// <summary>
/// 인벤토리 장비 리스트 아이템 관련
/// </summary>
public class cUIInventoryEquipListItem : cUIScrollListBase
{
    /// <summary>
    /// Called with this row, so the listener can read EquipInfo from it; when null, a click only
    /// clears the new flag.
    /// </summary>
    public InventoryEquipItemDelegate ClickEquipItemCallback;

    public UISprite Sprite;
    public UISprite Grade;
    public UILabel Name;
    public UILabel Enchant;
    public UISprite Check;

    public GameObject Rare;
    public UILabel SpecialType;
    public UIGrid SlotGrid;
    public GameObject[] SlotObject;
    public GameObject[] IsJewelObject;
    public GameObject EmperorSlotObject;
    public GameObject IsEmperorJewelObject;

    public GameObject NewIcon;

    private cEquipInfo mEquipInfo;        //!< 장비 인포
    public cEquipInfo EquipInfo { get { return mEquipInfo; } }

    public delegate void InventoryEquipItemDelegate(cUIInventoryEquipListItem equip_item);

    /// <summary>
    /// 데이터 셋팅
    /// </summary>
    /// <param name="equip_info"></param>
    public void SetData(cEquipInfo equip_info)
    {
        mEquipInfo = equip_info;
        UpdateUI();
    }

    /// <summary>
    /// UI 업데이트
    /// </summary>
    private void UpdateUI()
    {
        Sprite.spriteName = mEquipInfo.form.mIcon;
        Grade.spriteName = mEquipInfo.getIconGrade();
        Grade.MakePixelPerfect();
        Name.text = mEquipInfo.getUIName();
        Enchant.text = mEquipInfo.getEnchantString();

        // The marker stays on while the navigation manager reports this equip number as new under
        // the Equip category; the click and long-touch handlers release it.
        NewIcon.SetActive(cNavigationManager.Instance.IsNewContent(cNavNewContentManager.EContent.Equip, mEquipInfo.mEquipNo));

        if (SlotGrid != null)
        {
            // The loop runs over the socket array, not the UI arrays, and each index is
            // bounds-checked, so sockets beyond the UI objects are skipped. Example:
            // mSocketItemCnt 2 with three slot objects shows slots 0 and 1 and hides slot 2.
            for (int i = 0; i < mEquipInfo.mSocketItemInfoNo.Length; i++)
            {
                if (SlotObject != null && i < SlotObject.Length)
                {
                    SlotObject[i].SetActive(i < mEquipInfo.mSocketItemCnt);
                }

                if (IsJewelObject != null && i < IsJewelObject.Length)
                {
                    // A socket counts as holding a jewel when its item info number is positive.
                    IsJewelObject[i].SetActive(mEquipInfo.mSocketItemInfoNo[i] > 0);
                }
            }

            if (EmperorSlotObject != null)
            {
                EmperorSlotObject.SetActive(mEquipInfo.nEmperorSocketCnt > 0);
            }

            if (IsEmperorJewelObject != null)
            {
                // Only the first emperor socket entry decides this marker.
                IsEmperorJewelObject.SetActive(mEquipInfo.nEmperorSocketItemInfoNo[0] > 0);
            }

            // Reposition runs after the toggles so the grid lays out only the children now active.
            SlotGrid.Reposition();
        }

        // This runs even when SlotGrid is null, so the special-type label is always refreshed.
        SetRareItemUI();
    }

    // 특수타입 UI
    private void SetRareItemUI()
    {
        // Rare is shown for every item; nothing here hides it.
        Rare.SetActive(true);

        if (SpecialType != null)
        {
            SpecialType.text = mEquipInfo.GetSpecialTypeString();
        }
    }



    /// <summary>
    /// 체크 설정함
    /// </summary>
    public void SetCheck(bool tf)
    {
        Check.gameObject.SetActive(tf);
    }

    private void OnClickEquipItem()
    {
        //신규 획득 해제
        cNavigationManager.Instance.ReleaseNewContent(cNavNewContentManager.EContent.Equip, mEquipInfo.mEquipNo);
        if (ClickEquipItemCallback != null)
        {
            ClickEquipItemCallback(this);
        }
    }

    // 롱터치
    private void OnLongTouch()
    {
        // The new flag is released before the popup opens, as in the click path.
        cNavigationManager.Instance.ReleaseNewContent(cNavNewContentManager.EContent.Equip, mEquipInfo.mEquipNo);
        ShowCommonEquipInfoPopup();
    }

    // 공통 장비 정보 팝업
    private void ShowCommonEquipInfoPopup()
    {
        //팝업창의 기본 리소스를 로드
        GameObject popupInfo = LocalDefine.GetPopupPrefab("Popup_CommonEquipItemInfo");
        //팝업창 리소스를 통해서 오브젝트를 생성한다
        GameObject popup = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popupInfo);

        //팝업 데이터 처리    
        cUICommonEquipItemInfo ui = popup.GetComponent<cUICommonEquipItemInfo>();
        // The popup is parented under the popup event handler object and gets the same cEquipInfo
        // this row displays.
        ui.setData(mEquipInfo);
    }
}
