/// <summary>
/// Kills the receiver as soon as this is added. Outside simulated battles it then plays the actor's
/// death and shows a death popup.
/// </summary>
public class cAdditive299 : cAdditiveNone {

	public cAdditive299() {

	}

	public override void Add(params object[] param) {
		this.IsAdd = false;
		base.Add(param);
		this.AdditiveReceiver.SetDead();

		// In a simulated battle, processing stops right after SetDead, so neither the actor nor
		// the UI is touched.
		if(GlobalData.Instance.IsSimulateBattle) {
			return;
        }

		cActor actor = cActorManager.Instance.GetActor(this.AdditiveReceiver);
		// When no actor is found, the death animation is skipped and the popup still runs.
		if(actor != null) {
			actor.Die(true, true, 0);
		}

		if(GlobalData.Instance.IsSimulateBattle) {
			return;
		}
		cUIAdditiveUI additive = cUIAdditiveUI.Make();
		additive.SetData(this.AdditiveReceiver, cDamageInfo.EType.Death);
		additive.Run();
	}

	public override void Remove() {
		base.Remove();
    }
}
