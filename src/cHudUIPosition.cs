/*
 * Every frame puts this object at the HUD camera's world point on the same screen position where
 * WorldCamera sees Base.
 */
using UnityEngine;


public class cHudUIPosition : MonoBehaviour
{

    public Transform Base;
    public Camera WorldCamera;
    public Camera HudCamera;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Vector3 p = WorldCamera.WorldToScreenPoint(Base.position);
        transform.position = HudCamera.ScreenToWorldPoint(p);
    }
}
