using UnityEngine;

public class cPinchZoom : MonoBehaviour
{
    public bool bUpdatePt = false;

    private bool bUpArrow = false;
    private bool bDownArrow = false;

    public float perspectiveZoomSpeed = 0.001f;        // The rate of change of the field of view in perspective mode.
    public float orthoZoomSpeed = 0.001f;        // The rate of change of the orthographic size in orthographic mode.

    public float min = 0.7f;
    public float max = 1.3f;

    public Vector2 mInitZeroPt = Vector2.zero;
    public Vector2 mMoveZeroPt = Vector2.zero;
    public Vector2 mInitOnePt = Vector2.one * 100.0f;
    public Vector2 mMoveOnePt = Vector2.zero;

    /// <summary>
    /// Zooms the attached camera from two touch points and their per-frame deltas.
    /// </summary>
    void actZoom(Vector2 zeroPt, Vector2 zeroDeltaPt, Vector2 onePt, Vector2 OneDeltaPt)
    {
        // Find the position in the previous frame of each touch.
        Vector2 touchZeroPrevPos = zeroPt - zeroDeltaPt;
        Vector2 touchOnePrevPos = onePt - OneDeltaPt;

        // Find the magnitude of the vector (the distance) between the touches in each frame.
        float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
        float touchDeltaMag = (zeroPt - onePt).magnitude;

        // Find the difference in the distances between each frame.
        float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

        if (GetComponent<Camera>().orthographic)
        {
            // ... change the orthographic size based on the change in distance between the touches.
            GetComponent<Camera>().orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;

            // Keep the orthographic size between min and max.
            GetComponent<Camera>().orthographicSize = Mathf.Clamp(GetComponent<Camera>().orthographicSize, min, max);
        }
        else
        {
            // Otherwise change the field of view based on the change in distance between the touches.
            GetComponent<Camera>().fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;

            // Clamp the field of view to make sure it's between 0 and 180.
            GetComponent<Camera>().fieldOfView = Mathf.Clamp(GetComponent<Camera>().fieldOfView, 0.1f, 179.9f);
        }
    }
}
