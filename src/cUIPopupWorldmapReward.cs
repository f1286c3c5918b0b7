/*
 * Shows the star amount from the mission field clear reward in a localized label, replacing its
 * AMOUNT token.
 */
using UnityEngine;

public class cUIPopupWorldmapReward : PopupBase {

	public UILabel mLblReward;

	public override void Awake() 
	{
		base.Awake();
	}

	public void setData()
	{
		int starCount = 0;
		starCount = MetaData.mMissionFieldClearReward.AddStar; 
		mLblReward.text = DataString.Get("UI_LABEL_PERFECT_JEWEL",
		                                 new object[]{"<>AMOUNT<>", starCount});
	}

	void doClose()
	{
		ClosePopup();
	}
}
