/*
 * Unity component whose Start and Update do nothing, so attaching it adds no behavior.
 */
using UnityEngine;

public class cUIHeroChange : MonoBehaviour 
{
	void Start () 
	{
	
	}
	
	void Update () {
	
	}
}
