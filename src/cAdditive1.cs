/// <summary>
/// Raises the receiver's physics and skill attack rates by Value percent on Add and takes the same
/// amount back on Remove. For example, Value 15 adds 0.15 to each rate.
/// </summary>
public class cAdditive1 : cAdditiveNone
{
    public override void Add(params object[] param)
    {
        base.Add(param);

        float value = Value * 0.01f;
        AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE += value;
        AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE += value;
    }

    public override void Remove()
    {
        base.Remove();

        float value = Value * 0.01f;
        AdditiveReceiver.status.AdditiveStatus.PHYSICS_ATTACK_RATE -= value;
        AdditiveReceiver.status.AdditiveStatus.SKILL_ATTACK_RATE -= value;
    }
}
