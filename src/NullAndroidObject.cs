/// <summary>
/// Accepts Call and CallStatic with any arguments and does nothing.
/// </summary>
public class NullAndroidObject
{
    public void CallStatic(string str, params object[] args)
    {
    }

    public void Call(string str, params object[] args)
    {
    }
}
