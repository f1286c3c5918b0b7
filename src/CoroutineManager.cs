// Runs a coroutine on its owner and calls back once it has finished.
using System.Collections;
using UnityEngine;

public static class CoroutineManager
{
	public delegate void CoroutineDelegate();

	/// <summary>
	/// The routine runs on owner; the callback follows its last step.
	/// </summary>
	public static IEnumerator CoroutineWithCallback(MonoBehaviour owner, IEnumerator routine, CoroutineDelegate callback)
	{
		yield return owner.StartCoroutine(routine);

		if (callback != null)
		{
			callback();
		}
	}
}
