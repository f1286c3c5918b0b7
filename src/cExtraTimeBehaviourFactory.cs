/// <summary>
/// Maps an extra-time data entry to its command. The form's mercenary_info_no picks a per-id
/// method. For 900004 the form's behaviour then picks the class, and behaviour 1 gives
/// cExtraTimeBehaviour900004_1. Every other behaviour, every unlisted id, and the ids 900014 to
/// 900017 give null. cBattleCommandExtraBehaviour leaves null results out of its command list.
/// </summary>
public class cExtraTimeBehaviourFactory
{
    public static cBattleCommandExtraBase Instance(cExtraTimeData data)
    {
        // The core is read from the data's hero, so callers pass only the data.
        cBattleCoreBase core = data.HeroInfo.Core;

        switch (data.Form.mercenary_info_no)
        {
            case 900004: return GetExtraBehabiour900004(core, data);
            case 900014: return GetExtraBehabiour900014(core, data);
            case 900015: return GetExtraBehabiour900015(core, data);
            case 900016: return GetExtraBehabiour900016(core, data);
            case 900017: return GetExtraBehabiour900017(core, data);

            default: return null;
        }
    }

    private static cBattleCommandExtraBase GetExtraBehabiour900004(cBattleCoreBase core, cExtraTimeData data)
    {
        switch (data.Form.behaviour)
        {
            case 1: return new cExtraTimeBehaviour900004_1(core, data);

            default: return null;
        }
    }

    private static cBattleCommandExtraBase GetExtraBehabiour900014(cBattleCoreBase core, cExtraTimeData data)
    {
        return null;
    }

    private static cBattleCommandExtraBase GetExtraBehabiour900015(cBattleCoreBase core, cExtraTimeData data)
    {
        return null;
    }

    private static cBattleCommandExtraBase GetExtraBehabiour900016(cBattleCoreBase core, cExtraTimeData data)
    {
        return null;
    }

    private static cBattleCommandExtraBase GetExtraBehabiour900017(cBattleCoreBase core, cExtraTimeData data)
    {
        return null;
    }
}
