/*
 * Talk row that keeps one int per situation (lobby, attack, damage, evasion, die). The constants
 * number those situations 0 to 4 and give two values for type.
 */
#region using
#endregion

public class DataFormMal : IDataForm
{
    public const int _dTYPE_MONOLOGUE = 1;
    public const int _dTYPE_DIALOGUE = 2;

    public const int _dTALK_TYPE_LOBBY = 0;
    public const int _dTALK_TYPE_ATTACK = 1;
    public const int _dTALK_TYPE_DAMAGE = 2;
    public const int _dTALK_TYPE_EVASION = 3;
    public const int _dTALK_TYPE_DIE = 4;

    public int infoNo;
    public string name;
    public int type;
    public int lobby;
    public int attack;
    public int damage;
    public int evasion;
    public int die;
}
