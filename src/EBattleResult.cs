// Battle result "type" as the server sends it in a battle-complete answer (0 = lose, 1 = win).
public enum EBattleResult
{
	Lose = 0,
	Win = 1,
}
