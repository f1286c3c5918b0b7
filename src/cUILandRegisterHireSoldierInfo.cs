/*
 * Shows the player's own registered mercenary and lets them withdraw it. SetData hides the whole
 * panel for a null entry. Otherwise it finds the hero in the player's hero list by mercenary_no
 * and fills face, attribute, tribe, strengthen, level, grade and name, plus elapsed registration
 * time, gold earned and use count from the entry. The unregister handler asks for YES/NO
 * confirmation, sends the request for the stored mercenary, and calls UnregisterCallback only when
 * the result is Success.
 */
using UnityEngine;

public class cUILandRegisterHireSoldierInfo : MonoBehaviour {
    public GameObject ActiveParent;
    public UITexture Icon;
    public UISprite Attribute;
    public UILabel BattleType;
    public UILabel Strengthen;
    public UILabel Level;
    public UISprite Grade;
    public UILabel Name;
    public UILabel RegsiterPastTime;
    public UILabel GetGold;
    public UILabel UseCount;
    public GameObject UnregisterButton;
    public PopupBase.ResultHandler UnregisterCallback;

    private tNewLandMyHireSoldierInfo mHireSoldierInfo;
    public void SetData(tNewLandMyHireSoldierInfo hire_soldier_info) {
        mHireSoldierInfo = hire_soldier_info;

        // A null entry is still stored and only the panel is hidden, so the labels keep their
        // previous text.
        if (hire_soldier_info == null) {
            ActiveParent.SetActive(false);
        }
        else {
            ActiveParent.SetActive(true);

            cHeroInfo hero = GlobalData.Instance.UserInfo.GetHero(hire_soldier_info.mercenary_no);

            Icon.mainTexture = Util.getFaceTex(hero.hero_data, hero.CostumeInfo.costume_info_no);
            Attribute.spriteName = cHeroInfo.getIconBattleType3((cBattleType.EBattleType)hero.hero_data.battleType);
            BattleType.text = hero.GetDataStringTribeType();

            if (hero.UpgradeLevelInfo.mCurrStrengthenLevel > 0) {
                Strengthen.gameObject.SetActive(true);
                Strengthen.text = LocalDefine.GetConcatString("+",  hero.UpgradeLevelInfo.mCurrStrengthenLevel);
            }
            else {
                Strengthen.gameObject.SetActive(false);
            }
            

            Level.text = LocalDefine.GetConcatString("Lv ", hero.LevelInfo.Level);
            Grade.spriteName = cHeroInfo.GetIconGrade(hero.hero_data.grade);
            Grade.MakePixelPerfect();
            Name.text = hero.hero_data.mRealName;
            // This is elapsed seconds since registration: with registered_time 1000 and Now_Unix
            // 4600 the formatter receives 3600.
            RegsiterPastTime.text = Util.GetRemainTime(cTime.Now_Unix - hire_soldier_info.registered_time);
            GetGold.text = hire_soldier_info.earned_gold.ToString();
            UseCount.text = DataString.Get("UI_LABEL_PERSON_NUMBER", "<>NO<>", hire_soldier_info.use_cnt);
        }
    }

    private void OnUnregisterButton() {
        Popup.Show(
            DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_MERCENARY_ASK_UNREGIST")
            , Popup.Type.YESNO
            ).clickOk = () => {
                    // Runs only after the player confirms; a result other than Success skips the
                    // callback and leaves the display as it was.
                    cNewLandManager.Instance.QueryUnregisterHireSoldier(mHireSoldierInfo.mercenary_no
                        , (result) => {
                            if (result == cNewLandManager.EResult.Success) {
                                if (UnregisterCallback != null) {
                                    UnregisterCallback();
                                }
                            }
                        }
                    );
                }; ;
    }
}
