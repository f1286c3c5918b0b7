using UnityEngine;

/// <summary>
/// Empty behaviour; it has no logic of its own.
/// </summary>
public class cUIMonBookSetItemButtons : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
