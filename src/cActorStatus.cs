/*
 * Holds an actor's current hit points, clamped between zero and a maximum read live from the
 * actor's hero status.
 */
using UnityEngine;

public class cActorStatus : cFakeMonoBehaviour
{
	// Data
	private cActor mActor;
	
	// Status
	private long mHP = 0;
	public long HP{
		get{return mHP;}
		// Setting 150 with MAX_HP 100 stores 100; a negative value stores 0.
		set{ mHP = LocalDefine.LongClamp(value, 0, MAX_HP); }
	}

    public long MAX_HP
    {
        get { return mActor.HeroInfo.status.MAX_HP; }
    }

	public cActorStatus (cActor actor) : base(actor) {
		mActor = actor;
	}
	
	public void Update(){
	}

	cHeroStatus getHeroStatus()
	{
        return mActor.HeroInfo.status;
	}

	public void SetDamage()
	{
	}
}
