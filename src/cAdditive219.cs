/*
 * While active, the receiver's actor sinks 1.5 units over 0.5 seconds beside a pooled effect and
 * turns invisible, and the hero is told it cannot use skills. Remove raises the actor back to its
 * battle position, and the effect is returned to the pool when that tween ends. In simulated
 * battles only the flag and base calls run.
 */
using UnityEngine;



public class cAdditive219 : cAdditiveActionBefore 
{	
	/// <summary>
	/// Set by Remove so that a sink tween finishing late cannot hide an actor that has already
	/// returned.
	/// </summary>
	private bool mIsRemoved;
	/// <summary>
	/// Kept so that Remove can complete the effect after the rise tween.
	/// </summary>
	private GameObject mExileEffect;

	public GameObject ExileEffect {
		get { return mExileEffect; }
	}

	public override void Add (params object[] param)
	{
		base.Add (param);

		mIsRemoved = false;

		// Simulated battles have no actors or effects to move.
		if(GlobalData.Instance.IsSimulateBattle)
			return;

		cBattleView view = cBattleView.ViewInstance;

		cActor actor = cActorManager.Instance.GetActor( AdditiveReceiver );
		Vector3 targetPos = actor.transform.position - new Vector3(0, 1.5f, 0);

		mExileEffect = cObjectPoolManager.GetEffectObject("command_banishment");
		mExileEffect.transform.position = actor.transform.position;
		mExileEffect.SetActive(true);

		TweenPosition tp = TweenPosition.Begin( actor.gameObject, 0.5f, targetPos );
		// The callback checks mIsRemoved because the tween may end after Remove.
		EventDelegate.Set( tp.onFinished, delegate () {
			if(!mIsRemoved)
				actor.SetAlpha( 0, 0 );
		});

		AdditiveReceiver.Notify( new cHeroCanUseSkillParam( false ) );
	}
	
	/// <summary>
	/// Only the receiver's own action returns true.
	/// </summary>
	protected override bool run (cHeroInfo commander, cBattleSkill skill)
	{	
		if( AdditiveReceiver != commander )
			return false;
		
		return true;
	}	
	
	public override void Remove ()
	{
		base.Remove ();

		mIsRemoved = true;

		if(GlobalData.Instance.IsSimulateBattle)
			return;

		cActor actor = cActorManager.Instance.GetActor( AdditiveReceiver );
		// Skills are turned back on only if nothing else blocks them.
		if( !AdditiveReceiver.IsCanNotSkill )
			AdditiveReceiver.Notify( new cHeroCanUseSkillParam( true ) );

		cBattleView view = cBattleView.ViewInstance;
		// Without a battle view, the actor is not shown or moved back.
		if(view == null)
			return;

		actor.SetAlpha( 1, 0 );

		Vector3 srcPos = view.BattlePosition.GetPosition( AdditiveReceiver );
		// The actor starts 1.5 units below its spot so that it rises into place.
		actor.transform.position = srcPos - new Vector3(0,1.5f,0);
		TweenPosition tp = TweenPosition.Begin( actor.gameObject, 0.5f, srcPos );
		EventDelegate.Set( tp.onFinished, delegate () {
			if( mExileEffect != null ) {
				mExileEffect.GetComponent<cPoolObject>().Complete();
			}
		});
	}
}
