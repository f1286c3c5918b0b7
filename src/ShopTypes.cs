/// <summary>
/// Integer constants naming shop categories, currency kinds, gacha purchase kinds and free hero
/// hires, grouped by name prefix. The groups reuse the same numbers, so a value means something
/// only within the group it was read for.
/// </summary>
public class ShopTypes
{
    public const int SHOPTYPE_NORMAL = 1;

    public const int SHOPTYPE_LP = 2;

    public const int SHOPTYPE_GOLD = 3;

    public const int SHOPTYPE_PREPARE_BATTLE = 5;

    /// <summary>
    /// Numbering jumps from single digits to 100 and skips values such as 103, 106, 111 and 113, so
    /// these codes cannot serve as contiguous array indices.
    /// </summary>
    public const int SHOPTYPE_HEROSELECT = 100;

    public const int SHOPTYPE_HEROSHOP_RARE_GACHA = 101;

    public const int SHOPTYPE_HERO_SLOT_EXTEND = 102;

    public const int SHOPTYPE_BATTLE_SLOT_EXTEND = 104;

    public const int SHOPTYPE_HERO_REVIVAL = 105;

    public const int SHOPTYPE_RESTORE_AP = 107;

    public const int SHOPTYPE_GOLD_BOX = 108;

    public const int SHOPTYPE_FRIEND_SLOT_EXTEND = 109;

    public const int SHOPTYPE_SPECIAL_FIELD_OPEN = 110;

    public const int SHOPTYPE_TALENT = 112;

    public const int SHOPTYPE_INVENTORY_SLOT_EXTEND = 114;

    public const int SHOPTYPE_EQUIP_SLOT_EXTEND = 115;

    public const int SHOPTYPE_INFINITE_CHALLENGE_ADD_FLOOR = 116;

    public const int SHOPTYPE_GUILD_STRUGGLE_ADD_BATTLE_AP = 117;

    public const int SHOPTYPE_DAILY_ADD = 118;

    public const int SHOPTYPE_AFREECA_STAR = 1000;

    public const int SHOPTYPE_GOOGLE_STAR = 1001;

    /// <summary>
    /// Sorted, the NEWSHOP codes run 10000 to 10004, and 10001 to 10004 equal the GACHA codes
    /// below.
    /// </summary>
    public const int SHOPTYPE_NEWSHOP_GATCHA = 10004;

    public const int SHOPTYPE_NEWSHOP_STAR = 10000;

    public const int SHOPTYPE_NEWSHOP_AP = 10002;

    public const int SHOPTYPE_NEWSHOP_GOLD = 10001;

    public const int SHOPTYPE_NEWSHOP_PACKAGE = 10003;

    /// <summary>
    /// Money types 1 to 3 equal SHOPTYPE_NORMAL, SHOPTYPE_LP and SHOPTYPE_GOLD.
    /// </summary>
    public const int SHOPTYPE_MONEY_TYPE_CASH = 1;

    public const int SHOPTYPE_MONEY_TYPE_STAR = 2;

    public const int SHOPTYPE_MONEY_TYPE_GOLD = 3;

    public const int SHOPTYPE_MONEY_TYPE_POINT = 4;

    public const int SHOPTYPE_GACHA_HERO_RARE_TEN = 10001;

    public const int SHOPTYPE_GACHA_HERO_NORMAL_TEN = 10002;

    public const int SHOPTYPE_GACHA_HERO_RARE = 10003;

    public const int SHOPTYPE_GACHA_HERO_NORMAL = 10004;

    public const int SHOPTYPE_GACHA_EQUIP_RARE = 10005;

    public const int SHOPTYPE_GACHA_EQUIP_NORMAL = 10006;

    /// <summary>
    /// The hire values 1 and 2 likewise overlap other groups.
    /// </summary>
    public const int FREE_RARE_HERO_HIRE = 1;

    public const int FREE_NORMAL_HERO_HIRE = 2;

    public const int FREE_TIME_MAX_COUNT = 2;
}
