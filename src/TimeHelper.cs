/*
 * Returns wall-clock seconds since the type's static constructor ran, based on local DateTime.Now.
 */
using System;
using UnityEngine;

public class TimeHelper : MonoBehaviour
{
	private static DateTime m_StartTime;

	public static float realtimeSinceStartup
	{
		get
		{
			TimeSpan t = DateTime.Now.Subtract(TimeHelper.m_StartTime);
			return (float)t.TotalSeconds;
		}
	}

	static TimeHelper()
	{
		TimeHelper.m_StartTime = DateTime.Now;
	}
}
