/*
 * Accumulates damage and death counts for a battle. Damage collects hits through AddDamage, while
 * TotalDamage, QueryCount and both dead counts persist until a full reset.
 */
using UnityEngine;

public class cTotalDamageInfo
{
	private long mDamage = 0;
	private long mTotalDamage = 0;
	private int mDeadCount = 0;
	private int mEnemyDeadCount = 0;
	public int QueryCount = 0;

	public long Damage
	{
		get { return mDamage; }
		set { mDamage = value; }
	}

	public long TotalDamage
	{
		get { return mTotalDamage; }
		set { mTotalDamage = value; }
	}

	public int DeadCount
	{
		get { return mDeadCount; }
	}

	public int EnemyDeadCount
	{
		get { return mEnemyDeadCount; }
	}

	/// <summary>
	/// Init() clears only Damage; Init(true) also zeroes TotalDamage, QueryCount and both dead
	/// counts. AddDamage never touches TotalDamage.
	/// </summary>
	public void Init(bool clearInit = false)
	{
		if (clearInit == true)
		{
			QueryCount = 0;
			TotalDamage = 0;
			mDeadCount = 0;
			mEnemyDeadCount = 0;
		}

		Damage = 0;
	}

	public void Dead()
	{
		mDeadCount++;
	}

	public void EnemyDead()
	{
		mEnemyDeadCount++;
	}

	public void AddDamage(long dmg)
	{
		Damage += dmg;
	}

	public bool IsDamageInfoUse()
	{
		return true;
	}

}
