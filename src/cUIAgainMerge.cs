/*
 * Confirmation popup offering to repeat a merge or a normal or high fusion. SetData stores the
 * type and fills the title, texts and star cost for it, and OnAgainMerge closes the popup before
 * invoking OnAgainCallback if one is set.
 */
using UnityEngine;

public class cUIAgainMerge : PopupBase 
{
	public ResultHandler OnAgainCallback;

	public enum EAgainType
	{
		Merge,
		FusionNormal,
		FusionHigh
	}

	public UILabel Title;
	public UILabel Desc;
	public UILabel Ask;

	public UILabel AgainName;
	public UILabel OwnStar;
	public UILabel AgainCost;

	EAgainType mAgainType;

	public void SetData(EAgainType again_type)
	{
		mAgainType = again_type;
		BuildUI();
	}

	void BuildUI()
	{
		// Shows the user's star balance with thousands separators; for example, 12345 shows as
		// "12,345".
		OwnStar.text = LocalDefine.GetConcatString(DataString.Get("UI_LABEL_REVIVAL_GOLD"), " : ", GlobalData.Instance.UserInfo.mStar.ToString("#,##0"));

		switch(mAgainType)
		{
		case EAgainType.Merge:
			// Each type reads its own cost constant; the two fusion types share all texts and
			// differ only in cost.
			AgainCost.text = cDataUtil.GetConstant("again_hero_merge_cost").ToString("#,##0");
			Title.text = DataString.Get("UI_TEXT_RESTART_MERGE");
			Desc.text = DataString.Get("UI_TEXT_RESTART_MERGE_DSC");
			Ask.text = DataString.Get("UI_TEXT_RESTART_MERGE_QUESTION");
			AgainName.text = DataString.Get("UI_TEXT_RESTART_MERGE");
			break;
		case EAgainType.FusionNormal:
			AgainCost.text = cDataUtil.GetConstant("hero_fusion_normal_again_star_cost").ToString("#,##0");
			Title.text = DataString.Get("UI_TEXT_RESTART_FUSION");
			Desc.text = DataString.Get("UI_TEXT_RESTART_FUSION_DSC");
			Ask.text = DataString.Get("UI_TEXT_RESTART_FUSION_QUESTION");
			AgainName.text = DataString.Get("UI_TEXT_RESTART_FUSION");
			break;
		case EAgainType.FusionHigh:
			AgainCost.text = cDataUtil.GetConstant("hero_fusion_high_again_star_cost").ToString("#,##0");
			Title.text = DataString.Get("UI_TEXT_RESTART_FUSION");
			Desc.text = DataString.Get("UI_TEXT_RESTART_FUSION_DSC");
			Ask.text = DataString.Get("UI_TEXT_RESTART_FUSION_QUESTION");
			AgainName.text = DataString.Get("UI_TEXT_RESTART_FUSION");
			break;
		}
	}

	void OnAgainMerge()
	{
		// Closing comes first; with no callback set, the method only closes the popup.
		ClosePopup();
		if(OnAgainCallback != null)
			OnAgainCallback();
	}
}
