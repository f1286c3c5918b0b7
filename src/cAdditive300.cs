using UnityEngine;

/// <summary>
/// Raises the receiver's provoke value by Value and, outside simulated battles, tweens its actor up
/// to 1.5 times its base size. Remove lowers the provoke value and can tween the actor back to its
/// base size.
/// </summary>
public class cAdditive300 : cAdditiveNone {

	public cAdditive300() {

	}

    public override void Add(params object[] param) {
        base.Add(param);
        // The provoke value is raised before any early return, so it applies even in simulated
        // battles or when the scaling is skipped.
        this.AdditiveReceiver.status.AdditiveStatus.ProvokeValue += this.Value;

        // The scale tween is skipped whenever the manager returns any cAdditive55 or cAdditive300
        // for the receiver.
        if(this.AdditiveReceiver.HeroAdditiveManager.GetAdditive<cAdditive55>() != null || this.AdditiveReceiver.HeroAdditiveManager.GetAdditive<cAdditive300>() != null) {
            return;
        }

        if(GlobalData.Instance.IsSimulateBattle) {
            return;
        }
        cActor actor = cActorManager.Instance.GetActor(this.AdditiveReceiver);
		// The base scale is hero_data.size divided by 100, so size 120 gives 1.2 on each axis. A
		// positive costume number with a record found replaces it with that costume's size.
		Vector3 vSize = new Vector3(this.AdditiveReceiver.hero_data.size / 100.0f, this.AdditiveReceiver.hero_data.size / 100.0f, this.AdditiveReceiver.hero_data.size / 100.0f);
		if(this.AdditiveReceiver.CostumeInfo.costume_info_no > 0) {
			DataFormCostume data = GameData.Instance.mCostume.Get(this.AdditiveReceiver.CostumeInfo.costume_info_no);
			if(data != null) {
				vSize = new Vector3(data.size / 100.0f, data.size / 100.0f, data.size / 100.0f);
			}
		}
		// The actor tweens to 1.5 times the base over 0.5 seconds. With ignoreTimeScale false, the
		// tween follows the game's time scale.
		TweenScale tween = TweenScale.Begin(actor.gameObject, 0.5f, vSize * 1.5f);
		tween.ignoreTimeScale = false;
	}

	public override void Remove() {
		base.Remove();
        this.AdditiveReceiver.status.AdditiveStatus.ProvokeValue -= this.Value;

        // The actor stays enlarged while any cAdditive55 is present or the manager counts two or
        // more cAdditive300.
        if(this.AdditiveReceiver.HeroAdditiveManager.GetAdditives<cAdditive55>().Count >= 1 || this.AdditiveReceiver.HeroAdditiveManager.GetAdditives<cAdditive300>().Count >= 2) {
            return;
        }

        if(GlobalData.Instance.IsSimulateBattle) {
			return;
		}
		cActor actor = cActorManager.Instance.GetActor(this.AdditiveReceiver);
		// This rebuilds the same base size that Add used, and the tween shrinks the actor back to
		// it.
		Vector3 vSize = new Vector3(this.AdditiveReceiver.hero_data.size / 100.0f, this.AdditiveReceiver.hero_data.size / 100.0f, this.AdditiveReceiver.hero_data.size / 100.0f);
		if(this.AdditiveReceiver.CostumeInfo.costume_info_no > 0) {
			DataFormCostume data = GameData.Instance.mCostume.Get(this.AdditiveReceiver.CostumeInfo.costume_info_no);
			if(data != null) {
				vSize = new Vector3(data.size / 100.0f, data.size / 100.0f, data.size / 100.0f);
			}
		}
		TweenScale tween = TweenScale.Begin(actor.gameObject, 0.5f, vSize);
		tween.ignoreTimeScale = false;
	}
}
