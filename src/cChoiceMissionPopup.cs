/*
 * Popup that lets the player pick a battle mode and then loads the BattleField scene.
 * SetMissionLock stores the field records for the elite, event and hero-dungeon entries. It also
 * enables the hero-dungeon collider only when cLockMenuManager reports 70 as not locked. Each On
 * handler writes the shared static selection (stage number, enter type, core type) before loading
 * the scene, so those values are set when the scene starts. The three special handlers do nothing
 * until SetMissionLock has given them a non-null record.
 */
using UnityEngine;

public class cChoiceMissionPopup : PopupBase
{
    public GameObject[] UnlockButtons;
    public GameObject[] LockButtons;
    public Collider col_HeroDungeon;

    private DataFormField m_EliteData;
    private DataFormField m_EventData;
    private DataFormField m_HeroFieldData;

    public override void Start()
    {
        base.Start();
        // Input stays blocked without an image until the delegate passed to WaitFrameDrop runs,
        // which unlocks and then calls CreateFinished.
        ScreenLock.Instance.LockWithoutImg();

        LocalDefine.WaitFrameDrop(delegate()
        {
            ScreenLock.Instance.UnLock();
            CreateFinished();
        });
    }

    public void SetMissionLock(DataFormField EliteData, DataFormField EventData, DataFormField HeroFieldData)
    {
        m_EliteData = EliteData;
        m_EventData = EventData;
        m_HeroFieldData = HeroFieldData;

        col_HeroDungeon.enabled = !cLockMenuManager.Instance.IsLock(70);
    }

    private void OnMission()
    {
        // The plain mission uses stage 0, unlike the other three handlers, which take fieldInfoNo
        // from the record stored by SetMissionLock.
        cFieldData.mSelectStageNo = 0;
        cBattleField.EnterType = cBattleField.eEnterType.Mission;
        GlobalData.Instance.CoreType = ECoreType.Normal;
        ATManager.getInstance().ShowSubContent();
        SceneChanger.LoadLevel("BattleField");
        TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.MissionClick);
    }

    private void OnElite()
    {
        if (m_EliteData == null)
        {
            return;
        }

        cFieldData.mSelectStageNo = m_EliteData.fieldInfoNo;
        cBattleField.EnterType = cBattleField.eEnterType.Special;
        GlobalData.Instance.CoreType = ECoreType.Normal;
        ATManager.getInstance().ShowSubContent();
        SceneChanger.LoadLevel("BattleField");
        TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.MissionClick);
        // Only the elite entry sends this tracking event in addition to the placement call.
        cAdjustManager.Instance.TrackEventForCustomEvent("ADJUST_ELITE_ATTEMPT_TOKEN");
    }

    private void OnEvent()
    {
        if (m_EventData == null)
        {
            return;
        }

        cFieldData.mSelectStageNo = m_EventData.fieldInfoNo;
        cBattleField.EnterType = cBattleField.eEnterType.Special;
        GlobalData.Instance.CoreType = ECoreType.Normal;
        ATManager.getInstance().ShowSubContent();
        SceneChanger.LoadLevel("BattleField");
        TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.MissionClick);
    }

    private void OnHeroDungeon()
    {
        if (m_HeroFieldData == null)
        {
            return;
        }

        cFieldData.mSelectStageNo = m_HeroFieldData.fieldInfoNo;
        cBattleField.EnterType = cBattleField.eEnterType.Special;
        GlobalData.Instance.CoreType = ECoreType.Normal;
        ATManager.getInstance().ShowSubContent();
        SceneChanger.LoadLevel("BattleField");
        TapjoyIntegration.TryShowPlacement(TapjoyPlacementID.MissionClick);
    }
}
