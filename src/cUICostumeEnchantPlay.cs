/*
 * Shows the outcome of a costume enchant attempt by comparing five stats at the previous and
 * current enchant levels. SetData stores the form data and both levels, sets the title, and draws
 * the icon, level label and both stat columns. Start locks the screen until a frame-drop wait
 * ends.
 */
using UnityEngine;

public class cUICostumeEnchantPlay : PopupBase {
    public UILabel lbl_Title;
    public UISprite spr_Icon;
    public UILabel lbl_Enchant;

    public UILabel[] lbl_PreStatus;
    public UILabel[] lbl_CurrStatus;
    
    DataFormCostume m_CostumeData;
    int m_nPrevEnchant;
    int m_nCurrEnchant;

    public override void Start() {
        base.Start();
        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() => {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    public void SetData(DataFormCostume costume_data, int prev_enchant, int curr_enchant, string title) {
        m_CostumeData = costume_data;
        m_nPrevEnchant = prev_enchant;
        m_nCurrEnchant = curr_enchant;

        BuildTitle(title);
        BuildUI();
        
    }

    private void BuildTitle(string title) {
        lbl_Title.text = title;
    }

    private void BuildUI()
    {
        spr_Icon.spriteName = m_CostumeData.costume_icon;
        lbl_Enchant.text = "+" + m_nCurrEnchant;

        // Each stat is its base value plus ten percent of the base per enchant level, floored. For
        // hp 1234 at level 3 that is 1234 + 370.2 = 1604.2, shown as "1604". Indices run hp, str,
        // def, dex, int, so each label array needs at least five entries.
        lbl_PreStatus[0].text = (Mathf.FloorToInt(m_CostumeData._hp + (m_CostumeData._hp * (m_nPrevEnchant * 0.1f)))).ToString();
        lbl_PreStatus[1].text = (Mathf.FloorToInt(m_CostumeData._str + (m_CostumeData._str * (m_nPrevEnchant * 0.1f)))).ToString();
        lbl_PreStatus[2].text = (Mathf.FloorToInt(m_CostumeData._def + (m_CostumeData._def * (m_nPrevEnchant * 0.1f)))).ToString();
        lbl_PreStatus[3].text = (Mathf.FloorToInt(m_CostumeData._dex + (m_CostumeData._dex * (m_nPrevEnchant * 0.1f)))).ToString();
        lbl_PreStatus[4].text = (Mathf.FloorToInt(m_CostumeData._int + (m_CostumeData._int * (m_nPrevEnchant * 0.1f)))).ToString();

        
        // This uses the same formula at the current level. The failure popup passes equal levels,
        // so both columns then match.
        lbl_CurrStatus[0].text = (Mathf.FloorToInt(m_CostumeData._hp + (m_CostumeData._hp * (m_nCurrEnchant * 0.1f)))).ToString();
        lbl_CurrStatus[1].text = (Mathf.FloorToInt(m_CostumeData._str + (m_CostumeData._str * (m_nCurrEnchant * 0.1f)))).ToString();
        lbl_CurrStatus[2].text = (Mathf.FloorToInt(m_CostumeData._def + (m_CostumeData._def * (m_nCurrEnchant * 0.1f)))).ToString();
        lbl_CurrStatus[3].text = (Mathf.FloorToInt(m_CostumeData._dex + (m_CostumeData._dex * (m_nCurrEnchant * 0.1f)))).ToString();
        lbl_CurrStatus[4].text = (Mathf.FloorToInt(m_CostumeData._int + (m_CostumeData._int * (m_nCurrEnchant * 0.1f)))).ToString();
    }
}
