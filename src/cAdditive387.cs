/// <summary>
/// On Add, draws one of four additive info numbers through cBattleRandom and adds that additive to
/// the receiver, keeping AdditiveSender and this level. IsAdd is cleared before base.Add, and
/// Remove only calls the base.
/// </summary>
public class cAdditive387 : cAdditiveNone
{
	public cAdditive387()
	{

	}

	public override void Add( params object[] param )
	{
		IsAdd = false;
		base.Add( param );

		int[] today_additive_info_no = new int[]{30002,30001,30004,30005};
		int idx = cBattleRandom.AdditiveRange( this, 0, today_additive_info_no.Length );
		cBattleCoreBase core = GlobalData.Instance.BattleController.Core;
		// additive_info is dereferenced directly, so each listed number must exist in
		// mAdditiveInfo.
		DataFormAdditiveInfo additive_info =  GameData.Instance.mAdditiveInfo.Get( today_additive_info_no[idx] );
		AdditiveReceiver.Core.AdditiveManager.Add( AdditiveReceiver,
		                                           cAdditiveFactory.GetAdditive( additive_info.additive_info_no, additive_info.chance, additive_info.rate, additive_info.value, additive_info.turn, AdditiveSender, AdditiveReceiver, true, AdditiveLevel ),
		                                           null
		                                           );
	}

	public override void Remove()
	{
		base.Remove();
	}
}
