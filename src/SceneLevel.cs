/// <summary>
/// Groups named string constants under one class so other code can refer to each value by
/// identifier instead of repeating the literal. Every member is a const, which C# treats as static,
/// so values are read as SceneLevel.NAME with no instance needed.
/// </summary>
public class SceneLevel
{
    /// <summary>
    /// The constructor does nothing, and an instance holds no state, because const members belong
    /// to the type rather than to any object.
    /// </summary>
    public SceneLevel()
    {
    }

    /// <summary>
    /// C# copies const values into each place that uses them at compile time, so editing a value
    /// here takes effect elsewhere only once the code that reads it is rebuilt.
    /// </summary>
    public const string LOGO = "0_Logo";
    public const string TITLE = "Title_New";
    public const string REGISTER = "Register";
    public const string LOBBY = "Lobby";
    public const string HERO_PREVIEW = "HeroPreview";
    /// <summary>
    /// Identifier and value differ here and in several entries below, such as DAILY_DUNGEON_LOBBY
    /// and FIELD; code comparing strings sees only the value, so renaming an identifier changes no
    /// comparison while changing a value does.
    /// </summary>
    public const string HERO_MANAGEMENT = "HeroManagement2D";
    public const string HERO_MANAGEMENT_WITH_LOBBY = "HeroManagement2DWithLobby";
    public const string FIELD = "BattleField";
    public const string MISSION_LOBBY = "MissionLobby";
    public const string COLOSSEUM_LOBBY = "ColosseumLobby";
    public const string EVENT_PVP_LOBBY = "EventPVPLobby"; 
    public const string INFINITE_ORDEAL_LOBBY = "InfiniteOrdealLobby";
    public const string INFINITE_CHALLENGE_LOBBY = "InfiniteChallengeLobby";
    public const string DAILY_DUNGEON_LOBBY = "TodayDungeonTeamLobby";
    public const string ELITE_DUNGEON_LOBBY = "EliteDungeonTeamLobby";
    public const string BATTLE_MAIN = "BattleNormal";
    public const string FRIEND_BOSS_FOUND = "FriendBossFound";
    public const string FRIEND_RAID_BOSS_LIST = "FriendRaidList";
    public const string FRIEND_BOSS_LOBBY = "FriendRaidLobby";
    public const string FRIEND_BOSS_TEAM_LOBBY = "FriendRaidTeamLobby";
    public const string GLOBAL_BOSS_LOBBY = "GlobalRaidLobby";
    public const string GLOBAL_BOSS_TEAM_LOBBY = "GlobalRaidTeamLobby";
    public const string MON_BOOK = "MonBook";
    public const string INFINITE_ORDEAL = "InfiniteOrdeal";
    public const string INFINITE_CHALLENGE = "InfiniteChallenge";
    public const string NEWLAND_LOBBY_NEW = "NewLandLobby_New";
    /// <summary>
    /// This value is NEWLAND_LOBBY_NEW plus a suffix, but the two are distinct strings, so an exact
    /// comparison never matches one against the other.
    /// </summary>
    public const string NEWLAND_LOBBY_NEW_TUTO = "NewLandLobby_New_Tuto";
    public const string OPENING_CUTSCENE = "OpeningCutScene";
    public const string GUILD_LOBBY = "GuildLobby";
    public const string GUILD_INFO = "GuildInfo";
    public const string GUILD_BATTLE_LOBBY = "GuildBattleLobby";
    public const string GUILD_BATTLE_TEAM_LOBBY = "GuildBattleTeamLobby";
    public const string GUILD_RAID_SELECT = "GuildRaidSelect";
    public const string GUILD_RAID_PREPARE = "GuildRaidPrepare";
    public const string GUILD_RAID_LOBBY = "GuildRaidLobby";
    public const string GUILD_RAID_TEAM_LOBBY = "GuildRaidTeamLobby";
    public const string GUILD_WAR_SELECT = "GuildWarSelect";
    public const string GUILD_WAR_LOBBY = "GuildWarLobby";
    public const string GUILD_WAR_INFO = "GuildWarInfo";
    public const string RAID_SELECT = "RaidSelect";
    public const string GUILD_STRUGGLE_LOBBY = "GuildStruggleLobby";
    public const string GUILD_STRUGGLE_TEAM_LOBBY = "GuildStruggleTeamLobby";
    public const string CHEAT_SHOP = "CheatShop";
    public const string TEST_EQUIP = "Equipment";
    public const string BATTLE_EVENT = "BattleEvent";
    /// <summary>
    /// The compiler does not check these values for uniqueness, so two constants given the same
    /// string would be indistinguishable to code that compares values.
    /// </summary>
    public const string EFFECT_PERFORMANCE_TEST = "EffectPerformance";

}
