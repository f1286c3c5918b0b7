/// <summary>
/// Adds nothing to cUIMissionBase; every hook keeps its base behaviour.
/// </summary>
public class cUIMissionHideAndSeek : cUIMissionBase
{
}
