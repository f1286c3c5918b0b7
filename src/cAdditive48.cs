/// <summary>
/// [48]攻撃対象に選ばれにくくなる
/// </summary>
public class cAdditive48 : cAdditiveActionBefore
{
	public cAdditive48()
	{
	}
	
	public override void Add (params object[] param)
	{
		base.Add (param);
		
		// シミュレータの場合は演出処理をスキップする
		if (GlobalData.Instance.IsSimulateBattle) {
			return;
		}
		
		cActor	actor = cActorManager.Instance.GetActor(AdditiveReceiver);
		if(actor == null) {
			return;
		}
	}
	
	public override void Remove ()
	{
		base.Remove ();

		// シミュレータの場合は演出処理をスキップする
		if (GlobalData.Instance.IsSimulateBattle) {
			return;
		}
		
		cActor	actor = cActorManager.Instance.GetActor(AdditiveReceiver);
		if(actor == null) {
			return;
		}
	}
	
	/// <summary>
	/// Before an opposing commander acts, Value is subtracted from that commander's aggro for the
	/// holder's grid cell.
	/// </summary>
	protected override bool	run (cHeroInfo commander, cBattleSkill skill)
	{
		// The holder's own actions, and those of its allies, leave the aggro unchanged.
		if (commander == AdditiveReceiver) {
			return false;
		}
		if (commander.IsEnemy == AdditiveReceiver.IsEnemy) {
			return false;
		}
		
		// AGGRO is indexed by the holder's position.x and position.y. A larger Value makes the
		// holder a less likely target for that commander.
		commander.status.TempStatus.AGGRO[AdditiveReceiver.position.x, AdditiveReceiver.position.y] -= this.Value;
		return true;
	}
}
