using UnityEngine;
/// <summary>
/// 인벤토리 화면드의 아이템 클릭 시 선택 팝업 처리
/// </summary>
public class cUIInventoryItemTouch : PopupBase
{
    public delegate void InventoryItemDelegate();
    public InventoryItemDelegate GotoStrengthenStoneCallback;	// 강화석 탭으로 이동


    public GameObject[] ButtonParents;

    private cItemInfo mItemInfo;

    public void SetData(cItemInfo item_info)
    {
        mItemInfo = item_info;
        UpdateUI();
    }

    private void UpdateUI()
    {
        // 타입에 맞게 처리
        for (int a = 0; a < ButtonParents.Length; a++)
        {
            // Only the button group at index group type minus 1 shows. A group type of 0, or one
            // past the array, leaves all groups hidden.
            ButtonParents[a].SetActive(a == ((int)mItemInfo.ItemGroupType) - 1);
        }
    }


    /// <summary>
    /// 약탈 던전으로 가기
    /// </summary>
    private void GotoMission()
    {
        // 약탈 던전 스테이지 선택으로 간다
        cNavigationManager.Instance.GotoNavigation(cGotoNavigationManager.ENavigationInfo.BattleField_Mission);
    }

    /// <summary>
    /// 강화석 획득처 팝업 - 전장에서 구입
    /// </summary>
    private void GainStrengthenStone()
    {
    }

    /// <summary>
    /// 강화석 구입 처리
    /// </summary>
    private void DoExchangeStrengthenStone()
    {
    }

    /// <summary>
    /// 강화 처리
    /// </summary>
    private void DoStrength()
    {
        // 강화 아이템 사용
        GameObject popupInfo = LocalDefine.GetPopupPrefab("Popup_HeroDetailHeroUpgrade_New");
        // This popup is added with no parent, unlike the others, which go under the popup event
        // handler.
        GameObject popupObject = NGUITools.AddChild((GameObject)null, popupInfo);
        cPopupHeroDetailHeroUpgrade_New ui = popupObject.GetComponent<cPopupHeroDetailHeroUpgrade_New>();
        ui.setData_NoneBase();
    }

    /// <summary>
    /// 강화석 탭으로 이동하기
    /// </summary>
    private void GoToStrengthenStoneTap()
    {
        // This popup closes before the callback runs, so the target tab opens without it on top.
        ClosePopup();

        if (GotoStrengthenStoneCallback != null)
        {
            GotoStrengthenStoneCallback();
        }
    }

    /// <summary>
    /// 보석 장착
    /// </summary>
    private void DoInstallJewel()
    {
    }
}
