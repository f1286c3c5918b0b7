/*
 * Shows a gained hero through the material view, plus the text looked up for the string key when
 * one is given. A null or empty key leaves the label unchanged.
 */
using UnityEngine;

public class cUIHeroGetPopup : PopupBase {

    public cUIHeroMaterial mHero = null;
    public UILabel mLblInfo = null;

    public override void Awake() {
        base.Awake();
    }

    public void setData(cHeroInfo hero, string data_string)
    {
        mHero.setData(hero);
        if (data_string != null && data_string != string.Empty)
        {
            mLblInfo.text = DataString.Get(data_string);
        }
    }

    private void doClose() {
        if (clickCancel != null) {
            clickCancel();
        }
    }
}
