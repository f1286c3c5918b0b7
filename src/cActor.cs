using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour that is also a subject for its own observers (IActor) and an observer of its
/// cHeroInfo (IObserver). It receives cast-state, HP and ballista-count notifications through
/// UpdateSubject. It keeps two separate subjects: mSubject for general observers and
/// mAnimationSubject only for clip changes. Most public entry points return at once when the
/// GameObject is inactive, so a hidden actor ignores animation requests.
/// </summary>
public class cActor : MonoBehaviour, IActor, IObserver
{
                                /// <summary>
                                /// Clip names used as keys into the Animation component, the
                                /// animation event table and the motion camera table. Renaming one
                                /// means the clip keys passed to SetAnimations and the event data
                                /// must use the new name too. Otherwise GetClip returns null and
                                /// PlayAnimation stops early.
                                /// </summary>
                                public const string ANIM_CRITICAL_ATK = "critical_atk";
                                public const string ANIM_DEAD = "dead";
                                public const string ANIM_EVADE = "evade";
                                public const string ANIM_HIT = "hit";
                                public const string ANIM_IDLE = "idle";
                                public const string ANIM_IDLE_SPECIAL = "idle_special";
                                public const string ANIM_NORMAL_ATK = "normal_atk";
                                public const string ANIM_RUN = "run";
                                public const string ANIM_SKILL1 = "skill1";
                                public const string ANIM_SKILL2 = "skill2";
                                public const string ANIM_TIRED = "tired";
                                public const string ANIM_VICTORY = "victory";
                                public const string ANIM_SKILL_CAST = "casting";
                                public const string ANIM_STUN_HIT = "stun_hit";
                                public const string ANIM_STUN_IDLE = "stun_idle";
                                public const string ANIM_STUN_END = "stun_end";
                                public const string ANIM_FEAR = "fear";
                                public const string ANIM_APPEAR = "appear";
                                public const string ANIM_REAPPEAR = "reappear";
                                public const string ANIM_SCENE_START = "scene_start";
                                public const string ANIM_JOY = "joy";
                                public const string ANIM_SCARE = "scare";
                                public const string ANIM_SORROW = "sorrow";
                                public const string ANIM_TALK_NORMAL = "normal";
                                public const string ANIM_SHY = "shy";
                                public const string ANIM_SNEER = "sneer";
                                public const string ANIM_ANGER = "anger";
                                public const string ANIM_IRRITATION = "irritation";
                                public const string ANIM_SIGH = "sigh";
                                public const string ANIM_FATIGUED = "fatigued";
                                public const string ANIM_SORRY = "sorry";
                                
                                /// <summary>
                                /// Blend lengths are counted in frames and turned into seconds by
                                /// dividing by DEFAULT_FRAME_RATE: 5/30 ≈ 0.167 s for ordinary
                                /// actors, 15/30 = 0.5 s for huge bosses. The result is the
                                /// cross-fade of the queued follow-up clip. NextAnimation also
                                /// subtracts it from the start time, so the blend finishes as the
                                /// current clip ends.
                                /// </summary>
                                const int DEFAULT_BLEND_FRAME = 5;
                                const int BOSS_BLEND_FRAME = 15;
                                const int DEFAULT_FRAME_RATE = 30;
                                
                                /// <summary>
                                /// Names of the helper GameObjects that MakeFreezeBone creates
                                /// under the actor. GetBone resolves these names from the cached
                                /// transforms instead of searching the hierarchy. Effects that must
                                /// follow the body, such as the spine hit burst or the footstep
                                /// aura, are parented to these helpers.
                                /// </summary>
                                public const string FREEZE_BONE_BIP = "Freeze Bip01";
                                public const string FREEZE_BONE_SPINE = "Freeze Bip01 Spine1";
                                public const string FREEZE_BONE_FOOTSTEP = "Freeze Bip01 Footsteps";
                                public const string FREEZE_BONE_HEADNUB = "Freeze Bip01 HeadNub";
                                public const string FREEZE_BONE_BOTTOM = "Freeze Bip01 Bottom";
                                
                                /// <summary>
                                /// Chooses which branch every animation request takes. Only
                                /// HugeBoss is tested in this class; every other value takes the
                                /// Normal path, so a non-huge boss animates like an ordinary hero.
                                /// </summary>
                                public cHeroInfo.EBossType BossType = cHeroInfo.EBossType.None;
                                
                                public delegate void TutoVictoryDelegate();
                                /// <summary>
                                /// One-shot callback. It runs at the end of the next PlayAnimation
                                /// call that finds its clip, whatever clip that is, and is then
                                /// cleared, so it fires at most once per assignment.
                                /// </summary>
                                public TutoVictoryDelegate OnVictoryFinished = null;
                                
                                /// <summary>
                                /// Stays true until Start runs. While it is true, PlayAnimation
                                /// uses a hard Play instead of CrossFade, so clips started during
                                /// setup (Init calls Idle) snap into place instead of blending from
                                /// the bind pose.
                                /// </summary>
                                bool mIsFirstAnimation = true;
                                
                                /// <summary>
                                /// Reused notification object. PlayAnimation creates it on the
                                /// first clip and afterwards only renames it with SetAnim, so
                                /// observers receive the same instance every time and should not
                                /// keep it expecting its value to stay fixed.
                                /// </summary>
                                cActorAnimationChange mAnimationParam = null;
                                
                                /// <summary>
                                /// Subject for clip-change notifications only. Awake attaches the
                                /// special idle manager here, separate from the general mSubject
                                /// used by AddObserver.
                                /// </summary>
                                cSubject mAnimationSubject = null;
                                
                                /// <summary>
                                /// The pending follow-up transition and the Time.time at which it
                                /// should start. UpdateAnimation tests only mNextTransition, so a
                                /// null transition means nothing is queued whatever
                                /// mNextAnimationTime holds; -1 is just the reset value.
                                /// </summary>
                                cActorAnimationTransition mNextTransition = null;
                                float				mNextAnimationTime = -1.0f;
                                
                                /////////////////////
                                // IActorInterface //
                                cSubject mSubject ;
                                
                                // view
                                public cBattleView View = null;
                                
                                // info
                                public cHeroInfo HeroInfo = null;
                                
                                // state
                                public bool					IsActorAttackFinished = true;
                                
                                // cast effect
                                public GameObject CastEffect = null;
                                
                                // upgrade effect
                                public GameObject UpgradeEffect = null;
                                
                                // animation
                                public cActorAnimationTransition	CurrentTransition = null;
                                
                                // actor
                                public GameObject		ActorObject			= null;
                                /// <summary>
                                /// Filled by Init from ActorObject's children. The shader methods,
                                /// SetEnable, Die, MakeShadow and MakeCollider all read this array
                                /// and expect it to be set before they run.
                                /// </summary>
                                public Renderer[]		ActorRenderers			= null;
                                
                                // ui
                                public cUIActorUI	ActorUI					= null;
                                /// <summary>
                                /// ActorUIObject is the instantiated UI root and ActorUI is its
                                /// cUIActorUI component. MakeUI sets both and RemoveUI clears both,
                                /// so they are either both null or both set.
                                /// </summary>
                                public GameObject	ActorUIObject			= null;
                                public GameObject	ShadowObject			= null;
                                
                                /// <summary>
                                /// Pooled step-dust effect. It is created on the first Run or Tired
                                /// with events and reused afterwards. RunAnimationEvent schedules
                                /// it to hide 0.2 s later, and addEffectStepDust cancels that and
                                /// shows it again.
                                /// </summary>
                                public GameObject mStepDustObject = null;
                                
                                // freeze bone
                                public Transform FreezeBip = null;
                                public Transform FreezeSpine = null;
                                public Transform FreezeFootstep = null;
                                public Transform FreezeHeadnub = null;
                                public Transform FreezeBottom = null;
                                
                                
                                public GameObject AimEffect = null;                                // 조준등 효과
                                
                                /////////////////////
                                // for operation
                                
                                // 특수 대기 동작 체크
                                cActorSpecialIdleManager mSpecialIdleManager = null;
                                /////////////////////
                                
                                int			mShaderSetNo		= 0;
                                
                                /// <summary>
                                /// Static, so the shadow prefab is loaded from resources once and
                                /// shared by every actor instance.
                                /// </summary>
                                static GameObject	gShadowPrefab		= null;
                                
                                /// <summary>
                                /// Clips that restart from their first frame when requested again
                                /// instead of cross-fading. A second hit, evade or attack in a row
                                /// therefore shows as a fresh motion even when the same clip is
                                /// still playing.
                                /// </summary>
                                string[]		mStopAndGoAnim		= new string[] { ANIM_HIT, ANIM_EVADE, ANIM_NORMAL_ATK, ANIM_CRITICAL_ATK };
                                
                                /// <summary>
                                /// Fallback rim colour for SetHeroBattleShader, used when no battle
                                /// view is set to supply per-map colours.
                                /// </summary>
                                Color			default_rim_color	= new Color(0.7f, 0.7f, 0.7f, 0.6f );
                                
                                /// <summary>
                                /// Effects attached by AddEffect and RunEffect, keyed by the
                                /// additive's AdditiveInfoNo as a string. At most one effect per
                                /// additive info number is tracked; attaching another releases the
                                /// old one to the pool first.
                                /// </summary>
                                Dictionary<string, GameObject>	mEffectDict = new Dictionary<string, GameObject>();

                                /// <summary>
                                /// Pooled selection marker and focus ring. Each Remove method
                                /// returns its object to the pool and clears its field, so a second
                                /// Remove call does nothing.
                                /// </summary>
                                GameObject		mFocusSelectObject	= null;
                                GameObject		mFocusingObject		= null;

                                public static string mStrLog = string.Empty;

                                // -------------------------------------------------------------
                                // -------------------------------------------------------------
                                public cActor()
                                {
                                                // Both subjects are created in the constructor, not
                                                // in Awake, so observers can be attached as soon as
                                                // the component exists. mNextAnimationTime starts at
                                                // -1 with no queued transition.
                                                mSubject = new cSubject();
                                                
                                                IsActorAttackFinished = true;

                                                mAnimationSubject = new cSubject();

                                                // 에니메이션 동작 처리 시간
                                                mNextAnimationTime = -1;
                                }
                                
                                /// <summary>
                                /// Animation observers receive the cActorAnimationChange that
                                /// PlayAnimation sends after every successful clip change, carrying
                                /// the resolved clip name.
                                /// </summary>
                                public void AddAnimationObserver( IObserver observer )
                                {
                                                mAnimationSubject.Attach( observer );
                                }
                                
                                public void RemoveAnimationObserver( IObserver observer )
                                {
                                                mAnimationSubject.Deatch( observer );
                                }
                                
                                public void NotifyAnimation( cSubjectParam param )
                                {
                                                mAnimationSubject.Notify( param );
                                }
                                
                                /// <summary>
                                /// Called every frame from Update. When a transition is queued and
                                /// its start time has come, the transition is played. PlayAnimation
                                /// already clears the queue, and InitNextAnimation clears it once
                                /// more afterwards.
                                /// </summary>
                                void UpdateAnimation()
                                {
                                                if ( mNextTransition == null )
                                                {
                                                                return;
                                                }
                                                
                                                // Example: an attack clip of 1.2 s started at
                                                // Time.time 10 with an idle follow-up blended over
                                                // 5/30 s gets a start time of 10 + 1.2 − 0.167 ≈
                                                // 11.03. Idle begins its cross-fade just as the
                                                // attack is about to finish.
                                                if ( Time.time >= mNextAnimationTime )
                                                {
                                                                PlayAnimation( mNextTransition );
                                                                InitNextAnimation();
                                                }
                                }
                                
                                /// <summary>
                                /// Resets both halves of the queue. Callers rely on the null
                                /// transition, not on the time, to mean that nothing is pending.
                                /// </summary>
                                private void InitNextAnimation()
                                {
                                                // 에니메이션 전달 처리 초기화
                                                mNextAnimationTime = -1;
                                                mNextTransition = null;
                                }
        
                                // **  영웅별 스킬2 연출 에니메이션이 분리되어 있어서 이 작업으로 분리된 에니메이션이 재생되도록 만든다.
                                // **  예) 호타루(스킬2) -> casting_1, casting_2, casting_3 으로 분기 됨.
                                string GetClipAnimName( string original_clip_name )
                                {
                                                // Only clip names that contain "skill" can be
                                                // remapped. Other names, and any actor without hero
                                                // info, are returned unchanged, so this is cheap for
                                                // idle, hit and similar clips.
                                                if ( original_clip_name.Contains("skill") == false ) { return original_clip_name; }
                                                if ( HeroInfo == null ) { return original_clip_name; }
                                                
                                                // 예외 처리
                                                switch (HeroInfo.hero_info_no)
                                                {
                                                                // For hero info number 900004, a skill2 request
                                                                // becomes "skill2_N" when
                                                                // cExtraTimeBehaviour900004_1.GetSkillIndex reports
                                                                // N above zero: index 2 gives "skill2_2". An index
                                                                // of zero or below keeps the plain name. Every other
                                                                // hero number falls through to the unchanged name.
                                                                case(900004):
                                                                {
                                                                                if(original_clip_name.Contains(ANIM_SKILL2))
                                                                                {
                                                                                                int casting_idx = cExtraTimeBehaviour900004_1.GetSkillIndex();
                                                                                                if(casting_idx > 0)
                                                                                                {
                                                                                                                return string.Format ("{0}_{1}",original_clip_name,casting_idx);
                                                                                                }
                                                                                }
                                                                                return original_clip_name;
                                                                }
                                                }
                                                return original_clip_name;
                                }
                                
                                /// <summary>
                                /// The playback step that every animation request ends in. It
                                /// cancels a pending dead-actor hide and records the transition. In
                                /// battle it lets hero state override idle clips. It clears any
                                /// queued follow-up, resolves the clip name, then plays, restarts
                                /// or cross-fades the clip. Finally it sets the wrap mode and
                                /// notifies animation observers and the motion camera. A caller
                                /// that wants a follow-up must call NextAnimation after this,
                                /// because this call empties the queue.
                                /// </summary>
                                public void PlayAnimation( cActorAnimationTransition transition )
                                {
                                                // 이미 예약된 걸 시행 후, 이벤트 삭제 함수 발동으로 초기화 한다.
                                                CancelInvoke("DeadActorHide");
                                                // 초기화 끝
                                                
                                                // info에 의한 처리
                                                CurrentTransition = transition;
                                                
                                                // State-based substitution only happens when hero
                                                // info exists and the scene is a battle scene. It
                                                // rewrites ClipName before the name is resolved
                                                // below, so outside battle a tired or casting hero
                                                // still shows plain idle.
                                                if ( HeroInfo != null && GameInfo.isBattleScene == true )
                                                {
                                                                if ( BossType == cHeroInfo.EBossType.HugeBoss )
                                                                {
                                                                                PlayAnimationCheckHugeBoss();
                                                                }
                                                                else
                                                                {
                                                                                PlayAnimationCheckNormal();
                                                                }
                                                }
                                                
                                                // Clearing here means any new request cancels a
                                                // follow-up queued for the clip it replaces. The new
                                                // clip is never cut short by the old idle return.
                                                InitNextAnimation();

                                                // ClipName and AnimationName are both overwritten
                                                // with the resolved name. CurrentAnimName and
                                                // CurrentClipName therefore report the substituted
                                                // or indexed name, for example "tired" when idle was
                                                // asked for a tired hero, or "skill2_2" for an
                                                // indexed skill.
                                                string clip_name = GetClipAnimName(CurrentTransition.ClipName);
                                                CurrentTransition.ClipName			= clip_name;
                                                CurrentTransition.AnimationName	= clip_name;
                                                
                                                // The resolved name must exist as a clip on this
                                                // component. If it does not, the method stops here:
                                                // the component's default clip becomes null and
                                                // CurrentTransition already holds the new
                                                // transition, while the previous clip keeps playing.
                                                // Observers are not notified and OnVictoryFinished
                                                // stays pending.
                                                GetComponent<Animation>().clip	= GetComponent<Animation>().GetClip( clip_name );
                                                
                                                if( GetComponent<Animation>().clip == null )
                                                {
                                                                // 영웅에 애니메이션 파일이 없다.
                                                                return;
                                                }
                                                
                                                // A normalized time above zero starts the clip
                                                // part-way through. Die passes 1.0 when a renderer
                                                // is already hidden, so the death pose is reached at
                                                // once.
                                                GetComponent<Animation>()[ clip_name ].normalizedTime = CurrentTransition.NormalizedTime;
                                                
                                                // 독자적 에니메이션 처리는 고려안함.
                                                if ( CurrentTransition.NormalizedTime > 0.0f )
                                                {
                                                                // Resuming from a set position uses a hard Play, so
                                                                // no cross-fade is blended in from the previous
                                                                // pose.
                                                                GetComponent<Animation>().Play( clip_name );
                                                }
                                                // 연타형.
                                                else if ( IsStopAndGoAnimation( clip_name ) )
                                                {
                                                                // Stop before Play makes a repeated hit, evade or
                                                                // attack restart from frame 0, even when the same
                                                                // clip is already playing and would otherwise just
                                                                // continue.
                                                                GetComponent<Animation>().Stop();
                                                                GetComponent<Animation>().Play( clip_name );
                                                }
                                                // 기존 처리
                                                else if ( transition.CrossFadeValue == 0.0f || mIsFirstAnimation == true )
                                                {
                                                                // A cross-fade of 0, or a call before Start, gives a
                                                                // hard switch. Skill, appear, hit and custom motions
                                                                // pass 0 for this reason.
                                                                GetComponent<Animation>().Play( clip_name );
                                                }
                                                else
                                                {
                                                                // Otherwise the clip blends in over CrossFadeValue
                                                                // seconds; most requests in this class pass 0.1 s.
                                                                GetComponent<Animation>().CrossFade( clip_name, transition.CrossFadeValue );
                                                }
                                                
                                                // Looping clips such as idle, run, tired and the
                                                // emotion clips repeat. Other clips stop on their
                                                // last frame until the queued follow-up takes over.
                                                GetComponent<Animation>().wrapMode = CurrentTransition.IsLoop == true ? WrapMode.Loop : WrapMode.Once;
                                                
                                                // 기타 기능
                                                if ( mAnimationParam == null )
                                                {
                                                                // Observers get the resolved name, so the special
                                                                // idle manager sees substitutions such as casting or
                                                                // tired rather than the requested idle.
                                                                mAnimationParam = new cActorAnimationChange( clip_name );
                                                }
                                                else
                                                {
                                                                mAnimationParam.SetAnim( clip_name );
                                                }
                                                
                                                NotifyAnimation( mAnimationParam );
                                                
                                                if( View != null )
                                                {
                                                                // Looks up a camera motion for this hero's reference
                                                                // number and the resolved clip. HeroInfo is read
                                                                // here whenever View is set. The camera only runs
                                                                // when the data table has an entry for that pair.
                                                                DataFormMotionCamera data = GameData.Instance.mMotionCamera.Get(HeroInfo.ReferenceheroInfoNo, clip_name);
                                                                if( data != null )
                                                                {
                                                                                View.AnimationManager.PlayWithCustomActor(data.camera_reference_id, this);
                                                                }
                                                }
                                                
                                                // The delegate is cleared after its single call, so
                                                // later clips do not trigger it again.
                                                if (OnVictoryFinished != null)
                                                {
                                                                OnVictoryFinished();
                                                                OnVictoryFinished = null;
                                                }
                                }
                                
                                /// <summary>
                                /// Queues a follow-up instead of playing it. The start time is now,
                                /// plus the length of the clip recorded in CurrentTransition, minus
                                /// the follow-up's cross-fade. The call must therefore come after
                                /// the PlayAnimation it follows. A later queue call replaces an
                                /// earlier one, and actors inactive in the hierarchy queue nothing.
                                /// </summary>
                                public void NextAnimation( cActorAnimationTransition transition )
                                {
                                                if ( gameObject.activeInHierarchy == false )
                                                {
                                                                return;
                                                }
                                                float ratio = transition.CrossFadeValue;
                                                // If the current clip is missing, its length counts
                                                // as 0, so the start time is up to one cross-fade in
                                                // the past and the follow-up begins on the next
                                                // Update.
                                                mNextAnimationTime = Time.time + GetCurrentAnimationTime() - ratio;
                                                mNextTransition = transition;
                                }
                                
                                /// <summary>
                                /// Coroutine form of the same timing: it waits the current clip's
                                /// length minus the cross-fade, then plays. Unlike the queue, a
                                /// later PlayAnimation does not cancel it.
                                /// </summary>
                                IEnumerator nextAnimation( cActorAnimationTransition transition )
                                {
                                                float ratio = transition.CrossFadeValue;
                                                
                                                yield return new WaitForSeconds( GetCurrentAnimationTime() - ratio );
                                                
                                                PlayAnimation( transition );
                                }
                                
                                /////////////////////
                                /////////////////////
                                // 일반형 캐릭터일때 처리
                                ////////
                                void PlayAnimationCheckNormal()
                                {
                                                // 특수 대기 모션에 대한 처리.
                                                if( CurrentTransition.ClipName == ANIM_IDLE || CurrentTransition.ClipName == ANIM_IDLE_SPECIAL )
                                                {
                                                                // 캐스팅형은 대기모션 대신 캐스팅 모션처리
                                                                if( HeroInfo.State == cHeroInfo.EHeroState.Cast )
                                                                {
                                                                                // Normal actors in battle asked for idle or special
                                                                                // idle show the casting clip while casting, and
                                                                                // tired while stunned or tired. Casting is checked
                                                                                // first, so it wins when several flags are set.
                                                                                CurrentTransition.ClipName = ANIM_SKILL_CAST;
                                                                }
                                                                else if( HeroInfo.IsStun == true )
                                                                {
                                                                                CurrentTransition.ClipName = ANIM_TIRED;
                                                                }
                                                                else if( HeroInfo.IsTired == true )
                                                                {
                                                                                CurrentTransition.ClipName = ANIM_TIRED;
                                                                }
                                                }
                                }
                                
                                /////
                                void PlayAnimationCheckHugeBoss()
                                {
                                                // 보스몹의 대기모션은 다른 특수 대기 모션을 넣지 않으므로 조건을 뺀다.
                                                if( CurrentTransition.ClipName == ANIM_IDLE || CurrentTransition.ClipName == ANIM_IDLE_SPECIAL )
                                                {
                                                                // Huge bosses in battle swap idle for tired first,
                                                                // then for fear during fury. There is no casting or
                                                                // stun check on this path.
                                                                if( HeroInfo.IsTired == true )
                                                                {
                                                                                CurrentTransition.ClipName = ANIM_TIRED;
                                                                }
                                                                else if ( HeroInfo.IsBossFury == true )
                                                                {
                                                                                CurrentTransition.ClipName = ANIM_FEAR;
                                                                }
                                                }
                                }
                                
                                /// <summary>
                                /// Entry point for the resting pose. Huge bosses always get idle.
                                /// Other actors use the idle clip if the model has one, and fall
                                /// back to the talk clip otherwise, so a conversation-only model
                                /// still gets a pose. With neither clip nothing is played and the
                                /// current clip continues.
                                /// </summary>
                                public void Idle( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                IdleHugeBoss( isIncludeEvent );
                                                }
                                                else
                                                {
                                                                if(hasIdle())
                                                                {
                                                                                IdleNormal( isIncludeEvent );
                                                                }
                                                                else if(hasTalkNormal())
                                                                {
                                                                                TalkNormal(isIncludeEvent);
                                                                }
                                                }
                                }

                                /// <summary>
                                /// Special idle plays once and is followed by regular idle through
                                /// the queue, with a blend that depends on boss type.
                                /// </summary>
                                public void IdleSpecial( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                IdleSpecialHugeBoss( isIncludeEvent );
                                                }
                                                else
                                                {
                                                                IdleSpecialNormal( isIncludeEvent );
                                                }
                                }
                                
                                /// <summary>
                                /// isCri picks the critical clip over the normal attack. Both
                                /// branches queue idle afterwards and count hit events, which sets
                                /// how many blows the target's Damaged path waits for.
                                /// </summary>
                                public void Attack( bool isCri, bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                AttackHugeBoss( isCri, isIncludeEvent );
                                                }
                                                else
                                                {
                                                                AttackNormal( isCri, isIncludeEvent );
                                                }
                                }
                                
                                /// <summary>
                                /// Defaults to no event processing, unlike the other entry points,
                                /// so by default it only plays the normal attack motion and queues
                                /// idle.
                                /// </summary>
                                public void AttackNormalNoCri( bool isIncludeEvent = false )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                AttackNormal( false, isIncludeEvent );
                                }
                                
                                /// <summary>
                                /// Huge bosses have no evade motion, so their branch does nothing
                                /// and the current clip continues.
                                /// </summary>
                                public void Evade( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                EvadeHugeBoss( isIncludeEvent );
                                                }
                                                else
                                                {
                                                                EvadeNormal( isIncludeEvent );
                                                }
                                }
                                
                                /// <summary>
                                /// Only active skills trigger a motion. Slot 1 maps to Skill1 and
                                /// any other slot number to Skill2; other skill types are ignored.
                                /// </summary>
                                public void SkillAttack( cHeroSkill skill, bool isIncludeEvent = true, bool isCameraAction = false )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                switch( skill.SkillType )
                                                {
                                                case cHeroSkill.EType.ActiveSkill:
                                                                if( skill.SlotNo == 1 )
                                                                {
                                                                                Skill1( isIncludeEvent, isCameraAction );
                                                                }
                                                                else
                                                                {
                                                                                Skill2( isIncludeEvent, isCameraAction );
                                                                }
                                                                break;
                                                }
                                }
                                
                                /// <summary>
                                /// Run loops and, when events are included, also shows the
                                /// step-dust effect. Huge bosses have no run motion.
                                /// </summary>
                                public void Run( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                RunHugeBoss( isIncludeEvent );
                                                }
                                                else
                                                {
                                                                RunNormal( isIncludeEvent );
                                                }
                                }
                                
                                /// <summary>
                                /// Tired loops; both branches also show step dust when events are
                                /// included.
                                /// </summary>
                                public void Tired( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                TiredHugeBoss( isIncludeEvent );
                                                }
                                                else
                                                {
                                                                TiredNormal( isIncludeEvent );
                                                }
                                }
                                
                                /// <summary>
                                /// Damaged does not always play a hit. The Normal branch can turn
                                /// into death or be skipped during attacks and simulations. The
                                /// boss branch only switches between tired and fear.
                                /// </summary>
                                public void Damaged( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                DamagedHugeBoss( isIncludeEvent );
                                                }
                                                else
                                                {
                                                                DamagedNormal( isIncludeEvent );
                                                }
                                }
                                
                                /// <summary>
                                /// Death entry point with three guards. Inactive actors are
                                /// ignored. An actor with any disabled renderer jumps straight to
                                /// the end of the death clip. An actor whose current component clip
                                /// is already the dead clip is left alone, so repeated kills do not
                                /// restart the fall.
                                /// </summary>
                                public void Die( bool isIncludeEvent = true, bool isHideActor = true, float normalized_time = 0.0f )
                                {
                                                if ( gameObject.activeSelf == false )
                                                {
                                                                return;
                                                }
                                                
                                                // One disabled renderer is enough. A normalized time
                                                // of 1.0 makes PlayAnimation start the dead clip at
                                                // its last frame, so a hidden actor does not play
                                                // the fall.
                                                for ( int i = 0 ; i < ActorRenderers.Length ; ++i )
                                                {
                                                                if ( ActorRenderers[i].enabled == false )
                                                                {
                                                                                normalized_time = 1.0f;
                                                                                break;
                                                                }
                                                }
                                                
                                                // Compares the Animation component's current clip,
                                                // not CurrentTransition, so a death started by any
                                                // path blocks a second one.
                                                if (GetComponent<Animation>().clip != null && GetComponent<Animation>().clip.name == ANIM_DEAD)
                                                {
                                                                return;
                                                }
                                                
                                                // Only the Normal path can schedule the hide that
                                                // follows death; huge bosses stay visible in their
                                                // dead pose.
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                DieHugeBoss( isIncludeEvent, normalized_time );
                                                }
                                                else
                                                {
                                                                DieNormal( isIncludeEvent, isHideActor, normalized_time );
                                                }
                                }
                                
                                /// <summary>
                                /// isCameraAction asks the skill method to hand the view to the
                                /// skill camera for the length of the skill clip.
                                /// </summary>
                                public void Skill1( bool isIncludeEvent = true, bool isCameraAction = false )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                Skill1HugeBoss( isIncludeEvent, isCameraAction );
                                                }
                                                else
                                                {
                                                                Skill1Normal( isIncludeEvent, isCameraAction );
                                                }
                                }
                                
                                /// <summary>
                                /// Skill2 may play an indexed clip chosen by GetClipAnimName, and
                                /// both branches honour isCameraAction.
                                /// </summary>
                                public void Skill2( bool isIncludeEvent = true, bool isCameraAction = false )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                Skill2HugeBoss( isIncludeEvent, isCameraAction );
                                                }
                                                else
                                                {
                                                                Skill2Normal( isIncludeEvent, isCameraAction );
                                                }
                                }
                                
                                /// <summary>
                                /// Victory plays once and returns to idle. VictoryLoop instead
                                /// keeps the victory clip looping and queues nothing.
                                /// </summary>
                                public void Victory( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                VictoryHugeBoss( isIncludeEvent );
                                                }
                                                else
                                                {
                                                                VictoryNormal( isIncludeEvent );
                                                }
                                }
                                
                                /// <summary>
                                /// Has no boss branch: huge bosses and other actors loop the same
                                /// victory clip.
                                /// </summary>
                                public void VictoryLoop( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                VictoryLooping( isIncludeEvent );
                                }
                                
                                /// <summary>
                                /// Stun hit, fear, stun end, appear, reappear and scene start have
                                /// motions only for huge bosses. Their Normal branches do nothing,
                                /// so ordinary actors keep their current clip.
                                /// </summary>
                                public void StunHit( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                StunHitHugeBoss( isIncludeEvent );
                                                }
                                                else
                                                {
                                                                StunHitNormal( isIncludeEvent );
                                                }
                                }
                                
                                public void Fear( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                FearHugeBoss( isIncludeEvent );
                                                }
                                                else
                                                {
                                                                FearNormal( isIncludeEvent );
                                                }
                                }
                                
                                /// <summary>
                                /// The emotion requests from here down to Sorry are only honoured
                                /// for support heroes, decided by HeroInfo.IsSupport, and HeroInfo
                                /// must be set. Each one loops with a 0.1 s blend, queues nothing,
                                /// and runs events without counting hits.
                                /// </summary>
                                public void Joy( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }

                                                if (HeroInfo.IsSupport())
                                                {
                                                    // The transition arguments are the clip name, the
                                                    // animation name, the loop flag, the cross-fade in
                                                    // seconds and the start normalized time, matching
                                                    // the fields PlayAnimation reads.
                                                    cActorAnimationTransition transition = new cActorAnimationTransition(ANIM_JOY, ANIM_JOY, true, 0.1f, 0f);
                                                    PlayAnimation(transition);
                                                    if (isIncludeEvent == true)
                                                    {
                                                        RunAnimationEvent(false);
                                                    }
                                                }
                                }

                                public void Scare(bool isIncludeEvent = true)
                                {
                                    if (gameObject.activeSelf == false) { return; }

                                    if (HeroInfo.IsSupport())
                                    {
                                        cActorAnimationTransition transition = new cActorAnimationTransition(ANIM_SCARE, ANIM_SCARE, true, 0.1f, 0f);
                                        PlayAnimation(transition);
                                        if (isIncludeEvent == true)
                                        {
                                            RunAnimationEvent(false);
                                        }
                                    }
                                }

                                public void Sorrow(bool isIncludeEvent = true)
                                {
                                    if (gameObject.activeSelf == false) { return; }

                                    if (HeroInfo.IsSupport())
                                    {
                                        cActorAnimationTransition transition = new cActorAnimationTransition(ANIM_SORROW, ANIM_SORROW, true, 0.1f, 0f);
                                        PlayAnimation(transition);
                                        if (isIncludeEvent == true)
                                        {
                                            RunAnimationEvent(false);
                                        }
                                    }
                                }

                                /// <summary>
                                /// Plays the looping talk clip if the model has one. It is also
                                /// Idle's fallback for models without an idle clip, and it does not
                                /// need a support hero.
                                /// </summary>
                                public void TalkNormal(bool isIncludeEvent = true)
                                {
                                    if (gameObject.activeSelf == false) { return; }
                                    if (hasTalkNormal())
                                    {
                                        cActorAnimationTransition transition = new cActorAnimationTransition(ANIM_TALK_NORMAL, ANIM_TALK_NORMAL, true, 0.1f, 0f);
                                        PlayAnimation(transition);
                                        if (isIncludeEvent == true)
                                        {
                                            RunAnimationEvent(false);
                                        }
                                    }
                                }

                                /// <summary>
                                /// Both checks ask the Animation component directly, so they
                                /// reflect the clips on the model and any clips added through
                                /// SetAnimations.
                                /// </summary>
                                public bool hasTalkNormal()
                                {
                                    return GetComponent<Animation>().GetClip(ANIM_TALK_NORMAL) != null ? true : false;
                                }

                                public bool hasIdle()
                                {
                                    return GetComponent<Animation>().GetClip(ANIM_IDLE) != null ? true : false;
                                }

                                public void Shy(bool isIncludeEvent = true)
                                {
                                    if (gameObject.activeSelf == false) { return; }

                                    if (HeroInfo.IsSupport())
                                    {
                                        cActorAnimationTransition transition = new cActorAnimationTransition(ANIM_SHY, ANIM_SHY, true, 0.1f, 0f);
                                        PlayAnimation(transition);
                                        if (isIncludeEvent == true)
                                        {
                                            RunAnimationEvent(false);
                                        }
                                    }
                                }

                                public void Sneer(bool isIncludeEvent = true)
                                {
                                    if (gameObject.activeSelf == false) { return; }

                                    if (HeroInfo.IsSupport())
                                    {
                                        cActorAnimationTransition transition = new cActorAnimationTransition(ANIM_SNEER, ANIM_SNEER, true, 0.1f, 0f);
                                        PlayAnimation(transition);
                                        if (isIncludeEvent == true)
                                        {
                                            RunAnimationEvent(false);
                                        }
                                    }
                                }

                                public void Anger(bool isIncludeEvent = true)
                                {
                                    if (gameObject.activeSelf == false) { return; }

                                    if (HeroInfo.IsSupport())
                                    {
                                        cActorAnimationTransition transition = new cActorAnimationTransition(ANIM_ANGER, ANIM_ANGER, true, 0.1f, 0f);
                                        PlayAnimation(transition);
                                        if (isIncludeEvent == true)
                                        {
                                            RunAnimationEvent(false);
                                        }
                                    }
                                }

                                public void Irritation(bool isIncludeEvent = true)
                                {
                                    if (gameObject.activeSelf == false) { return; }

                                    if (HeroInfo.IsSupport())
                                    {
                                        cActorAnimationTransition transition = new cActorAnimationTransition(ANIM_IRRITATION, ANIM_IRRITATION, true, 0.1f, 0f);
                                        PlayAnimation(transition);
                                        if (isIncludeEvent == true)
                                        {
                                            RunAnimationEvent(false);
                                        }
                                    }
                                }

                                public void Sigh(bool isIncludeEvent = true)
                                {
                                    if (gameObject.activeSelf == false) { return; }

                                    if (HeroInfo.IsSupport())
                                    {
                                        cActorAnimationTransition transition = new cActorAnimationTransition(ANIM_SIGH, ANIM_SIGH, true, 0.1f, 0f);
                                        PlayAnimation(transition);
                                        if (isIncludeEvent == true)
                                        {
                                            RunAnimationEvent(false);
                                        }
                                    }
                                }

                                public void Fatigued(bool isIncludeEvent = true)
                                {
                                    if (gameObject.activeSelf == false) { return; }

                                    if (HeroInfo.IsSupport())
                                    {
                                        cActorAnimationTransition transition = new cActorAnimationTransition(ANIM_FATIGUED, ANIM_FATIGUED, true, 0.1f, 0f);
                                        PlayAnimation(transition);
                                        if (isIncludeEvent == true)
                                        {
                                            RunAnimationEvent(false);
                                        }
                                    }
                                }

                                public void Sorry(bool isIncludeEvent = true)
                                {
                                    if (gameObject.activeSelf == false) { return; }

                                    if (HeroInfo.IsSupport())
                                    {
                                        cActorAnimationTransition transition = new cActorAnimationTransition(ANIM_SORRY, ANIM_SORRY, true, 0.1f, 0f);
                                        PlayAnimation(transition);
                                        if (isIncludeEvent == true)
                                        {
                                            RunAnimationEvent(false);
                                        }
                                    }
                                }

                                /// <summary>
                                /// Returns the resolved name after substitution and indexing, which
                                /// can differ from the clip that was requested.
                                /// </summary>
                                public string GetCurrentAnimationName()
                                {
                                                return CurrentAnimName;
                                }
                                
                                /// <summary>
                                /// Looping idle with a 0.1 s blend. The event check reads
                                /// CurrentAnimName after PlayAnimation, so when battle substitution
                                /// turned idle into tired, no events start. Casting still runs the
                                /// casting clip's events.
                                /// </summary>
                                void IdleNormal( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                if ( isIncludeEvent == true && CurrentAnimName != ANIM_TIRED )
                                                {
                                                                RunAnimationEvent( false );
                                                }
                                }
                                
                                /// <summary>
                                /// Same as IdleNormal but reached without a has-clip check, so a
                                /// huge boss always tries the idle clip, or tired or fear after
                                /// substitution.
                                /// </summary>
                                void IdleHugeBoss( bool isIncludeEvent )
                                {
                                                string idle = ANIM_IDLE;
                                                
                                                cActorAnimationTransition transition = new cActorAnimationTransition( idle, idle, true, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                if ( isIncludeEvent == true && CurrentAnimName != ANIM_TIRED )
                                                {
                                                                RunAnimationEvent( false );
                                                }
                                }
                                
                                /// <summary>
                                /// Special idle does not loop. The queued idle uses a 5-frame blend
                                /// of about 0.167 s and starts that long before special idle ends.
                                /// </summary>
                                void IdleSpecialNormal( bool isIncludeEvent )
                                {
                                                string special = ANIM_IDLE_SPECIAL;
                                                
                                                cActorAnimationTransition transition = new cActorAnimationTransition( special, special, false, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                // Queued after PlayAnimation on purpose:
                                                // PlayAnimation clears the queue, and NextAnimation
                                                // needs the special clip's length.
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, 5.0f/DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                if ( isIncludeEvent == true && CurrentAnimName != ANIM_TIRED )
                                                {
                                                                RunAnimationEvent( false );
                                                }
                                }
                                
                                /// <summary>
                                /// The boss variant differs only in the 15-frame blend of 0.5 s
                                /// back to idle.
                                /// </summary>
                                void IdleSpecialHugeBoss( bool isIncludeEvent )
                                {
                                                string special = ANIM_IDLE_SPECIAL;
                                                
                                                cActorAnimationTransition transition = new cActorAnimationTransition( special, special, false, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, 15.0f/DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                if ( isIncludeEvent == true && CurrentAnimName != ANIM_TIRED )
                                                {
                                                                RunAnimationEvent( false );
                                                }
                                }
                                
                                /// <summary>
                                /// Attacks do not loop and take the stop-and-go path in
                                /// PlayAnimation, so a repeated attack restarts.
                                /// RunAnimationEvent(true) counts the clip's hit events into
                                /// cHeroInfo.AttackCount. The target's Damaged path compares its
                                /// damage count against that value.
                                /// </summary>
                                void AttackNormal( bool isCri, bool isIncludeEvent )
                                {
                                                string attack = isCri ? ANIM_CRITICAL_ATK : ANIM_NORMAL_ATK;
                                                
                                                cActorAnimationTransition transition = new cActorAnimationTransition( attack, attack, false, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, 5.0f/DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( true );
                                                }
                                }
                                
                                /// <summary>
                                /// Boss attack: the same flow with the 0.5 s blend back to idle.
                                /// </summary>
                                void AttackHugeBoss( bool isCri, bool isIncludeEvent )
                                {
                                                string attack = isCri ? ANIM_CRITICAL_ATK : ANIM_NORMAL_ATK;
                                                
                                                cActorAnimationTransition transition = new cActorAnimationTransition( attack, attack, false, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, 15.0f/DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( true );
                                                }
                                }
                                
                                /// <summary>
                                /// Evade runs its events without recounting hits, so the attack
                                /// count set by the attacker's clip stays in place while the
                                /// defender dodges.
                                /// </summary>
                                void EvadeNormal( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_EVADE, ANIM_EVADE, false, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, 5.0f/DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                }
                                }
                                
                                void EvadeHugeBoss( bool isIncludeEvent )
                                {
                                                // DO NOTHING
                                }
                                
                                /// <summary>
                                /// Run loops. Events are handled before the dust. RunAnimationEvent
                                /// starts the 0.2 s hide for an existing dust object, and
                                /// addEffectStepDust stops that hide at once and shows the dust
                                /// again. So the dust stays visible while the actor keeps running
                                /// and fades only after another clip's events start.
                                /// </summary>
                                void RunNormal( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_RUN, ANIM_RUN, true, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                                addEffectStepDust();
                                                }
                                }

                                void RunHugeBoss( bool isIncludeEvent )
                                {
                                                // DO NOTHING
                                }
                                
                                /// <summary>
                                /// Tired loops and, like run, shows step dust when events are
                                /// included.
                                /// </summary>
                                void TiredNormal( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_TIRED, ANIM_TIRED, true, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                                addEffectStepDust();
                                                }
                                }
                                
                                /// <summary>
                                /// The boss version is the same as TiredNormal; DamagedHugeBoss
                                /// also reaches it while the boss is tired.
                                /// </summary>
                                void TiredHugeBoss( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_TIRED, ANIM_TIRED, true, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                                addEffectStepDust();
                                                }
                                }

                                /// <summary>
                                /// Normal reaction to a hit, in stages. It checks whether the actor
                                /// is in a motion that must not be cut off, dies if this is the
                                /// killing hit, and otherwise plays a short hit clip and queues
                                /// idle.
                                /// </summary>
                                void DamagedNormal( bool isIncludeEvent )
                                {
                                                // ishit becomes false when the current clip name
                                                // contains any of these substrings. Substring
                                                // matching also covers resolved names such as
                                                // "skill2_2".
                                                bool ishit = true;
                                                string[] contain = new string[]{ANIM_SKILL1, ANIM_SKILL2, "deathblow"
                                                            ,ANIM_CRITICAL_ATK, ANIM_NORMAL_ATK};
                                                
                                                for(int i=0; i<contain.Length; i++)
                                                {
                                                                if(CurrentClipName.Contains(contain[i]))
                                                                {
                                                                                ishit = false;
                                                                                break;
                                                                }
                                                }
                                                
                                                // Death happens only when the hero is dead and its
                                                // damage count equals cHeroInfo.AttackCount.
                                                // Example: an attack clip with three hit events sets
                                                // AttackCount to 3, so a hero that is already dead
                                                // plays death on the call where its damage count is
                                                // 3, and a hit reaction on earlier calls. This check
                                                // comes before ishit is used, so it applies even
                                                // while the defender is attacking.
                                                if ( HeroInfo != null && HeroInfo.IsDead == true 
                                                                                && HeroInfo.status.TempStatus.DamageCount == cHeroInfo.AttackCount ) // 마지막 공격에 맞았을 때만 죽도록 처리
                                                {
                                                                //사망
                                                                Die( isIncludeEvent, true );
                                                                
                                                                return;
                                                }
                                                
                                                // In simulated battles nothing below runs: no hit
                                                // clip, no idle follow-up and no events. The death
                                                // above still happens.
                                                if ( GlobalData.Instance.IsSimulateBattle == true)
                                                {
                                                                return ;
                                                }
                                                
                                                if( ishit == true )
                                                {
                                                                // The hit uses a zero cross-fade and is in the
                                                                // stop-and-go list, so every hit restarts from its
                                                                // first frame.
                                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_HIT, ANIM_HIT, false, 0.0f, 0 );
                                                                CurrentTransition = transition;
                                                                PlayAnimation( CurrentTransition );
                                                                
                                                                cActorAnimationTransition transition2 = new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, 5.0f/DEFAULT_FRAME_RATE, 0 );
                                                                
                                                                // After the hit clip, idle returns with a 5-frame
                                                                // blend, starting about 0.167 s before the hit clip
                                                                // ends.
                                                                NextAnimation( transition2 );
                                                                
                                                                if ( isIncludeEvent == true )
                                                                {
                                                                                RunAnimationEvent( );
                                                                }
                                                }
                                }
                                
                                /// <summary>
                                /// Boss reaction to hits, which never plays a hit clip. A dead boss
                                /// on the killing hit is left for the separate death request. A
                                /// boss in stun keeps its stun motion. Otherwise the boss switches
                                /// to tired, or to fear during fury. With none of these flags set,
                                /// the current clip continues.
                                /// </summary>
                                void DamagedHugeBoss( bool isIncludeEvent )
                                {
                                                // 이미 죽었다면 처리하지 않는다.
                                                if ( HeroInfo != null )
                                                {
                                                                if ( HeroInfo.IsDead == true && HeroInfo.status.TempStatus.DamageCount == cHeroInfo.AttackCount )	// 마지막 공격에 맞았을 때만 죽도록 처리
                                                                {
                                                                                return;
                                                                }
                                                                
                                                                if( HeroInfo.IsBossStun == false )
                                                                {
                                                                                if( HeroInfo.IsTired == true )
                                                                                {
                                                                                                TiredHugeBoss( isIncludeEvent );
                                                                                }
                                                                                else if ( HeroInfo.IsBossFury == true )
                                                                                {
                                                                                                FearHugeBoss( isIncludeEvent );
                                                                                }
                                                                }
                                                }
                                }
                                
                                /// <summary>
                                /// Plays the non-looping dead clip from normalized_time. When
                                /// isHideActor is set, DeadActorHide is scheduled for the clip
                                /// length plus 2 s. Any later PlayAnimation or Revive cancels that
                                /// call, so a revived actor is not hidden afterwards.
                                /// </summary>
                                void DieNormal( bool isIncludeEvent, bool isHideActor, float normalized_time )
                                {
                                                setLog(WhoisMe(HeroInfo) + " Die");
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_DEAD, ANIM_DEAD, false, 0.1f, normalized_time );
                                                
                                                PlayAnimation( transition );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                }

                                                if (isHideActor == true)
                                                {
                                                    // Example: a 1.5 s dead clip hides the actor 3.5 s
                                                    // after this call. GetCurrentAnimationTime reads the
                                                    // clip that PlayAnimation just recorded, which is
                                                    // why this comes after it.
                                                    Invoke("DeadActorHide", GetCurrentAnimationTime() + 2.0f);
                                                }
                                }
                                
                                /// <summary>
                                /// Boss deaths play the clip and events but schedule no hide.
                                /// </summary>
                                void DieHugeBoss( bool isIncludeEvent, float normalized_time )
                                {
                                                setLog(WhoisMe(HeroInfo) + " Die");
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_DEAD, ANIM_DEAD, false, 0.1f, normalized_time );
                                                
                                                PlayAnimation( transition );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                }
                                }
                                
                                /// <summary>
                                /// Skill clips start with a hard switch (cross-fade 0) and count
                                /// hits like attacks. The skill camera starts after PlayAnimation
                                /// so it gets the skill clip's length.
                                /// </summary>
                                void Skill1Normal( bool isIncludeEvent, bool isCameraAction )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_SKILL1, ANIM_SKILL1, false, 0.0f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, 5.0f/DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( true );
                                                }
                                                
                                                if ( isCameraAction == true )
                                                {
                                                                RunSkillCamera();
                                                }
                                }
                                
                                /// <summary>
                                /// The boss variant accepts isCameraAction but does not start the
                                /// skill camera.
                                /// </summary>
                                void Skill1HugeBoss( bool isIncludeEvent, bool isCameraAction )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_SKILL1, ANIM_SKILL1, false, 0.0f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                // BOSS_BLEND_FRAME/(float)DEFAULT_FRAME_RATE is 0.5
                                                // s, the same value as the 15.0f/DEFAULT_FRAME_RATE
                                                // literal in the other boss methods. The cast to
                                                // float avoids integer division, which would give 0.
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, BOSS_BLEND_FRAME/(float)DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( true );
                                                }
                                }
                                
                                /// <summary>
                                /// Same as Skill1Normal with the skill2 clip, which GetClipAnimName
                                /// may redirect to an indexed variant. Hit counting then uses the
                                /// events of that indexed name.
                                /// </summary>
                                void Skill2Normal( bool isIncludeEvent, bool isCameraAction )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_SKILL2, ANIM_SKILL2, false, 0.0f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, 5.0f/DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( true );
                                                }
                                                
                                                if ( isCameraAction == true )
                                                {
                                                                RunSkillCamera();
                                                }
                                }
                                
                                /// <summary>
                                /// Unlike Skill1HugeBoss, this boss variant does honour
                                /// isCameraAction.
                                /// </summary>
                                void Skill2HugeBoss( bool isIncludeEvent, bool isCameraAction )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_SKILL2, ANIM_SKILL2, false, 0.0f, 0 );
                                                
                                                PlayAnimation( transition );
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, 15.0f/DEFAULT_FRAME_RATE, 0 ) );
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( true );
                                                }
                                                if ( isCameraAction == true )
                                                {
                                                                RunSkillCamera();
                                                }
                                                
                                }
                                
                                /// <summary>
                                /// Victory plays once, then idle returns with the 5-frame blend.
                                /// </summary>
                                void VictoryNormal( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_VICTORY, ANIM_VICTORY, false, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, 5.0f/DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                }
                                }
                                
                                /// <summary>
                                /// The boss victory returns to idle with the 0.5 s blend.
                                /// </summary>
                                void VictoryHugeBoss( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_VICTORY, ANIM_VICTORY, false, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, BOSS_BLEND_FRAME/(float)DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                }
                                }
                                
                                /// <summary>
                                /// Looping victory with nothing queued, so it holds until another
                                /// request arrives.
                                /// </summary>
                                void VictoryLooping( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_VICTORY, ANIM_VICTORY, true, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                }
                                }
                                
                                void StunHitNormal( bool isIncludeEvent )
                                {
                                                // DO NOTHING
                                }
                                
                                /// <summary>
                                /// Stun hit plays once and hands over to the looping stun idle with
                                /// the 0.5 s blend. The stun continues until StunToIdle is
                                /// requested.
                                /// </summary>
                                void StunHitHugeBoss( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_STUN_HIT, ANIM_STUN_HIT, false, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                NextAnimation( new cActorAnimationTransition( ANIM_STUN_IDLE, ANIM_STUN_IDLE, true, BOSS_BLEND_FRAME/(float)DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                }
                                }
                                
                                
                                void FearNormal( bool isIncludeEvent )
                                {
                                                // DO NOTHING
                                }
                                
                                /// <summary>
                                /// Fear loops with no follow-up. DamagedHugeBoss and the battle
                                /// idle substitution both lead here during fury.
                                /// </summary>
                                void FearHugeBoss( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_FEAR, ANIM_FEAR, true, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                }
                                }
                                
                                /// <summary>
                                /// Ends a stun; only huge bosses have the stun-end motion.
                                /// </summary>
                                public void StunToIdle( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                StunToIdleHugeBoss( isIncludeEvent );
                                                }
                                                else
                                                {
                                                                StunToIdleNormal( isIncludeEvent );
                                                }
                                }
                                
                                void StunToIdleNormal( bool isIncludeEvent )
                                {
                                                // DO NOTHING
                                }
                                
                                /// <summary>
                                /// Stun end is marked as looping, but the queue replaces it with
                                /// idle after its length minus 0.5 s.
                                /// </summary>
                                void StunToIdleHugeBoss( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_STUN_END, ANIM_STUN_END, true, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, BOSS_BLEND_FRAME/(float)DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                }
                                }
                                
                                /// <summary>
                                /// Entrance motion; only huge bosses have one.
                                /// </summary>
                                public void Appear( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                AppearHugeBoss( isIncludeEvent );
                                                }
                                                else
                                                {
                                                                AppearNormal( isIncludeEvent );
                                                }
                                }
                                
                                void AppearNormal( bool isIncludeEvent )
                                {
                                                // DO NOTHING
                                }
                                
                                /// <summary>
                                /// Appear starts with a hard switch and returns to idle through the
                                /// queue with the 0.5 s blend.
                                /// </summary>
                                void AppearHugeBoss( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_APPEAR, ANIM_APPEAR, true, 0.0f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, BOSS_BLEND_FRAME/(float)DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                }
                                }
                                
                                public void ReAppear( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                ReAppearHugeBoss( isIncludeEvent );
                                                }
                                                else
                                                {
                                                                ReAppearNormal( isIncludeEvent );
                                                }
                                }
                                
                                void ReAppearNormal( bool isIncludeEvent )
                                {
                                                // DO NOTHING
                                }
                                
                                /// <summary>
                                /// Reappear follows the same pattern as appear with its own clip.
                                /// </summary>
                                void ReAppearHugeBoss( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_REAPPEAR, ANIM_REAPPEAR, true, 0.0f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                NextAnimation( new cActorAnimationTransition( ANIM_IDLE, ANIM_IDLE, true, BOSS_BLEND_FRAME/(float)DEFAULT_FRAME_RATE, 0 ) );
                                                
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                }
                                }
                                
                                /// <summary>
                                /// Opening motion for a scene; only huge bosses have one.
                                /// </summary>
                                public void SceneStart( bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                if( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                SceneStartHugeBoss( isIncludeEvent );
                                                }
                                                else
                                                {
                                                                SceneStartNormal( isIncludeEvent );
                                                }
                                }
                                
                                void SceneStartNormal( bool isIncludeEvent )
                                {
                                                // DO NOTHING
                                }
                                
                                /// <summary>
                                /// Scene start loops with no follow-up and stays until another
                                /// request.
                                /// </summary>
                                void SceneStartHugeBoss( bool isIncludeEvent )
                                {
                                                cActorAnimationTransition transition = new cActorAnimationTransition( ANIM_SCENE_START, ANIM_SCENE_START, true, 0.1f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( );
                                                }
                                }
                                
                                
                                void IdleSpecialCheck()
                                {
                                }
                                
                                /// <summary>
                                /// Plays a motion defined in data. The custom motion table gives
                                /// the clip, whether it loops and, for one-shots, the clip to
                                /// continue with. An unknown id does nothing, and the clip still
                                /// has to exist on the model for PlayAnimation to play it.
                                /// </summary>
                                public void CustomAnimation( int custom_motion_info_no, bool isIncludeEvent = true )
                                {
                                                if( gameObject.activeSelf == false ) { return; }
                                                
                                                DataFormCustomMotionInfo	info = GameData.Instance.mCustomMotionInfo.Get( custom_motion_info_no );
                                                if ( info == null )
                                                {
                                                                return;
                                                }
                                                
                                                // is_loop equal to 1 means looping; any other value
                                                // is a one-shot.
                                                cActorAnimationTransition transition = new cActorAnimationTransition( info.clip, info.clip, info.is_loop == 1 ? true : false, 0.0f, 0 );
                                                
                                                PlayAnimation( transition );
                                                
                                                if ( info.is_loop != 1 )
                                                {
                                                                // Example: a boss one-shot queues next_clip with a
                                                                // blend of 15/30 = 0.5 s, other actors 5/30 ≈ 0.167
                                                                // s. The follow-up always loops.
                                                                float		frame = BossType == cHeroInfo.EBossType.HugeBoss ? BOSS_BLEND_FRAME : DEFAULT_BLEND_FRAME;
                                                                
                                                                NextAnimation( new cActorAnimationTransition( info.next_clip, info.next_clip, true, frame/DEFAULT_FRAME_RATE, 0 ) );
                                                }
                                                
                                                if ( isIncludeEvent == true )
                                                {
                                                                RunAnimationEvent( false );
                                                }
                                }
        
                                // ------------------------------------
                                // IActor //////////////////////////////
                               public void AddObserver( IObserver observer ) { mSubject.Attach( observer ); }
                                /// <summary>
                                /// These forward to mSubject, the general subject, which is
                                /// separate from the animation subject used by the
                                /// Add/RemoveAnimationObserver pair.
                                /// </summary>
                                public void RemoveObserver( IObserver observer ) { mSubject.Deatch( observer ); }
                                public void Notify( cSubjectParam param ) { mSubject.Notify( param ); }
                                
                                // ------------------------------------
                                // Util ////////////////////////////////
                                public DataFormHero HeroData { get { return HeroInfo.hero_data; } }
                                /// <summary>
                                /// An auto property with no logic here; it only stores the attack
                                /// action for other code.
                                /// </summary>
                                public cActionAttack AttackAction {get;set;}
                                
                                /// <summary>
                                /// Both return an empty string before the first PlayAnimation, so
                                /// comparisons with the clip constants are false until then.
                                /// </summary>
                                public string CurrentAnimName
                                {
                                                get { return CurrentTransition == null ? string.Empty : CurrentTransition.AnimationName; }
                                }
                                
                                public string CurrentClipName
                                {
                                                get { return CurrentTransition == null ? string.Empty : CurrentTransition.ClipName; }
                                }
                                
                                /// <summary>
                                /// Frame count of the component's current clip: 30 fps × 1.5 s
                                /// gives 45. The cast truncates, and a current clip must exist.
                                /// </summary>
                                public int TotalAnimationFrame
                                {
                                                get { return (int)( GetComponent<Animation>().clip.frameRate * GetComponent<Animation>().clip.length ); }
                                }
                                
                                /// <summary>
                                /// A quality setting of 0 selects plain diffuse. Any other value
                                /// selects specular toon, including the default of 1 used when the
                                /// preference is missing.
                                /// </summary>
                                public EHeroShaderType DefaultShaderType
                                {
                                                get { return ( cCustomPrefs.GetInt( PlayerPrefsString.GetQualitySetting(), 1 ) == 0 ? EHeroShaderType.diffuse : EHeroShaderType.specular_toon ); }
                                }
                                
                                /// <summary>
                                /// Indexes the shader name table by the enum's integer value, so
                                /// the table order must follow EHeroShaderType.
                                /// </summary>
                                public string DefaultShaderName
                                {
                                                get { return Types._dHERO_SHADER_NAME[(int)DefaultShaderType]; }
                                }
                                
                                /// <summary>
                                /// Both distances come straight from the hero data and need
                                /// HeroInfo to be set.
                                /// </summary>
                                public float AtackPositionDT
                                {
                                                get { return HeroInfo.hero_data.attack_position_dt; }
                                }
                                
                                public float DefencePositionDT
                                {
                                                get { return HeroInfo.hero_data.defence_position_dt; }
                                }
                                
                                /// <summary>
                                /// The freeze bone names resolve to the cached helper transforms.
                                /// Any other name is searched for in the hierarchy and may return
                                /// null.
                                /// </summary>
                                public Transform GetBone(string bone_name)
                                {
                                                switch (bone_name)
                                                {
                                                case FREEZE_BONE_BIP:
                                                                return FreezeBip;
                                                case FREEZE_BONE_SPINE:
                                                                return FreezeSpine;
                                                case FREEZE_BONE_FOOTSTEP:
                                                                return FreezeFootstep;
                                                case FREEZE_BONE_HEADNUB:
                                                                return FreezeHeadnub;
                                                case FREEZE_BONE_BOTTOM:
                                                                return FreezeBottom;
                                                }
                                                return LocalDefine.FindChildWithName(transform, bone_name);
                                }

                                // ------------------------------------
                                void Awake()
                                {
                                                // Runs once per actor. The freeze bones must exist
                                                // before effects are parented to them. The camera
                                                // target is prepared for RunSkillCamera. The special
                                                // idle manager is attached to the animation subject
                                                // so it hears every clip change.
                                                MakeFreezeBone();
                                                CameraTargetMeshRendererDelete();
                                                SetAnimationCullingMode();
                                                
                                                // 특수 대기 모션 체크
                                                mSpecialIdleManager = new cActorSpecialIdleManager( this );
                                                AddAnimationObserver( mSpecialIdleManager );
                                }
                                
                                /// <summary>
                                /// The four skeleton-following helpers are built by MakeFreezeBone.
                                /// The bottom helper has no bone to follow; it sits 0.01 above the
                                /// actor's origin with no rotation.
                                /// </summary>
                                void MakeFreezeBone()
                                {
                                                FreezeBip = MakeFreezeBone( new GameObject( FREEZE_BONE_BIP ), "Bip01" );
                                                FreezeSpine = MakeFreezeBone( new GameObject( FREEZE_BONE_SPINE ), "Bip01 Spine1" );
                                                FreezeFootstep = MakeFreezeBone( new GameObject( FREEZE_BONE_FOOTSTEP ), "Bip01 Footsteps" );
                                                FreezeHeadnub = MakeFreezeBone( new GameObject( FREEZE_BONE_HEADNUB ), "Bip01 HeadNub" );
                                                
                                                GameObject		obj = new GameObject( FREEZE_BONE_BOTTOM );
                                                FreezeBottom = obj.transform;
                                                FreezeBottom.parent = transform;
                                                FreezeBottom.localPosition = new Vector3( 0.0f, 0.01f, 0.0f );
                                                FreezeBottom.localRotation = Quaternion.identity;
                                }
                                
                                /// <summary>
                                /// Parents the new helper to the actor, adds a cFreezeBone if it is
                                /// missing, and passes it the skeleton bone found by name, which is
                                /// null when the rig lacks that bone. Only the local rotation is
                                /// reset here; the local position is not set.
                                /// </summary>
                                Transform MakeFreezeBone( GameObject bone, string bone_name )
                                {
                                                Transform findBone = null;
                                                
                                                findBone = LocalDefine.FindChildWithName( transform, bone_name );
                                                
                                                bone.transform.parent = transform;
                                                cFreezeBone freeze_bone = bone.GetComponent<cFreezeBone>();
                                                if (freeze_bone == null)
                                                {
                                                                freeze_bone = bone.AddComponent<cFreezeBone>();
                                                }
                                                freeze_bone.SetData(findBone);
                                                
                                                bone.transform.localRotation = Quaternion.identity;
                                                
                                                return bone.transform;
                                }
                                
                                // 사용하지 않는 카메라 타겟 메쉬를 제거한다.
                                void CameraTargetMeshRendererDelete()
                                {
                                                // Makes sure a "Camera01_target" transform with a
                                                // "Camera01" child exists under the actor, because
                                                // RunSkillCamera parents the skill camera to
                                                // "Camera01". Any mesh on the target is then
                                                // destroyed so the helper object is never drawn.
                                                Transform	actor_camera_target = LocalDefine.FindChildWithName( transform, "Camera01_target" );
                                                if ( actor_camera_target == null )
                                                {
                                                                // __벨로드 법사  같은 애니메이션 오브젝트에 Camera01.target 으로 이름이 되어 있기도 한다. 카메라 타겟 이름을 맞추기 위해서 임시 처리
                                                                actor_camera_target = LocalDefine.FindChildWithName( transform, "Camera01.target" );
                                                }
                                                
                                                if( actor_camera_target == null )
                                                {
                                                                // 벨로드 법사 같이 카메라 타겟 이름을 집어넣지 않는 캐릭터도 있다.
                                                                GameObject	noname_target = new GameObject( "Camera01_target" );
                                                                // When no target exists, an empty one is created
                                                                // under the actor with a "Camera01" child at the
                                                                // default local transform.
                                                                actor_camera_target = noname_target.transform;
                                                                actor_camera_target.parent = transform;
                                                                
                                                                GameObject	cameraO = new GameObject( "Camera01" );
                                                                cameraO.transform.parent = noname_target.transform;
                                                }
                                                
                                                // DestroyImmediate removes the components at once
                                                // rather than at the end of the frame.
                                                MeshFilter		meshFilter = actor_camera_target.GetComponent<MeshFilter>();
                                                if ( meshFilter != null )
                                                {
                                                                DestroyImmediate( meshFilter );
                                                }
                                                
                                                MeshRenderer	meshRenderer = actor_camera_target.GetComponent<MeshRenderer>();
                                                if ( meshRenderer != null )
                                                {
                                                                DestroyImmediate( meshRenderer );
                                                }
                                }
                                
                                void SetAnimationCullingMode()
                                {
                                                // AlwaysAnimate keeps clips advancing while the
                                                // actor is off screen or its renderers are hidden,
                                                // so the follow-up queue and event timing keep pace
                                                // with the clips.
                                                GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
                                }
                                
                                /// <summary>
                                /// Parents the actor under the view's actor root. A null view only
                                /// clears the field and leaves the parent as it was.
                                /// </summary>
                                public void SetBattleView( cBattleView view )
                                {
                                                View = view;
                                                
                                                if ( View != null )
                                                {
                                                                transform.parent = View.ActorsParent.transform;
                                                }
                                }

                                /// <summary>
                                /// Both shadow toggles ignore the call when no shadow exists, as is
                                /// the case for huge bosses.
                                /// </summary>
                                public void hideShadow()
                                {
                                    if (ShadowObject == null)
                                    {
                                        return;
                                    }
                                    ShadowObject.SetActive(false);
                                }
                                public void showShadow()
                                {
                                    if (ShadowObject == null)
                                    {
                                        return;
                                    }
                                    ShadowObject.SetActive(true);
                                }

                                /// <summary>
                                /// From now on PlayAnimation cross-fades whenever the transition
                                /// asks for it.
                                /// </summary>
                                void Start()
                                {
                                                mIsFirstAnimation = false;
                                }
                                
                                /// <summary>
                                /// The queue runs first, then the special idle manager. Both follow
                                /// Time.time, so slow frames delay them but do not skip them.
                                /// </summary>
                                void Update()
                                {
                                                UpdateAnimation();
                                                
                                                if ( mSpecialIdleManager != null )
                                                {
                                                                mSpecialIdleManager.Update();
                                                }
                                }
                                
                                /// <summary>
                                /// Applies a shader set by number and records it for
                                /// RestoreShaderSetNo. Set 4 applies the colour-balance shader and
                                /// replaces any cRimShaderCTRL on ActorObject with a new one
                                /// configured for set 4. Set 2 uses the two-pass alpha shader at
                                /// 0.3 opacity. Every other number falls back to the default battle
                                /// shader.
                                /// </summary>
                                public void PushShaderSetNo( int shader_set_no )
                                {
                                                cRimShaderCTRL	rim_ctrl = null;
                                                
                                                switch ( shader_set_no )
                                                {
                                                case 4: // set4
                                                                SetShaderSet1();
                                                                
                                                                rim_ctrl = ActorObject.GetComponent<cRimShaderCTRL>();
                                                                
                                                                if(rim_ctrl  != null)
                                                                                Destroy(rim_ctrl );
                                                                // Destroy takes effect at the end of the frame, so
                                                                // until then the old and new controllers both sit on
                                                                // the object.
                                                                rim_ctrl = ActorObject.AddComponent<cRimShaderCTRL>();
                                                                rim_ctrl.setDataCustom(shader_set_no,ActorRenderers);
                                                                break;
                                                                
                                                case 2: // 알파강제
                                                                //원래는 왼쪽꺼(set2)를 불러야하지만 기능상 차이가 없음.
                                                                SetAlphaShader(0.3f);
                                                                break;
                                                default:
                                                                SetHeroBattleShader();
                                                                break;
                                                }
                                                
                                                mShaderSetNo = shader_set_no;
                                }
                                
                                /// <summary>
                                /// Undoes any set: stops and removes the rim controller, resets the
                                /// recorded number to 0 and reapplies the battle shader.
                                /// </summary>
                                public void PopShaderSetNo( int shader_set_no = 0 )
                                {
                                                cRimShaderCTRL	rim_ctrl = null;
                                
                                                rim_ctrl = ActorObject.GetComponent<cRimShaderCTRL>();
                                                
                                                if ( rim_ctrl != null )
                                                {
                                                                rim_ctrl.stopAni();
                                                                Destroy( rim_ctrl );
                                                }
                                                
                                                mShaderSetNo = 0;
                                                
                                                SetHeroBattleShader();
                                }
        	
                                /// <summary>
                                /// Reapplies the recorded set after temporary looks such as the hit
                                /// flash or the unfocus tint. For set 4 it restores only the
                                /// colour-balance shader; the rim controller from PushShaderSetNo
                                /// is not recreated here.
                                /// </summary>
                                public void RestoreShaderSetNo()
                                {
                                                switch ( mShaderSetNo )
                                                {
                                                case 2:
                                                                SetAlphaShader(0.3f);
                                                                break;
                                                case 4:
                                                                SetShaderSet1();
                                                                break;
                                                default:
                                                                SetHeroBattleShader();
                                                                break;
                                                }
                                }

                                void LateUpdate()
                                {
                                               
                                }
                                
                                /// <summary>
                                /// Detaches from hero notifications and from the view's focus
                                /// before destroying the UI and the shadow this actor created.
                                /// </summary>
                                void OnDestroy()
                                {
                                                if( HeroInfo != null )
                                                {
                                                                HeroInfo.RemoveObserver(this);
                                                }
                                                
                                                if( View != null )
                                                {
                                                                View.RemoveFocusActor( this );
                                                }
                                                
                                                RemoveUI();
                                                
                                                RemoveShadow();
                                }
                                
                                /// <summary>
                                /// Each clip is registered under its dictionary key. That key is
                                /// the name that PlayAnimation, GetClip and the event table use.
                                /// </summary>
                                public void SetAnimations(Dictionary<string, AnimationClip> aniDict)
                                {
                                                foreach(KeyValuePair<string, AnimationClip> pair in aniDict)
                                                {
                                                                GetComponent<Animation>().AddClip(pair.Value, pair.Key);
                                                }
                                }
                                
                                /// <summary>
                                /// Creates the ground shadow from the shared prefab as a child just
                                /// above the actor's origin and scales it to the figure. Huge
                                /// bosses get none and ShadowObject stays null, which every shadow
                                /// user checks.
                                /// </summary>
                                public void MakeShadow()
                                {
                                                // 보스몹은 그림자가 없는 캐릭터가 일부 있어서 그들을 위해서 스킵한다.
                                                if ( BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                ShadowObject = null;
                                                                return;
                                                }
                                                
                                                if ( gShadowPrefab == null )
                                                {
                                                                gShadowPrefab = LocalDefine.ResourceLoad("Actor/shadow");
                                                }
                                                
                                                GameObject	obj = (GameObject)Instantiate(gShadowPrefab);
                                                
                                                Util.offShadows( obj );
                                                
                                                obj.SetActive( true );
                                                
                                                if( obj == null )
                                                {
                                                                return;
                                                }
                                                
                                                ShadowObject = obj;
                                                
                                                obj.transform.parent = this.gameObject.transform;
                                                obj.transform.localPosition = new Vector3(0, 0.011f, 0);
                                                
                                                // The preferred scale is the distance between the
                                                // upper-arm bones × 1.25: arms 0.4 apart give 0.5 on
                                                // every axis.
                                                Transform lArm = LocalDefine.FindChildWithName( transform, "Bip01 L UpperArm" );
                                                Transform rArm = LocalDefine.FindChildWithName( transform, "Bip01 R UpperArm" );
                                                
                                                if( lArm != null && rArm != null )
                                                {
                                                                float	diff = Vector3.Distance(lArm.position, rArm.position) * 1.25f;
                                                                ShadowObject.transform.localScale = new Vector3(diff, diff, diff);
                                                }
                                                else if(ActorRenderers != null && ActorRenderers[0] != null)
                                                {
                                                                // Without both arm bones, the first renderer's
                                                                // bounds depth × 0.75 is used: 2.0 gives 1.5. If
                                                                // neither source exists, the prefab's own scale
                                                                // stays.
                                                                float	z = ActorRenderers[0].bounds.size.z * 0.75f;
                                                                ShadowObject.transform.localScale = new Vector3(z, z, z);
                                                }
                                }
                                
                                /// <summary>
                                /// Makes the actor clickable. It adds or reuses a BoxCollider, and
                                /// an NGUI UIButtonMessage aimed at this GameObject with the given
                                /// method name, such as one of the click handlers further down.
                                /// </summary>
                                public void MakeCollider( string callback_name )
                                {
                                                BoxCollider		boxCollider = gameObject.GetComponent<BoxCollider>();
                                                if ( boxCollider == null )
                                                {
                                                                boxCollider = gameObject.AddComponent<BoxCollider>();
                                                }
                                                
                                                // When a renderer exists, the box is a unit cube
                                                // raised by 0.5, spanning heights 0 to 1 in local
                                                // space. Otherwise the collider keeps its existing
                                                // or default size.
                                                if ( ActorRenderers != null && ActorRenderers[0] != null )
                                                {
                                                                boxCollider.size = new Vector3( 1.0f, 1.0f, 1.0f );
                                                                boxCollider.center = new Vector3( 0.0f, 0.5f, 0.0f );
                                                }
                                                
                                                UIButtonMessage		buttonMessage = gameObject.GetComponent<UIButtonMessage>();
                                                if ( buttonMessage == null )
                                                {
                                                                buttonMessage = gameObject.AddComponent<UIButtonMessage>();
                                                }
                                                buttonMessage.target = gameObject;
                                                buttonMessage.functionName = callback_name;
                                }
                                
                                /// <summary>
                                /// Destroy is deferred, so both components stay until the end of
                                /// the frame.
                                /// </summary>
                                public void RemoveCollider()
                                {
                                                BoxCollider		boxCollider = gameObject.GetComponent<BoxCollider>();
                                                if ( boxCollider != null )
                                                {
                                                                Destroy( boxCollider );
                                                }
                                                
                                                UIButtonMessage		buttonMessage = gameObject.GetComponent<UIButtonMessage>();
                                                if ( buttonMessage != null )
                                                {
                                                                Destroy( buttonMessage );
                                                }
                                }
                                
                                /// <summary>
                                /// Click handler that makes this actor's hero the selected hero. It
                                /// has no effect without a battle view.
                                /// </summary>
                                void OnFocusClick()
                                {
                                                cBattleView		view = cBattleView.ViewInstance;
                                                if ( view == null ) return;
                                                
                                                view.BattleController.HeroSelector.SelectedHero = HeroInfo;
                                }
                                
                                /// <summary>
                                /// Binds the hero data. The actor registers as an observer so
                                /// UpdateSubject receives the hero's notifications, and enemies are
                                /// mirrored. An aura shows the upgrade level: exactly 8 gives the
                                /// first aura, 9 or above the second, and below 8 none.
                                /// </summary>
                                public void SetActorInfo( cHeroInfo info )
                                {
                                                HeroInfo = info;
                                                HeroInfo.AddObserver( this );
                                                
                                                if( HeroInfo != null && HeroInfo.IsEnemy == true )
                                                {
                                                                LocalDefine.SetMirror( transform, true );
                                                }
                                                else
                                                {
                                                                LocalDefine.SetMirror( transform, false );
                                                }
                                                
                                                //강화수치 표시 이펙트
                                                if(info.UpgradeLevelInfo.mCurrStrengthenLevel == 8)
                                                {
                                                                MakeUpgradeEffect("8kang_aura");
                                                }
                                                else if(info.UpgradeLevelInfo.mCurrStrengthenLevel >= 9)
                                                {
                                                                MakeUpgradeEffect("9kang_aura");
                                                }
                                }
                                
                                
                                /// <summary>
                                /// Computes the actor's standing point from the hero's formation
                                /// slot plus the model pivot. The helper hero of the battle core
                                /// always stands at ally slot (1, 2), moved 10 units back on z.
                                /// Every other hero uses its own slot on its own side.
                                /// </summary>
                                public void SetBasePosition()
                                {
                                                cBattleView		view = cBattleView.ViewInstance;
                                                if ( view == null ) return;
                                                
                                                cHeroInfo		helpHero = null;
                                                if ( HeroInfo.Core != null )
                                                {
                                                                helpHero = HeroInfo.Core.Helper;
                                                }
                                                
                                                // 서포트 영웅은 1,2에서 고정.
                                                Vector3			pos = Vector3.zero;
                                                if ( helpHero == HeroInfo )
                                                {
                                                                pos = view.BattlePosition.GetAllyPosition( 1, 2, cBattleCoreBase.EFormationType.Normal );
                                                                pos.z -= 10;
                                                }
                                                else
                                                {
                                                                pos = ( HeroInfo.IsEnemy == true ? view.BattlePosition.GetEnemyPosition( HeroInfo.position.x,
                                                                                                                                                         HeroInfo.position.y, cBattleCoreBase.EFormationType.Normal ) : view.BattlePosition.GetAllyPosition( HeroInfo.position.x,
                                                                                                                                                                                                                                                         HeroInfo.position.y,
                                                                                                                                                                                                                                                         cBattleCoreBase.EFormationType.Normal ) );
                                                }
                                                
                                                // Non-boss enemies flip the pivot's x and z because
                                                // their model is mirrored: pivot (0.2, 0, 0.3)
                                                // becomes (−0.2, 0, −0.3). Huge bosses and allies
                                                // add the pivot unchanged.
                                                if ( HeroInfo.IsEnemy == true )
                                                {
                                                                if ( HeroInfo.BossType == cHeroInfo.EBossType.HugeBoss )
                                                                {
                                                                                pos += new Vector3( HeroInfo.hero_data.pivot_x, HeroInfo.hero_data.pivot_y, HeroInfo.hero_data.pivot_z );                                        
                                                                }
                                                                else
                                                                {
                                                                                pos += new Vector3( -HeroInfo.hero_data.pivot_x, HeroInfo.hero_data.pivot_y, -HeroInfo.hero_data.pivot_z );	
                                                                }
                                                }
                                                else
                                                {
                                                                pos += new Vector3( HeroInfo.hero_data.pivot_x, HeroInfo.hero_data.pivot_y, HeroInfo.hero_data.pivot_z );	
                                                }
                                                
                                                transform.position = pos;
                                                
                                }
                                
                                /// <summary>
                                /// Parks the actor at the fixed point (50, 50, 50).
                                /// </summary>
                                public void SetInitPosition()
                                {
                                                transform.position = new Vector3(50f, 50f, 50f);
                                }
                                
                                /// <summary>
                                /// Faces the middle point for the hero's column and side, as given
                                /// by the battle position table.
                                /// </summary>
                                public void SetBaseLookAt()
                                {
                                                cBattleView		view = cBattleView.ViewInstance;
                                                if ( view == null ) return;
                                                
                                                Vector3			pos = view.BattlePosition.GetMiddlePosition( HeroInfo.position.x, HeroInfo.IsEnemy );
                                                
                                                LookAt( pos );
                                }
                                
                                
                                /// <summary>
                                /// Measures the facing direction from the actor's formation point,
                                /// not from its pivot-shifted transform. Example: an actor at (1,
                                /// 0, 0) with pivot (1, 0, 0) has its base at the origin, so a
                                /// target at (0, 0, 5) gives direction (0, 0, 1) and the actor
                                /// looks along +z from (1, 0, 0). Without hero info it looks at the
                                /// target directly.
                                /// </summary>
                                public void LookAt( Vector3 pos )
                                {
                                                if ( HeroInfo == null )
                                                {
                                                                transform.LookAt( pos );
                                                                return;
                                                }
                                                
                                                Vector3			heroPivot = transform.position -  new Vector3( HeroInfo.hero_data.pivot_x, HeroInfo.hero_data.pivot_y, HeroInfo.hero_data.pivot_z );
                                                Vector3			dir = Vector3.Normalize( pos - heroPivot );
                                                
                                                transform.LookAt( transform.position + dir );
                                }
                                
                                /// <summary>
                                /// Length in seconds of the clip named in CurrentTransition, or 0
                                /// when that clip is missing. The queue timing, the death hide, the
                                /// revive delay and the skill camera all use it.
                                /// </summary>
                                public float GetCurrentAnimationTime()
                                {
                                                AnimationClip			clip = GetComponent<Animation>().GetClip( CurrentClipName );
                                                if ( clip == null )
                                                {
                                                                return 0.0f;
                                                }
                                                return clip.length;
                                }
                                
                                /// <summary>
                                /// Exact, case-sensitive match against mStopAndGoAnim, so indexed
                                /// names such as "skill2_2" never count as stop-and-go.
                                /// </summary>
                                bool IsStopAndGoAnimation( string anim )
                                {
                                                for ( int i = 0 ; i < mStopAndGoAnim.Length ; ++i )
                                                {
                                                                if ( anim == mStopAndGoAnim[ i ] )
                                                                {
                                                                                return true;
                                                                }
                                                }
                                                return false;
                                }
                                
                                //피격상태로 전환
                                //cAdditive158 (법사_제자부르기)에 의해 추가  - cActor.cs -
                                public void SetDamage()
                                {
                                                // Runs the full Damaged path with events.
                                                Damaged();
                                                printLog();
                                }
                                
                                /// <summary>
                                /// Pooled critical-hit burst attached to the spine helper and put
                                /// on the actor's layer, so the same cameras render it.
                                /// </summary>
                                public void MakeCriticalHitEffect()
                                {
                                                GameObject		effect = cObjectPoolManager.Instance.Get("critical_hit", -1, true);
                                                
                                                effect.transform.parent = FreezeSpine;
                                                effect.transform.localPosition = Vector3.zero;
                                                effect.transform.localRotation = Quaternion.identity;
                                                effect.layer = this.gameObject.layer;
                                                effect.SetActive( true );
                                }
                                
                                /// <summary>
                                /// Instantiates the aura only once. Later calls only re-parent the
                                /// existing object to the footstep helper, so a second name does
                                /// not replace the first aura.
                                /// </summary>
                                public void MakeUpgradeEffect(string effectName)
                                {
                                    if(UpgradeEffect == null)
                                        UpgradeEffect = cEffectManager.InstantiateEffect( effectName, true );
                                    
                                    if( UpgradeEffect != null)
                                    {
                                        UpgradeEffect.transform.parent = FreezeFootstep;
                                        UpgradeEffect.transform.localPosition = Vector3.zero;
                                        UpgradeEffect.transform.localRotation = Quaternion.identity;
                
                                        // The layer change is recursive because child particles
                                        // must render with the actor's cameras too.
                                        Util.ChangeLayersRecursively( UpgradeEffect.transform, this.gameObject.layer );
                                        
                                        UpgradeEffect.SetActive( true );
                                        
                                        cEffectManager.SetEffectScale( UpgradeEffect );
                                    }
                                }
                                
                                /// <summary>
                                /// Huge bosses get no per-actor UI. For everyone else the UI prefab
                                /// is added under the object tagged "ActorUI" and bound to this
                                /// hero. Calling twice creates a second UI, and only the latest one
                                /// is tracked.
                                /// </summary>
                                public void MakeUI()
                                {
                                                if( HeroInfo != null && HeroInfo.BossType == cHeroInfo.EBossType.HugeBoss )
                                                {
                                                                return;
                                                }
                                                
                                                GameObject		prefab		= LocalDefine.ResourceLoad( "UI/ActorUI_New" );
                                                GameObject		parent		= GameObject.FindWithTag( "ActorUI" );
                                                ActorUIObject				= NGUITools.AddChild( parent, prefab );
                                                ActorUI						= ActorUIObject.GetComponent<cUIActorUI>();
                                                ActorUI.SetHero( HeroInfo, this );
                                }
                                
                                /// <summary>
                                /// Same creation path, but the UI is set up with SetHeroSample and
                                /// there is no huge-boss check.
                                /// </summary>
                                public void MakeUISample()
                                {
                                                GameObject		prefab		= LocalDefine.ResourceLoad( "UI/ActorUI_New" );
                                                GameObject		parent		= GameObject.FindWithTag( "ActorUI" );
                                                ActorUIObject				= NGUITools.AddChild( parent, prefab );
                                                ActorUI						= ActorUIObject.GetComponent<cUIActorUI>();
                                                ActorUI.SetHeroSample( HeroInfo, this );
                                }
                                
                                /// <summary>
                                /// Destroys the UI object and clears both references; does nothing
                                /// when no UI exists.
                                /// </summary>
                                public void RemoveUI()
                                {
                                                if( ActorUIObject != null )
                                                {
                                                                Destroy( ActorUIObject );
                                                                
                                                                ActorUIObject = null;
                                                                ActorUI = null;
                                                }
                                }
                                
                                /// <summary>
                                /// Toggles the whole UI object; no UI means no effect.
                                /// </summary>
                                public void ShowUI( bool tf )
                                {
                                                if( ActorUIObject != null )
                                                {
                                                                ActorUIObject.SetActive( tf );
                                                }
                                }
                                
                                /// <summary>
                                /// Destroys the shadow and clears the field, so the shadow toggles
                                /// ignore later calls.
                                /// </summary>
                                public void RemoveShadow()
                                {
                                               if( ShadowObject != null )
                                                {
                                                                Destroy( ShadowObject );
                                                                ShadowObject = null;
                                                }
                                }
        
                                /// <summary>
                                /// Must run after ActorObject is assigned. It caches the renderers
                                /// the shader and visibility code use, then shows idle without
                                /// events.
                                /// </summary>
                                public void Init()
                                {
                                    ActorRenderers = ActorObject.GetComponentsInChildren<Renderer>();
                                    Idle( false );
                                }
        
                                /// <summary>
                                /// Only whether a is zero matters. Zero deactivates the whole actor
                                /// and its UI; any other value activates both. Deactivating the
                                /// GameObject also stops its coroutines and its Update, including
                                /// the animation queue.
                                /// </summary>
                                public void SetAlpha(float a, float duration = 0)
                                {
                                    if(a == 0)
                                    {
                                        gameObject.SetActive(false);
                                        if(ActorUI != null) ActorUI.gameObject.SetActive(false);
                                    }
                                    else
                                    {
                                        gameObject.SetActive(true);
                                        if(ActorUI != null) ActorUI.gameObject.SetActive(true);
                                    }
                                }
        
                                /// <summary>
                                /// Delegate shapes matching the animation entry points, so
                                /// AnimReserv can schedule, for example, Idle or Skill1 by method
                                /// group.
                                /// </summary>
                                public delegate void AnimationFunc(bool isIncludeEvent = true);
                                public delegate void AnimationFunc2(bool isIncludeEvent = true, bool isCameraAction = false);
                                
                                public delegate void ReviveDelegate();

                                /// <summary>
                                /// Runs the method after a delay in seconds through a coroutine on
                                /// this actor. If the actor is deactivated first, the call is
                                /// dropped.
                                /// </summary>
                                public void AnimReserv(float time, AnimationFunc reservFunc)
                                {
                                    StartCoroutine(reserv(time, reservFunc));
                                }
        
                                public void AnimReserv(float time, AnimationFunc2 reservFunc)
                                {
                                    StartCoroutine(reserv2(time, reservFunc));
                                }
        
                                IEnumerator reserv(float time, AnimationFunc reservFunc)
                                {
                                    yield return new WaitForSeconds( time );
                                    reservFunc();
                                }
                                IEnumerator reserv2(float time, AnimationFunc2 reservFunc)
                                {
                                    yield return new WaitForSeconds( time );
                                    reservFunc();
                                }
        
                                /// <summary>
                                /// Shows or hides the visible parts without deactivating the actor,
                                /// so Update and queued animations keep running. Renderers, exile
                                /// effects, particle objects and mesh renderers follow
                                /// isRendererShow. The UI and shadow follow isUIShow but stay
                                /// hidden for dead heroes.
                                /// </summary>
                                public void SetEnable(bool isRendererShow, bool isUIShow)
                                {
                                    for(int i = 0; i < ActorRenderers.Length; ++i)
                                        ActorRenderers[i].enabled = isRendererShow;

                                    if (HeroInfo != null)
                                    {
                                        List<cAdditive219> mAdditives = HeroInfo.HeroAdditiveManager.GetAdditives<cAdditive219>();
                                        for (int i = 0; i < mAdditives.Count; i++)
                                        {
                                            mAdditives[i].ExileEffect.SetActive(isRendererShow);
                                        }
                                    }

                                    //parent+child 상속 문제로 child 의 자식으로 이펙트가 많이 있는 경우 발생
                                    //이펙트(객체) 개수가 30개가 넘으면 parent 에게 물어보는 관계로 실제보다 느리게 동작
                                    //해결책 : childcomponent 로 모두 긁어옴.
                                    ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>(true);
                                    // Particles are hidden by deactivating their GameObjects,
                                    // which also pauses their simulation until they are shown
                                    // again.
                                    for(int i = 0; i < particleSystems.Length; ++i)
                                        particleSystems[i].gameObject.SetActive(isRendererShow);
                                    
                                    // particle system이 아닌 effect 를 airmon 같은 경우가 있어서 추가 처리.
                                    MeshRenderer[]		meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>(true);
                                    // Mesh renderers anywhere under the actor, including effect
                                    // meshes, are toggled separately from ActorRenderers.
                                    for ( int i = 0 ; i < meshRenderers.Length ; ++i )
                                    {
                                                    meshRenderers[i].enabled = isRendererShow;
                                    }
        
                                    if( ActorUI != null ) ActorUI.gameObject.SetActive( HeroInfo.IsDead ? false : isUIShow );
                                    if( BossType != cHeroInfo.EBossType.HugeBoss && ShadowObject != null ) ShadowObject.SetActive( HeroInfo.IsDead ? false : isUIShow );
                                    if( AimEffect != null ) AimEffect.SetActive( isRendererShow ); // 조준등 효과
        
                                    // The focus effect belongs to the view and is only toggled
                                    // when this actor holds focus. View must be set here.
                                    if( View.FocusEffect != null && View.FocusActor == this )
                                    {
                                        View.FocusEffect.SetActive( isRendererShow );
                                    }
                                }
        
                                /// <summary>
                                /// Loads the timed events for the current animation into the shared
                                /// cActorAnimatorTimer. One cActorAnimatorEvent component is added
                                /// per event, carrying the clip length, frame rate and event data.
                                /// The timer is then sorted and unpaused. With calcAttackCount, the
                                /// number of events whose param contains "hit" becomes
                                /// cHeroInfo.AttackCount.
                                /// </summary>
                                public void RunAnimationEvent( bool calcAttackCount = false )
                                {
                                                //null check
                                                if ( HeroInfo == null )
                                                {
                                                                return;
                                                }
                                                
                                                //initialize used informations
                                                cActorAnimatorTimer		officialAniTimer	= cActorAnimatorTimer.Instance;
                                                // The timer is a singleton, so Reset also discards
                                                // events queued by any other actor's earlier call;
                                                // only the latest caller's events remain.
                                                officialAniTimer.Reset();
                                                
                                                //add animation event
                                                cDataAnimation			animationDB			= GameData.Instance.mAnimationEvent.Get( HeroInfo.hero_data.animation_info_no );
                                                if ( animationDB != null )
                                                {
                                                                // Events are keyed by CurrentAnimName, the resolved
                                                                // name, so a substituted clip such as tired or an
                                                                // indexed skill needs its own entries in the data.
                                                                DataFormAnimationEvent[] events = animationDB.Get( CurrentAnimName );
                                                                // With no entry for this animation the method
                                                                // returns here, skipping the attack count, the sort,
                                                                // the unpause and the step-dust hide below.
                                                                if ( events == null )
                                                                {
                                                                                return;
                                                                }
                                                                
                                                                for ( int i = 0 ; i < events.Length ; ++i )
                                                                {
                                                                                // A component is added for every event, but it is
                                                                                // only registered with the timer when the Animation
                                                                                // component has a current clip.
                                                                                cActorAnimatorEvent		animatorEvent = gameObject.AddComponent<cActorAnimatorEvent>();
                                                                                Animation				animation = GetComponent<Animation>();
                                                                                if ( animation != null )
                                                                                {
                                                                                                AnimationClip			clip = animation.clip;
                                                                                                if ( clip != null )
                                                                                                {
                                                                                                                animatorEvent.MaxLength = clip.length;
                                                                                                                animatorEvent.FrameRate = clip.frameRate;
                                                                                                                animatorEvent.Data = events[i];
                                                                                                                
                                                                                                                officialAniTimer.AddEvent( animatorEvent );
                                                                                                }
                                                                                }
                                                                }
                                                                
                                                                // 공격 횟수 체크.
                                                                if ( calcAttackCount == true )
                                                                {
                                                                                int		attack_count = 0;
                                                                                for ( int i = 0 ; i < events.Length ; ++i )
                                                                                {
                                                                                                // Example: params "hit", "hit" and "effect" count 2,
                                                                                                // because any param containing "hit" matches.
                                                                                                if ( events[ i ].param.Contains( ANIM_HIT ) == true )
                                                                                                {
                                                                                                                attack_count++;
                                                                                                }
                                                                                }
                                                                
                                                                                // AttackCount is set on the type, not on this hero,
                                                                                // so the latest counting call overwrites it for
                                                                                // every actor.
                                                                                cHeroInfo.AttackCount = attack_count;
                                                                }
                                                }
                                                
                                                officialAniTimer.Sort();
                                                officialAniTimer.Pause = false;
                                                
                                                // The hide is started by name so that
                                                // addEffectStepDust can stop it with StopCoroutine
                                                // using the same name.
                                                if ( mStepDustObject != null )
                                                {
                                                                StartCoroutine( "hideStepDust" );
                                                }
                                }
                                
                                /// <summary>
                                /// Turns the dust off 0.2 s after the latest RunAnimationEvent,
                                /// unless addEffectStepDust stops it first.
                                /// </summary>
                                IEnumerator hideStepDust()
                                {
                                                yield return new WaitForSeconds( 0.2f );
                                                mStepDustObject.SetActive( false );
                                }

                                /// <summary>
                                /// On first use it takes a dust effect from the pool and parents it
                                /// to the actor root on the actor's layer. Later uses cancel any
                                /// pending hide and reactivate the same object.
                                /// </summary>
                                private void addEffectStepDust()
                                {
                                                if ( mStepDustObject != null )
                                                {
                                                                StopCoroutine( "hideStepDust" );
                                                                mStepDustObject.SetActive( true );
                                                }
                                                else
                                                {
                                                                mStepDustObject = cObjectPoolManager.Instance.Get( "stepdust", -1f, false );
                                                                mStepDustObject.transform.parent = transform;
                                                                mStepDustObject.transform.localPosition = Vector3.zero;
                                                                mStepDustObject.transform.localRotation = Quaternion.identity;
                                                                mStepDustObject.layer = this.gameObject.layer;
                                                                mStepDustObject.SetActive( true );
                                                                cEffectManager.SetEffectScale( mStepDustObject );
                                                }
                                }
                                
                                //start cutscene
                                public void RunSkillCamera()
                                {
                                                // Hands the view to the skill camera for the length
                                                // of the current clip. The camera is parented to the
                                                // "Camera01" node under the actor so it follows the
                                                // camera path animated in the rig. The actor is
                                                // unmirrored while the camera runs, and its mirror
                                                // state is restored in the callback after
                                                // SetSkillCamera finishes.
                                                cBattleView		view = cBattleView.ViewInstance;
                                                if ( view == null ) return;
                                                
                                                // Switches which camera is current and active.
                                                // SmoothFollow's target is cleared so it does not
                                                // pull the camera off the rig node.
                                                cBattleView.CurrentCamera = view.SkillCamera;
                                                view.SkillCamera.gameObject.SetActive( true );
                                                view.BattleCamera.gameObject.SetActive( false );
                                                
                                                if ( view.EffectBack != null )
                                                {
                                                                view.EffectBack.clearFlags = CameraClearFlags.SolidColor;
                                                }
                                                
                                                SmoothFollow		sf = view.SkillCamera.gameObject.GetComponent<SmoothFollow>();
                                                if ( null != sf )
                                                {
                                                                sf.target = null;
                                                }
                                                
                                                // 시전자의 각도에 맞게 카메라 방향 잡아주기 위해서 시전자의 방향 get & set.
                                                bool			is_mirror = LocalDefine.IsMirror( transform );
                                                LocalDefine.SetMirror( transform, false );
                                                
                                                Transform		resource_target = LocalDefine.FindChildWithName( transform, "Camera01" );
                                                
                                                view.SkillCamera.transform.parent = resource_target;
                                                
                                                // Stops any iTween still running on the camera from
                                                // an earlier move before the new sequence starts.
                                                iTween.Stop( view.SkillCamera.gameObject );
                                                
                                                // The coroutine runs on the view, so it keeps going
                                                // and the mirror is restored even if this actor is
                                                // deactivated during the skill.
                                                view.StartCoroutine( CoroutineManager.CoroutineWithCallback( view, view.SetSkillCamera( GetCurrentAnimationTime() * 1 ), () => {
                                                                // 시전자 방향 원래대로 복구.
                                                                LocalDefine.SetMirror( transform, is_mirror );
                                                } ) );
                                }
                                
                                /// <summary>
                                /// Picks one of six reactions with equal chance; Random.Range with
                                /// ints excludes the upper bound, giving indices 0 to 5. The two
                                /// idle choices also play a voice line and run without events.
                                /// </summary>
                                public void randomAction()
                                {
                                                List<int>		randomStack	= new List<int>();
                                                randomStack.Add(0);
                                                randomStack.Add(1);
                                                randomStack.Add(2);
                                                randomStack.Add(3);
                                                randomStack.Add(4);
                                                randomStack.Add(5);
                                                
                                                int				index	= UnityEngine.Random.Range( 0, randomStack.Count );
                                                
                                                switch ( randomStack[ index ] )
                                                {
                                                case 0:
                                                                Damaged();
                                                                break;
                                                case 1:
                                                                Attack(true);
                                                                break;
                                                case 2:
                                                                Attack(false);
                                                                break;
                                                case 3:
                                                                Victory();
                                                                break;
                                                case 4:
                                                                IdleSpecial( false );
                                                                Voice();
                                                                break;
                                                case 5:
                                                                Idle( false );
                                                                Voice();
                                                                break;
                                                }
                                }
                                
                                /// <summary>
                                /// Plays a random voice from the hero data's list. Missing hero
                                /// data, a null list or an empty list means silence.
                                /// </summary>
                                void Voice()
                                {
                                    if (HeroData == null)
                                        return;
                                    if (HeroData.voice_sound == null)
                                        return;
                                    if (HeroData.voice_sound.Count == 0)
                                        return;
                                    
                                    int				index	= UnityEngine.Random.Range( 0, HeroData.voice_sound.Count);
                                    
                                    int soundIndex =  HeroData.voice_sound[index];
                                    
                                    // 재생되는 영웅 음성 변경
                                    ESoundManager.Instance.Play(soundIndex, ESoundManager.ESoundType.VOICE, false);
                                }
                                
                                
                                /// <summary>
                                /// Maps a clip name to its entry point with events off; death also
                                /// schedules the hide. Other names are ignored.
                                /// </summary>
                                public void action(string act)
                                {
                                                switch(act)
                                                {
                                                case ANIM_IDLE:
                                                                Idle(false);
                                                                break;
                                                                
                                                case ANIM_DEAD:
                                                                Die( false, true );
                                                                break;
                                                                
                                                case ANIM_EVADE:
                                                                Evade(false);
                                                                break;
                                                                
                                                case ANIM_TIRED:
                                                                Tired(false);
                                                                break;
                                                                
                                                case ANIM_VICTORY:
                                                                Victory(false);
                                                                break;
                                                }
                                }

                                /// <summary>
                                /// Flashes the hit shader for 0.2 s, then reapplies the set
                                /// recorded by PushShaderSetNo. The caller starts it as a
                                /// coroutine.
                                /// </summary>
                                public IEnumerator HitColorChange(Color hitColor)
                                {
                                    setHitShader(hitColor);
                                    yield return new WaitForSeconds(0.2f);
                                   RestoreShaderSetNo();
                                }

                                /// <summary>
                                /// Uses renderer.material, which gives each renderer its own
                                /// material instance, so the tint affects only this actor. The main
                                /// colour is reset to white and _SubColor carries the hit tint.
                                /// </summary>
                                public void setHitShader(Color hitColor)
                                {
                                    Shader shader = cActorManager.Instance.GetShaderSet(EHeroShaderType.hit);
        
                                    for(int i = 0; i < ActorRenderers.Length; ++i)
                                   {
                                       if(ActorRenderers[i] == null)
                                           continue;
        
                                       Renderer renderer = ActorRenderers[i];
                                       //TEMP:21310 --임시: ShadowProjector.shader은 props._ShadowTex가 없어서, shadow오브젝트일경우에는 제외된다.
                                       if (ShadowObject == null || ShadowObject.GetComponent<Renderer>() != renderer)
                                       {
                                           renderer.material.shader = shader;
                                           renderer.material.color = Color.white;
                                           renderer.material.SetColor("_SubColor", hitColor);
                                       }
                                   }
                                }
        
                                /// <summary>
                                /// Same per-instance approach as setHitShader, with a fixed purple
                                /// tint written to both the main colour and _Color.
                                /// </summary>
                                public void setNetherWorldColor()
                                {
                                   Shader shader = cActorManager.Instance.GetShaderSet(EHeroShaderType.specular_toon2);

                                   for(int i = 0; i < ActorRenderers.Length; ++i)
                                   {
                                       if(ActorRenderers[i] == null)
                                           continue;

                                       Renderer renderer = ActorRenderers[i];
                                       //TEMP:21310 --임시: ShadowProjector.shader은 props._ShadowTex가 없어서, shadow오브젝트일경우에는 제외된다.
                                       if (ShadowObject == null || ShadowObject.GetComponent<Renderer>() != renderer)
                                       {
                                               renderer.material.shader = shader;
                                               renderer.material.color = new Color(0.41f, 0.32f, 0.41f, 1);
                                               renderer.material.SetColor("_Color", new Color(0.41f, 0.32f, 0.41f, 1));
                                       }
                                   }
                                }
                                
                                /// <summary>
                                /// Applies the quality-dependent default shader. It writes
                                /// sharedMaterial, which changes the material asset for every
                                /// renderer using it, unless this renderer already holds its own
                                /// instance from an earlier renderer.material access. The shader is
                                /// only assigned when it differs, and renderers without a material
                                /// are skipped.
                                /// </summary>
                                public void SetHeroBattleShader()
                                {
                                                Shader shader = cActorManager.Instance.GetShaderSet(DefaultShaderType);
        
                                                Color main_color = Color.white;
                                                Color rim_color = default_rim_color;
        
                                                if (View != null)
                                                {
                                                    main_color = GameData.Instance.mBattleSkybox.getMainColor(View.MapName);
                                                    rim_color = GameData.Instance.mBattleSkybox.getRimColor(View.MapName);
                                                }

                                                for (int i = 0; i < ActorRenderers.Length; ++i)
                                                {
                                                    if (ActorRenderers[i] == null)
                                                        continue;

                                                    Renderer renderer = ActorRenderers[i];
                                                    //TEMP:21310 --임시: ShadowProjector.shader은 props._ShadowTex가 없어서, shadow오브젝트일경우에는 제외된다.
                                                    if (ShadowObject == null || ShadowObject.GetComponent<Renderer>() != renderer)
                                                    {
                                                        if (renderer.sharedMaterial == null)
                                                            continue;

                                                        //eye등 material 이 여러개인 renderer 의 경우 미리 넣어준 shadernmae 을 바꾸지 않는 처리 추가.
                                                        if (renderer.sharedMaterials != null && renderer.sharedMaterials.Length > 1)
                                                        {
                                                            // Only the main slot of a multi-material renderer gets the
                                                            // shader. The other slots keep their pre-set shaders.
                                                            if (renderer.sharedMaterials[0] != null && renderer.sharedMaterials[0].shader != shader)
                                                                renderer.sharedMaterials[0].shader = shader;
                                                        }
                                                        else if (renderer.sharedMaterial.shader != shader)
                                                        {
                                                            renderer.sharedMaterial.shader = shader;
                                                        }
                                                    }
                                                }
                                }
                                
                                /// <summary>
                                /// Diffuse shader on the shared materials, with a white main colour
                                /// and _bright set to black.
                                /// </summary>
                                public void setDiffuseShader()
                                {
                                   Shader shader = cActorManager.Instance.GetShaderSet(EHeroShaderType.diffuse);

                                   for(int i = 0; i < ActorRenderers.Length; ++i)
                                   {
                                       if(ActorRenderers[i] == null)
                                            continue;

                                       Renderer renderer = ActorRenderers[i];
                                       //TEMP:21310 --임시: ShadowProjector.shader은 props._ShadowTex가 없어서, shadow오브젝트일경우에는 제외된다.
                                       if (ShadowObject == null || ShadowObject.GetComponent<Renderer>() != renderer)
                                       {
                                           renderer.sharedMaterial.shader = shader;
                                           renderer.sharedMaterial.color = Color.white;
                                           renderer.sharedMaterial.SetColor("_bright", Color.black);
                                       }
                                   }
                                }
        
                                //Grayscale로 전환
                                public void setGrayscaleShader()
                                {
                                   // Grayscale on the shared materials with a white colour. The
                                   // overload below sets a caller-given tint instead.
                                   Shader shader = cActorManager.Instance.GetShaderSet(EHeroShaderType.grayscale);
        
                                   for(int i = 0; i < ActorRenderers.Length; ++i)
                                   {
                                       if(ActorRenderers[i] == null)
                                           continue;
        
                                       Renderer renderer = ActorRenderers[i];
                                       //TEMP:21310 --임시: ShadowProjector.shader은 props._ShadowTex가 없어서, shadow오브젝트일경우에는 제외된다.
                                       if (ShadowObject == null || ShadowObject.GetComponent<Renderer>() != renderer)
                                       {
                                           renderer.sharedMaterial.shader = shader;
                                           renderer.sharedMaterial.color = Color.white;
                                       }
                                   }
                                }

                                /// <summary>
                                /// Same as the overload above, but the main colour becomes
                                /// tint_color.
                                /// </summary>
                                public void setGrayscaleShader(Color tint_color )
                                {
                                    Shader shader = cActorManager.Instance.GetShaderSet(EHeroShaderType.grayscale);
        
                                   for(int i = 0; i < ActorRenderers.Length; ++i)
                                   {
                                       if(ActorRenderers[i] == null)
                                           continue;
        
                                       Renderer renderer = ActorRenderers[i];
                                       //TEMP:21310 --임시: ShadowProjector.shader은 props._ShadowTex가 없어서, shadow오브젝트일경우에는 제외된다.
                                       if (ShadowObject == null || ShadowObject.GetComponent<Renderer>() != renderer)
                                       {
                                           renderer.sharedMaterial.shader = shader;
                                           renderer.sharedMaterial.color = tint_color;
                                       }
                                   }
                                }
        
                                /// <summary>
                                /// Grey ambient with the diffuse shader on per-renderer instances,
                                /// applied by SetFocusLayer(false); RestoreShaderSetNo brings the
                                /// normal look back.
                                /// </summary>
                                public void setUnfocusColorShader()
                                {
                                    Shader shader = cActorManager.Instance.GetShaderSet(EHeroShaderType.diffuse);
        
                                    for(int i = 0; i < ActorRenderers.Length; ++i)
                                    {
                                        if(ActorRenderers[i] == null)
                                            continue;
        
                                        Renderer renderer = ActorRenderers[i];
                                        //TEMP:21310 --임시: ShadowProjector.shader은 props._ShadowTex가 없어서, shadow오브젝트일경우에는 제외된다.
                                        if (ShadowObject == null || ShadowObject.GetComponent<Renderer>() != renderer)
                                        {
                                            renderer.material.shader = shader;
                                            renderer.material.SetColor("_AmbientColor", Color.grey);
                                        }
                                    }
                                }

                                /// <summary>
                                /// Assigns the caller's shader to every slot of a multi-material
                                /// renderer, or to the single material, always on per-renderer
                                /// instances. The texture is set under the given property name only
                                /// when it is not null.
                                /// </summary>
                                public void setCustomShader(Shader shader, string property, Texture tex)
                                {
                                    for(int i = 0; i < ActorRenderers.Length; ++i)
                                    {
                                        if(ActorRenderers[i] == null)
                                            continue;
        
                                        Renderer renderer = ActorRenderers[i];
                                        //TEMP:21310 --임시: ShadowProjector.shader은 props._ShadowTex가 없어서, shadow오브젝트일경우에는 제외된다.
                                        if (ShadowObject == null || ShadowObject.GetComponent<Renderer>() != renderer)
                                        {
                                            // Every slot gets the shader here, unlike
                                            // SetHeroBattleShader, which only changes the first
                                            // slot of a multi-material renderer.
                                            if(renderer.materials.Length > 1)
                                            {
                                                for(int j = 0; j < renderer.materials.Length; j++)
                                                {
                                                    renderer.materials[j].shader = shader;
                                                    if(tex != null)
                                                    {
                                                        renderer.materials[j].SetTexture(property, tex);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                renderer.material.shader = shader;
                                                if (tex != null)
                                                {
                                                    renderer.material.SetTexture(property, tex);
                                                }
                                            }
                                        }
                                    }
                                }

                                /// <summary>
                                /// Two-pass alpha on per-renderer instances: _Alpha is the opacity
                                /// (0.3 for set 2) and _Cutoff is 0.
                                /// </summary>
                                public void SetAlphaShader(float op)
        	{
                                                Shader shader = cActorManager.Instance.GetShaderSet(EHeroShaderType.set_2pass_alpha);
        
                                                for(int i = 0; i < ActorRenderers.Length; ++i)
                                                {
                                                    if(ActorRenderers[i] == null)
                                                        continue;

                                                    Renderer renderer = ActorRenderers[i];
                                                    //TEMP:21310 --임시: ShadowProjector.shader은 props._ShadowTex가 없어서, shadow오브젝트일경우에는 제외된다.
                                                    if (ShadowObject == null || ShadowObject.GetComponent<Renderer>() != renderer)
                                                    {
                                                        renderer.material.shader = shader;
                                                        renderer.material.color = Color.white;
                                                        renderer.material.SetFloat("_Alpha", op);
                                                        renderer.material.SetFloat("_Cutoff", 0);
                                                    }
                                                }
                                }
                                
                                /////////////////////////////
                                // set 1, color balance.
                                void SetShaderSet1()
                                {
                                                // Colour balance on the shared materials with a
                                                // white colour; this is the base look of shader set
                                                // 4.
                                                Shader	shader = cActorManager.Instance.GetShaderSet( EHeroShaderType.color_balance );
                                                
                                                for ( int i = 0 ; i < ActorRenderers.Length ; ++i )
                                                {
                                                                if ( ActorRenderers[i] == null )
                                                                                continue;
                                                                
                                                                Renderer	renderer = ActorRenderers[i];
                                                                //TEMP:21310 --임시: ShadowProjector.shader은 props._ShadowTex가 없어서, shadow오브젝트일경우에는 제외된다.
                                                                if ( ShadowObject == null || ShadowObject.GetComponent<Renderer>() != renderer )
                                                                {
                                                                                renderer.sharedMaterial.shader = shader;
                                                                                renderer.sharedMaterial.color = Color.white;
                                                                }
                                                }
                                }
                                
                                /////////////////////////////
                                // 반사 Additive.
                                void SetShaderMatcapPlainAdditive()
                                {
                                                // Loads the matcap texture through cActorManager
                                                // before it is assigned as _MatCap on each shared
                                                // material.
                                                Shader	shader = cActorManager.Instance.GetShaderSet( EHeroShaderType.matcap_plain_additive );
                                                cActorManager.LoadMatcapPlainAdditiveTexture();
                                                
                                                for ( int i = 0 ; i < ActorRenderers.Length ; ++i )
                                                {
                                                                if ( ActorRenderers[i] == null )
                                                                                continue;
                                                                
                                                                Renderer	renderer = ActorRenderers[i];
                                                                //TEMP:21310 --임시: ShadowProjector.shader은 props._ShadowTex가 없어서, shadow오브젝트일경우에는 제외된다.
                                                                if ( ShadowObject == null || ShadowObject.GetComponent<Renderer>() != renderer )
                                                                {
                                                                                renderer.sharedMaterial.shader = shader;
                                                                                renderer.sharedMaterial.color = Color.white;
                                                                                renderer.sharedMaterial.SetTexture( "_MatCap", cActorManager.mMatcapPlainAdditiveTexture );
                                                                }
                                                }
                                }
       
                                // public
                                // pos가 한 캐릭터의 영역안에 속하면 true, 벗어나면 false
                                public bool IsContainPosition(Vector3 pos, float radius = 0.1f)
                                {
                                                // True when pos lies within radius of the actor's
                                                // root position. With radius 0.1, a point 0.08 away
                                                // is inside and 0.12 away is not. Height counts too,
                                                // since the full 3D distance is used.
                                                if( this.gameObject == null || transform == null )
                                                {
                                                                return false;
                                                }
                                                Vector3 selectpos = transform.position;
        
                                                return Vector3.Distance(pos, selectpos) <= radius;
                                }

                                /// <summary>
                                /// Both log helpers are static and have empty bodies here, so the
                                /// calls and the WhoisMe strings built for them produce no output.
                                /// </summary>
                                public static void setLog(string log)
                                {
                                }

                                public static void printLog()
                                {
                                }

                                /// <summary>
                                /// Builds a debug label containing side, hero data name, info
                                /// number and hero number in angle brackets. A null hero gives a
                                /// fixed marker instead.
                                /// </summary>
                                public static string WhoisMe(cHeroInfo hero)
                                {
                                                if ( hero == null )
                                                {
                                                                return "< hero is null >";
                                                }
                                                
                                                return "<" + (hero.IsEnemy ? "enemy" : "myhero") + " " + hero.hero_data.name + ", infoNO : " + hero.hero_info_no + ", NO : " + hero.hero_no + ">"  ;
                                }
        
        /////////////////////////////////////////////////
        // Effect
        /////////////////////////////////////////////////
        // public
        public void AddEffect( cAdditiveBase additive )
        {
                // Attaches an additive's effect. Any effect already stored under the same additive
                // number goes back to the pool first; otherwise one instance is pre-created in the
                // pool. The effect is placed on the named bone, or on the bottom helper if the
                // bone is missing, positioned and rotated by the additive's data. It is stored
                // only when IsAdd is set.
                GameObject	additive_object = null;
                if ( !mEffectDict.ContainsKey( additive.AdditiveInfoNo.ToString() ) )
                {
                                cObjectPoolManager.Instance.CreateEffectObject( additive.AddEffect, 1 );
                }
                else
                {
                                additive_object = mEffectDict[additive.AdditiveInfoNo.ToString()];
                                additive_object.GetComponent<cPoolObject>().Complete();
                                mEffectDict.Remove( additive.AdditiveInfoNo.ToString() );
                }

                // The third argument is the inverse of IsAdd, so effects that are stored and
                // effects that are not are requested from the pool with different settings.
                additive_object = cObjectPoolManager.GetEffectObject( additive.AddEffect, -1f,additive.IsAdd==false );

                Transform	t = LocalDefine.FindChildWithName( transform, additive.AddEffectBone );
                // A missing bone name falls back to FreezeBottom, so the effect still follows the
                // actor.
                if ( t == null )
                {
                                t = FreezeBottom;
                }
					
                additive_object.transform.parent = t;
                additive_object.transform.localPosition = new Vector3(additive.AdditiveInfoForm.add_effect_pos[0],
                                                additive.AdditiveInfoForm.add_effect_pos[1], additive.AdditiveInfoForm.add_effect_pos[2]);
                additive_object.transform.localRotation =
                                                Quaternion.Euler(new Vector3(additive.AdditiveInfoForm.add_effect_rot[0],
                                                additive.AdditiveInfoForm.add_effect_rot[1], additive.AdditiveInfoForm.add_effect_rot[2]));
                additive_object.transform.localScale = Vector3.one;

                additive_object.SetActive(true);
                cEffectManager.SetEffectScale( additive_object );
                
                
                // Effects that are not stored are not tracked here, so RemoveEffect cannot release
                // them.
                if ( additive.IsAdd )
                {
                                mEffectDict.Add( additive.AdditiveInfoNo.ToString(), additive_object );
                }
        }
        
        public void AddEffect( string key, GameObject eff )
        {
        }
        
        /// <summary>
        /// Plays an additive's run effect. It shares mEffectDict keys with AddEffect, so running an
        /// additive releases whatever effect that additive had attached, and the new effect is
        /// always stored. There is no fallback bone here: a missing name sets the parent to null,
        /// which puts the effect at the scene root.
        /// </summary>
        public void RunEffect( cAdditiveBase additive )
        {
                GameObject	obj = null;
                if ( !mEffectDict.ContainsKey( additive.AdditiveInfoNo.ToString() ) )
                {
                                cObjectPoolManager.Instance.CreateEffectObject( additive.AddEffect, 1 );
                }
                else
                {
                                obj = mEffectDict[additive.AdditiveInfoNo.ToString()];
                                if ( obj != null )
                                {
                                                cPoolObject		poolObject = obj.GetComponent<cPoolObject>();
                                                if ( poolObject != null )
                                                {
                                                                poolObject.Complete();
                                                }
                                }
                                
                                mEffectDict.Remove( additive.AdditiveInfoNo.ToString() );
                }
                
                obj = cObjectPoolManager.GetEffectObject( additive.RunEffect,-1f,true );
                if ( obj != null )
                {
                                Transform	t = LocalDefine.FindChildWithName( transform, additive.RunEffectBone );
                                obj.transform.parent = t;
                                obj.transform.localPosition =
                                new Vector3( additive.AdditiveInfoForm.run_effect_pos[0],
                                                additive.AdditiveInfoForm.run_effect_pos[1], additive.AdditiveInfoForm.run_effect_pos[2] );
                                obj.transform.localRotation =
                                Quaternion.Euler( new Vector3( additive.AdditiveInfoForm.run_effect_rot[0],
                                                additive.AdditiveInfoForm.run_effect_rot[1], additive.AdditiveInfoForm.run_effect_rot[2] ) );
                                obj.transform.localScale = Vector3.one;
                                obj.SetActive( true );
                                
                                cEffectManager.SetEffectScale( obj );
                                
                                mEffectDict.Add( additive.AdditiveInfoNo.ToString(), obj );
                }
        }
        
        /// <summary>
        /// Returns the stored effect for this additive to the pool and forgets it. Nothing happens
        /// when none is stored.
        /// </summary>
        public void RemoveEffect( cAdditiveBase additive )
        {
                if ( mEffectDict.ContainsKey( additive.AdditiveInfoNo.ToString() ) )
                {
                                GameObject	obj = mEffectDict[additive.AdditiveInfoNo.ToString()];
                                obj.GetComponent<cPoolObject>().Complete();
                                mEffectDict.Remove( additive.AdditiveInfoNo.ToString() );
                }
        }
                            
        /////////////////////////////////////////////////
		public void DeadActorHide()
        {
                        // Scheduled by DieNormal. It passes false so pooled effects under the dead
                        // actor are not completed when it is hidden.
                        HideActor(false);//DeadActorHide 는 hide시 모든 풀오브젝트를 멈추지 않는다. 
        }
                                
        // invoke if hero is out of group

        public void HideActor(bool destroy_object_pool_items=true)
        {
            // Completing every pooled child, including inactive ones, hands those effects back to
            // the pool before the actor is deactivated.
            if (destroy_object_pool_items == true)
            {
                    cPoolObject[]	poolObjects = gameObject.GetComponentsInChildren<cPoolObject>( true ); // 내부에 숨어있는 poolobject 를 찾아 reset
                    for ( int i = 0 ; i < poolObjects.Length ; ++i ){
                            poolObjects[ i ].Complete();
					}
                    
            }

            if(View != null)
            {
                View.RemoveFocusActor(this);
            }
            // SetAlpha with 0 deactivates the whole actor and its UI, which also stops the
            // animation queue.
            SetAlpha( 0.0f, 0.0f );
        }
        
        public void ShowActor()
        {
                        // Reactivates the actor and its UI; it does not change animation or
                        // shaders.
                        SetAlpha( 1.0f, 0.0f );
        }
        
                                // renderer 만 숨긴다.
                                // effect object 때문에 parent 에 상속(deact) 개념을 그대로 적용받기 때문에
                                // 나타나는 현상.
                                // ex) 업그레이드 architecture - upgrade effect & been show
                                // Hp 바 숨김을 하나의 renderer 가 아니라 게임 오브젝트를 deact 시키고 있기 때문에 처리한 코드.
                                public void HideActorWithRenderer()
                                {
                                                // 캐릭터.
                                                Renderer[]		characterRenderers = ActorRenderers;
                                                // Hides only the visible parts while the GameObject
                                                // and its child effects stay active: renderers, UI,
                                                // aim effect, exile effects, the view's focus effect
                                                // and the shadow. Unlike SetEnable, this hides the
                                                // focus effect whether or not this actor holds
                                                // focus, and View must be set.
                                                foreach ( Renderer renderer in characterRenderers )
                                                {
                                                                renderer.enabled = false;
                                                }
                                                
                                                // UH.
                                                if ( ActorUI != null )
                                                {
                                                                ActorUI.gameObject.SetActive( false );
                                                }
                                                
                                                // 조준등.
                                                if ( AimEffect != null )
                                                {
                                                                AimEffect.SetActive( false );
                                                }

            if (HeroInfo != null)
            {
                List<cAdditive219> mAdditives = HeroInfo.HeroAdditiveManager.GetAdditives<cAdditive219>();
                for (int i = 0; i < mAdditives.Count; i++)
                {
                    mAdditives[i].ExileEffect.SetActive(false);
                }
            }
                                             
            
            // Focus
            if (View.FocusEffect != null)
            {
                View.FocusEffect.SetActive(false);
            }

            if (BossType != cHeroInfo.EBossType.HugeBoss && ShadowObject != null )
            {
                ShadowObject.SetActive(false);
            }
        }
        
        public void ShowActorWithRenderer()
        {
            // 캐릭터.
            Renderer[] characterRenderers = ActorRenderers;
            // Reverses HideActorWithRenderer. Here the UI and shadow are shown even for dead
            // heroes, and the view's focus effect is shown whatever actor holds focus.
            foreach ( Renderer renderer in characterRenderers )
            {
                renderer.enabled = true;
            }
            
            // UH.
            if ( ActorUI != null )
            {
                ActorUI.gameObject.SetActive( true );
            }
            
            // 조준등.
            if ( AimEffect != null )
            {
                AimEffect.SetActive( true );
            }

            if (HeroInfo != null)
            {
                List<cAdditive219> mAdditives = HeroInfo.HeroAdditiveManager.GetAdditives<cAdditive219>();
                for (int i = 0; i < mAdditives.Count; i++)
                {
                    mAdditives[i].ExileEffect.SetActive(true);
                }
            }
            
            // Focus
            if (View.FocusEffect != null)
            {
                View.FocusEffect.SetActive(true);
            }

            if (BossType != cHeroInfo.EBossType.HugeBoss && ShadowObject != null )
            {
                ShadowObject.SetActive(true);
            }
        }
        
        /// <summary>
        /// Places the pooled selection marker at the head helper, rotated like the battle camera,
        /// then lifts it 0.5 along its own up axis. Without a battle view nothing is created.
        /// </summary>
        public void MakeSelectFocus()
        {
                cBattleView view = cBattleView.ViewInstance;
                
                if ( view == null )
                {
                                return;
                }
                
                mFocusSelectObject = cObjectPoolManager.Instance.Get( "FocusSelect", -1, false );
                mFocusSelectObject.transform.position = FreezeHeadnub.position;
                mFocusSelectObject.transform.rotation = view.BattleCamera.transform.rotation;
                mFocusSelectObject.transform.Translate( new Vector3( 0.0f, 0.5f, 0.0f ), Space.Self );
                mFocusSelectObject.SetActive( true );
                Transform	t = mFocusSelectObject.transform.GetChild( 0 );
                
                // The marker's first child bobs between its local start and (0, 0.5, 0) over 0.5
                // s, ping-ponging until RemoveSelectFocus stops it.
                iTween.MoveTo( t.gameObject, iTween.Hash( "position", new Vector3( 0.0f, 0.5f, 0.0f ), "time", 0.5f, "easetype", iTween.EaseType.easeOutCubic,
				                                        "looptype", iTween.LoopType.pingPong, "ignoretimescale", false, "islocal", true ) );
                
                cEffectManager.SetEffectScale( mFocusSelectObject );
        }
        
        /// <summary>
        /// The tween is stopped before the marker goes back to the pool, so a reused marker is not
        /// moved by an old tween.
        /// </summary>
        public void RemoveSelectFocus()
        {
                if ( mFocusSelectObject == null )
                {
                                return;
                }
                
                iTween.Stop( mFocusSelectObject );
                mFocusSelectObject.GetComponent<cPoolObject>().Complete();
                mFocusSelectObject = null;
        }
        
        /// <summary>
        /// The focus ring is parented to the bottom helper so it stays at the actor's feet.
        /// </summary>
        public void MakeFocusEffect()
        {
                mFocusingObject = cObjectPoolManager.GetEffectObject( "command_focus",-1f,false );
                mFocusingObject.transform.parent = FreezeBottom;
                mFocusingObject.transform.localPosition = Vector3.zero;
                mFocusingObject.SetActive( true );
        }
        
        public void RemoveFocusEffect()
        {
                if ( mFocusingObject != null )
                {
                                mFocusingObject.GetComponent<cPoolObject>().Complete();
                                mFocusingObject = null;
                }
        }
        
        /// <summary>
        /// Brings a dead or hidden actor back after cancelling the pending hide. If the actor is
        /// active, showing the death clip and is_immediately is false, it waits half the clip
        /// length first (1 s for a 2 s clip); otherwise it waits 0. Without a battle view only the
        /// callback runs and nothing is restored.
        /// </summary>
        public void Revive( bool is_immediately, ReviveDelegate callback )
        {
                // 이미 예약된 걸 시행 후, 이벤트 삭제 함수 발동으로 초기화 한다.
                CancelInvoke("DeadActorHide");
                // 초기화 끝
                
                float	seq_time = 0.0f;
                if ( is_immediately == false &&
                                gameObject.activeSelf == true && CurrentAnimName == ANIM_DEAD )
                {
                                seq_time = GetCurrentAnimationTime() * 0.5f;
                }
                else
                {
                                seq_time = 0.0f;
                }

                cBattleView view = cBattleView.ViewInstance;
                
                if ( view == null )
                {
                                if ( callback != null )
                                {
                                                callback();
                                }
                                
                                return;
                }
                
                // The coroutine runs on the view because this actor may be deactivated, and a
                // coroutine cannot run on an inactive object.
                view.StartCoroutine( CoroutineManager.CoroutineWithCallback( view, ReviveWithCoroutine( seq_time ), () => {
                                                if ( callback != null )
                                                {
                                                                callback();
                                                }
                } ) );
        }
        
        /// <summary>
        /// Makes the actor visible, plays idle directly on the Animation component, then restores
        /// position, facing and UI. PlayAnimation is bypassed, so CurrentTransition, the observers
        /// and the queue are not updated here.
        /// </summary>
        IEnumerator ReviveWithCoroutine( float time )
        {
                        yield return new WaitForSeconds( time );
                        ShowActor();
                        GetComponent<Animation>().clip = GetComponent<Animation>().GetClip( ANIM_IDLE );
                        GetComponent<Animation>().Play( ANIM_IDLE );
                        GetComponent<Animation>().wrapMode = WrapMode.Loop;
                        
                        SetBasePosition();
                        SetBaseLookAt();
                        ShowUI( true );
        }

        /// <summary>
        /// Dispatches hero notifications by parameter type; other types are ignored.
        /// </summary>
        public void UpdateSubject( cSubjectParam param )
        {
                        if ( param is cHeroCastState )
                        {
                                        UpdateCastState(param as cHeroCastState);
                        }
                        else if ( param is cHeroHPChange )
                        {
                                        UpdateHeroHPChange( param as cHeroHPChange );
                        }
                        else if ( param is cBallistaCountChangeParam )
                        {
                            UpdateBallistaCount(param as cBallistaCountChangeParam);
                        }
        }
        
        /// <summary>
        /// Replaces the casting effect. The old one goes back to the pool, then the new state picks
        /// its effect. Level 3 also spawns a second effect that is not stored, so later state
        /// changes here do not remove it.
        /// </summary>
        void UpdateCastState(cHeroCastState param)
        {
            if(CastEffect != null)
            {
                CastEffect.GetComponent<cPoolObject>().Complete();
                CastEffect = null;
            }

            switch (param.CastState) {
                case cHeroInfo.ECastState.None:
                    break;
                case cHeroInfo.ECastState.Level1:
                    CastEffect = cObjectPoolManager.Instance.Get("boss_casting_A", -1, false);
                    break;
                case cHeroInfo.ECastState.Level2:
                    CastEffect = cObjectPoolManager.Instance.Get("boss_casting_B", -1, false);
                    break;
                case cHeroInfo.ECastState.Level3:
                    CastEffect = cObjectPoolManager.Instance.Get("boss_casting_D", -1, false);
                    GameObject obj = cObjectPoolManager.Instance.Get("boss_casting_C", -1, true);
                    obj.transform.parent = FreezeBottom;
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localRotation = Quaternion.identity;
                    obj.transform.localScale = Vector3.one;
                    obj.SetActive(true);
                    cEffectManager.SetEffectScale(obj);
                    break;
            }

            // State None leaves CastEffect null and the method stops here.
            if(CastEffect == null)
                return;

            CastEffect.transform.parent = FreezeBottom;
            CastEffect.transform.localPosition = Vector3.zero;
            CastEffect.transform.localRotation = Quaternion.identity;
            CastEffect.transform.localScale = Vector3.one;
            CastEffect.SetActive(true);
            cEffectManager.SetEffectScale(CastEffect);
        }
        
        /// <summary>
        /// Leaves the tired clip once the HP change means the hero is no longer tired. Idle then
        /// picks the right clip for the current state.
        /// </summary>
        void UpdateHeroHPChange(cHeroHPChange param)
        {
            if(CurrentAnimName == ANIM_TIRED && HeroInfo.IsTired == false)
            {
                Idle();
            }
        }
        
        /// <summary>
        /// Ballista notifications may concern other heroes; only this actor's own hero updates its
        /// UI.
        /// </summary>
        void UpdateBallistaCount(cBallistaCountChangeParam param)
        {
            if(HeroInfo != param.Hero) { return; }
    
            if (ActorUI != null)
            {
                ActorUI.UpdateBallistaUI(param.Count);
            }
        }

        /// <summary>
        /// Both cast UI calls forward to the UI only when it exists.
        /// </summary>
        public void ShowCastUI(bool is_show)
        {
                if ( ActorUI != null )
                {
                                ActorUI.ShowCastUI( is_show );
                }
        }

        public void UpdateCastUI(float val)
        {
                if ( ActorUI != null )
                {
                                ActorUI.UpdateCastValue( val );
                }
        }
        
        public void AddAdditiveRemainIcon( cAdditiveBase additive )
        {
        }

        public void UpdateAdditiveRemainIcon(cAdditiveBase additive)
        {
        }
        
        public void RemoveAdditiveRemainIcon( cAdditiveBase additive )
        {
        }

                                /// <summary>
                                /// true restores the recorded shader set; false applies the grey
                                /// unfocus look.
                                /// </summary>
                                public void SetFocusLayer( bool is_set )
                                {
                                                if ( is_set )
                                                {
                                                                RestoreShaderSetNo();
                                                }
                                                else
                                                {
                                                                setUnfocusColorShader();
                                                }
                                }
        
        /// <summary>
        /// Click handler that asks the view to focus this actor. Without a battle view nothing
        /// happens.
        /// </summary>
        void OnActorSelect()
        {
                cBattleView		view = cBattleView.ViewInstance;
                if ( view == null ) return;
                
                view.SetFocusActor( this );
        }

        /// <summary>
        /// Forwards to the UI when it exists.
        /// </summary>
        public void MakeBallistaUI()
        {
                if ( ActorUI != null )
                {
                                ActorUI.MakeBallistaUI();
                }
        }
}
