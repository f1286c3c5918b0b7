/*
 * Every LateUpdate copies BaseCamera's field of view onto this object's Camera, so it zooms along
 * with it. Without a BaseCamera set, nothing changes.
 */
using UnityEngine;

public class cBattleCameraFovUpdate : MonoBehaviour
{
    public Camera BaseCamera;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void LateUpdate()
    {
        if (BaseCamera != null
            && BaseCamera.fieldOfView != GetComponent<Camera>().fieldOfView)
        {
            GetComponent<Camera>().fieldOfView = BaseCamera.fieldOfView;
        }
    }

    public void SetBaseCamera(Camera camera)
    {
        BaseCamera = camera;
    }
}
