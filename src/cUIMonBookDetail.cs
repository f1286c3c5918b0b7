/*
 * Shows a hero's detail popup with a rotatable 3D model. setData builds a max-level hero from the
 * form and passes it to the hero-info panel and the status graph. It then replaces any previous
 * actor with a new one under mHeroPos and plays its victory animation half a second later. Holding
 * the level buttons sets flags that Update polls, repeating level steps faster the longer the
 * button is held. Each step refreshes the graph from the panel's hero. ClosePopup unloads the
 * actor, destroys the fog effect and then destroys the popup itself.
 */
using UnityEngine;

public class cUIMonBookDetail : PopupRootType
{
    cActor mActor;
    static public int mIndex = 0;
    public Camera mUICamera = null;            //용병의 상세를 백그라운드로 표현할 때 사용하는 UI 카메라.
    public Camera EffectCamera = null;
    cActorManager mActorManager;
    cUserInfo mUserInfo;
    public GameObject mHeroPos;
    public GameObject EffectPos;
    public cUIStatusGraph mStatusGraph;
    cHeroInfo mHero;
    DataFormHero mForm;
    public cUIMonBookDetailHeroInfo mMonBookHeroDetail;
    /// <summary>
    /// Created at most once, in Start, and destroyed in ClosePopup.
    /// </summary>
    GameObject mFogEffect = null;

    bool mbLevUpTouch;
    bool mbLevDownTouch;
    /// <summary>
    /// Grows every frame while a level button is held; a level step fires once it reaches 150.
    /// </summary>
    float mfCheckTime;
    /// <summary>
    /// Goes up by one after each step, and its square is added to mfCheckTime each frame, so
    /// repeats come faster the longer the button is held.
    /// </summary>
    int mFactor = 1;

    public override void Awake()
    {
        // Set ahead of base.Awake, so any use of the flag during the base setup already sees
        // false.
        mbUseDarkBG = false;
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        // The fog only appears if setData supplied a hero before Start ran. The null check stops a
        // second copy from being made; it sits at local (0.20, 0.12, 0) under EffectPos, on the
        // effect camera's layer.
        if( mFogEffect == null &&
            mHero != null )
        {
            mFogEffect = MakeEffect( mHero.getEffectBattleType(), EffectCamera.gameObject, EffectPos, 0.20f, 0.12f, 0.0f );
        }
    }

    public void setData(DataFormHero form)
    {
        mForm = form;
        // The -1 id and the level forced to form.maxLv make the panel and graph open on the hero's
        // max-level stats.
        mHero = new cHeroInfo(-1, form);
        mHero.LevelInfo.Level = form.maxLv;
        mMonBookHeroDetail.setData(mHero);

        mActorManager = cActorManager.Instance;
        mUserInfo = GlobalData.Instance.UserInfo;
        mStatusGraph.SetData(0, mHero);
        if (mHero != null)
        {
            // When setData is called again on an open popup, the old model is destroyed and its
            // resources unloaded before the new one is made, so no stale actor is left behind.
            if (mActor != null && mActor.HeroInfo != null)
            {
                Object.Destroy(mActor.gameObject);
                mActorManager.UnloadActor(mActor.HeroInfo.hero_data, mActor.HeroInfo.CostumeInfo.costume_info_no);
                mActor = null;
            }
            mActor = makeActor(mHero);
            if (mActor != null)
            {
                // Setting transform.parent keeps the world scale and changes the local scale, so
                // the local scale is saved first and restored after reparenting.
                Vector3 tempScale = mActor.transform.localScale;
                mActor.transform.parent = this.mHeroPos.transform;
                mActor.transform.localPosition = Vector3.zero;
                // Turned 180 degrees plus the hero's own offset; for example, an mMonBookRotate of
                // 20 gives a yaw of 200.
                mActor.transform.localEulerAngles = new Vector3(0, 180 + mHero.hero_data.mMonBookRotate, 0);
                mActor.transform.localScale = tempScale;
                NGUITools.SetLayer(mActor.gameObject, mHeroPos.layer);

                GlobalData.TempSetScale(mActor, 1.15f);
                GlobalData.SetHeroDefaultShader(mActor);
                GlobalData.TempSetUseLightProbes(mActor, false);

                // The forwarder sends drags on the model to this popup's OnDrag. The box collider,
                // centred 1 unit up and 1 x 1.6 x 1 in size, gives the touch something to hit.
                UIForwardEvents pStickListener = mActor.gameObject.AddComponent<UIForwardEvents>();
                pStickListener.target = this.gameObject;
                pStickListener.onDrag = true;

                BoxCollider t_boxcollider = mActor.gameObject.AddComponent<BoxCollider>();
                t_boxcollider.center = new Vector3(0f, 1.0f, 0f);
                t_boxcollider.size = new Vector3(1f, 1.6f, 1f);

                Invoke("startAnimation", 0.5f);
            }
        }
    }

    void startAnimation()
    {
        if( mActor != null )
        {
            mActor.Victory( false );
        }
    }

    /// <summary>
    /// Loads the actor's resources synchronously before MakeActor so they are in place. It returns
    /// null if MakeActor yields nothing, and callers must check for that. A non-null actor gets no
    /// battle view and carries the given hero's info.
    /// </summary>
    public static cActor makeActor(cHeroInfo hero)
    {
        cActor _result = null;
        cActorManager actorManager = cActorManager.Instance;
        actorManager.LoadActorImmediately( hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no );
        _result = actorManager.MakeActor( hero.hero_data, hero.BossType, hero.CostumeInfo.costume_info_no, true );
        if (_result != null)
        {
            _result.SetBattleView(null);
            _result.SetActorInfo(hero);
        }
        return _result;
    }

    public void OnDrag(Vector2 delta)
    {
        // Rotates the whole mount point, not the actor, by the horizontal drag delta in degrees,
        // so the model keeps its facing offset relative to the mount.
        this.mHeroPos.transform.Rotate(Vector3.down, delta.x);
    }

    private void doClose()
    {
        ClosePopup();
    }

    public override void ClosePopup()
    {
        base.ClosePopup();
        if (mActor != null)
        {
            // Only the resources are released here; the model's GameObject is left to go away with
            // the popup's own destruction below.
            mActorManager.UnloadActor(mActor.HeroInfo.hero_data, mActor.HeroInfo.CostumeInfo.costume_info_no);
        }

        if( mFogEffect != null )
        {
            Object.Destroy( mFogEffect );
        }

        Object.Destroy( this.gameObject );
    }

    void Update()
    {
        TouchLevUpProcess();
        TouchLevDownProcess();
    }

    /// <summary>
    /// The counter is frame-based. Pressing primes it to 150, so the first step fires on the next
    /// frame and mFactor becomes 2. From then on it adds 4 per frame, so the next step comes after
    /// about 38 frames; at mFactor 3 it adds 9, so about 17 frames.
    /// </summary>
    void TouchLevUpProcess()
    {
        if( mbLevUpTouch == true )
        {
            if( mfCheckTime < 150.0f )
            {
                mfCheckTime += mFactor * mFactor;
            }
            else
            {
                LevelUp();
                mfCheckTime = 0.0f;
                mFactor++;
            }
        }
    }

    /// <summary>
    /// Shares mfCheckTime and mFactor with TouchLevUpProcess, so each press handler resets both.
    /// </summary>
    void TouchLevDownProcess()
    {
        if( mbLevDownTouch == true )
        {
            if( mfCheckTime < 150.0f )
            {
                mfCheckTime += mFactor * mFactor;
            }
            else
            {
                LevelDown();
                mfCheckTime = 0.0f;
                mFactor++;
            }
        }
    }

    /// <summary>
    /// Priming mfCheckTime to 150 makes a single tap step once immediately, and resetting mFactor
    /// restarts the slow cadence.
    /// </summary>
    void doPressLevelUp()
    {
        mbLevUpTouch = true;
        mFactor = 1;
        mfCheckTime = 150.0f;
    }

    void doReleaseLevelUp()
    {
        mbLevUpTouch = false;
    }

    void LevelUp()
    {
        mMonBookHeroDetail.levelUp();

        // The graph is redrawn from the panel's hero after it changes level.
        mStatusGraph.SetData(0, mMonBookHeroDetail.MonBookDetailHeroInfo);
    }

    void doPressLevelDown()
    {
        mbLevDownTouch = true;
        mFactor = 1;
        mfCheckTime = 150.0f;
    }

    void doReleaseLevelDown()
    {
        mbLevDownTouch = false;
    }

    void LevelDown()
    {
        mMonBookHeroDetail.levelDown();

        mStatusGraph.SetData(0, mMonBookHeroDetail.MonBookDetailHeroInfo);
    }

    void doPreview()
    {
        // The hero is handed to the preview scene through static fields, and the preview is marked
        // as opened from the book before the scene loads.
        GlobalData.Instance.CoreType = ECoreType.None;

        cHeroDetail.mHero = mHero;
        cUIHeroPreviewUI.Type_PrePopup = cUIHeroPreviewUI.TYPE_HERO_MONBOOK;
        SceneChanger.LoadLevelPPL("HeroPreview");
    }

    void doHowToGet()
    {
        var popupPrefab = LocalDefine.GetPopupPrefab( "Popup_MonBookHeroGetInfo" );
        // Parented under mUICamera and put on the panel's layer, so the sub-popup renders with
        // this detail view.
        var popupObj = NGUITools.AddChild( this.mUICamera.gameObject, popupPrefab );
        NGUITools.SetLayer( popupObj, mMonBookHeroDetail.gameObject.layer );
        var getInfoPopup = popupObj.GetComponent<cMonBookHeroGetInfoPopup>();
        getInfoPopup.setDataWithHeroReferenceInfoNo(mHero.ReferenceheroInfoNo);
        getInfoPopup.ShowDetailButton( false );
    }

    void doEvolutionInfo()
    {
        // An evo of 0 means the form has no evolution entry. In that case a notice is shown and
        // moved under mUICamera on the panel's layer.
        if (mForm.evo == 0)
        {
            // 데이터가 없습니다.
            Popup popup = Popup.Show( DataString.Get( "POPUP_HAS_NOT_EVOLUTION_INFO" ) );
            NGUITools.AddChild( this.mUICamera.gameObject, popup.gameObject );
            NGUITools.SetLayer( popup.gameObject, mMonBookHeroDetail.gameObject.layer );
        }
        else
        {
            var popupPrefab = LocalDefine.GetPopupPrefab("Popup_MonBookHeroEvolution");
            // Instantiated at scene root without a parent or layer change, unlike the other
            // sub-popups here.
            var popupObj = Object.Instantiate(popupPrefab) as GameObject;
            var popup = popupObj.GetComponent<cUIMonBookHeroEvolution>();
            popup.setData(mForm);

        }
    }

    public void doShowHeroBoard()
    {
        Util.ShowHeroBoard( mHero.hero_data );
    }

    GameObject MakeEffect(string Eff_Name, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z)
    {
        GameObject load_effect = cEffectManager.GetEffect(Eff_Name);
        // Clones the effect manager's template, so the template itself is never moved or
        // activated.
        GameObject temp_effect = Object.Instantiate(load_effect) as GameObject;
        temp_effect.SetActive(true);
        NGUITools.SetLayer(temp_effect, _layerObj.layer);
        temp_effect.transform.parent = _ParentObj.transform;
        temp_effect.transform.localPosition = new Vector3(_x, _y, _z);
        return temp_effect;
    }

    protected override void onResume()
    {
        base.onResume();

        // Turns chat back on whenever this popup resumes.
        cChatManager.Instance.ActiveChat( true );
    }
}
