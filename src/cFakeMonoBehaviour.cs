/*
 * Lets plain classes run coroutines by forwarding StartCoroutine to the MonoBehaviour given at
 * construction.
 */
using UnityEngine;
using System.Collections;

public class cFakeMonoBehaviour
{
	private MonoBehaviour mMono;
	
	public cFakeMonoBehaviour(MonoBehaviour mono)
	{
		mMono = mono;
	}
	
	public Coroutine StartCoroutine(IEnumerator func)
	{
		return mMono.StartCoroutine(func);
	}
}
