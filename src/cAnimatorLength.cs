using UnityEngine;

/// <summary>
/// Length is only stored here. Nothing in this class reads it.
/// </summary>
public class cAnimatorLength : MonoBehaviour {
    public float Length;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
