/*
 * Loading screen with a progress slider, a random tip and looping particles, kept alive across
 * scene loads. init resets the slider, picks a tip and lifts the panel and all its child panels
 * above the open popups. UpdateSlider then sets progress, and ParticleTryLoopFalse asks the
 * particle manager to stop looping.
 */
using UnityEngine;

public class cLoadingPPL : MonoBehaviour
{
    public UISlider mSlider = null;
    public UILabel mLblTip = null;
    public bool ShowSlider = true;
    public bool ShowTip = true;
    public cParticleSystemLoopManager mParticleSystemManager;

    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public void init()
    {
        if (mSlider != null)
        {
            mSlider.value = 0.0f;
            mSlider.gameObject.SetActive(ShowSlider);
        }

        if (mLblTip != null)
        {
            string tipText = DataString.Get("UI_LOADING_TIP", "<>TIP<>", GameData.Instance.mTip.GetRandom());;
            // If the lookup returns the key string itself, the tip label is left blank instead of
            // showing the raw key.
            mLblTip.text = "UI_LOADING_TIP".Equals(tipText) ? string.Empty : tipText;
            mLblTip.gameObject.SetActive(ShowTip);
        }
        
        // FadeScreen은 Fader와 같이 쓸 경우 최상위로 뜨지 않는 가능성이 있으므로 Depth값을 보정해줍니다.
        UIPanel panel = GetComponent<UIPanel>();
        if(panel != null)
        {
            // With one popup open this gives depth 60 and sortingOrder 20, one step above the
            // popups.
            panel.depth = 30 * (PopupBase.PopupCount + 1);
            panel.sortingOrder = (PopupBase.PopupCount + 1) * 10;

            // The array also contains the root panel, which is skipped, but i still counts it.
            // Each child is placed above the root's depth, and its own sortingOrder is added on
            // top of the root's so the children keep their relative order.
            UIPanel[] children_panel = panel.gameObject.GetComponentsInChildren<UIPanel>(true);
            for(int i = 0; i < children_panel.Length; i++)
            {
                if(panel == children_panel[i])
                    continue;

                children_panel[i].depth = panel.depth + i + 1;
                children_panel[i].sortingOrder = panel.sortingOrder + children_panel[i].sortingOrder;
            }
        }
    }

    /// <summary>
    /// per is a slider fraction, matching the 0.0 start set in init.
    /// </summary>
    public void UpdateSlider(float per) {
        mSlider.value = per;
    }


    public void ParticleTryLoopFalse()
    {
        mParticleSystemManager.TryForceClose();
    }
}
