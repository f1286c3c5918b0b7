/*
 * Base class for versus loading screens; it holds the UI references for both sides and runs the
 * intro. Start clears the change flag, hides chat and calls the two virtual fill methods that
 * subclasses override. It then spawns the scene effect, shows the VS object after 0.3 s, adds the
 * two VS effects at 0.45 s and 0.55 s, and plays a sound. The scene change waits 2.5 s, and
 * GetEnemyTalentPoint sums the enemy's talent counts for one group from the battle start data.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneLoaderPVPBase : SceneLoaderBase {
    public GameObject MyActorParent;
    public UILabel MyUserName;
    public UILabel MyRank;
    public UISprite MyLeaderSkillIcon;
    public UILabel MyLeaderSkillDesc;
    /// <summary>
    /// Three labels; subclasses fill them in order with groups O, D and U.
    /// </summary>
    public UILabel[] MyTalents;

    public GameObject EnemyActorParent;
    public UILabel EnemyUserName;
    public UILabel EnemyRank;
    public UISprite EnemyLeaderSkillIcon;
    public UILabel EnemyLeaderSkillDesc;
    public UILabel[] EnemyTalents;

    public Camera mEffectCamera;
    public GameObject mEffectPos;
    public GameObject mEffect2Pos;
    public GameObject mEffect3Pos;

    public GameObject mVSObject;
    GameObject mEffect;
    GameObject mVEffect;
    GameObject mSEffect;
    
    /// <summary>
    /// The VS object starts hidden; showVS turns it on 0.3 seconds after Start.
    /// </summary>
    void Awake() {
        mVSObject.SetActive(false);
    }

    public override void Start() {
        base.Start();

        SceneChanger.IsChangeScene = false;
        cChatManager.Instance.ActiveChat(false);

        MakeMyInfo();
        MakeEnemyInfo();
        // Every effect is placed on the effect camera's layer and parented under its position
        // object.
        mEffect = MakeEffect("ui_PVP_scene", mEffectCamera.gameObject, mEffectPos, 0f, 0f, 0f);
        // Invoke finds showVS by its name string, so renaming the method breaks this call.
        Invoke("showVS", 0.3f);
        StartCoroutine(MakeVSEffect());
        SoundStartPVPPlay();
    }

    /// <summary>
    /// Uses mDelayTime, which SetBase sets to 2.5 s, so the intro has time to play.
    /// </summary>
    protected override void ChangeScene() {
        SceneChanger.Instance.StartCoroutine(ChangeSceneDelay(mDelayTime));
    }

    /// <summary>
    /// The first VS effect appears 0.45 s after Start and the second 0.1 s later, at 0.55 s.
    /// </summary>
    IEnumerator MakeVSEffect() {
        yield return new WaitForSeconds(0.45f);
        mVEffect = MakeEffect("ui_PVP_vs", mEffectCamera.gameObject, mEffect2Pos, 0f, 0f, 0f);
        yield return new WaitForSeconds(0.1f);
        mSEffect = MakeEffect("ui_PVP_vs", mEffectCamera.gameObject, mEffect3Pos, 0f, 0f, 0f);
    }

    void showVS() {
        mVSObject.SetActive(true);
    }

    protected override void SetBase() {
        base.SetBase();
        mDelayTime = 2.5f;
    }

    protected virtual void MakeMyInfo() { }

    protected virtual void MakeEnemyInfo() { }
    
    /// <summary>
    /// NGUITools.SetLayer gives the effect the layer of _layerObj, including its children, so that
    /// camera renders it. The effect is then placed at (_x, _y, _z) local to _ParentObj and scaled
    /// by cEffectManager.
    /// </summary>
    GameObject MakeEffect(string Eff_Name, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z) {
        GameObject prefab = cEffectManager.GetEffect(Eff_Name);
        GameObject eff = (GameObject)Instantiate(prefab);

        eff.SetActive(true);

        NGUITools.SetLayer(eff, _layerObj.layer);
        eff.transform.parent = _ParentObj.transform;
        eff.transform.localPosition = new Vector3(_x, _y, _z);
        cEffectManager.SetEffectScale(eff);
        return eff;
    }

    private void SoundStartPVPPlay() {
        ESoundManager.Instance.Play(173, false);
    }

    /// <summary>
    /// Returns 0 when the battle start data has no talent_list. Otherwise it adds up count over the
    /// entries whose talent_info_no maps to talent data in group_name, and skips numbers with no
    /// data. Example: entries (O, count 2), (O, count 3) and (D, count 1) give 5 for O.
    /// </summary>
    protected int GetEnemyTalentPoint(string group_name) {
        if (!((IDictionary)LocalDefine.BattleStartData).Contains("talent_list")) {
            return 0;
        }

        LitJson.JsonData talentList = LocalDefine.BattleStartData["talent_list"];

        int result = 0;
        for (int i = 0; i < talentList.Count; i++) {
            DataFormTalent talentData = GameData.Instance.mTalent.Get((int)talentList[i]["talent_info_no"]);
            if (talentData == null) {
                continue;
            }

            if (talentData.group_name == group_name) {
                result += (int)talentList[i]["count"];
            }
        }

        return result;
    }
}
