/*
 * Runs the cutscene scene. A factory loads the cutscene prefab from an asset bundle and parents
 * it. Awake picks the supporter Spine animation from the lord's battle type. Start restores the
 * fader, registers a skip callback that loads the Lobby and starts a timer that also loads the
 * Lobby. FixedUpdate walks m_cutSceneSoundInfo in order and plays each sound once its start time
 * has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class cCutSceneSoundInfo
{
    /// <summary>
    /// Seconds of accumulated fixed-step time at which the sound plays; entries must be in
    /// ascending order because only the current entry is checked each step.
    /// </summary>
    public float fStartTime;
    public int nSoundIndex;
}

public class cCutSceneManager : SceneManager
{
    public SkeletonAnimation m_supportSpine;
    public cCutSceneSoundInfo[] m_cutSceneSoundInfo;
    static cUISkipEvent.SkipEventDelegate dro;
    /// <summary>
    /// Index of the next entry to play; once it reaches the array length, FixedUpdate stops
    /// counting time.
    /// </summary>
    private int m_nCurrentSound = 0;
    private float m_fPassTime = 0;

    public static cCutSceneManager GetCutSceneManager(GameObject parent)
    {
        cCutSceneManager _this = null;

        GameObject obj_prefab = null;

        AssetBundleOperation abo = AssetBundleManager.Instance.GetAssetBundleOperation( "dropitems" );
        obj_prefab = abo.LoadAssetBundle<GameObject>( "cutscene", ".prefab" );

        _this = ((GameObject)GameObject.Instantiate(obj_prefab)).GetComponent<cCutSceneManager>();
        // Assigning parent keeps the world transform, so localScale is reset to one afterwards.
        _this.transform.parent = parent.transform;
        _this.transform.localScale = Vector3.one;

        return _this;
    }

    public override void Awake()
    {
        base.Awake();

        SetSupporterIndex();
    }

    public override void Start()
    {
        base.Start();

        cFader.restoreColor();

        // Skipping goes straight to the Lobby, the same destination as the timer.
        cUISkipEvent.SkipEventCallback2(string.Empty, ()=> { SceneChanger.LoadLevel("Lobby"); });

        StartCoroutine( WaitTimeNextScene() );
    }

    public override void OnFadeInFinished()
    {
        cChatManager.Instance.ActiveChat( false );
    }

    IEnumerator FadeInWhite()
    {
        cFader.setColor( cFader.EFadeColor.White );
        cFader.FadeOutImmediate();
        // Starts fully faded out in white, then waits for the duration FadeIn returns before
        // restoring the default color.
        yield return new WaitForSeconds( cFader.FadeIn( 1.0f, false ) );
        cFader.restoreColor();

        cUISkipEvent.SkipEventCallback2(string.Empty, () => { SceneChanger.LoadLevel("Lobby"); });
    }

    IEnumerator WaitTimeNextScene()
    {
        // Leaves for the Lobby even if skip is never used, closing the skip UI first.
        yield return new WaitForSeconds( 71.1f );

        cUISkipEvent.Close();
        SceneChanger.LoadLevel( "Lobby" );
    }

    void FixedUpdate()
    {
        // 사운드의 배열만큼 돌았으면 패스
        if( m_cutSceneSoundInfo.Length <= m_nCurrentSound ) return;

        // 지나간 시간 계산
        m_fPassTime += Time.fixedDeltaTime;

        // 사운드의 재생 시작 시간이 되었다면 사운드 재생후 배열의 다음 사운드 대기
        if( m_cutSceneSoundInfo[m_nCurrentSound].fStartTime <= m_fPassTime )
        {
            ESoundManager.Instance.Play( m_cutSceneSoundInfo[m_nCurrentSound].nSoundIndex, false );
            // At most one sound starts per fixed step, so two entries with the same start time
            // play on consecutive steps.
            m_nCurrentSound++;
        }
    }

    void SetSupporterIndex()
    {
        // battle_type 1 and 2 choose their own animations; any other value falls back to "hongok".
        if( GlobalData.Instance.LordInfo.Form.battle_type == 1 )
        {
            m_supportSpine.AnimationName = "chunglin";
        }
        else if (GlobalData.Instance.LordInfo.Form.battle_type == 2)
        {
            m_supportSpine.AnimationName = "nokyoung";
        }
        else
        {
            m_supportSpine.AnimationName = "hongok";
        }
    }
}
