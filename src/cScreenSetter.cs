/*
 * Keeps one persistent instance that applies LocalDefine.UpdateAspect once to each camera not
 * tagged IgnoreAspectCamera. It does nothing in scenes whose name contains Logo, or when the
 * device's native aspect lies between 1.77 and 1.78. Adjusted cameras are remembered in a
 * dictionary until a level load clears it, so cameras in a new scene get adjusted again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class cScreenSetter : MonoBehaviour
{
    static cScreenSetter gInstance = null;

    float mOriginalAspect = 0f;

    Dictionary<Camera, bool> mCameraDict = new Dictionary<Camera, bool>();
    Camera[] mAllCams = new Camera[20];

	// Use this for initialization
    void Awake()
    {
        // The newest instance wins, and the older one's object is destroyed.
        if (gInstance != null)
            Destroy(gInstance.gameObject);

        gInstance = this;
        DontDestroyOnLoad(this);

        Point2D pt = Native.GetResolution();
        mOriginalAspect = (float)pt.x / pt.y;
    }

	void Start ()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

    // Update is called once per frame
    void Update()
    {

    }

    void LateUpdate()
    {
        if (mOriginalAspect > 1.77f &&
            mOriginalAspect < 1.78f)
            return;

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("Logo"))
            return;

        updateAspectChange();
    }

    void updateAspectChange()
    {
        int camCount = Camera.allCamerasCount;
        Camera.GetAllCameras(mAllCams);
        // Only the first 20 cameras fit the buffer, so any beyond that are skipped.
        int allLength = Mathf.Min(camCount, mAllCams.Length);
        for (int i = 0; i < allLength; ++i)
        {
            var cam = mAllCams[i];
            if (cam == null) continue;
            if (mCameraDict.ContainsKey(cam)) continue;
            if (cam.CompareTag("IgnoreAspectCamera")) continue;

            LocalDefine.UpdateAspect(cam);
            mCameraDict.Add(cam, true);
        }
    }

    public void OnLevelWasLoaded(int level)
    {
        mCameraDict.Clear();
    }
    
}
