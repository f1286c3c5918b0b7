/// <summary>
/// Adds Value percent to the receiver's AP_SPEED_RATE when its HP reaches full and subtracts it
/// when HP falls below full; Remove also subtracts it if still applied.
/// </summary>
public class cAdditive147 : cAdditiveHpChange
{
	/// <summary>
	/// True while the bonus is applied, so each add is matched by exactly one subtract.
	/// </summary>
	bool	mActive;

	public override void Remove( )
	{
		base.Remove();
		if (mActive)
		{
			AdditiveReceiver.status.AdditiveStatus.AP_SPEED_RATE -= Value * 0.01f;
			mActive = false;
		}
	}

	protected override bool run(cHeroInfo target)
	{
		if (AdditiveReceiver != target) return false;

		if (!mActive && target.status.IsMaxHP)
		{
			target.status.AdditiveStatus.AP_SPEED_RATE += Value * 0.01f;
			mActive = true;
			return true;
		}
		else if (mActive && !target.status.IsMaxHP)
		{
			target.status.AdditiveStatus.AP_SPEED_RATE -= Value * 0.01f;
			mActive = false;
		}
		return false;
	}
}
