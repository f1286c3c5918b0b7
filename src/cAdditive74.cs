/// <summary>
/// [74]ダメージ付与型：出血
/// </summary>
public class cAdditive74 : cAdditiveActionBefore
{
	private const float F_ACC_DOWN_RATE = 50f;

	long	mDamage;

	public override void Add (params object[] param)
	{
		base.Add (param);

		// BleedCount is shared by every bleed stack on the receiver. Only the first stack lowers
		// HIT_RATE by 0.5.
		if (AdditiveReceiver.status.BleedCount == 0) {
			AdditiveReceiver.status.AdditiveStatus.HIT_RATE -= (0.5f);
		}

		// mDamage is worked out once, at Add time. It uses a plain normal-attack skill built for
		// the sender, so stat changes after Add do not change the bleed.
		cBattleSkill	bskill = new cBattleSkill( AdditiveSender, new cHeroSkill(-1,0,0,0, cHeroSkill.EType.Normal) );
		// IgnoreDEF is set on the receiver around the GetDamage call, which gets the receiver
		// first and the sender second. It is then set to false, whatever value it had before.
		AdditiveReceiver.status.TempStatus.IgnoreDEF = true;
		mDamage = cBattleDamage.GetDamage(AdditiveReceiver, AdditiveSender, bskill);
		AdditiveReceiver.status.TempStatus.IgnoreDEF = false;

		AdditiveReceiver.status.BleedCount++;
	}

	protected override bool	run (cHeroInfo commander, cBattleSkill skill)
	{
		if (commander != AdditiveReceiver) {
			return false;
		}

		long damage = GetBleedDamage();
		AdditiveReceiver.status.ChangeHPWithAttacker( AdditiveSender, -damage, true, false, true );
		return true;
	}

	public override void Remove ()
	{
		base.Remove ();

		// Only the removal that brings BleedCount back to zero gives back the 0.5 HIT_RATE.
		AdditiveReceiver.status.BleedCount--;
		if ( AdditiveReceiver.status.BleedCount == 0 ) {
			AdditiveReceiver.status.AdditiveStatus.HIT_RATE += (0.5f);
		}
	}

	/// <summary>
	/// 出血ダメージを取得.
	/// </summary>
	/// <returns>The bleed damage.</returns>
	public long GetBleedDamage()
	{
		// For example, an mDamage of 800 with Value 25 gives 200 bleed damage per action.
		return (long)(mDamage * Value * 0.01f);
	}
}
