/// <summary>
/// Raises the receiver's evasion rate by Value percent on Add and subtracts it on Remove. For
/// example, Value 5 adds 0.05.
/// </summary>
public class cAdditive11 : cAdditiveNone {
    public override void Add(params object[] param) {
        base.Add(param);

        float value = Value * 0.01f;
        AdditiveReceiver.status.AdditiveStatus.EVA_RATE += value;
    }

    public override void Remove() {
        base.Remove();

        float value = Value * 0.01f;
        AdditiveReceiver.status.AdditiveStatus.EVA_RATE -= value;
    }
}
