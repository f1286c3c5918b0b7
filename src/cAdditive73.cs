/// <summary>
/// [73]ダメージ付与型：毒
/// </summary>
public	class cAdditive73 : cAdditiveActionBefore
{
	public override void Add (params object[] param)
	{
		base.Add (param);
		// PoisonCount is shared by every poison stack on the receiver. Only the first stack lowers
		// AP_SPEED_RATE by 0.25, so stacking never slows the receiver further.
		if ( AdditiveReceiver.status.PoisonCount == 0 ) {
			AdditiveReceiver.status.AdditiveStatus.AP_SPEED_RATE -= 0.25f;
		}
		AdditiveReceiver.status.PoisonCount++;
	}
	
	protected override bool	run (cHeroInfo commander, cBattleSkill skill)
	{
		if (commander != AdditiveReceiver) {
			return false;
		}

		int damage = GetPoisonDamage();
		// The damage is dealt at the start of the receiver's own action and credited to the
		// sender.
		AdditiveReceiver.status.ChangeHPWithAttacker( AdditiveSender, -damage, true, false, true );
		return true;
	}

	public override void Remove ()
	{
		base.Remove ();

		// Only the removal that brings the count back to zero restores the 0.25.
		AdditiveReceiver.status.PoisonCount--;
		if ( AdditiveReceiver.status.PoisonCount == 0 ) {
			AdditiveReceiver.status.AdditiveStatus.AP_SPEED_RATE += 0.25f;
		}
	}

	/// <summary>
	/// 毒ダメージを取得.
	/// </summary>
	/// <returns>The poison damage.</returns>
	public int GetPoisonDamage()
	{
		// For example, a MAX_HP of 5000 with Value 4 gives 200 per action, truncated to an int.
		return (int)(AdditiveReceiver.status.MAX_HP * Value * 0.01f);
	}
}
