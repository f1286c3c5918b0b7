/// <summary>
/// On Add, draws one of three additive info numbers through cBattleRandom and adds that additive to
/// the receiver, keeping AdditiveSender and this level. IsAdd is cleared before base.Add, and
/// Remove only calls the base.
/// </summary>
public class cAdditive380 : cAdditiveNone
{
	public cAdditive380()
	{

	}

	public override void Add( params object[] param )
	{
		IsAdd = false;
		base.Add( param );

		int[] today_additive_info_no = new int[]{30005,30006,30007};
		int idx = cBattleRandom.AdditiveRange( this, 0, today_additive_info_no.Length );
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
