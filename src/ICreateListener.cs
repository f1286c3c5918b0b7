/// <summary>
/// Contract for a created object that reports network completion, plays an enter animation with an
/// optional callback, and finalizes creation.
/// </summary>
public interface ICreateListener
{
    string listener_name { get; }
    bool   IsNetworkFinished();
    void   PlayEnterAnimation(LocalDefine.ICreateListenerDelegate callback = null);
    void   CreateFinished();
}
