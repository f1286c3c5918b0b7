/*
 * Plain data record describing one wave through public fields.
 */
using UnityEngine;

public class DataFormWave : IDataForm
{
	public int waveNo;
	public int waveType;
	public int enemyMinCnt;
	public int enemyMaxCnt;
	public float mCameraPosPercent;
	/// <summary>
	/// Starts with eight slots, each zero until assigned.
	/// </summary>
	public int[] mons = new int[8];
}
