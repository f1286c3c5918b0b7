// Battle items of one battle core: made with the core each time a battle starts or restarts.
public class cItemManager
{
	private cBattleCoreBase mCore;

	public cItemManager(cBattleCoreBase core)
	{
		mCore = core;
	}
}
