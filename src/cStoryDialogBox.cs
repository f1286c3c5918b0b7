/*
 * Plays a scripted dialogue sequence as a popup over the battle view. showStory instantiates the
 * prefab and records it as the singleton. SetGroupData locks the battle speed, and StartDialogue
 * loads the entries of the group's current form, then calls doNext to show the first one. Each
 * entry is displayed by a coroutine that waits out its start delay under a screen lock. It then
 * dispatches on select_type to set up the actor, the text box, the background, the sound, the
 * effect and the narration events. Update reveals the text at talk_speed characters per second,
 * shakes once, and advances on a timer. Advancing past the last entry either starts the group's
 * next form or tears everything down and fires OnComplete once.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class cStoryDialogBox : MonoBehaviour {
	public delegate void storyCompleteDelegate();
	/// <summary>
	/// Invoked once when the popup finally closes, by either close path. The field is cleared
	/// before the call, so a handler that assigns a new callback, for example by opening another
	/// story, keeps that new callback.
	/// </summary>
	public static storyCompleteDelegate OnComplete;

    private const int _dBOTTOM = 0;
    private const int _dTOP = 1;
    private const int _dMIDDLE = 2;

    //우리편 좌/우, 적과의 대사, 보스와의 대사
    //nomal은 하단과 대화하는 말풍선
    //process_type
    public const int STORY_NORMAL = 0;
    /// <summary>
    /// These select_type values drive the switch in _SetDisplayDataWithCoroutine. FillText and
    /// SetText switch on the literals 0, 1 and 2 with the same meanings.
    /// </summary>
    public const int STORY_LETTER = 1;
    public const int STORY_NARRATION = 2;

    //event
    private const int _dEVENT_NONE      = 0;
    /// <summary>
    /// Compared with a narration entry's Form.event_type in SetNarrationEvent and IsAutoNext. The
    /// value 0 matches no case in either switch, so it runs no event and does not count as
    /// auto-advancing.
    /// </summary>
    private const int _dEVENT_FADE_IN   = 1;
    private const int _dEVENT_FADE_OUT  = 2;
    private const int _dEVENT_WHITE_IN  = 3;
    private const int _dEVENT_WHITE_OUT = 4;
    private const int _dEVENT_SHAKE     = 5;
    private const int _dEVENT_RED_ALERT = 6;
    private const int _dEVENT_FADE_OUT_IN_AUTO_NEXT = 7;

    //animaition
    private const int _dANI_IDLE          = 0;
    /// <summary>
    /// Mapped from Form.animation to cActor calls in ActorAnimation. A value outside 0..9 plays no
    /// animation.
    /// </summary>
    private const int _dANI_ATTACK_NORMAL = 1;
    private const int _dANI_ATTACK_CRITICAL = 2;
    private const int _dANI_TIRED         = 3;
    private const int _dANI_DAMAGED       = 4;
    private const int _dANI_VICTORY       = 5;
    private const int _dANI_JOY           = 6;
    private const int _dANI_SCARE         = 7;
    private const int _dANI_SORROW        = 8;
    private const int _dANI_TALK_NORMAL   = 9;
    
    private const int FONT_MAX_LENGTH   = 32;

    /// <summary>
    /// Interval that initAutoNext resets to. _SetDisplayDataWithCoroutine replaces it per entry
    /// with max(5, length/3 + 1). For example, 30 characters give 11 seconds and 6 characters give
    /// 3, which is raised to 5.
    /// </summary>
    private const float _dAUTO_NEXT_TIME_INTERVAL_DEFAULT = 11f;
    private const float _dAUTO_NEXT_TIME_DEVIDE_TEXT = 3f;

    //set font anim
    private float timeLongStart = 0f;
    private float timeShortStart = 0f;
    /// <summary>
    /// Both flags start true, so the first doNext, called with the index still at -1, advances
    /// instead of calling FillText, which would index mStoryData[-1].
    /// </summary>
    private bool isEndLongTextParse = true;
    private bool isEndShortTextParse = true;
    /// <summary>
    /// Set by the display coroutine to start the long reveal. The short flag is only set once the
    /// long text has finished.
    /// </summary>
    private bool mStartLongTextParse = false;
    private string parsedTextLong = null;
    private bool mStartShortTextParse = false;
    private string parsedTextShort = null;

    //나레이션 용 카메라
    public Camera BGCamera;
    public Camera mUICamera;
    public Camera m3DHeroCamera;
    public Camera mEffectCamera;

    //흔들림 효과 오브젝트
    public GameObject mShakeObject;

    //3D 캐릭터 위치
    public GameObject mHeroPosLeft;
    public GameObject mHeroPosRight;

    //이펙트 위치
    public GameObject mEffectPos;

    //감정표시
    public GameObject mEmoticonObject;
    public UISprite mSprEmoticon;

    //대사 노출 컴포넌트
    public GameObject mOriginalNameLeftObject;
    public GameObject mOriginalNameRightObject;
    public GameObject mOriginalNameObject;
    public UILabel mLblOriginalName;
    public GameObject mLetterBoxNameLeftObject;
    public GameObject mLetterBoxNameRightObject;
    public GameObject mLetterBoxNameObject;
    public UILabel mLblLetterBoxName;
    public GameObject mSprTalkObject;
    public GameObject mTalkBottomObject;
    public UILabel mTalkOriginal;
    public UILabel mNarration;
    public UILabel mShortNarration;
    public UILabel mTalkLetterbox;
    public UITexture mTexImage;

    //alert 처리
    private bool mbAlert = false;

    //shake 처리
    private bool mIsShake = false;

    //배경 처리
    private GameObject FocusDarkBG;
    public GameObject mDarkBGParent;

    //컷신 객체
    public GameObject mOriginalObject;
    public GameObject mNarrationObject;
    public GameObject mLetterBoxObject;
    public GameObject mButtonNext;
    public GameObject mNarrationTalkBG;

    //이팩트
    private GameObject mEffectObj;
    private string mEffectName = string.Empty;

    //배경음 체크
    private bool isPushOriginalBGM = false;
    private int mPreBGM_info_no;

	// 갱신 정보
    private cStoryDialogData.cStoryGroupData mGroupData;
    private cStoryDialogData.cStoryDataBase[] mStoryData;
    private int mCurrentStoryDataIndex;
	
    //주인공 영웅entity
    private cActor mStoryActor;

    //배경과 작은 이미지 자동 로딩
    private string mLoadSmallImageName;
    private string mLoadBGImageName;

	//이모티콘 위치
    private Transform mActorHeadTransform;

    //시작전 대기 체크
    private bool mIsStartDelayWait = false;

    //스킵 버튼 체크
    private bool mIsSkipButton = false;
    /// <summary>
    /// doClose closes cUISkipEvent only when this is true, whereas forceClose always closes it.
    /// </summary>
    public bool IsSkipButton{
        get{return mIsSkipButton;}
        set{mIsSkipButton = value;}
    }

    //오토 넥스트 인터벌 계산
    private float mAutoNextTime = 0f;
    /// <summary>
    /// When true, Update never auto-advances. initAutoNext(true) suppresses the timer and
    /// initAutoNext(false) enables it.
    /// </summary>
    private bool mbAutoNextCheck = false;
    private float mAutoNextCheckInterval = 0f;

    //객체 싱글톤
    private static cStoryDialogBox gInstance = null;

	//어둡게 표현할 텍스쳐
	private static Texture2D gDarkTexture = null;
    
    //메인 카메라와 맥스 카메라의 Depth 를 조절한다.
    private static float gMaxDepth = -1;
    /// <summary>
    /// Only instances whose Start runs after this call are affected. A value of 0 or below leaves
    /// camera depths as they are.
    /// </summary>
    public static void SetMaxDepth(float depth)
    {
		gMaxDepth = depth;
    }

    //카메라의 Depth를 정렬한다.
    void Start()
    {
        // The four cameras are sorted by descending depth, so index 0 is the one drawn last.
        Camera [] cameraData = new Camera []{BGCamera, mUICamera, m3DHeroCamera, mEffectCamera}; 
        Array.Sort(cameraData, new Comparison<Camera>((x,y)=>{ return y.depth.CompareTo(x.depth); }));
        if (gMaxDepth > 0)
        {
            // Shifts every camera by the same amount so the highest one lands at gMaxDepth - 2 and
            // the relative order is kept. For example, a top depth of 10 and gMaxDepth 50 give an
            // offset of -38, and the top camera ends at 48.
            float offset = (cameraData[0].depth - gMaxDepth) + 2;
			for(int a=0; a<cameraData.Length; ++a){
				cameraData[a].depth -= offset;
			}
			// Depths changed, so NGUI's UICamera list is re-sorted.
			UICamera.CameraSort();
        }
    }

    //current story data
    private cStoryDialogData.cStoryDataBase CurrentStoryData
    {
        // Returns null before the first doNext, when the index is -1, and after the index passes
        // the last entry. Most callers use the result without a null check and run only while an
        // entry is on screen.
        get
        {
            if (mStoryData == null)
            {
                return null;
            }

            if (mCurrentStoryDataIndex < 0 || mCurrentStoryDataIndex >= mStoryData.Length)
            {
                return null;
            }
            return mStoryData[mCurrentStoryDataIndex];
        }
    }

	/// <summary>
	/// gInstance is assigned before StartDialogue runs. StartDialogue can reach doClose
	/// synchronously, for example when the group data is null, and doClose clears gInstance.
	/// Assigning afterwards would leave a reference to a destroyed popup.
	/// </summary>
	public static void showStory(cStoryDialogData.cStoryGroupData group_data, bool _showSkip = true)
    {
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_StoryDialogBox");
        GameObject obj = Instantiate(prefab) as GameObject;
        cStoryDialogBox self = obj.GetComponent<cStoryDialogBox>();

        //싱글톤 객체
        gInstance = self;

        //데이터 세팅
        self.SetGroupData(group_data, _showSkip);
        //스토리 시작
        self.StartDialogue();
    }

    /// <summary>
    /// Ends the whole group at once through forceClose, which never advances to the group's later
    /// forms, unlike doClose.
    /// </summary>
    public static void closeStory()
    {
        if (gInstance != null)
        {
            gInstance.forceClose();
            gInstance = null;
        }
    }

    /// <summary>
    /// Applies speed 0 and sets LockSpeed. Both close paths clear the lock and reapply
    /// cBattleTimer.Speed.
    /// </summary>
    public void SetGroupData(cStoryDialogData.cStoryGroupData dia_group, bool is_showSkip)
    {
        mGroupData = dia_group;

        //배속 조절
        cBattleTimer.SetSpeedOnly(0);
        cBattleTimer.LockSpeed = true;
    }

    /// <summary>
    /// doClose increments mGroupData.CurrentIndex and calls this method again, so a group's forms
    /// play back to back. A missing form ends up in doClose, which moves to the next form or
    /// closes.
    /// </summary>
    public void StartDialogue()
    {
        if(mGroupData == null)
        {
            doClose();
            return;
        }

        DataFormStoryGroup form = mGroupData.CurrentForm;

        if (form == null)
        {
            doClose();
            return;
        }
        
        //스토리 데이터 처리 시작
        mStoryData = cStoryDataLoader.LoadStoryData(form.select_type, mGroupData.StoryType, form.story_no);

        //스토리 영웅 데이터 만들기
        cStoryDataLoader.ActorPreload(mStoryData);
        
        // Set to -1 so that the increment in doNext lands on entry 0.
        mCurrentStoryDataIndex = -1;

        // Suppresses timer advance until the first entry's display code re-enables it.
        initAutoNext(true);

        //다음으로 진행
        doNext();
    }

    /// <summary>
    /// Started by SetDisplayDataNormal and SetDisplayDataLetter. After the frame wait it snaps the
    /// fader in and restores its color, then re-enables auto-next with a fresh start time. The
    /// interval is saved and put back because the display coroutine has already set a
    /// text-length-based interval by the time this resumes, and initAutoNext would reset it to 11.
    /// </summary>
    private IEnumerator RestoreFader(){
        yield return StartCoroutine(LocalDefine.ieWaitFrameDrop());
        cFader.FadeInImmediate();
        cFader.restoreColor();
        float interval = mAutoNextCheckInterval;
        initAutoNext(false);
        mAutoNextCheckInterval = interval;
    }

    //대사 이펙트
    private IEnumerator NarrationEvent()
    {
        yield return StartCoroutine(LocalDefine.ieWaitFrameDrop());
        yield return StartCoroutine("SetNarrationEvent");
    }

    //대사창 처리
    private void initTextWithOriginal()
    {
        // Only reached from SetDisplayDataNormal, where select_type is 0, so the cast is expected
        // to give a cStoryNormalData.
        cStoryDialogData.cStoryNormalData a = CurrentStoryData as cStoryDialogData.cStoryNormalData;
        
        //왼쪽, 오른쪽에 맞게 보여준다.
        mOriginalObject.SetActive(true);
        mLetterBoxObject.SetActive(false);
        mNarrationObject.SetActive(false);

        //기본 값 처리
        cFader.FadeIn(0.5f, false);
        mTalkOriginal.text = string.Empty;
        mTalkOriginal.color = LocalDefine.GetDefineColor(CurrentStoryData.talk_color);
        //대사 이팩트
        mSprTalkObject.transform.parent = mTalkBottomObject.transform;
        mSprTalkObject.transform.localPosition = Vector3.zero;

        //이름 처리: id가 0이면 주인공 실제 이름을 보여주고, 그것이 아닐 경우 따로 이름 입력
        if(a.Form.name == "0")
        {
            cActor actor = mStoryActor;
            if(actor != null)
            {
                // HeroInfo is assigned in MakeStoryActor, which runs before this for normal
                // entries.
                mLblOriginalName.text = actor.HeroInfo.hero_data.mRealName;
            }
            else 
            {
                mLblOriginalName.text = "???";
            }
        }
        else
        {
            mLblOriginalName.text = a.Form.name;
        }

        //좌우 align
        bool _is_left = a.Form.align == 0;
        if(_is_left)
        {
            // The name plate is reparented under the left or right anchor, and the localPosition
            // reset below snaps it there.
            mOriginalNameObject.transform.parent = mOriginalNameLeftObject.transform;
        }
        else     
        {
            mOriginalNameObject.transform.parent = mOriginalNameRightObject.transform;
        }

        mOriginalNameObject.transform.localPosition = Vector3.zero;
    }

    private void initTextWithLetterBox()
    {
        cStoryDialogData.cStoryLetterData a = CurrentStoryData as cStoryDialogData.cStoryLetterData;

        mOriginalObject.SetActive(false);
        mLetterBoxObject.SetActive(true);
        mNarrationObject.SetActive(false);

        //기본 값 처리
        mTalkLetterbox.text = string.Empty;
        mTalkLetterbox.color = LocalDefine.GetDefineColor(CurrentStoryData.talk_color);
        // Letter entries take the speaker name from the data's name, while normal entries use
        // Form.name and its "0" rule.
        mLblLetterBoxName.text = a.name;

        //좌우 align
        bool _is_left = a.Form.align == 0;
        if(_is_left)
        {
            mLetterBoxNameObject.transform.parent = mLetterBoxNameLeftObject.transform;
        }
        else     
        {
            mLetterBoxNameObject.transform.parent = mLetterBoxNameRightObject.transform;
        }

        mLetterBoxNameObject.transform.localPosition = Vector3.zero;
    }

    private void initTextWithNarration()
    {
        cStoryDialogData.cStoryNarrationData a = CurrentStoryData as cStoryDialogData.cStoryNarrationData;

        //활성화
        mOriginalObject.SetActive(false);
        mLetterBoxObject.SetActive(false);
        mNarrationObject.SetActive(true);
        mNarrationTalkBG.SetActive(false);

        //나레이션 처리
        mNarration.text = string.Empty;
        mShortNarration.text = string.Empty;
        mNarration.color = LocalDefine.GetDefineColor(a.talk_color);
        mShortNarration.color = LocalDefine.GetDefineColor(a.talk_color);
        // A font size of 0 falls back to 42. The short label then defaults to that size divided by
        // 1.4, so 42 gives 30 and 56 gives 40.
        mNarration.fontSize = (a.Form.talk_font_size[0] == 0) ? 42 : a.Form.talk_font_size[0];
        mShortNarration.fontSize = (a.Form.talk_font_size[1] == 0) ? (int)(mNarration.fontSize / 1.4f) : a.Form.talk_font_size[1];

        // shortText "0" hides the short label. Any other value, including empty, keeps it visible.
        if (a.shortText == "0")
        {
            mShortNarration.gameObject.SetActive(false);
        }
        else
        {
            mShortNarration.gameObject.SetActive(true);
        }

        // talk_location sets the narration block's vertical offset.
        mNarrationObject.transform.localPosition = new Vector3(0, a.Form.talk_location, 0);
    }

    //Actor 처리 부분
    private void setActorPos()
    {
        cStoryDialogData.cStoryNormalData a = CurrentStoryData as cStoryDialogData.cStoryNormalData;
        if(a == null)
        {
            return;
        }

        cActor actor = mStoryActor;
        // Form.align 0 means the left anchor. Any other value uses the right one.
        bool _is_left = a.Form.align == 0;
        if(actor != null)
        {
            if(_is_left)
            {
                actor.transform.parent = mHeroPosLeft.transform;
                actor.transform.localPosition = Vector3.zero;
                // Faces the model 180 degrees about Y plus the configured hero_rotation.
                actor.transform.localEulerAngles = new Vector3(0,180 + a.Form.hero_rotation, 0);

                // hero_size is a percentage, so 150 gives a uniform scale of 1.5. A value of 0 or
                // below keeps the current scale.
                if (a.Form.hero_size > 0)
                {
                    actor.transform.localScale = new Vector3(a.Form.hero_size / 100f, a.Form.hero_size / 100f, a.Form.hero_size / 100f);
                }

                //layer 변경
                NGUITools.SetLayer(actor.gameObject, mHeroPosLeft.layer);
            }
            else
            {
                actor.transform.parent = mHeroPosRight.transform;
                actor.transform.localPosition = Vector3.zero;
                actor.transform.localEulerAngles = new Vector3(0,180 + a.Form.hero_rotation, 0);
                if (a.Form.hero_size > 0)
                {
                    actor.transform.localScale = new Vector3(a.Form.hero_size / 100f, a.Form.hero_size / 100f, a.Form.hero_size / 100f);
                }
                //layer 변경
                NGUITools.SetLayer(actor.gameObject, mHeroPosRight.layer);
            }
        }
    }

    private void setEmoticon()
    {
        cStoryDialogData.cStoryNormalData a = CurrentStoryData as cStoryDialogData.cStoryNormalData;
        if( a == null)
        {
            return;
        }

        cActor actor = mStoryActor;

        // The previous entry's hide timer is stopped first, so it cannot hide the emoticon set up
        // here early.
        this.StopCoroutine("ieEmoticonProgress");
        if(actor == null || a.Form.emoticon_type == string.Empty || a.Form.emoticon_type.Length == 0)
        {
            mEmoticonObject.SetActive(false);
            return;
        }

        mEmoticonObject.SetActive(true);
        mSprEmoticon.gameObject.SetActive(true);

        // The emoticon anchors to the model's "Bip01 HeadNub" child, or to the actor root when
        // that child is absent.
        mActorHeadTransform = LocalDefine.FindChildWithName(actor.transform, "Bip01 HeadNub");
        if (mActorHeadTransform == null)
            mActorHeadTransform = actor.transform;
        // Positioned once here, using mActorHeadTransform set just above, so setActorPos must run
        // first.
        updateEmoticon();
        mSprEmoticon.spriteName = a.Form.emoticon_type;

        //이모티콘 Delay시까지 보여준다.
        this.StartCoroutine("ieEmoticonProgress", a.Form.emoticon_delay_time);
    }

    // 이벤트 처리
    //narration 처리와 doNext 처리는 이벤트 처리 후에 실행된다.
    private IEnumerator SetNarrationEvent()
    {
        
        // Indexes mStoryData directly, so this relies on mCurrentStoryDataIndex still pointing at
        // the narration entry that started it.
        cStoryDialogData.cStoryNarrationData narration_data = mStoryData[mCurrentStoryDataIndex] as cStoryDialogData.cStoryNarrationData;
        if(narration_data == null)
        {
            yield break;
        }

        switch(narration_data.Form.event_type)
        {
            // Fades in over event_value seconds, then waits event_wait_time. It never calls
            // doNext, so the entry waits for a tap, matching IsAutoNext returning false.
            case _dEVENT_FADE_IN:
                cFader.FadeIn(narration_data.Form.event_value, false);
                yield return new WaitForSeconds(narration_data.Form.event_value);
                cFader.restoreColor();
                //대기 시간까지 대기
                yield return new WaitForSeconds(narration_data.Form.event_wait_time);
                break;
            case _dEVENT_FADE_OUT:
                yield return new WaitForSeconds(narration_data.Form.event_wait_time);
                cFader.FadeOut(narration_data.Form.event_value, false);
                yield return new WaitForSeconds(narration_data.Form.event_value);
                
                // FillText marks both texts as finished. Without it doNext would only complete the
                // text instead of moving to the next entry.
                FillText();
                doNext();
                break;
            case _dEVENT_WHITE_IN:
                cFader.setColor(Color.white);
                cFader.FadeIn(narration_data.Form.event_value, false);
                yield return new WaitForSeconds(narration_data.Form.event_value);
                cFader.restoreColor();
                yield return new WaitForSeconds(narration_data.Form.event_wait_time);
                break;
            case _dEVENT_WHITE_OUT:
                yield return new WaitForSeconds(narration_data.Form.event_wait_time);
                cFader.setColor(Color.white);
                cFader.FadeOut(narration_data.Form.event_value, false);
                yield return new WaitForSeconds(narration_data.Form.event_value);
                cFader.restoreColor();
                
                FillText();
                doNext();
                break;
            // Pulses a half-alpha red overlay, roughly 0.6 seconds per out/in cycle, until mbAlert
            // is cleared. doNext and both close paths clear it, and stopping this coroutine at the
            // next entry also ends it.
            case _dEVENT_RED_ALERT:
                yield return new WaitForSeconds(narration_data.Form.event_wait_time);
                mbAlert = true;
                float spark_time = 0.3f;
                cFader.setColor(new Color(1f,0,0,0.5f));
                while(mbAlert)
                {
                    yield return new WaitForSeconds(spark_time);
                    cFader.FadeOut(spark_time, false);
                    yield return new WaitForSeconds(spark_time);
                    cFader.FadeIn(spark_time, false);
                }
                break;
            case _dEVENT_SHAKE:
                cFader.FadeInImmediate();
                // Shakes 0.12 on each axis after a 0.05 second delay for 0.25 seconds.
                yield return StartCoroutine(ieShakeEx(makeShakeHash(0.12f, 0.12f, 0.12f, 0.05f, 25f/100)));
                break;

            case _dEVENT_FADE_OUT_IN_AUTO_NEXT:
                // Waits for the durations that cFader returns for each fade, plus event_value
                // between them and event_wait_time after, then advances automatically.
                yield return new WaitForSeconds(cFader.FadeIn(1f, false));
                yield return new WaitForSeconds(narration_data.Form.event_value);
                yield return new WaitForSeconds(cFader.FadeOut(1f, false));
                yield return new WaitForSeconds(narration_data.Form.event_wait_time);

                FillText();
                doNext();
                break;
        }
    }

    //배경 보여준다.
    private void setBG()
    {
        if (CurrentStoryData == null)
        {
            hideBG();
            return;
        }
        // bg_image_name "0" or bg_alpha 0 means no background. An empty or null name with alpha
        // above 0 gives a solid color fill in showBG.
        if (CurrentStoryData.bg_image_name == "0" || CurrentStoryData.bg_alpha == 0)
        {
            hideBG();
        }
        else
        {
            showBG();
        }
    }

	//특정 컬러로 칠해진 4x4 사이즈의 텍스쳐 
    private Texture2D GetDarkTexture(Color in_color)
    {
        // One static 4x4 texture is shared by all instances and recolored on every call, so every
        // widget still showing it takes the new color.
        if (gDarkTexture == null)
        {
            gDarkTexture = new Texture2D(4,4);
        }
		Color [] _color_array = new Color[16];
		for(int a=0; a<16; ++a)
		{
			_color_array[a] = in_color;
		}
        gDarkTexture.SetPixels(_color_array);

        gDarkTexture.Apply();

        return gDarkTexture;
    }

    private Texture2D GetBGImage(string image_name)
    {
        Texture2D texBG = null;

		// Loaded from the "storyImage" bundle with no extension, unlike small images, which pass
		// ".png".
		AssetBundleOperation operation = AssetBundleManager.Instance.GetAssetBundleOperation("storyImage");
		texBG = operation.LoadAssetBundle<Texture2D>(image_name, string.Empty, true);
        mLoadBGImageName = image_name;
        
        return texBG;
    }

    private UITexture InitBG()
    {
        // The background object is reused across entries while it exists. hideBG destroys it, and
        // a later call creates a new one.
        if(FocusDarkBG == null)
        {
            FocusDarkBG = new GameObject("DarkBG");
        }

        //배경 레이어 설정
        FocusDarkBG.transform.parent = mDarkBGParent.transform;
        FocusDarkBG.transform.localPosition = Vector3.zero;
        FocusDarkBG.transform.localScale = Vector3.one;
        NGUITools.SetLayer(FocusDarkBG, mDarkBGParent.layer);

        //texture 1장짜리 컴포넌트
        UITexture ui_tex = FocusDarkBG.GetComponent<UITexture>();
        if (ui_tex == null)
        {
            ui_tex = FocusDarkBG.AddComponent<UITexture>();
        }

        return ui_tex;
    }

    private void SetBGTexture(UITexture ui_tex, int width, int height, float alpha)
    {
        Vector2 screenSize = NGUITools.screenSize;
        ui_tex.width = width;
        ui_tex.height = height;
        // Depth -10 draws the background beneath widgets of higher depth.
        ui_tex.depth = -10;
        ui_tex.alpha = alpha;
        // An exactly opaque background turns the battle camera off. doNext turns it back on at
        // every advance, and both close paths restore it.
        if (alpha == 1)
        {
            //다른 배틀 카메라가 랜더 작업을 하지 못하게 막는다.
            cBattleView battleview = cBattleView.ViewInstance;
            if (battleview != null)
            {
                battleview.BattleCamera.gameObject.SetActive(false);
            }
        }
    }
    private void ShowBG(float alpha, string image_name)
    {
        //UI 텍스쳐 하나로 구성됨.
        UITexture ui_tex = InitBG();

        //특정 이미지로 덮어쓰기
        //texture 불러오기
        ui_tex.mainTexture = GetBGImage(image_name);

        //배경 크기를 채워준다
        Vector2 screenSize = NGUITools.screenSize;
        SetBGTexture(ui_tex, (int)screenSize.x, (int)screenSize.y, alpha);
    }

    private void ShowBG(float alpha, Color in_color)
    {
        //UI 텍스쳐 하나로 구성됨.
        UITexture ui_tex = InitBG();
        
        //4x4 텍스쳐를 이용하여 필터를 입힌다.
        ui_tex.mainTexture = GetDarkTexture(in_color);
        // Color fills use a fixed 1300x730 size, whereas image backgrounds use the screen size.
        SetBGTexture(ui_tex, 1300, 730, alpha);
    }

    private void showBG()
    {
        if(string.IsNullOrEmpty(CurrentStoryData.bg_image_name))
        {
            // bg_alpha is a percentage, so 80 gives 0.8.
            ShowBG(CurrentStoryData.bg_alpha/100f, LocalDefine.GetDefineColor(CurrentStoryData.bg_color));
        }
        else
        {
            ShowBG(CurrentStoryData.bg_alpha/100f, CurrentStoryData.bg_image_name);
        }
    }

    private void hideBG()
    {
        // Clearing the recorded name and destroying the object means the next showBG starts from a
        // new object.
        if (!string.IsNullOrEmpty(mLoadBGImageName))
        {
            mLoadBGImageName = string.Empty;
        }
        //dark 제거
        if (FocusDarkBG != null)
        {
            Destroy(FocusDarkBG);
        }
    }

    //작은 이미지
	private void setSmallImage()
    {
        // Only narration entries have a small image, and other entry types leave it untouched
        // here. Normal and letter entries hide it through their own calls to hideSmallImage.
        cStoryDialogData.cStoryNarrationData a = CurrentStoryData as cStoryDialogData.cStoryNarrationData;
        if(a == null)
        {
            return;
        }

        if(a.Form.small_image_name == "0")
        {
            hideSmallImage();
        }
        else
        {
            showSmallImage();
        }
    }

	private void setCutScene()
    {
        // Passes this popup's GameObject to cCutSceneManager. The returned value is not kept.
        cCutSceneManager.GetCutSceneManager(this.gameObject);
    }

    //작은 이미지
    private void showSmallImage()
    {
        cStoryDialogData.cStoryNarrationData a = CurrentStoryData as cStoryDialogData.cStoryNarrationData;
        if(a == null)
        {
            return;
        }

        //이전에 보여주고 있는 이미지가 있을 경우.
        if (mLoadSmallImageName == a.Form.small_image_name)
        {
            return;
        }
        hideSmallImage();

        mLoadSmallImageName = a.Form.small_image_name;
        mTexImage.gameObject.SetActive(true);

        //meta file 적용됨
        Texture2D texture = null;
		AssetBundleOperation operation = AssetBundleManager.Instance.GetAssetBundleOperation("storyImage");
		texture = operation.LoadAssetBundle<Texture2D>(a.Form.small_image_name, ".png", true);
        mTexImage.mainTexture = texture;
    }

    private void hideSmallImage()
    {
        if(mTexImage != null)
        {
            mTexImage.gameObject.SetActive(false);
        }
         
        // Clearing the name means the next showSmallImage reloads, even for the same image.
        if(string.IsNullOrEmpty(mLoadSmallImageName))
        {
            return;
        }

        mLoadSmallImageName = string.Empty;
    }

    //나레이션시 말풍선 처리
    private void setTalkBG()
    {
        cStoryDialogData.cStoryNarrationData a = CurrentStoryData as cStoryDialogData.cStoryNarrationData;
        if(a == null)
        {
            return;
        }

        // Only talk_bg 1 shows the narration bubble.
        mNarrationTalkBG.SetActive((a.talk_bg == 1));
    }

    //감정처리
    private IEnumerator ieEmoticonProgress(float delay_time)
    {
        // After emoticon_delay_time seconds the emoticon is hidden. setEmoticon restarts this for
        // each normal entry.
        yield return new WaitForSeconds(delay_time);
        mEmoticonObject.SetActive(false);
    }

    //지정한 해시값을 바탕으로 쉐이크 시킨다.
    //#is local: 타임 스케일을 영향을 받지 않는다.
    private IEnumerator ieShakeEx(Hashtable table)
    {
        if (table.Contains("delay"))
        {
            // Values travel as strings. makeShakeHash writes them with ToString and they are read
            // back with float.Parse, both in the current culture. The delay uses WaitForSeconds,
            // which follows the time scale, while the iTween shake itself ignores it.
            float delay = float.Parse((string) table["delay"]);
            yield return new WaitForSeconds(delay);
        }

        float vx = float.Parse((string) table["value_x"]);
        float vy = float.Parse((string) table["value_y"]);
        float vz = float.Parse((string) table["value_z"]);

        float t;
        if (table.Contains("time"))
        {
            t = float.Parse((string) table["time"]);
        }
        //없으면 기본값인 0.15초
        else
        {
            // Tables built by makeShakeHash always carry "time" and "delay", so these defaults
            // only apply to tables without those keys.
            t = 0.15f;
        }

        //Shake 처리
        GameObject shake_obj = this.mShakeObject;
        iTween.ShakePosition(shake_obj, iTween.Hash("amount", new Vector3(vx, vy, vz), "time", t,
                                    "ignoretimescale", true));
    }

    private Hashtable makeShakeHash(float vx, float vy, float vz, float delay, float shake_time)
    {
        Hashtable hash = new Hashtable();
        hash.Add("value_x", vx.ToString());
        hash.Add("value_y", vy.ToString());
        hash.Add("value_z", vz.ToString());
        
        hash.Add("delay", delay.ToString());
        hash.Add("time", shake_time.ToString());
        return hash;
    }

    //강제로 창을 닫아버림
    private void forceClose()
    {
        // Closing during an entry's start delay would leave the screen locked, because the
        // destroyed coroutine never reaches its UnLock, so the lock is released here.
        if (mIsStartDelayWait)
        {
            mIsStartDelayWait = false;
            ScreenLock.Instance.UnLock();
        }
        cBattleView battleview = cBattleView.ViewInstance;
        if (battleview != null)
        {
            battleview.BattleCamera.gameObject.SetActive(true);
        }

        cStoryDataLoader.ActorUnload(mStoryData);
        removeActor();

        if (mEffectObj != null)
        {
            Destroy(mEffectObj);
        }


        mbAlert = false;
        mIsShake = false;

        cFader.restoreColor();
        // Destroy takes effect at the end of the frame, so the remaining lines in this method
        // still run.
        Destroy(this.gameObject);
        gInstance = null;

        cUISkipEvent.Close();

        //배속 복구
        cBattleTimer.LockSpeed = false;
        cBattleTimer.SetSpeedOnly(cBattleTimer.Speed);
        // The delegate is cleared before invoking, so it fires once and can safely be replaced by
        // the handler.
        storyCompleteDelegate tmp_delegate = OnComplete;
        OnComplete = null;
        if (tmp_delegate != null)
        {
            tmp_delegate();
        }
    }

    //ui창과 영웅 등을 닫는다.
    private void doClose()
    {
        cStoryDataLoader.ActorUnload(mStoryData);
        removeActor();

        if (mEffectObj != null)
        {
            Destroy(mEffectObj);
        }

        mbAlert = false;
        mIsShake = false;

        if (mGroupData != null)
        {
            // Moves on while forms remain. With 3 forms, indexes 0 and 1 advance to the next form
            // and index 2 closes the popup.
            if (mGroupData.CurrentIndex < mGroupData.Forms.Length - 1)
            {
                mGroupData.CurrentIndex++;
                StartDialogue();
                return;
            }
        }

        //카메라 복구
        cBattleView battleview = cBattleView.ViewInstance;
        if (battleview != null)
        {
             battleview.BattleCamera.gameObject.SetActive(true);
        }

        cFader.restoreColor();
        Destroy(this.gameObject);
        gInstance = null;

        // The skip UI is closed only when IsSkipButton was set, and the flag is reset.
        if(IsSkipButton)
        {
            IsSkipButton = false;
            cUISkipEvent.Close();
        }

        //배속 복구
        cBattleTimer.LockSpeed = false;
        cBattleTimer.SetSpeedOnly(cBattleTimer.Speed);
        storyCompleteDelegate tmp_delegate = OnComplete;
        OnComplete = null;
        if (tmp_delegate != null)
        {
            tmp_delegate();
        }
    }

    //자동으로 넘어가는지 체크
    private bool IsAutoNext()
    {
        // Exactly the event types whose SetNarrationEvent case ends in doNext return true. Their
        // entries hide the next button and ignore taps.
        if(CurrentStoryData is cStoryDialogData.cStoryNarrationData)
        {
            cStoryDialogData.cStoryNarrationData story = CurrentStoryData as cStoryDialogData.cStoryNarrationData;
            
            switch(story.Form.event_type)
            {
                case _dEVENT_FADE_IN:
                    return false;
                case _dEVENT_FADE_OUT:
                    return true;
                case _dEVENT_WHITE_IN:
                    return false;
                case _dEVENT_WHITE_OUT:
                    return true;
                case _dEVENT_RED_ALERT: //터치로 아웃되길 기다림.
                    return false;
                
                case _dEVENT_SHAKE:
                    return false;
                case _dEVENT_FADE_OUT_IN_AUTO_NEXT:
                    return true;
            }
        }
        return false;
    }

    private void onNextButton()
    {
        // Every tap suppresses the timer for the rest of the current entry. The next entry's
        // RestoreFader, or the narration setup, enables it again. Update also calls this method
        // when the timer expires.
        initAutoNext(true);
        // Taps during an entry's start delay are dropped, because the display coroutine has not
        // yet set up the new text.
        if (IsStartDelayWait())
        {
            //딜레이 중에는 넘기지 않는다.
            return;
        }

        if(IsAutoNext())
        {
            return; //기다림
        }
        doNext();
    }
    
    private bool IsStartDelayWait()
    {
        return mIsStartDelayWait;
    }

    private void doNext()
    {
        // The battle camera is re-enabled before each entry. An opaque background in the new entry
        // switches it off again in SetBGTexture.
        cBattleView battleview = cBattleView.ViewInstance;
        if (battleview != null && battleview.BattleCamera != null)
        {
            battleview.BattleCamera.gameObject.SetActive(true);
        }
        // A tap works in two steps. While either text is still revealing, the first tap shows the
        // full text and a second tap advances.
        if (!isEndLongTextParse || !isEndShortTextParse)
        {
            FillText();
            return;
        }

        //다음으로
        mCurrentStoryDataIndex++;

        //1. 스토리의 마지막이라면 창을 닫는다.
        if (mCurrentStoryDataIndex >= mStoryData.Length)
        {
            doClose();
            return;
        }

        //2. 대사 갱신
        //2.1. flag
        isEndLongTextParse = isEndShortTextParse = false;
        mStartLongTextParse = mStartShortTextParse = false;
        mbAlert = false;
        mIsShake = false;
        SetDisplayData(CurrentStoryData);
    }
    
    private void FillText()
    {
        // Marks both texts complete so that the next doNext advances. The short label is only
        // written for narration entries, type 2.
        isEndLongTextParse = isEndShortTextParse = true;
        switch (mStoryData[mCurrentStoryDataIndex].select_type)
        {
            //원본 대사
            case 0:
                mTalkOriginal.text = parsedTextLong;
                break;
            case 1:
                mTalkLetterbox.text = parsedTextLong;
                break;
            case 2:
                mNarration.text = parsedTextLong;
                mShortNarration.text = parsedTextShort;
                break;
        }
    }

    //감정표현 처리
    private void updateEmoticon()
    {
        cStoryDialogData.cStoryNormalData a = CurrentStoryData as cStoryDialogData.cStoryNormalData;
        if(a == null)
        {
            return;
        }
        bool _is_left = a.Form.align == 0;

        //2D 화면에 맞게 포지션을 다시 잡아준다.
        Vector3 Pos = m3DHeroCamera.WorldToScreenPoint(mActorHeadTransform.position);
        //간격 주기.
        Pos.x += (_is_left) ? 100 : -100;
        Pos.z = 0f;
        
        ///2D UI 위치를 강제로 잡아줌
        mSprEmoticon.transform.position = mUICamera.ScreenToWorldPoint(Pos);
        mSprEmoticon.transform.rotation = mUICamera.transform.rotation;
    }

    /// <summary>
    /// b true suppresses timer advance and false enables it. Both reset the start time to now and
    /// the interval to the 11 second default.
    /// </summary>
    private void initAutoNext(bool b)
    {
        mbAutoNextCheck = b;
        mAutoNextTime = Time.realtimeSinceStartup;
        mAutoNextCheckInterval = _dAUTO_NEXT_TIME_INTERVAL_DEFAULT;
    }

    private void Update()
    {
        // While the reveal has not started, the long-text labels are kept blank so the previous
        // entry's text does not show.
        if(Time.time <= timeLongStart)
        {
            //텍스트 초기화 시키기
            mTalkOriginal.text = string.Empty;
            mNarration.text = string.Empty;
            mTalkLetterbox.text = string.Empty;
            //델레이 중이므로 그냥 Skip
            return;
        }

        //텍스트 애니메이션
        if (mStartLongTextParse)
        {
            ParseLongText();
        }

        if (mStartShortTextParse)
        {
            ParseShortText();
        }

        //설명 란이 다 채워졌을 시에만 실행된다.
        if (isEndLongTextParse)
        {
            Shake();

            // Measured in unscaled realtime, while the reveal uses Time.time. For example, with
            // mAutoNextTime 100 and an interval of 11, the entry advances on the first frame after
            // realtime 111 once the long text is complete.
            if(!mbAutoNextCheck && Time.realtimeSinceStartup - mAutoNextTime > mAutoNextCheckInterval)
            {
                //무조건 "다음" 처리
                onNextButton();
            }
        }
    }
    private void Shake()
    {
        if (mIsShake)
        {
            return;
        }
        // The flag is set before the data check, so each entry evaluates the shake at most once.
        // doNext clears the flag for the next entry.
        mIsShake = true;
        cStoryDialogData.cStoryNormalData a = CurrentStoryData as cStoryDialogData.cStoryNormalData;
        if (a == null || a.shake_time == 0)
        {
            //쉐이킹 데이터가 없으면 패스~
            return;
        }
        //쉐이킹
        //shake_x, shake_y, shake_time/1000
        StartCoroutine(ieShakeEx(makeShakeHash(a.shake_x, a.shake_y, 0f, 0f, a.shake_time/1000f)));
    }

    //1. 대화 정리하기
    private void ParseLongText()
    {
        // Once complete, the full text is rewritten every frame.
        if (isEndLongTextParse)
        {
            SetText(parsedTextLong);
            return;
        }
        var _text = parsedTextLong;
        // A negative talk_speed shows the whole text at once.
        if (CurrentStoryData.talk_speed < 0) //즉석 출력
        {
            isEndLongTextParse = true;
        }

        //몇 글자 출력할지 체크
        int _len;
        if (isEndLongTextParse)
        {
            _len = _text.Length;
        }  
        //1초당 몇 글자씩 출력하는지에 따라 글자 조절 
        else
        {
            // Characters shown equals elapsed seconds times talk_speed. For example, speed 20
            // after 0.35 seconds gives 7 characters. With talk_speed 0 the count stays 0, so only
            // FillText completes the text.
            _len = (int) ((Time.time - timeLongStart)*CurrentStoryData.talk_speed);
        }

        // A count beyond the text length leaves the whole text in place.
        if (_len <= _text.Length)
        {
            _text = _text.Substring(0, _len);
        }

        if (_text.Length >= parsedTextLong.Length)
        {
            isEndLongTextParse = true;
        }

        //텍스트 출력되는 도중에 "\"가 나올 경우 제거해 준다
        if (_text.Contains("\\") && _text.Length > 1 && _text.Substring(_text.Length-1, 1) == "\\")
        {
            _text = _text.Substring(0, _text.Length-1);
        }

        if (isEndLongTextParse)
        {
            // The short-text start time is recorded only once, at the frame the long text
            // finishes.
            if(!mStartShortTextParse)
            {
                timeShortStart = Time.time;
                mStartShortTextParse = true;
            }
        }

        //text 출력
        SetText(_text);
    }

    private void SetText(string text)
    {
        //원본 대사
        switch(CurrentStoryData.select_type)
        {
            case 0:
                mTalkOriginal.text = text;
                break;
            case 1:
                mTalkLetterbox.text = text;
                break;
            case 2:
                mNarration.text = text;
                break;
        }
    }

    //2. 서브 대화 정리하기
    private void ParseShortText()
    {
        if (!isEndLongTextParse)
        {
            return;
        }
        if (isEndShortTextParse)
        {
            SetShortText(parsedTextShort);
            return;
        }

        if (CurrentStoryData.talk_speed < 0) //즉석 출력
        {
            mShortNarration.text = parsedTextShort;
            isEndShortTextParse = true;
            return;
        }

        var _text = parsedTextShort;
        // A null or empty short text counts as finished immediately.
        if (string.IsNullOrEmpty(_text))
        {
            mShortNarration.text = string.Empty;
            isEndShortTextParse = true;
            return;
        }

        //몇 글자 출력할지 체크
        int _len;
        if (isEndLongTextParse)
        {
            _len = _text.Length;
        }  
        //1초당 몇 글자씩 출력하는지에 따라 글자 조절 
        else
        {
            _len = (int) ((Time.time - timeShortStart)*CurrentStoryData.talk_speed);
        }

        if (_len <= _text.Length)
        {
            _text = _text.Substring(0, _len);
        }

        if (_text.Length >= parsedTextShort.Length)
        {
            isEndShortTextParse = true;
        }

        //텍스트 출력되는 도중에 "\"가 나올 경우 제거해 준다
        if (_text.Contains("\\") && _text.Length > 1 && _text.Substring(_text.Length-1, 1) == "\\")
        {
            _text = _text.Substring(0, _text.Length-1);
        }

        //text 출력
        SetShortText(_text);
    }

    private void SetShortText(string text)
    {
        mShortNarration.text = text;
    }

    private void SetDisplayData(cStoryDialogData.cStoryDataBase data)
    {
        StartCoroutine(_SetDisplayDataWithCoroutine(data));
    }

    private IEnumerator _SetDisplayDataWithCoroutine(cStoryDialogData.cStoryDataBase data)
    {
        if (data == null)
        {
            yield break;
        }
      
        // Cancels the previous entry's narration event, so its delayed FillText and doNext cannot
        // fire into this entry.
        this.StopCoroutine("NarrationEvent");
        this.StopCoroutine("SetNarrationEvent");

        // The screen is locked even when the delay is 0, and it is then unlocked without yielding.
        // onNextButton checks this flag to ignore taps.
        mIsStartDelayWait = true;
        ScreenLock.Instance.LockNothingImage();    

        if(data.start_delay > 0)
        {
            //연출 대기 시간
            yield return new WaitForSeconds(data.start_delay/1000f);
        }

        ScreenLock.Instance.UnLock();
        mIsStartDelayWait = false;

        //텍스트 처리
        timeLongStart = Time.time; //딜레이를 주기 위의 Flag
        mStartLongTextParse = true; //텍스트
        mStartShortTextParse = false; //텍스트
        
        //'다음' 버튼 제어
        mButtonNext.SetActive(!IsAutoNext());

        switch(data.select_type)
        {
            case STORY_NORMAL:
                SetDisplayDataNormal(data);
                break;
            case STORY_LETTER:
                SetDisplayDataLetter(data);
                break;
            case STORY_NARRATION:
                SetDisplayDataNarration(data);
                break;
        }

        //text의 길이를 초에 맞춰서 auto next 체크를 한다.
        mAutoNextCheckInterval = Mathf.Max(5f, 
            (parsedTextLong == null ? 0 : parsedTextLong.Length) / _dAUTO_NEXT_TIME_DEVIDE_TEXT + 1f);
    }

    private void SetDisplayDataNormal(cStoryDialogData.cStoryDataBase data)
    {
        // The actor must exist before the animation, the name lookup, the positioning and the
        // emoticon that follow.
        MakeStoryActor(data);  

        cStoryDialogData.cStoryNormalData a = data as cStoryDialogData.cStoryNormalData;
        parsedTextLong = ParseText(a.longText);

        //sound 처리
        SoundPlay(data);

        //animation 처리
        ActorAnimation();

        //대화 처리
        initTextWithOriginal();

        //설정된 income 별로 첫번째 3d actor를 설정된 위치에 정렬
        //위의 세개 작업이 끝난 이후에 출력하는 것을 권장(emoticon 때문에)
        setActorPos();
        setEmoticon();
        hideSmallImage();
        setBG();

        StartCoroutine(RestoreFader());
    }

    private void SetDisplayDataLetter(cStoryDialogData.cStoryDataBase data)
    {
        cStoryDialogData.cStoryLetterData a = data as cStoryDialogData.cStoryLetterData;
        parsedTextLong = ParseText(a.longText);

        //sound 처리
        SoundPlay(a);

        initTextWithLetterBox();
        hideSmallImage();
        setBG();

        StartCoroutine(RestoreFader());
    }

    private void SetDisplayDataNarration(cStoryDialogData.cStoryDataBase data)
    {

        cStoryDialogData.cStoryNarrationData a = data as cStoryDialogData.cStoryNarrationData;
        parsedTextLong = ParseText(a.longText);
        parsedTextShort = ParseText(a.shortText);

        //sound 처리
        SoundPlay(a);

        //Effect 처리
        LoadEffect(a);

        initTextWithNarration();
        setSmallImage();
        setBG();
        setTalkBG();

        // For story_no 10022 the narration block is hidden, timer advance is switched off, and the
        // cut scene manager is invoked. All other narration entries enable the timer.
        if(data.story_no == 10022)//컷신에서는 분기 처리
        {
            //대화를 감춘다.
            mNarrationObject.SetActive(false);

            //컷신에서는 대사가 끝나고 자동 진행됨.
            initAutoNext(true);

            //컷신 보여주기
            setCutScene();
        }
        else
        {
            //일반 적인 경우 기본 설정 값에 따름.
            initAutoNext(false);
        }

        //나레이션용 카메라
        //bg, narration, small_image 활성화 이후에 진행
        StartCoroutine("NarrationEvent");
    }

    private void MakeStoryActor(cStoryDialogData.cStoryDataBase data)
    {
        cStoryDialogData.cStoryNormalData a = data as cStoryDialogData.cStoryNormalData;
        if(a == null)
        {
            removeActor();
            return;
        }

        //주인공
        if(a.hero_info_no <= 0)
        {
            removeActor();
            return;
        }

        // An actor is reused while consecutive normal entries share hero_info_no. A different hero
        // replaces it.
        if(mStoryActor != null)
        {
            if (mStoryActor.HeroData.heroInfoNo != a.hero_info_no)
            {
                removeActor();
            }
        }

        if (mStoryActor == null)
        {
            //주인공 Actor 생성
            mStoryActor = makeActor(a.hero_info_no);
            // HeroInfo is filled with id -1 from the hero data table, so initTextWithOriginal can
            // show the hero's real name.
            mStoryActor.HeroInfo = new cHeroInfo(-1, cDataUtil.GetDataFormHero(a.hero_info_no));
        }
    }

    private void ActorAnimation()
    {
        //스토리 영웅캐릭터의 애니메이션을 재생한다.
        if (mStoryActor != null)
        {
            cStoryDialogData.cStoryNormalData normal_data1 = CurrentStoryData as cStoryDialogData.cStoryNormalData;
            switch (normal_data1.Form.animation)
            {
                case _dANI_IDLE:
                    // Idle and TalkNormal each fall back to the other when the model lacks that
                    // animation.
                    if (mStoryActor.hasIdle())
                    {
                        mStoryActor.Idle(false);
                    }
                    else
                    {
                        //이미지를 지원하지않으면 대사치는 모션을 대신 한다.
                        mStoryActor.TalkNormal(false);
                    }
                    break;
                case _dANI_ATTACK_NORMAL:
                    mStoryActor.Attack(false, false);
                    break;
                case _dANI_ATTACK_CRITICAL:
                    mStoryActor.Attack(true, false);
                    break;
                case _dANI_TIRED:
                    mStoryActor.Tired(false);
                    break;
                case _dANI_DAMAGED:
                    mStoryActor.Damaged(false);
                    break;
                case _dANI_VICTORY:
                    mStoryActor.Victory(false);
                    break;
                case _dANI_JOY:
                    mStoryActor.Joy(false);
                    break;
                case _dANI_SCARE:
                    mStoryActor.Scare(false);
                    break;
                case _dANI_SORROW:
                    mStoryActor.Sorrow(false);
                    break;
                case _dANI_TALK_NORMAL:
                    if (mStoryActor.hasTalkNormal())
                    {
                        mStoryActor.TalkNormal(false);
                    }
                    else
                    {
                        //이미지를 지원하니 않으면 기본 포즈로 대신 사용
                        mStoryActor.Idle(false);
                    }
                    break;
            }
        }
    }

    private void LoadEffect(cStoryDialogData.cStoryNarrationData data)
    {
        // "NULL", null, empty and "0" all mean no effect, and the current one is destroyed.
        if(data.Form.effect_name == "NULL" || data.Form.effect_name == null || data.Form.effect_name == string.Empty
        || data.Form.effect_name == "0")
        {
            mEffectName = string.Empty;
            if (mEffectObj != null)
            {
                Destroy(mEffectObj);
            }
        }
        else if (mEffectName != data.Form.effect_name)
        {
            mEffectName = data.Form.effect_name;
            if (mEffectObj != null)
            {
                Destroy(mEffectObj);
            }
            //로딩 한 번만
            mEffectObj = MakeEffect(mEffectName,
                mEffectCamera.gameObject, mEffectPos,
                0.0f, 0.0f, 0f);
        }
    }

    //이펙트 로딩
    private GameObject MakeEffect(string Eff_Name, GameObject _layerObj, GameObject _ParentObj, float _x, float _y, float _z)
    {
        // Instantiates by the mEffectName field. LoadEffect, the only caller, sets that field to
        // the same value it passes as Eff_Name.
        GameObject returnObj = cEffectManager.InstantiateEffect(mEffectName, true);
        returnObj.SetActive(true);

        //레이어 설정
        NGUITools.SetLayer(returnObj, _layerObj.layer);

        returnObj.transform.parent = _ParentObj.transform;
        returnObj.transform.localPosition = new Vector3(_x, _y, _z);
        returnObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        cEffectManager.SetEffectScale(returnObj);

        return returnObj;
    }

    private void SoundPlay(cStoryDialogData.cStoryDataBase _data)
    {
        //effect 사운드는 끊어버린다
        ESoundManager.Instance.StopEffectSound();

        //effect 사운드로 재생
        if(_data.sound_play > 0)
        {
            ESoundManager.Instance.Play(_data.sound_play, false);
        }

        //배경 사운드 
        if (_data.sound_loop == -1 || _data.sound_loop > 0)
        {
            //재생 소드와 지금 재생하는 소리가 틀릴 경우만 재생
            if (mPreBGM_info_no != _data.sound_loop)
            {
                mPreBGM_info_no = _data.sound_loop;
                if (!isPushOriginalBGM)
                {
                    isPushOriginalBGM = true;
                    ESoundManager.Instance.Play(_data.sound_loop, true);
                }
                else
                {
                    ESoundManager.Instance.Play(_data.sound_loop, false);
                }

                //소리를 끈다.
                if (_data.sound_loop == -1)
                {
                    // For -1, Play is still called first and then the background music is stopped.
                    ESoundManager.Instance.StopBgm();
                }
            }

        }
        //원래 배경음으로 되돌림
        else if (_data.sound_loop == 0 && isPushOriginalBGM)
        {
            mPreBGM_info_no = 0;
            ESoundManager.Instance.PlayBGMWithStack();
            isPushOriginalBGM = false;
        }
    }

    /// <summary>
    /// Returns the input unchanged.
    /// </summary>
    private string ParseText(string s)
    {
        //parse할 내용 없음.
        return s;
    }

    //주인공 actor 생성
    private cActor makeActor(int hero_info_no)
    {
        DataFormHero form_hero_data = cDataUtil.GetDataFormHero(hero_info_no);

        // The boss type comes from the hero's table row through cHeroInfo.GetBossType.
        cActor actor = cActorManager.Instance.MakeActor(form_hero_data,
            cHeroInfo.GetBossType(form_hero_data), 0, true);
        
        return actor;
    }

    private void removeActor()
    {
        if (mStoryActor != null)
        {
            // The reference is cleared after Destroy, so MakeStoryActor creates a new actor next
            // time.
            GameObject.Destroy(mStoryActor.gameObject);
            mStoryActor = null;
        }
    }
}
