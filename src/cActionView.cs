/*
 * Keeps the battle view, which is also handed to the base for coroutines, and the shared actor
 * manager instance.
 */
using UnityEngine;

public class cActionView : cFakeMonoBehaviour
{
	private cBattleView mBattleView;
	
	private cActorManager mActorManager;
	
	public cActionView(cBattleView view)
		: base(view)
	{
		mBattleView = view;
		mActorManager = cActorManager.Instance;
	}
}
