using UnityEngine;

/// <summary>
/// Holds per-axis mirror flags only; the methods do nothing.
/// </summary>
public class ParticleRotateMirror : MonoBehaviour {

    public bool rotate_x = false;
    public bool rotate_y = false;
    public bool rotate_z = false;
    
    // Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
