/*
 * One of three buff choices: Index 0 is attack, 1 is defense and 2 is hp. SetData shows a free-use
 * counter in ordeal mode while free uses remain; otherwise it shows the price constant for this
 * index. It then switches between the selected and unselected objects by comparing the shared
 * InfiniteShopInfo.Type with this index. Tapping toggles that shared type and calls UpdateCallback
 * if one is set.
 */
using UnityEngine;

public class cUIInfiniteTowerBuffListItem : MonoBehaviour {


    public int Index;

    public GameObject[] SelectedObject;
    public GameObject[] UnselectedObject;

    public cBattleControllerLoader.VoidDelegate UpdateCallback;

    public UILabel Price;

    public GameObject NotFreeParent;
    public GameObject FreeParent;
    public UILabel FreeText;

    public void SetData()
    {
        // Outside the ordeal core type both counts stay 0, so the price branch is taken.
        int today_free_count = 0;
        int max_free_count = 0;

        if (GlobalData.Instance.CoreType == ECoreType.InfiniteOrdeal)
        {
            max_free_count = GlobalData.Instance.UserInfo.InfiniteOrdealInfo.max_free_use_buff_cnt;
            // Free uses left equal the maximum minus those used today. For example, a maximum of 3
            // with 1 used shows 2 of 3.
            today_free_count = max_free_count - GlobalData.Instance.UserInfo.InfiniteOrdealInfo.today_free_use_buff_cnt;
        }

        if (today_free_count > 0)
        {
            NotFreeParent.SetActive(false);
            FreeParent.SetActive(true);
            FreeText.text = string.Format(DataString.Get("UI_TEXT_INFINITE_FREE_TEXT"), today_free_count, max_free_count);
        }
        else {
            NotFreeParent.SetActive(true);
            FreeParent.SetActive(false);

            // An Index outside 0–2 leaves the price label unchanged.
            switch (Index)
            {
                case 0:
                    Price.text = cDataUtil.GetConstant("infinite_buff_price_atk").ToString();
                    break;
                case 1:
                    Price.text = cDataUtil.GetConstant("infinite_buff_price_def").ToString();
                    break;
                case 2:
                    Price.text = cDataUtil.GetConstant("infinite_buff_price_hp").ToString();
                    break;
            }
        }
        // The selection state is set in both the free and the paid case.
        switch (Index)
        {
            case 0:
			if (GlobalData.Instance.InfiniteShopInfo.Type == tInfiniteShopInfo.EType.AtkUp){
				Selected();
			}	
			else {
				UnSelected();
			}
                break;
            case 1:
			if (GlobalData.Instance.InfiniteShopInfo.Type == tInfiniteShopInfo.EType.DefUp) {
				Selected();
			}	
			else {
				UnSelected();
			}
                break;
            case 2:
			if (GlobalData.Instance.InfiniteShopInfo.Type == tInfiniteShopInfo.EType.HpUp){
				Selected();
			} else {
				UnSelected();
			}
            break;
        }
    }

    private void Selected()
    {
        for (int i = 0; i < SelectedObject.Length; i++)
        {
            SelectedObject[i].SetActive(true);
        }

        for (int i = 0; i < UnselectedObject.Length; i++)
        {
            UnselectedObject[i].SetActive(false);
        }
    }

    /// <summary>
    /// Null entries are skipped here.
    /// </summary>
    private void UnSelected()
    {
        for (int i = 0; i < SelectedObject.Length; i++)
        {
			if(SelectedObject[i] == null) continue;
            SelectedObject[i].SetActive(false);
        }

        for (int i = 0; i < UnselectedObject.Length; i++)
        {
			if(UnselectedObject[i] == null) continue;
            UnselectedObject[i].SetActive(true);
        }
    }

    /// <summary>
    /// Tapping the buff already chosen resets the type to None, and tapping another replaces it.
    /// Because the type is one shared field, at most one buff is chosen at a time.
    /// </summary>
    private void OnItemSelect()
    {
        switch (Index)
        {
		case 0:
                GlobalData.Instance.InfiniteShopInfo.Type = GlobalData.Instance.InfiniteShopInfo.Type == tInfiniteShopInfo.EType.AtkUp ? tInfiniteShopInfo.EType.None : tInfiniteShopInfo.EType.AtkUp;
                break;
            case 1:
                GlobalData.Instance.InfiniteShopInfo.Type = GlobalData.Instance.InfiniteShopInfo.Type == tInfiniteShopInfo.EType.DefUp ? tInfiniteShopInfo.EType.None : tInfiniteShopInfo.EType.DefUp;
                break;
            case 2:
                GlobalData.Instance.InfiniteShopInfo.Type = GlobalData.Instance.InfiniteShopInfo.Type == tInfiniteShopInfo.EType.HpUp ? tInfiniteShopInfo.EType.None : tInfiniteShopInfo.EType.HpUp;
                break;
        }

        if(UpdateCallback != null)
            UpdateCallback();
    }
}
