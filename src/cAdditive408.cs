/// <summary>
/// [408]復活した時、追加の強制状態を付与※Valueは使用されない
/// </summary>
public class cAdditive408 : cAdditiveRevive
{
	protected override bool run(cHeroInfo theRevived)
	{
		// 同じ陣営
		if (AdditiveSender.IsEnemy != theRevived.IsEnemy) {
			return false;
		}
		// 該当キャラ
		if (AdditiveReceiver != theRevived) {
			return false;
		}
		// Value is not read. The effect to add comes from target_additive_info_no, and a missing
		// record or a failed factory result adds nothing.
		DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
		if (info != null) {
			// The receiver's AdditiveSender is passed on as the new effect's sender, and the
			// receiver is passed on as its receiver.
			cAdditiveBase _buff = cAdditiveFactory.GetAdditive(info.additive_info_no, info.chance, info.rate, info.value, info.turn, AdditiveSender, AdditiveReceiver, true, AdditiveLevel);
			if (_buff != null) {
				// The callback only plays the buff UI, and it returns early in simulated battles.
				AdditiveReceiver.Core.AdditiveManager.Add( AdditiveReceiver, _buff, () => {
					// シミュレータの場合はバフ演出処理を実行しない
					if (GlobalData.Instance.IsSimulateBattle) {
						return;
					}
					
					cUIAdditiveUI	addUI = cUIAdditiveUI.Make();
					addUI.SetData(AdditiveReceiver, _buff);
					addUI.Run();	
				}, null );
			}
		}
		
		return true;
	}
}
