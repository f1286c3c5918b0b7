/// <summary>
/// [60]自身の戦闘開始時、(ValueX)%の確率でSPが最大値で開始する
/// </summary>
public class cAdditive60 : cAdditiveWaveStart
{
	protected override bool	run()
	{
		// With a chance of Value percent, AP is set to MAX_AP when the wave starts.
		if( Value <= cBattleRandom.AdditiveRange( this, 0, 100 ) ) {
			return false;
		}
		
		AdditiveReceiver.status.AP = cHeroStatus.MAX_AP;
		return true;
	}
}
