/*
 * Base behaviour for scene controllers. Awake resets the global time scale. A return from
 * application pause goes to the overridable onResume unless GlobalData's isLoadingGameOverReal is
 * set. CreateFinished runs the end-of-load steps and, while the app-store popup is still open,
 * defers onResume until that popup completes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using taldevik.ui;

// Awake -> OnEnable -> Start
public class SceneManager : MonoBehaviour
{
	public static SceneManager Instance = null;

	public virtual void Awake()
	{
		// Time.timeScale is global and survives scene loads, so this undoes any pause or slow-down
		// left by the previous scene.
		Time.timeScale =1;
    }

    public virtual void Start()
	{
	}

    protected void Update()
    {
    }

    public void OnApplicationPause( bool pause ) {
        if ( pause == true || GlobalData.Instance.isLoadingGameOverReal == true )
            return;

        onResume();
    }

    public virtual void onResume() {
    }

    public virtual void OnEnable() {
    }

    public virtual void OnDisable() {
    }

    public virtual void CreateFinished() {
        LocalBundleConfig.showLoadingTime( "CreateFinished END" );

        AppsFlyerSetting.Instance.SendAppsFlyerTutorialCompleteEvent();
        AppsFlyerSetting.Instance.SendAppsFlyerMainStageEvent();            // 메인스테이지 달성
        
        System.GC.Collect();

        GlobalData.Instance.LoadingProgress.SetCreateFinished();

        cAppStorePopup app_popup_ui = cAppStorePopup.Instance;
        if ( app_popup_ui != null ) {
            app_popup_ui.ShowAppPopup();

            if ( !app_popup_ui.isPopupCompleted ) {
                app_popup_ui.RegistPopupCompletedEvent( onResume );
                return;
            }
        }
    }

    /// <summary>
    /// Must be started with StartCoroutine; a null action just ends the wait silently.
    /// </summary>
    public IEnumerator DelayedCall( float delayTime, System.Action delayAction )
    {
        yield return new WaitForSeconds(delayTime);

        if (delayAction != null)
            delayAction();
    }
}
