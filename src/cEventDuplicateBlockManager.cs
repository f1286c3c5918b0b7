/*
 * Blocks repeated events by name for a short real-time window. Add records a name and starts a
 * coroutine that forgets it after BlockTime. IsDuplicated reports whether a name is still
 * recorded. A lazy singleton finds or creates the "EventDuplicateBlockManager" object and persists
 * across scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cEventDuplicateBlockManager : MonoBehaviour
{
	static cEventDuplicateBlockManager gInstance = null;
	/// <summary>
	/// Read when each Add starts its timer, so a change affects only later entries.
	/// </summary>
	public float BlockTime = 0.5f;

	Dictionary<string, bool> mDict = new Dictionary<string, bool>();

	public static cEventDuplicateBlockManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				string name = "EventDuplicateBlockManager";
				GameObject obj = GameObject.Find(name);
				if (obj == null)
				{
					obj = new GameObject(name);
				}

				gInstance = obj.GetComponent<cEventDuplicateBlockManager>();
				if (gInstance == null)
				{
					gInstance = obj.AddComponent<cEventDuplicateBlockManager>();
				}
			}

			return gInstance;
		}
	}

	void Awake()
	{
		gInstance = this;

		DontDestroyOnLoad(this);
	}

	public bool IsDuplicated(string name)
	{
		// A null or empty name is never reported as duplicated and is never stored.
		if (string.IsNullOrEmpty(name))
		{
			return false;
		}

		return mDict.ContainsKey(name);
	}

	public void Add(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		// Adding a name that is still blocked does not extend its window.
		if (mDict.ContainsKey(name))
		{
			return;
		}

		mDict.Add(name, true);
		StartCoroutine(ieAutoRemove(name));
	}

	IEnumerator ieAutoRemove(string name)
	{
		// Example: Add at 10.0 with BlockTime 0.5 removes the name on the first frame at or after
		// 10.5.
		float start_time = TimeHelper.realtimeSinceStartup + this.BlockTime;
		while (start_time > TimeHelper.realtimeSinceStartup)
		{
			yield return 0;
		}
		
		Remove(name);
	}

	public void Remove(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		if (mDict.ContainsKey(name) == false)
		{
			return;
		}

		mDict.Remove(name);
	}
}
