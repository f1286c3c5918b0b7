/*
 * When its receiver dies, brings that hero back with full BP and SP and attaches the additive
 * named by AdditiveInfoForm.target_additive_info_no. That attached additive carries a one-shot
 * RemoveCallback. When the attached additive is removed, the callback marks the hero dead again,
 * and outside simulated battles it also plays the actor's death. TargetAdditive exposes the
 * attached additive after run succeeds, and stays null before that.
 */
using System.Collections.Generic;

public class cAdditive361 : cAdditiveDead
{
    private cAdditiveBase targetAdditive = null;

    public cAdditive361()
    {
    }

    public cAdditiveBase TargetAdditive
    {
        get { return targetAdditive; }
    }

    public override void Add(params object[] param)
    {
        base.Add(param);
    }

    protected override bool run(cHeroInfo attacker, cHeroInfo target, int dead_index)
    {
        if (AdditiveReceiver != target)
        {
            return false;
        }

        // The receiver must actually be dead, so a dying event that leaves it alive does nothing.
        if (target.IsDead == false)
        {
            return false;
        }

        cHeroInfo.Revive(AdditiveReceiver);

        // BP and SP are set to their maximums after Revive, so whatever Revive assigns to them is
        // overwritten.
        AdditiveReceiver.status.BP = AdditiveReceiver.status.MAX_BP;
        AdditiveReceiver.status.SP = AdditiveReceiver.status.MAX_SP;

        DataFormAdditiveInfo info = GameData.Instance.mAdditiveInfo.Get(AdditiveInfoForm.target_additive_info_no);
        var addAdditive = cAdditiveFactory.GetAdditive(info.additive_info_no, info.chance, info.rate, info.value, info.turn,
            AdditiveReceiver, target, true, AdditiveLevel);

        // The callback clears itself first, so the kill runs at most once even if removal is
        // reported again.
        addAdditive.RemoveCallback = () =>
        {
            // 1회성
            addAdditive.RemoveCallback = null;
            
            addAdditive.AdditiveReceiver.SetDead();
            if (!GlobalData.Instance.IsSimulateBattle)
            {
                cActor actor = cActorManager.Instance.GetActor(addAdditive.AdditiveReceiver);
                if (actor != null)
                {
                    actor.Die(true);
                }
            }
        };

        // The attached additive is added through the core manager with the revived hero as target,
        // and is recorded for TargetAdditive.
        target.Core.AdditiveManager.Add(target, addAdditive);
        targetAdditive = addAdditive;
        return true;
    }

    public override void Remove()
    {
        base.Remove();
    }
}
