using UnityEngine;

/// <summary>
/// Tab 3 panel; it has no behaviour of its own.
/// </summary>
public class cUIFriends04 : MonoBehaviour {

	public cUIFriends04()
	{
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
