/// <summary>
/// Values are explicit and start at 1, so no kind uses 0.
/// </summary>
public enum ClientErrorCallType
{
    /// <summary>정예 던젼 재시도 클라이언트 손해</summary>
    EliteDungeon_Retry = 1,
    /// <summary>정예 던젼 포기 클라이언트 이익</summary>
    EliteDungeon_Retry_Giveup = 2,
    /// <summary>유파전 싸움 재시도 클라이언트 손해</summary>
    GuildBattle_Retry = 3,
    /// <summary>유파전 싸움 포기 클라이언트 이익</summary>
    GuildBattle_Retry_Giveup = 4,
}
