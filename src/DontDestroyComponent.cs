/*
 * Keeps its GameObject alive across scene loads, starting from Awake.
 */
using UnityEngine;

public class DontDestroyComponent : MonoBehaviour
{
	void Awake()
	{
		
		DontDestroyOnLoad(this);
	}
}
