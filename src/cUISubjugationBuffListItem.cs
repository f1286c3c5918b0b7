/*
 * One of three subjugation buff options, chosen by Index: 0 is attack, 1 is defense and 2 is hp.
 * SetData shows the price from a named constant and uses the selected look when the shared
 * SubjugationShopInfo.Type matches this option. A click toggles that shared type, which holds one
 * value, so at most one buff is chosen at a time. UpdateCallback then tells the owner to refresh.
 */
using UnityEngine;

public class cUISubjugationBuffListItem : MonoBehaviour 
{
	public int Index;

    public UILabel Price;

	public GameObject[] SelectedObject;
	public GameObject[] UnselectedObject;
	public cBattleControllerLoader.VoidDelegate UpdateCallback;
	
	public void SetData()
	{
		// An Index outside 0 to 2 sets no price and no selection state.
		switch(Index)
		{
		    case 0:
			    {
					Price.text = cDataUtil.GetConstant("subjugation_buff_price_atk").ToString();
				}
				break;
		    case 1:
			    {
					Price.text = cDataUtil.GetConstant("subjugation_buff_price_def").ToString();
				}
				break;
		    case 2:
			    {
					Price.text = cDataUtil.GetConstant("subjugation_buff_price_hp").ToString();
				}
				break;
		}

		switch(Index)
		{
			case 0:
			{
				if(GlobalData.Instance.SubjugationShopInfo.Type == tSubjugationShopInfo.EType.AtkUp)
				{
					Selected();
				}
				else
				{
					UnSelected();
				}
			}
			break;
			case 1:
			{
				if(GlobalData.Instance.SubjugationShopInfo.Type == tSubjugationShopInfo.EType.DefUp)
				{
					Selected();
				}
				else
				{
					UnSelected();
				}
			}
			break;
			case 2:
			{
				if(GlobalData.Instance.SubjugationShopInfo.Type == tSubjugationShopInfo.EType.HpUp)
				{
					Selected();
				}
				else
				{
					UnSelected();
				}
			}
			break;
		}
	}

	private void Selected()
	{
		for(int i = 0; i < SelectedObject.Length; ++i)
		{
			SelectedObject[i].SetActive(true);
		}

		for(int i = 0; i < UnselectedObject.Length; ++i)
		{
			UnselectedObject[i].SetActive(false);
		}
	}

	private void UnSelected()
	{
		for(int i = 0; i < SelectedObject.Length; ++i)
		{
			SelectedObject[i].SetActive(false);
		}

		for(int i = 0; i < UnselectedObject.Length; ++i)
		{
			UnselectedObject[i].SetActive(true);
		}
	}

	private void OnItemSelect()
	{
		switch(Index)
		{
			case 0:
			{
				// Clicking the chosen buff clears it to None, and clicking another buff replaces
				// it. With AtkUp set, Index 0 gives None and Index 1 gives DefUp.
				GlobalData.Instance.SubjugationShopInfo.Type = GlobalData.Instance.SubjugationShopInfo.Type == tSubjugationShopInfo.EType.AtkUp ? tSubjugationShopInfo.EType.None : tSubjugationShopInfo.EType.AtkUp;
			}
			break;
			case 1:
			{
				GlobalData.Instance.SubjugationShopInfo.Type = GlobalData.Instance.SubjugationShopInfo.Type == tSubjugationShopInfo.EType.DefUp ? tSubjugationShopInfo.EType.None : tSubjugationShopInfo.EType.DefUp;
			}
			break;
			case 2:
			{
				GlobalData.Instance.SubjugationShopInfo.Type = GlobalData.Instance.SubjugationShopInfo.Type == tSubjugationShopInfo.EType.HpUp ? tSubjugationShopInfo.EType.None : tSubjugationShopInfo.EType.HpUp;
			}
			break;
		}

		// The callback runs after the shared type has changed, so anything it redraws reads the
		// new type.
		if(UpdateCallback != null)
		{
			UpdateCallback();
		}
	}
}
