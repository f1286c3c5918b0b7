/*
 * Three-section toggle menu. SetData stores the selected section and a callback, then sets only
 * that section's toggle on. The touch handlers pass section 0, 1 or 2 to the callback without
 * changing the stored section or the toggles themselves.
 */
using UnityEngine;
using System;

public class cUITalentSectionMenu : MonoBehaviour 
{
    public Action<int>     SectionTouchCallback      = null;

    public UIToggle[]      SectionToggle;           
    private int            m_nTalentSection;

    public void SetData(int talent_section, Action<int> touch_callback)
    {
        m_nTalentSection = talent_section;
        SectionTouchCallback = touch_callback;
        BuildUI();
    }

    public void BuildUI()
    {
        for (int i = 0; i < SectionToggle.Length; i++)
        {
            // A section number outside the toggle range leaves every toggle off.
            SectionToggle[i].value = (i == m_nTalentSection);
        }    
    }

    void OnTouchSection1()
    {
        TalentSectionTouch(0);
    }

     void OnTouchSection2()
    {
        TalentSectionTouch(1);
    }

     void OnTouchSection3()
    {
        TalentSectionTouch(2);
    }

    void TalentSectionTouch(int talent_section)
    {
        if(SectionTouchCallback != null)
        {
            SectionTouchCallback(talent_section);
        }
    }
}
