/*
 * Serializable empty class with no fields or methods.
 */
using UnityEngine;

[System.Serializable]
public class cAnimationPlayListener
{
	
}
