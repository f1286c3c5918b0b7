/*
 * Full-screen input lock that persists across scenes, kept as a singleton that is found or created
 * on first use. The lock methods switch the blocking panel, the loading image and its parent on or
 * off. Every lock schedules an automatic UnLock after 60 seconds. Each read of Instance also moves
 * the lock onto the layer of the current popup event handler.
 */
using UnityEngine;

public class ScreenLock : MonoBehaviour {
    private static ScreenLock _instance;

    public UIPanel Panel;
    public BoxCollider Collider;
    public GameObject ImageParent;
    public GameObject LoadingImage;

    /// <summary>
    /// Separate panel whose active state is what WaitFrameDropOnly reads and writes.
    /// </summary>
    public UIPanel PanelWaitFrame;

    public static ScreenLock Instance {
        get {
            // On first access it looks for a scene object named ScreenLock; otherwise it
            // instantiates the Resources prefab and gives it that name so later Find calls match.
            // WaitFrameDropOnly is cleared only on that first access.
            if (_instance == null) {
                GameObject lockObj = GameObject.Find("ScreenLock");
                if (lockObj == null) {
                    GameObject prefab = Resources.Load("ScreenLock") as GameObject;
                    lockObj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
                    lockObj.name = "ScreenLock";
                }
                _instance = lockObj.GetComponent<ScreenLock>();
                _instance.WaitFrameDropOnly = false;
            }

            // popup event handler가 있다면 스크린 락의 레이어를 동일한 레이어를 강제로 설정한다.
            // 팝업이 뜨면 자동으로 팝업 위로 올라감.
            UICamera popup_event_handler = UICamera.popupEventHandler;
            if (popup_event_handler != null) {
                NGUITools.SetLayer(_instance.gameObject, UICamera.popupEventHandler.gameObject.layer);
            }

            return _instance;
        }
    }

    /// <summary>
    /// Returns the instance without creating one; it stays null until Instance is first read.
    /// </summary>
    public static ScreenLock Instance_NoCreate {
        get { return _instance; }
    }

    public bool WaitFrameDropOnly {
        get {
            if (PanelWaitFrame == null) {
                return false;
            }

            return PanelWaitFrame.gameObject.activeSelf;
        }
        set {
            if (PanelWaitFrame != null) {
                PanelWaitFrame.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Reads false when no instance exists, so checking the lock never creates it.
    /// </summary>
    public static bool IsLock {
        get {
            ScreenLock inst = Instance_NoCreate;
            if (inst == null) {
                return false;
            }

            return inst.Panel.gameObject.activeSelf;
        }
    }
    
    void Awake() {
        // Survives scene loads, so one lock serves every scene.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// The lock methods differ only in two flags. LockNothingImage hides both LoadingImage and
    /// ImageParent. LockWithoutImg and LockNetwork keep LoadingImage active but hide ImageParent.
    /// Lock shows both.
    /// </summary>
    public void LockNothingImage() {
        changeLock(true, false);
        changeShow(false);
    }

    public void LockWithoutImg() {
        changeLock(true, true);
        changeShow(false);
    }

    public void LockNetwork() {
        changeLock(true, true);
        changeShow(false);
    }

    public void Lock() {
        changeLock(true, true);
        changeShow(true);
    }

    public void UnLock() {
        changeLock(false, true);
        changeShow(false);
    }

    /// <summary>
    /// Each lock cancels any pending UnLock and starts the 60 s timer again; for example, locking
    /// at 0 s and again at 50 s unlocks at 110 s. Unlocking leaves a pending timer in place.
    /// </summary>
    private void changeLock(bool is_lock, bool is_show_loading_image = true) {
        Panel.gameObject.SetActive(is_lock);
        LoadingImage.SetActive(is_show_loading_image);

        if (is_lock) {
            CancelInvoke("UnLock");
            Invoke("UnLock", 60.0f);
        }
    }

    private void changeShow(bool is_show) {
        ImageParent.SetActive(is_show);
    }

    /// <summary>
    /// Passes the default true for the loading image and leaves ImageParent as it is.
    /// </summary>
    public void ChangeLock(bool tf) {
        changeLock(tf);
    }
}
