/*
 * Tracks one spawned stage effect. It holds the effect id and destroys its GameObject once
 * Time.time passes DestroyTime. When destroyed, it notifies its observers with a
 * cStageEventEffectDestroy that carries the id. A DestroyTime of 0 turns off the timed destroy.
 */
using UnityEngine;

public class cStageEventEffectComponent : MonoBehaviour
{
	/// <summary>
	/// Observer 패턴의 Subject
	/// </summary>
	private cSubject mSubject;
	/// <summary>
	/// 이펙트 고유 ID
	/// </summary>
	public int ID;

	public float DestroyTime;

	public cStageEventEffectComponent()
	{
		mSubject = new cSubject();
	}

	public void AddObserver(IObserver observer)
	{
		mSubject.Attach(observer);
	}
	
	public void RemoveObserver(IObserver observer)
	{
		mSubject.Deatch (observer);
	}

	void Awake()
	{
	}

	public void SetData(int id)
	{
		ID = id;
	}
	
	void Start()
	{
	}

	void Update()
	{
		if ( DestroyTime <= 0f )
		{
			return;
		}

		if ( DestroyTime < Time.time)
		{
			GameObject.Destroy(this.gameObject);
		}
	}

	public void SetLifeTime(int life_time)
	{
		if ( life_time <= 0 )
		{
			DestroyTime = 0f;
		}
		else
		{
			// life_time is in milliseconds, so 2500 set at Time.time 10 gives a DestroyTime of
			// 12.5.
			DestroyTime = Time.time + ( life_time * 0.001f );
		}
	}

	void OnDestroy()
	{
		if( mSubject != null)
		{
			mSubject.Notify(new cStageEventEffectDestroy(ID));
		}
	}
}
