using UnityEngine;

/// <summary>
/// Flag-only component; other code reads IsIgnore.
/// </summary>
public class IgnoreMirror : MonoBehaviour {

    public bool IsIgnore = false;
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	}
}
