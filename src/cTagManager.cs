/// <summary>
/// Holds the shared static string BattleView, equal to its own name.
/// </summary>
public class cTagManager
{
    public static string BattleView = "BattleView";
}
