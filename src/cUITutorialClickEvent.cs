/*
 * Handles a tutorial focus click once: when the "tutorial_focus_click" delegate is registered, it
 * removes the object's UIButtonMessage and UIForwardEvents components so their usual handlers are
 * gone, runs that delegate with true, and then destroys itself.
 */
using UnityEngine;

public class cUITutorialClickEvent : MonoBehaviour {

    /// <summary>
    /// Set on the first handled click so repeat events are ignored.
    /// </summary>
    bool mIsClick = false;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    //클릭 이벤트.
    void OnTutorialEventClick()
    {
        if (mIsClick)
        {
            return;
        }

        if (!cDelegateManager.Instance.IsContainDelegate("tutorial_focus_click"))
        {
            return;
        }

        mIsClick = true;

        //기존 버튼클릭 이벤트 제거.
        UIButtonMessage[] allListener = base.gameObject.GetComponents<UIButtonMessage>();
        for (int i = 0; i < allListener.Length; i++)
        {
            GameObject.DestroyImmediate(allListener[i]);
        }

        UIForwardEvents[] allListener2 = base.gameObject.GetComponents<UIForwardEvents>();
        for (int i = 0; i < allListener2.Length; i++)
        {
            GameObject.DestroyImmediate(allListener2[i]);
        }

        if (cDelegateManager.Instance.IsContainDelegate("tutorial_focus_click"))
        {
            cDelegateManager.Instance.RunDelegate("tutorial_focus_click", true);
        }

        // Removing this component ends any further tutorial handling on the object.
        GameObject.DestroyImmediate(this);
    }
}
