/*
 * Shows one raid buff option and its action point cost, and records the player's choice in the
 * raid shop info held by GlobalData. Index picks the option: 0 is Weak, 1 is Normal and 2 is
 * Strong. SetData fills the price and marks the row as selected when the stored type matches this
 * row. OnItemSelect writes this row's type and then calls UpdateCallback so the owner can refresh
 * the rows.
 */
using UnityEngine;

public class cUIRaidBuffListItem : MonoBehaviour
{
    /// <summary>
    /// Only 0, 1 and 2 are handled. For any other value, SetData changes nothing and OnItemSelect
    /// only calls the callback.
    /// </summary>
    public int Index;

    public UILabel Price;

    public GameObject[] SelectedObject;
    public GameObject[] UnselectedObject;

    public cBattleControllerLoader.VoidDelegate UpdateCallback;

    void Start()
    {

    }
    void Update()
    {

    }

    public void SetData()
    {
        tRaidShopInfo raidShop = GlobalData.Instance.RaidInfo.ShopInfo;
        // Prices come from NeedAP: half of it for Weak, the full amount for Normal and double for
        // Strong. For example, NeedAP 30 gives 15, 30 and 60. Integer division rounds down, so
        // NeedAP 31 gives 15 for Weak.
        switch (Index)
        {
            case 0:
                Price.text = (GlobalData.Instance.NeedAP / 2).ToString();
                if (raidShop.Type == tRaidShopInfo.EType.Weak)
                    Selected();
                else
                    UnSelected();
                break;
            case 1:
                Price.text = GlobalData.Instance.NeedAP.ToString();
                if (raidShop.Type == tRaidShopInfo.EType.Normal)
                    Selected();
                else
                    UnSelected();
                break;
            case 2:
                Price.text = (GlobalData.Instance.NeedAP * 2).ToString();
                if (raidShop.Type == tRaidShopInfo.EType.Strong)
                    Selected();
                else
                    UnSelected();
                break;
        }
    }

    void Selected()
    {
        // Unlike UnSelected, this does not skip null entries, so every element of both arrays must
        // be assigned.
        for (int icnt = 0; icnt < SelectedObject.Length; ++icnt)
        {
            SelectedObject[icnt].SetActive(true);
        }
        for (int icnt = 0; icnt < UnselectedObject.Length; ++icnt)
        {
            UnselectedObject[icnt].SetActive(false);
        }
    }

    void UnSelected()
    {
        for (int icnt = 0; icnt < SelectedObject.Length; ++icnt)
        {
            if (SelectedObject[icnt] == null)
                continue;
            SelectedObject[icnt].SetActive(false);
        }
        for (int icnt = 0; icnt < UnselectedObject.Length; ++icnt)
        {
            if (UnselectedObject[icnt] == null)
                continue;
            UnselectedObject[icnt].SetActive(true);
        }
    }

    void OnItemSelect()
    {
        tRaidShopInfo raidShop = GlobalData.Instance.RaidInfo.ShopInfo;
        // The shared shop info is changed in place, so every row that reads it sees the new type
        // on its next SetData.
        switch (Index)
        {
            case 0:
                raidShop.Type = tRaidShopInfo.EType.Weak;
                raidShop.Type = tRaidShopInfo.EType.Weak;
                break;
            case 1:
                raidShop.Type = tRaidShopInfo.EType.Normal;
                raidShop.Type = tRaidShopInfo.EType.Normal;
                break;
            case 2:
                raidShop.Type = tRaidShopInfo.EType.Strong;
                raidShop.Type = tRaidShopInfo.EType.Strong;
                break;
        }
        if (UpdateCallback != null)
            UpdateCallback();
    }
}
