/// <summary>
/// [47]HPが0になる時、HP1を残して生存する
/// </summary>
public class cAdditive47 : cAdditiveDeadBefore
{
	protected override bool	run (cHeroInfo dead_hero)
	{
		// This acts only when the hero about to die is the holder and it is actually at zero HP.
		if (AdditiveReceiver != dead_hero) {
			return false;
		}
		if ( AdditiveReceiver.IsDead == false ) {
			return false;
		}

		// HP is set to 1 even in simulations. The simulation branch only skips the actor display
		// and returns false.
		AdditiveReceiver.status.HP = 1;

		// シミュレータの場合は演出処理をスキップする
		if (GlobalData.Instance.IsSimulateBattle) {
			return false;
		}
		
		cActor	actor = cActorManager.Instance.GetActor(AdditiveReceiver);
		if (actor != null) {
			// The actor is shown again and put back to idle, so it does not stay in a death pose.
			actor.ShowActor();
			actor.Idle(true);
		}
		
		return true;
	}
}
