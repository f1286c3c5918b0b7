/*
 * Extends the battle-end text by titling it with the current stage name, read from the ordeal
 * table when CoreType is InfiniteOrdeal and from the challenge table otherwise.
 */
using UnityEngine;

public class cUICenterTextBattleEndInfinite : cUICenterTextBattleEnd {
	public UILabel TitleText;

	public override void Init() {
		if (GlobalData.Instance.CoreType == ECoreType.InfiniteOrdeal) {
			// 無限試練の場合
			DataFormInfiniteOrdeal data = GameData.Instance.mInfiniteOrdeal.Get(
				GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
			TitleText.text = data.stage_name;
		}
		else {
			// 無限挑戦の場合
			DataFormInfiniteChallenge data = GameData.Instance.mInfiniteChallenge.Get(
				GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id);
			TitleText.text = data.stage_name;
		}
	}
}
