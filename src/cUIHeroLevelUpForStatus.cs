/*
 * Shows a popup comparing a hero's stats before and after a level-up. SetData stores the hero
 * data, both levels, the strengthen level and the limit-break count, then calls BuildUI. BuildUI
 * makes two temporary cHeroInfo objects that share everything except the level, and writes each
 * one's HP, STR, DEF, DEX and INT into the matching label array. Start locks the screen without an
 * image until LocalDefine.WaitFrameDrop runs its callback, which unlocks it and calls
 * CreateFinished.
 */
using UnityEngine;

public class cUIHeroLevelUpForStatus : PopupBase {

    /// <summary>
    /// Needs at least two labels: index 0 shows the previous level and index 1 the current one.
    /// </summary>
    public UILabel[] Level;
    /// <summary>
    /// PreStatus and CurrStatus each need five labels, filled in the order MAX_HP, STR, DEF, DEX,
    /// INT.
    /// </summary>
    public UILabel[] PreStatus;
    public UILabel[] CurrStatus;

    private DataFormHero mHeroData;
    private int mPreLevel;
    private int mCurrLevel;
    private int mCurrStrengthenLevel;
    private int mLimitBreakCount;

    public override void Start() {
        base.Start();

        ScreenLock.Instance.LockWithoutImg();
        LocalDefine.WaitFrameDrop(() => {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    public void SetData( DataFormHero hero_data, int pre_level, int curr_level, int curr_strengthen_level, int limit_break_count) {
        mHeroData = hero_data;
        mPreLevel = pre_level;
        mCurrLevel = curr_level;
        mCurrStrengthenLevel = curr_strengthen_level;
        mLimitBreakCount = limit_break_count;

        BuildUI();
    }

    void BuildUI() {
        Level[0].text = LocalDefine.GetConcatString("Lv ", mPreLevel);
        Level[1].text = LocalDefine.GetConcatString("Lv ", mCurrLevel);

        // Both infos get the same limit-break count and strengthen level, so the level is the only
        // input that differs between the two stat columns.
        cHeroInfo pre = new cHeroInfo(-1, mHeroData);
        pre.LevelInfo.LimitBreakCount = mLimitBreakCount;
        pre.UpgradeLevelInfo.mCurrStrengthenLevel = mCurrStrengthenLevel;
        pre.LevelInfo.Level = mPreLevel;

        cHeroInfo lv = new cHeroInfo(-1, mHeroData);
        lv.LevelInfo.LimitBreakCount = mLimitBreakCount;
        lv.UpgradeLevelInfo.mCurrStrengthenLevel = mCurrStrengthenLevel;
        lv.LevelInfo.Level = mCurrLevel;

        PreStatus[0].text = pre.status.MAX_HP.ToString();
        PreStatus[1].text = pre.status.STR.ToString();
        PreStatus[2].text = pre.status.DEF.ToString();
        PreStatus[3].text = pre.status.DEX.ToString();
        PreStatus[4].text = pre.status.INT.ToString();

        CurrStatus[0].text = lv.status.MAX_HP.ToString();
        CurrStatus[1].text = lv.status.STR.ToString();
        CurrStatus[2].text = lv.status.DEF.ToString();
        CurrStatus[3].text = lv.status.DEX.ToString();
        CurrStatus[4].text = lv.status.INT.ToString();
    }

}
