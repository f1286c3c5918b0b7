/// <summary>
/// When the receiver is revived and its sender is alive and on the same side, adds the additive
/// named by target_additive_info_no to the receiver.
/// </summary>
public class cAdditive382 : cAdditiveRevive
{
	public cAdditive382()
	{

	}

	protected override bool run( cHeroInfo theRevived )
	{
		if( AdditiveSender.IsEnemy != theRevived.IsEnemy ){ return false; }
		if( AdditiveReceiver != theRevived ){ return false; }
		if( AdditiveSender.IsDead ) return false;

		DataFormAdditiveInfo additive_info =  GameData.Instance.mAdditiveInfo.Get( AdditiveInfoForm.target_additive_info_no );
		if( additive_info != null)
		{
			cAdditiveBase add = cAdditiveFactory.GetAdditive( additive_info.additive_info_no, additive_info.chance, additive_info.rate, additive_info.value, additive_info.turn, AdditiveSender, AdditiveReceiver, true, AdditiveLevel);
			if( add != null )
			{
				// The callback passed with the additive sets BP and SP to their maxima. A null
				// lookup or a null factory result skips the add, but run still returns true.
				AdditiveReceiver.Core.AdditiveManager.Add( AdditiveReceiver, add,
				                                          ()=>	{
						AdditiveReceiver.status.BP = AdditiveReceiver.status.MAX_BP;
						AdditiveReceiver.status.SP = AdditiveReceiver.status.MAX_SP;
					},null,null);
			}
		}

		return true;
	}
}
