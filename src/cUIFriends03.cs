using UnityEngine;

/// <summary>
/// Tab 2 panel; it has no behaviour of its own.
/// </summary>
public class cUIFriends03 : MonoBehaviour {

	public cUIFriends03()
	{
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
