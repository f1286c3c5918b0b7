using UnityEngine;
using LitJson;

/// <summary>
/// Holds no state or behaviour yet.
/// </summary>
public class cPlayerPrefsEx : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
