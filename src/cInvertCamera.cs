/*
 * Renders a camera mirrored left to right: setCamera records the camera and its projection, and
 * the Unity render callbacks rebuild the projection with x negated each frame.
 */
using UnityEngine;

public class cInvertCamera : MonoBehaviour
{
    private Matrix4x4 mOri ;
    
    private Camera mCamera;

    public void setCamera(Camera camera)
    {
        this.mCamera = camera;
        this.mOri = mCamera.projectionMatrix;
    }
    
    public void restoreProjectionMatrix()
    {
        if (this.mCamera == null) {
            return;
        }
        
        this.mCamera.projectionMatrix = this.mOri;
    }

	void OnPreCull ()
	{
        this.mCamera.ResetWorldToCameraMatrix();
        this.mCamera.ResetProjectionMatrix();
        this.mCamera.projectionMatrix = this.mCamera.projectionMatrix * Matrix4x4.Scale( new Vector3(-1.0f, 1.0f, 1.0f) );
	}

	void OnPreRender ()
	{
        // Mirroring reverses triangle winding, so backface culling is flipped for this render and
        // restored after it.
        GL.SetRevertBackfacing(true);
	}

	void OnPostRender ()
	{
        GL.SetRevertBackfacing(false);
	}
}
