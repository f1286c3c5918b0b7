/*
 * Popup listing the top PVP ranking from GlobalData in a scroll view, one item per entry, scrolled
 * to the top on each setData call.
 */
using UnityEngine;

public class cPopupPVPRankInfo : PopupBase
{
	public UIDraggablePanel2 RankInfoScrollView;

	public override void Awake()
	{
		base.Awake();
	}

	public void setData()
	{
		// 랭킹정보 리스트
		SetRankListScroll();
	}

	private void SetRankListScroll()
	{
		RankInfoScrollView.Init(GlobalData.Instance.ColosseumTopRankList.list.Count, 
		delegate(UIListItem item, int index){
			cUIPVPRankInfoListItem cComp = item.Target.GetComponent<cUIPVPRankInfoListItem>();
			cComp.SetData( GlobalData.Instance.ColosseumTopRankList.list[index] );
		});
		RankInfoScrollView.ScrollRatio = 0.0f;
	}

	void doClose(){ ClosePopup();}
}
