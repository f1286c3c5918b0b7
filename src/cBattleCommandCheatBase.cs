// Base of the debug (cheat) battle commands: no commander or skill, and run before every other queued command.
public abstract class cBattleCommandCheatBase : cBattleCommandBase
{
	public cBattleCommandCheatBase(cBattleCoreBase core) : base(core)
	{
	}

	public override int Priority { get { return 0; } }
}
