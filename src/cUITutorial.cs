/*
 * Runs a tutorial as an ordered list of data rows, each with a command code that picks one step: a
 * darkened spotlight on a tagged widget, a guide popup, a story dialog, a queued callback, a
 * preloaded stage scenario, a coupon reward query, a reward display, a movie or a fade. setData
 * stores the rows, the skip handler and the callback queue, PreLoad builds stage event managers
 * for scenario rows, and StartTuto calls NextTuto. NextTuto advances mCurrentIndex and starts the
 * RunTuto coroutine for one row. Each step then calls NextTuto again from a timer, a click
 * delegate, a dialog or event finish, or a network reply. When the rows run out, RunCloseCallback
 * reports through OnComplete, and a static list tracks live instances so they can be found or all
 * closed.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class cUITutorial : MonoBehaviour
{
    /// <summary>
    /// Holds the callbacks for Callback rows, used one per row in the order
    /// cTutorialCallbackManager returned them. LoadCallback refills it from setData.
    /// </summary>
    private Queue<TutorialCallbackDelegate> mCallbackQueue = new Queue<TutorialCallbackDelegate>();

    #region EDIT

    /// <summary>
    /// Values match the integer command field of each DataFormTutorial row. RunTuto casts that
    /// field to pick a branch, PreLoad compares it to Scenario, and _MakeClickEvent compares it to
    /// the raw numbers 1 and 5.
    /// </summary>
    public enum ECommandType
    {
        Focus               = 1,
        TutoStory           = 2,
        Callback            = 3,
        Scenario            = 4,
        FocusWithoutClick   = 5,
        Reward              = 6,
        Movie               = 7,
        FadeIn              = 8,
        FadeOut             = 9,
        RewardShow          = 10,
        RewardStory         = 11,
        GuideFocus          = 12,
    }

    /// <summary>
    /// Read from a row's font_position to place the focus text bubble beside the highlighted
    /// rectangle; Center puts the bubble on the rectangle's own position.
    /// </summary>
    public enum EFocusPosition
    {
        Top     = 0,
        Botton  = 1,
        Center  = 2,
        Left    = 3,
        Right   = 4,
    }

    /// <summary>
    /// Read from a row's focus_type: Circle shows mFocus_BG and Box shows FocusSquare. Any other
    /// value matches no case and leaves both frames as they were.
    /// </summary>
    public enum EFocusType
    {
        Circle  = 0,
        Box     = 1,
    }

    public delegate void TutorialCompleteDelegate(bool is_skip);

    /// <summary>
    /// Invoked once by RunCloseCallback, with true for a skip and false for a normal end or an
    /// abort.
    /// </summary>
    public  TutorialCompleteDelegate    OnComplete              = null;

    /// <summary>
    /// Story category passed as the first argument to cStoryDataLoader.LoadStoryGroup for TutoStory
    /// and RewardStory rows.
    /// </summary>
    private const           int         STORY_TUTORIAL          = 1;

    /// <summary>
    /// Index into mStageEventManager of the next scenario to play. PreLoad adds managers in row
    /// order, so the n-th Scenario row that actually plays takes the n-th manager.
    /// </summary>
    private                 int         mCurrentStageEventIndex = 0;
    private List<cStageEventManager>    mStageEventManager      = new List<cStageEventManager>();
    /// <summary>
    /// The scenario currently playing. RunCloseCallback finishes it if the tutorial ends or is
    /// skipped while it runs.
    /// </summary>
    private cStageEventManager          mCurrentStageEvnetManager;

    /// <summary>
    /// Init sets its depth, doSkip reads that depth to put the fader camera in front, and
    /// RunRewardShow toggles its GameObject.
    /// </summary>
    public Camera   TutoCamera;
    public UISprite DarkBG;
    public UIPanel  ClipPanel;
    public UIWidget CenterWidget;
    /// <summary>
    /// Eight dark pieces that SetDarkBG anchors at the corners and edge midpoints of the
    /// CenterWidget hole, leaving only the hole uncovered.
    /// </summary>
    public UIWidget[] ColliderWidgets = new UISprite[8];

    public GameObject Panel_Focus;
    public GameObject Panel_Dark;

    public UILabel FocusText;
    public UISprite FocusTextBG;

    public GameObject mFocus_Finger;
    public UISprite mFocus_BG;
    public UISprite FocusSquare;

    public GameObject SkipButton;

    private int                 mTutorialNo;
    private List<DataFormTutorial> mTutoData;
    /// <summary>
    /// Index of the next row to run; NextTuto post-increments it, so during a step it already
    /// points one past the running row.
    /// </summary>
    private int                 mCurrentIndex;
    /// <summary>
    /// Collider object that receives the focus click. _MakeClickEvent sets it, and NextTuto or
    /// doClose send it an OnClick before clearing it.
    /// </summary>
    private GameObject          mForwardEventObj;

    /// <summary>
    /// True only while this tutorial holds the skip handler in cUISkipEvent; RunCloseCallback
    /// closes the skip UI only then.
    /// </summary>
    private bool                mIsSkipButton;

    /// <summary>
    /// Popup built for a GuideFocus row. SetGuideFocusRemove clears it at the start of both
    /// NextTuto and RunTuto, so it lasts one row.
    /// </summary>
    private cUIGuideFocus       guide_focus = null;

    /// <summary>
    /// Screen size in UI units, filled by calcScreenSize before each SetDarkBG layout.
    /// </summary>
    private float               mScreenWidth;
    private float               mScreenHeight;

    #endregion

    #region Callback

    /// <summary>
    /// Replaces the queue contents with the callbacks registered for tutorial_no. With none
    /// registered the queue stays empty, and each Callback row then advances at once.
    /// </summary>
    private void LoadCallback(int tutorial_no)
    {
        InitCallback();

        TutorialCallbackDelegate[] callbacks = cTutorialCallbackManager.GetCallbacks(tutorial_no);
        if (callbacks == null) return;

        for (int i = 0; i < callbacks.Length; ++i)
        {
            AddCallback(callbacks[i]);
        }
    }

    private void InitCallback()
    {
        mCallbackQueue.Clear();
    }

    private void AddCallback(TutorialCallbackDelegate callback)
    {
        mCallbackQueue.Enqueue(callback);
    }

    #endregion

    #region Tutorial Ui Manager

    /// <summary>
    /// Init adds this instance on Awake and again each time NextTuto calls Init, so the same
    /// instance can appear in the list more than once.
    /// </summary>
    private static List<cUITutorial> gPopupTutoList = new List<cUITutorial>();

    public static void ClearTutoPopup()
    {
        // Copies and empties the list first, because doClose calls RemoveTutoPopup on this same
        // list. Destroyed entries compare equal to null under Unity's overloaded operator and are
        // skipped.
        cUITutorial[] popups = gPopupTutoList.ToArray();

        gPopupTutoList.Clear();

        for(int i = 0; i < popups.Length; ++i)
        {
            if (popups[i] == null) continue;

            popups[i].doClose();
        }
    }

    public static void AddTutoPopup(cUITutorial ui)
    {
        gPopupTutoList.Add(ui);
    }

    public static void RemoveTutoPopup(cUITutorial ui)
    {
        if (ui == null) return;

        gPopupTutoList.Remove(ui);
    }

    // 가장 상위 Popup의 cUITutorial 을 반환한다.
    public static cUITutorial GetTopInstance()
    {
        if (gPopupTutoList == null || gPopupTutoList.Count == 0) return null;

        // Drops destroyed instances. RemoveAt(i--) keeps the index on the element that slid into
        // the removed slot.
        for (int i = 0; i < gPopupTutoList.Count; ++i)
        {
            if (gPopupTutoList[i] == null)
            {
                gPopupTutoList.RemoveAt(i--);
            }
        }

        // Returns null when the current tutorial's save_type is 0. Otherwise it returns the first
        // entry, which is the earliest still-listed instance.
        if (gPopupTutoList == null || gPopupTutoList.Count == 0) return null;
        else if (cTutorialManager.Instance.CurrentTutorial != null && cTutorialManager.Instance.CurrentTutorial.save_type == 0) return null;

        return gPopupTutoList[0];
    }

    #endregion

    #region Tutorial start / end

    private void Awake()
    {
        // DontDestroyOnLoad keeps the object alive across scene loads. In this class only doClose
        // and doSkipClose destroy it.
        DontDestroyOnLoad(this);
        Init();
    }

    /// <summary>
    /// Resets the overlay to idle: it registers the instance, turns off clipping and both panels,
    /// sets the camera depth, and strips the click components that _MakeClickEvent added for the
    /// previous row. It runs on Awake and before every step.
    /// </summary>
    private void Init()
    {
        AddTutoPopup(this);

        // Without the panels the instance is registered but nothing else is reset.
        if(Panel_Focus == null || Panel_Dark == null)
        {
            return;
        }

        ClipPanel.clipping = UIDrawCall.Clipping.None;

        mForwardEventObj = null;

        Panel_Focus.SetActive(false);
        Panel_Dark.SetActive(false);

        // Uses depth 87 instead of 83 while other popups are open; a higher depth draws this
        // camera later. cStoryDialogBox gets the same value as its maximum depth.
        float cameraDepth = 83f;

        if(PopupBase.PopupCount > 0)
        {
            cameraDepth = 87f;
        }

        TutoCamera.depth = cameraDepth;

        UICamera.CameraSort();
        cStoryDialogBox.SetMaxDepth(TutoCamera.depth);

        // DestroyImmediate removes the components now rather than at frame end, so the last row's
        // message and forwarding components are gone before this row adds its own.
        UIButtonMessage[] msg_components = CenterWidget.GetComponents<UIButtonMessage>();
        for (int i = 0; i < msg_components.Length; ++i)
        {
            DestroyImmediate(msg_components[i]);
        }

        UIForwardEvents[] forward_components = CenterWidget.GetComponents<UIForwardEvents>();
        for (int i = 0; i < forward_components.Length; ++i)
        {
            DestroyImmediate(forward_components[i]);
        }
    }

    /// <summary>
    /// Places and sizes the centre hole, clips ClipPanel to the same rectangle with
    /// RevertAlphaClip, and then lays out the eight dark pieces around it.
    /// </summary>
    public void SetFocusDarkBG(DataFormTutorial form, UIWidget center_sprite, UIWidget[] side_sprites, Vector3 pos, Point2D size)
    {
        Vector3 fixed_pos   = GetFixedPos(pos);
        Point2D fixed_size  = GetFixedSize(size);

        center_sprite.gameObject.transform.localPosition = new Vector3(fixed_pos.x, fixed_pos.y, 0f);
        SetSize(center_sprite, fixed_size.x, fixed_size.y);

        ClipPanel.clipping = UIDrawCall.Clipping.RevertAlphaClip;
        ClipPanel.baseClipRegion = new Vector4(fixed_pos.x, fixed_pos.y, fixed_size.x, fixed_size.y);

        SetDarkBG(center_sprite, side_sprites);
    }

    /// <summary>
    /// The position passes through unchanged.
    /// </summary>
    private Vector3 GetFixedPos(Vector3 pos)
    {
        return pos;
    }

    /// <summary>
    /// Adds (value mod 4) minus 2 to each dimension. Width 101 gives remainder 1, so 101 + 1 - 2 =
    /// 100; width 100 gives 98; width 103 gives 104.
    /// </summary>
    private Point2D GetFixedSize(Point2D size)
    {
        int mod_value_x = size.x % 4;
        size.x += mod_value_x - 2;

        int mod_value_y = size.y % 4;
        size.y += mod_value_y - 2;

        return size;
    }

    /// <summary>
    /// Works in UI units with the origin at screen centre. sideW and sideE are the horizontal gaps
    /// left and right of the hole, sideS is the gap from the hole's top edge to the screen top, and
    /// sideN is the gap below the hole.
    /// </summary>
    private void SetDarkBG(UIWidget center, UIWidget[] side)
    {
        calcScreenSize();

        float screenWidthHalf   = mScreenWidth /2.0f;
        float screenHeightHalf  = mScreenHeight /2.0f;

        DarkBG.width    = (int)mScreenWidth;
        DarkBG.height   = (int)mScreenHeight;

        Vector3 pos = center.transform.localPosition;

        float offsetX = pos.x;
        float offsetY = pos.y;

        int width   = center.width;
        int height  = center.height;

        // For screen width 1280, hole x 100 and hole width 200: sideW = 640 + 100 - 100 = 640 and
        // sideE = 1280 - 640 - 200 = 440. For height 720, hole y 50 and hole height 100: sideS =
        // 360 - 50 - 50 = 260 and sideN = 720 - 260 - 100 = 360.
        int sideW = Mathf.RoundToInt(screenWidthHalf	+ offsetX - (width >> 1));
        int sideE = Mathf.RoundToInt(mScreenWidth		- sideW - width);

        int sideS = Mathf.RoundToInt(screenHeightHalf	- offsetY - (height >>1));
        int sideN = Mathf.RoundToInt(mScreenHeight		- sideS - height);

        // width/2 and height/2 are integer divisions, so with odd sizes the anchors fall half a
        // unit inside the exact edges.
        float offLeft   = (offsetX - width/2);
        float offRight  = (offsetX + width/2);

        float offTop    = (offsetY + height/2);
        float offBottom = (offsetY - height/2);

        // Pieces 0-2 sit along the hole's top edge, 3 and 4 at its left and right edges, and 5-7
        // along its bottom edge.
        side[0].transform.localPosition = new Vector3(offLeft	,	offTop		, 0.0f);
        side[1].transform.localPosition = new Vector3(offsetX	,	offTop		, 0.0f);
        side[2].transform.localPosition = new Vector3(offRight	,	offTop		, 0.0f);

        side[3].transform.localPosition = new Vector3(offLeft	,	offsetY		, 0.0f);
        side[4].transform.localPosition = new Vector3(offRight	,	offsetY		, 0.0f);

        side[5].transform.localPosition = new Vector3(offLeft	,	offBottom	, 0.0f);
        side[6].transform.localPosition = new Vector3(offsetX	,	offBottom	, 0.0f);
        side[7].transform.localPosition = new Vector3(offRight	,	offBottom	, 0.0f);

        // Each outer dimension is the measured gap plus 800. The pieces bordering the hole on one
        // side take the hole's exact width or height.
        SetSize(side[0],    sideW + 800,        sideS + 800);
        SetSize(side[1],    width,              sideS + 800);
        SetSize(side[2],    sideE + 800,        sideS + 800);

        SetSize(side[3],    sideW + 800,        height);
        SetSize(side[4],    sideE + 800,        height);

        SetSize(side[5],    sideW + 800,        sideN + 800);
        SetSize(side[6],    width,              sideN + 800);
        SetSize(side[7],    sideE + 800,        sideN + 800);
    }

    /// <summary>
    /// ResizeCollider keeps the widget's collider matched to its new size.
    /// </summary>
    private void SetSize(UIWidget widget, int width, int height)
    {
        widget.width    = width;
        widget.height   = height;
        widget.ResizeCollider();
    }

    /// <summary>
    /// Recomputed on every SetDarkBG call rather than cached once.
    /// </summary>
    void calcScreenSize()
    {
        Vector2 screenSize = NGUITools.screenSize;

        UIRoot root = NGUITools.GetRoot(this.gameObject).GetComponent<UIRoot>();

        // Width comes from the camera aspect times the UIRoot manual height, so it is in UI units,
        // not pixels; the screenSize value read above is not used.
        mScreenHeight = root.manualHeight;
        mScreenWidth = TutoCamera.aspect * mScreenHeight;
    }

    #endregion

    #region Init
    
    /// <summary>
    /// Must run before PreLoad and StartTuto. It stores the rows, rewinds both indices, sets up or
    /// clears the shared skip handler and loads the callback queue. The skip question text is empty
    /// when the first row's focus_text is NoPopup.
    /// </summary>
    public void setData(int tutorial_no, List<DataFormTutorial> form_list, bool is_possible_skip)
    {
        mTutorialNo         = tutorial_no;
        mTutoData           = form_list;

        mCurrentIndex       = 0;
        mCurrentStageEventIndex = 0;

        SkipButton.SetActive(false);
        if (is_possible_skip)
        {
            string skip_message = string.Empty;

            if(form_list == null ||
                form_list[0].focus_text != "NoPopup")
            {
                skip_message = DataString.Get("POPUP_TEXT_STORY_SKIP_ASK");
            }

            // The return value records whether this tutorial took the skip handler, which
            // RunCloseCallback checks before closing it.
            mIsSkipButton = cUISkipEvent.SkipEventCallback(skip_message, delegate()
            {
                doSkip();
            });

            // The skip button starts hidden and appears after a delay: 10 seconds for tutorial 101
            // and 1 second for any other.
            if (tutorial_no == 101)
            {
                cUISkipEvent.Instance.SkipButton.SetActive(false);
                cUISkipEvent.Instance.showSkipButtonDelay(10.0f);
            }
            else
            {
                cUISkipEvent.Instance.SkipButton.SetActive(false);
                cUISkipEvent.Instance.showSkipButtonDelay(1.0f);
            }
        }
        else
        {
            // Clears any handler left by another tutorial and hides the button.
            cUISkipEvent.SkipEventCallback(null, null);
            cUISkipEvent.ShowSkipButton(false);
            mIsSkipButton = false;
        }

        LoadCallback(tutorial_no);
    }

    /// <summary>
    /// Needs mTutoData from setData. It builds and preloads one cStageEventManager per Scenario
    /// row, in row order, for RunScenarioTuto to take by a running index.
    /// </summary>
    public void PreLoad()
    {
        for (int i = 0; i < mTutoData.Count; i++)
        {
            if (mTutoData[i].command == (int)ECommandType.Scenario)
            {
                cStageEventManager eventManager = new cStageEventManager();
                eventManager.Load(mTutoData[i].value);
                eventManager.PreLoad();
                mStageEventManager.Add(eventManager);
            }
        }
    }

    #endregion

    #region Tutorial Run

    /// <summary>
    /// The completion path of each step calls this. It closes out the previous row by removing the
    /// guide popup and sending the forwarded click, resets the overlay with Init, then locks the
    /// screen and ignores button events before starting the next row. RunTuto branches unlock when
    /// their row expects input.
    /// </summary>
    private void NextTuto()
    {
        SetGuideFocusRemove();

        if (this         == null || gameObject == null)   // Tutorial이 중단되어서 Destroy 되면 실행되지 않음.
        {
            RunCloseCallback(false);
            return;
        }

        // Past the last row, or with no rows, the tutorial ends normally through
        // RunCloseCallback(false).
        if (mTutoData == null || mCurrentIndex >= mTutoData.Count)
        {
            RunCloseCallback(false);
            return;
        }

        if (mForwardEventObj != null)
        {
            // DontRequireReceiver keeps SendMessage from raising an error when the target has no
            // OnClick handler.
            mForwardEventObj.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            mForwardEventObj = null;
        }

        Init();

        // The row at the old index runs, and mCurrentIndex now names the following row, which
        // doSkip reads.
        int tuto_no = mCurrentIndex++;

        ScreenLock.Instance.LockNothingImage();
        UIButtonMessage.IgnoreAllEvent = true;
        StartCoroutine(RunTuto(mTutoData[tuto_no]));
    }

    public void SetGuideFocusHide()
    {
        if (guide_focus != null)
        {
            guide_focus.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Destroy takes effect at frame end, so the object is also deactivated to hide it at once.
    /// </summary>
    public void SetGuideFocusRemove()
    {
        if (guide_focus != null)
        {
            guide_focus.gameObject.SetActive(false);
            Destroy(guide_focus.gameObject);
            guide_focus = null;
        }
    }

    public bool IsNull_GuideFocus()
    {
        return (guide_focus == null);
    }

    /// <summary>
    /// Dispatches one row by its command code. Most branches return once their step is set up and
    /// leave NextTuto to a later callback, while Movie and the fade branches wait inside nested
    /// coroutines. A code outside ECommandType matches no case, so nothing calls NextTuto and the
    /// tutorial stays on that row.
    /// </summary>
    private IEnumerator RunTuto(DataFormTutorial form)
    {
        SetGuideFocusRemove();

        switch((ECommandType)form.command)
        {
            case ECommandType.Focus:
            case ECommandType.FocusWithoutClick:
            {
                ScreenLock.Instance.LockNothingImage();
                UIButtonMessage.IgnoreAllEvent = true;
                // Lets two frames pass before the focus target is measured.
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();

                // These listed rows wait an extra 0.2 seconds before the focus is measured.
                if (form.tutorial_no == 10201 || form.tutorial_no == 10301 ||
                    form.tutorial_no == 10401 || form.tutorial_no == 10501 || form.tutorial_no == 10601 ||
                    form.tutorial_no == 10801 || form.tutorial_no == 11101 ||
                    form.tutorial_no == 11501 || form.tutorial_no == 11601)
                {
                    yield return new WaitForSeconds(0.2f);
                }

                RunFocusTuto(form);
            }
            break;
            case ECommandType.GuideFocus:
            {
                ScreenLock.Instance.UnLock();
                UIButtonMessage.IgnoreAllEvent = false;

                // guide_focus was cleared at the top of RunTuto, so a new popup is created here
                // with a null parent.
                if(guide_focus == null)
                {
                    GameObject prefab = LocalDefine.GetPopupPrefab("Popup_GuideFocus");
                    GameObject popupObj = NGUITools.AddChild(null, prefab);
                    cUIGuideFocus ui = popupObj.GetComponent<cUIGuideFocus>();
                    
                    guide_focus = ui;
                }

                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();

                if(form.tutorial_no == 10701 || form.tutorial_no == 10901 || 
                    form.tutorial_no == 11001 || form.tutorial_no == 11201 || 
                    form.tutorial_no == 11300 || form.tutorial_no == 11401)
                {
                    yield return new WaitForSeconds(0.2f);
                }

                // This branch never calls NextTuto itself.
                guide_focus.gameObject.SetActive(true);
                guide_focus.RunFocusTuto(form);
            }
            break;

            case ECommandType.TutoStory:
            {
                // auto_next_time is in milliseconds: 1500 waits 1.5 seconds before the step
                // starts.
                if (form.auto_next_time > 0)
                {
                    yield return new WaitForSeconds(form.auto_next_time / 1000.0f);
                }

                ScreenLock.Instance.UnLock();
                UIButtonMessage.IgnoreAllEvent = false;
                RunStoryTuto(form);
            }
            break;

            case ECommandType.Callback:
            {
                if (form.auto_next_time > 0)
                {
                    yield return new WaitForSeconds(form.auto_next_time / 1000.0f);
                }

                ScreenLock.Instance.UnLock();
                UIButtonMessage.IgnoreAllEvent = false;
                RunCallbackTuto(form);
            }
            break;

            case ECommandType.Scenario:
            {
                if (form.auto_next_time > 0)
                {
                    yield return new WaitForSeconds(form.auto_next_time / 1000.0f);
                }

                ScreenLock.Instance.UnLock();
                UIButtonMessage.IgnoreAllEvent = false;
                RunScenarioTuto(form);
            }
            break;

            case ECommandType.Reward:
            {
                if (form.auto_next_time > 0)
                {
                    yield return new WaitForSeconds(form.auto_next_time / 1000.0f);
                }

                // The screen stays locked here; the reward handler registered in RunRewardTuto
                // unlocks it.
                RunRewardTuto(form);
            }
            break;

            case ECommandType.Movie:
            {
                // yield return StartCoroutine waits for the nested coroutine to finish before
                // RunTuto ends.
                yield return StartCoroutine(RunMovieTuto(form));
            }
            break;

            case ECommandType.FadeIn:
            {
                yield return StartCoroutine(RunFadeInTuto(form));
            }
            break;

            case ECommandType.FadeOut:
            {
                yield return StartCoroutine(RunFadeOutTuto(form));
            }
            break;

            case ECommandType.RewardShow:
            {
                if (form.auto_next_time > 0)
                {
                    yield return new WaitForSeconds(form.auto_next_time / 1000.0f);
                }

                RunRewardShow(form);
            }
            break;

            case ECommandType.RewardStory:
            {
                if (form.auto_next_time > 0)
                {
                    yield return new WaitForSeconds(form.auto_next_time / 1000.0f);
                }

                ScreenLock.Instance.UnLock();
                UIButtonMessage.IgnoreAllEvent = false;
                RunRewardStory(form);
            }
            break;
        }
    }

    /// <summary>
    /// value is a percentage for the dark overlay: 70 gives alpha 0.7. With a positive
    /// auto_next_time the row advances after that many milliseconds and the screen stays locked.
    /// Otherwise input is unlocked, and the tutorial_focus_click delegate in cDelegateManager
    /// advances on click.
    /// </summary>
    private void RunFocusTuto(DataFormTutorial form)
    {
        Panel_Focus.SetActive(true);
        Panel_Dark.SetActive(true);

        float alpha = form.value / 100.0f;
        DarkBG.alpha = alpha;

        FindTutoFocus(form);

        if(form.auto_next_time > 0)
        {
            StartCoroutine(_WaitSecondsCallback(form.auto_next_time / 1000.0f, delegate
            {
                NextTuto();
            }));
        }
        else
        {
            ScreenLock.Instance.UnLock();
            UIButtonMessage.IgnoreAllEvent = false;
            cDelegateManager.Instance.AddDelegate("tutorial_focus_click", delegate(object[] param)
            {
                NextTuto();
            });
        }
    }

    private delegate void WaitSecondsDelegate();

    /// <summary>
    /// WaitForSeconds counts scaled time, so the callback stalls while Time.timeScale is 0.
    /// </summary>
    private IEnumerator _WaitSecondsCallback(float wait_time, WaitSecondsDelegate callback)
    {
        yield return new WaitForSeconds(wait_time);

        callback();
    }
    
    /// <summary>
    /// Plays the story group numbered by value. The dialog's static OnComplete is overwritten, so
    /// this tutorial's NextTuto runs when the story ends.
    /// </summary>
    private void RunStoryTuto(DataFormTutorial form)
    {
        Panel_Focus.SetActive(false);
        Panel_Dark.SetActive(false);

        cStoryDialogData.cStoryGroupData story_data = cStoryDataLoader.LoadStoryGroup(STORY_TUTORIAL, form.value);

        cStoryDialogBox.OnComplete = delegate()
        {
            NextTuto();
        };

        cStoryDialogBox.showStory(story_data, false);
    }

    /// <summary>
    /// Each Callback row takes the next queued delegate and passes it the row's fields plus a
    /// continuation. Only that continuation advances the tutorial from here, and an empty queue
    /// advances at once.
    /// </summary>
    private void RunCallbackTuto(DataFormTutorial form)
    {
        Panel_Focus.SetActive(false);
        Panel_Dark.SetActive(false);

        if (mCallbackQueue.Count > 0)
        {
            TutorialCallbackDelegate callback = mCallbackQueue.Dequeue();

            callback(form.value,
                     form.focus_tag,
                     form.focus_text,
                     form.focus_type,
                     form.font_size,
                     form.font_position,
                     form.auto_next_time,
                     delegate()
                     {
                         NextTuto();
                     });
        }
        else
        {
            NextTuto();
        }
    }

    /// <summary>
    /// Needs a live battle view, controller and core. If any is missing, the row moves straight to
    /// NextTuto without using a manager. Otherwise the next preloaded manager plays event 999 on
    /// the core, and its finish callback clears it and advances.
    /// </summary>
    private void RunScenarioTuto(DataFormTutorial form)
    {
        Panel_Focus.SetActive(false);
        Panel_Dark.SetActive(false);

        cBattleView view = cBattleView.ViewInstance;

        if (view == null)
        {
            NextTuto();
            return;
        }

        cBattleController con = view.BattleController;

        if (con == null)
        {
            NextTuto();
            return;
        }

        cBattleCoreBase core = con.Core;

        if (core == null)
        {
            NextTuto();
            return;
        }

        // Requires PreLoad to have run: the index must stay below the number of managers it
        // created.
        mCurrentStageEvnetManager = mStageEventManager[mCurrentStageEventIndex++];

        mCurrentStageEvnetManager.OnFinishCallback = delegate
        {
            mCurrentStageEvnetManager = null;
            NextTuto();
        };

        mCurrentStageEvnetManager.SetCore(core);
        mCurrentStageEvnetManager.PlayEvent(999);
    }

	/// <summary>
	/// Registers a handler under tutorial_reward_delegate, then sends the coupon in focus_text.
	/// Every path through the handler unlocks input and advances. When a JSON reply is present, its
	/// coupon_reward_list is stored in TutoReward for a later RewardShow or RewardStory row.
	/// </summary>
	private void RunRewardTuto(DataFormTutorial form)
    {
            Panel_Focus.SetActive(false);
            Panel_Dark.SetActive(false);

            cDelegateManager.Instance.AddDelegate("tutorial_reward_delegate", delegate(object[] reward_param)
            {
                UIButtonMessage.IgnoreAllEvent = false;
                ScreenLock.Instance.UnLock();

                if(reward_param == null || reward_param.Length == 0 || reward_param[0] == null)
                {
                    NextTuto();
                    return;
                }
                
                JsonData root = (JsonData)reward_param[0];

                if(root == null)
                {
                    NextTuto();
                    return;
                }

                JsonData reward_list = root["coupon_reward_list"];
                cTutorialManager.Instance.TutoReward = reward_list;

                NextTuto();
            });

            SendTutorialRewardQuery(form.focus_text);
    }

    /// <summary>
    /// Opens one reward popup per list entry and polls each frame until that popup's
    /// prevCloseCallback fires before opening the next one. It calls callback after the last popup;
    /// an empty list calls it straight away.
    /// </summary>
    private System.Collections.IEnumerator ShowTutorialReward(JsonData reward_list, cBattleControllerLoader.VoidDelegate callback)
    {
        bool finish_popup = false;

        for(int i = 0; i < reward_list.Count; ++i)
        {
            finish_popup = false;

            JsonData reward_data = reward_list[i];

            // Each entry must carry target_type, target_info_no and target_cnt fields, which are
            // read through explicit int casts.
            int target_type             = (int)reward_data["target_type"];
            int target_info_no          = (int)reward_data["target_info_no"];
            int target_cnt              = (int)reward_data["target_cnt"];

            GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Tutorial_Reward_Get");
            GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);

            cUIPopupTutorialReward ui = popupObj.GetComponent<cUIPopupTutorialReward>();

            ui.SetData(target_type, target_info_no, target_cnt);

            ui.prevCloseCallback = delegate()
            {
                finish_popup = true;
            };

            while(finish_popup == false)
            {
                yield return 0;
            }
        }
        
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// An empty or "0" coupon skips the request and runs the handler with null data, so the row
    /// just advances.
    /// </summary>
    private void SendTutorialRewardQuery(string coupon)
    {
        if(string.IsNullOrEmpty(coupon) || coupon == "0")
        {
            cDelegateManager.Instance.RunDelegate("tutorial_reward_delegate", true, null);
            return;
        }

        // The network lock stays in place until the handler or the error branch of
        // ResultTutorialReward unlocks it.
        ScreenLock.Instance.LockNetwork();

        Protocol.UseCouponWithHideUser(coupon, new tNetworkReceiver(this, ResultTutorialReward, cNetworkManager.ERetryType.AutoRetry));
    }

    /// <summary>
    /// On a non-200 status, input is unlocked. A global error passes 0 to next_step_callback
    /// without running the handler, so the row does not advance from here, while any other error
    /// runs the handler with no data and passes 1. On success the reply JSON goes to the handler.
    /// </summary>
    private void ResultTutorialReward(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int http_status = res.Status;

        if (http_status != 200)
        {
            UIButtonMessage.IgnoreAllEvent = false;
            ScreenLock.Instance.UnLock();

            if (res.is_global_error)
            {
                next_step_callback(0);
                return;
            }
            
            cDelegateManager.Instance.RunDelegate("tutorial_reward_delegate", true, null);
            next_step_callback(1);
            return;
        }

        JsonData resultJson = res.ResultJson;

        cDelegateManager.Instance.RunDelegate("tutorial_reward_delegate", true, new object[] { resultJson });

        next_step_callback(1);
    }

    /// <summary>
    /// Builds the movie path from focus_text under persistentDataPath, then unlocks and advances
    /// one frame later.
    /// </summary>
    private IEnumerator RunMovieTuto(DataFormTutorial form)
    {
        Handheld.PlayFullScreenMovie(Application.persistentDataPath + "/download/movie/" + form.focus_text + ".mp4.unity3d", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);

        yield return new WaitForEndOfFrame();

        ScreenLock.Instance.UnLock();
        UIButtonMessage.IgnoreAllEvent = false;
        NextTuto();
    }

    /// <summary>
    /// value is cast to the fade colour and font_size is the fade length in milliseconds. The wait
    /// lasts the time FadeIn returns, and the colour is restored afterward.
    /// </summary>
    private IEnumerator RunFadeInTuto(DataFormTutorial form)
    {
		cFader.setColor((cFader.EFadeColor)form.value);

        yield return new WaitForSeconds(cFader.FadeIn(form.font_size/1000.0f, false));

		cFader.restoreColor();

        ScreenLock.Instance.UnLock();
        UIButtonMessage.IgnoreAllEvent = false;
        NextTuto();
    }

    private IEnumerator RunFadeOutTuto(DataFormTutorial form)
    {
		cFader.setColor((cFader.EFadeColor)form.value);

        // Unlike the fade-in, this does not restore the colour here; doClose and doSkipClose
        // restore it.
        yield return new WaitForSeconds(cFader.FadeOut(form.font_size/1000.0f, false));

        ScreenLock.Instance.UnLock();
        UIButtonMessage.IgnoreAllEvent = false;
        NextTuto();
    }

    /// <summary>
    /// Takes the stored reward list and clears it, so it is shown only once. While the popups show,
    /// the camera of the instance from GetTopInstance is hidden, and it is re-enabled before
    /// advancing.
    /// </summary>
    private void RunRewardShow(DataFormTutorial form)
    {
        UIButtonMessage.IgnoreAllEvent = false;
        ScreenLock.Instance.UnLock();

        JsonData reward_list = cTutorialManager.Instance.TutoReward;

        cTutorialManager.Instance.TutoReward = null;

        if(reward_list == null || reward_list.Count == 0)
        {
            NextTuto();
            return;
        }

        cUITutorial top_tuto_ui = GetTopInstance();

        if (top_tuto_ui != null)
        {
            top_tuto_ui.TutoCamera.gameObject.SetActive(false);
        }

        StartCoroutine(ShowTutorialReward(reward_list, delegate()
        {
            if (top_tuto_ui != null)
            {
                top_tuto_ui.TutoCamera.gameObject.SetActive(true);
            }

            NextTuto();
        }));
    }

    /// <summary>
    /// Picks the story by whether a reward is stored: focus_type when TutoReward is null, value
    /// otherwise. RunRewardShow clears TutoReward, so a RewardStory row after it takes focus_type.
    /// </summary>
    private void RunRewardStory(DataFormTutorial form)
    {
        Panel_Focus.SetActive(false);
        Panel_Dark.SetActive(false);

        JsonData reward_data = cTutorialManager.Instance.TutoReward;
        int story_no = (reward_data == null) ? form.focus_type : form.value;

        cStoryDialogData.cStoryGroupData story_data = cStoryDataLoader.LoadStoryGroup(STORY_TUTORIAL, story_no);

        cStoryDialogBox.OnComplete = delegate()
        {
            NextTuto();
        };

        cStoryDialogBox.showStory(story_data, false);
    }

    /// <summary>
    /// Starts at row 0; call it after setData, and after PreLoad when the rows contain Scenario
    /// commands.
    /// </summary>
    public void StartTuto()
    {
        NextTuto();
    }

    #endregion

    #region Run Command Function

    /// <summary>
    /// Finds the first object tagged focus_tag and, if it has a UIWidget, cuts the overlay around
    /// it, wires the click for click-wait rows, picks the frame, places the finger and positions
    /// the text bubble. Without a tagged object or widget, only the dark panels are shown.
    /// </summary>
    private void FindTutoFocus(DataFormTutorial form)
    {
        GameObject focusObj = GameObject.FindWithTag(form.focus_tag);

        if (focusObj != null)
        {
            UIWidget widget = focusObj.GetComponent<UIWidget>();

            if(widget != null)
            {
                // The target's world position times 360 becomes pos. It is the hole's local
                // position and the base for placing the bubble.
                Vector3 pos = focusObj.transform.position * 360;

                SetFocusDarkBG(form, CenterWidget, ColliderWidgets, pos, new Point2D(widget.width, widget.height));

                // Only rows that wait for a click get the forwarding components.
                if(form.auto_next_time == 0)
                {
                    MakeClickEvent(form, widget);
                }

                switch((EFocusType)form.focus_type)
                {
                    case EFocusType.Circle:
                    {
                        mFocus_BG.gameObject.SetActive(true);
                        FocusSquare.gameObject.SetActive(false);
                    }
                    break;

                    case EFocusType.Box:
                    {
                        mFocus_BG.gameObject.SetActive(false);
                        FocusSquare.gameObject.SetActive(true);
                    }
                    break;
                }

                mFocus_BG.width = CenterWidget.width;
                mFocus_BG.height = CenterWidget.height;
                mFocus_BG.transform.localPosition = CenterWidget.transform.localPosition;

                FocusSquare.width               = CenterWidget.width;
                FocusSquare.height              = CenterWidget.height;
                FocusSquare.transform.localPosition = CenterWidget.transform.localPosition;

                // The finger sits at a fixed offset from the hole's centre and shows only for rows
                // that wait for a click.
                mFocus_Finger.transform.localPosition = CenterWidget.transform.localPosition + new Vector3(41.0453f, -11.9764f);
                mFocus_Finger.SetActive(form.auto_next_time == 0);

                // Any of these three focus_text values means no bubble.
                if(form.focus_text == "0" || form.focus_text == "NULL" || form.focus_text == "NoPopup")
                {
                    FocusText.text = string.Empty;

                    FocusTextBG.gameObject.SetActive(false);
                }
                else
                {
                    // A font_size of 0 falls back to 20.
                    if(form.font_size == 0)
                    {
                        FocusText.fontSize = 20;
                    }
                    else
                    {
                        FocusText.fontSize = form.font_size;
                    }

                    FocusText.text = form.focus_text;
                    FocusTextBG.gameObject.SetActive(true);

                    // The bubble is 24 units larger than the label in each dimension, read right
                    // after the text is set.
                    FocusTextBG.width = FocusText.width + 24;
                    FocusTextBG.height = FocusText.height + 24;

                    Vector3 focus_text_pos = Vector3.zero;

                    switch((EFocusPosition)form.font_position)
                    {
                        case EFocusPosition.Top:
                        {
                            // Puts the bubble 30 units past the hole's edge. With a 100-high hole
                            // and a 60-high bubble, Top gives pos.y + (int)(160 / 2) + 30 = pos.y
                            // + 110.
                            focus_text_pos = new Vector3(pos.x, pos.y + (int)((CenterWidget.height + FocusTextBG.height) / 2.0f) + 30.0f);
                        }
                        break;

                        case EFocusPosition.Right:
                        {
                            focus_text_pos = new Vector3(pos.x + (int)((CenterWidget.width + FocusTextBG.width) / 2.0f) + 30.0f, pos.y);
                        }
                        break;

                        case EFocusPosition.Botton:
                        {
                            focus_text_pos = new Vector3(pos.x, pos.y - ((int)((CenterWidget.height + FocusTextBG.height) / 2.0f) + 30.0f));
                        }
                        break;

                        case EFocusPosition.Left:
                        {
                            focus_text_pos = new Vector3(pos.x - ((int)((CenterWidget.width + FocusTextBG.width) / 2.0f) + 30.0f), pos.y);
                        }
                        break;

                        case EFocusPosition.Center:
                        {
                            focus_text_pos = new Vector3(pos.x, pos.y);
                        }
                        break;
                    }

                    FocusText.transform.localPosition = focus_text_pos;
                    FocusTextBG.transform.localPosition = FocusText.transform.localPosition;

                    // Then shifts the label and bubble together by the delta that
                    // GetScreenInsideDelta returns for the bubble.
                    Vector3 delta = LocalDefine.GetScreenInsideDelta(FocusTextBG.gameObject);

                    FocusText.transform.localPosition += delta;
                    FocusTextBG.transform.localPosition = FocusText.transform.localPosition;
                }
            }
        }
    }

    private void MakeClickEvent(DataFormTutorial form, UIWidget widget)
    {
        StartCoroutine(_MakeClickEvent(form, widget));
    }

    /// <summary>
    /// Waits a frame, then records the collider on the widget or a parent as mForwardEventObj. A
    /// press on CenterWidget is forwarded to that collider, plus drags for command 5. For command
    /// 1, a UIButtonMessage also calls OnTutorialEventClick on the widget.
    /// </summary>
    private IEnumerator _MakeClickEvent(DataFormTutorial form, UIWidget widget)
    {
        if (widget == null)
        {
            yield break;
        }

        yield return 0;

        Collider col = null;
        col = GetCollider(widget.transform);

        if (col != null)
        {
            mForwardEventObj = col.gameObject;

            UIButtonMessage msg = null;

			if (form.command == 1)
			{
				msg = CenterWidget.gameObject.AddComponent<UIButtonMessage>();
				msg.target = widget.gameObject;
				msg.trigger = UIButtonMessage.Trigger.OnClick;
				msg.enabled = false;
			}

            UIForwardEvents forward = CenterWidget.gameObject.AddComponent<UIForwardEvents>();
            forward.target = col.gameObject;
            forward.onPress = true;

            if (form.command == 5)
            {
                forward.onDrag = true;
            }

            // The collider is off for 0.05 seconds of scaled time, and the click message is
            // enabled only after it comes back on.
            col.enabled = false;

            yield return new WaitForSeconds(0.05f);

            col.enabled = true;

            if (msg != null)
            {
                cUITutorialClickEvent click_event = widget.gameObject.AddComponent<cUITutorialClickEvent>();
                msg.functionName = "OnTutorialEventClick";
                msg.enabled = true;
            }
        }
    }

    /// <summary>
    /// Checks the transform first, then GetComponentInParent, which includes the transform itself
    /// before walking up its parents.
    /// </summary>
    private Collider GetCollider(Transform trans)
    {
        if (trans == null) return null;

        Collider result = trans.GetComponent<Collider>();

        if (result == null)
        {
            result = trans.GetComponentInParent<Collider>();
        }

        return result;
    }

    /// <summary>
    /// Shared end path for normal completion, abort and skip. It releases the skip UI if held,
    /// finishes a running scenario, detaches and closes the story dialog, then runs OnComplete. It
    /// does not destroy this object; doClose and doSkipClose do.
    /// </summary>
    private void RunCloseCallback(bool is_skip)
    {
        if(mIsSkipButton)
        {
            mIsSkipButton = false;
            cUISkipEvent.Close();
        }

        if (mCurrentStageEvnetManager != null)
        {
            mCurrentStageEvnetManager.Finish();
            mCurrentStageEvnetManager = null;
        }

        cStoryDialogBox.OnComplete = null;
        cStoryDialogBox.closeStory();

        if (OnComplete != null)
        {
            // OnComplete is cleared before the call, so a callback that reaches RunCloseCallback
            // again cannot fire it a second time.
            TutorialCompleteDelegate callback = OnComplete;
            OnComplete = null;

            callback(is_skip);
        }
    }

    #endregion

    /// <summary>
    /// Full teardown: it sends any pending forwarded click, closes the skip UI, resets the story
    /// dialog depth and fader colour, unregisters the instance, and destroys the guide popup and
    /// then this object.
    /// </summary>
    public void doClose()
    {
        if (mForwardEventObj != null)
        {
            mForwardEventObj.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            mForwardEventObj = null;
        }

        cUISkipEvent.Close();
        cStoryDialogBox.SetMaxDepth(-1.0f);
		cFader.restoreColor();

        RemoveTutoPopup(this);

        if (guide_focus != null)
        {
            Destroy(guide_focus.gameObject);
            guide_focus = null;
        }

        // this != null uses Unity's overloaded comparison, so a component already destroyed is not
        // destroyed again.
        if (this != null)
            Destroy(this.gameObject);
    }

    /// <summary>
    /// Same teardown as doClose, except the pending forwarded click is dropped rather than sent.
    /// </summary>
    public void doSkipClose()
    {
        // 스킵한 경우는 콜백을 실행하지 않는다.
        mForwardEventObj = null;

        cUISkipEvent.Close();
        cStoryDialogBox.SetMaxDepth(-1.0f);
        cFader.restoreColor();

        RemoveTutoPopup(this);

        if (guide_focus != null)
        {
            Destroy(guide_focus.gameObject);
            guide_focus = null;
        }

        if (this != null)
            Destroy(this.gameObject);
    }

    /// <summary>
    /// Runs from the skip confirmation. While the completion callback runs, Time.timeScale is 0 and
    /// the fader camera is one depth above the tutorial camera; both are then restored, the fader
    /// depth to 90. If the row at mCurrentIndex belongs to tutorial 101, sound stops and the
    /// OpeningCutScene scene loads.
    /// </summary>
    private void doSkip()
    {
        float time_scale_ago = Time.timeScale;
        Time.timeScale = 0.0f;

        cFader.Instance.Camera.depth = TutoCamera.depth + 1; // 자신보다 앞서있게한다.
        UICamera.CameraSort();

        RunCloseCallback(true);

        Time.timeScale = time_scale_ago;
        
        cFader.Instance.Camera.depth = 90f;
        UICamera.CameraSort();

        if(mTutoData != null && mTutoData.Count > mCurrentIndex && mTutoData[mCurrentIndex].tutorial_no == 101)
        {
            ESoundManager.Instance.StopBgm();
            ESoundManager.Instance.StopEffectSound();
            ESoundManager.Instance.StopEffectLoopSound();

            SceneChanger.LoadLevel("OpeningCutScene");
        }
    }

    /// <summary>
    /// RunCallbackTuto passes the row's fields in this order, plus a continuation that calls
    /// NextTuto.
    /// </summary>
    public delegate void TutorialCallbackDelegate(int value, string focus_tag, string focus_text, int focus_type, int font_size, int font_position, int auto_next_time, TutoCallbackBase.TutorialCallbackDelegate next_tuto_callback);
    public delegate void TutorialRestoreCallbackDelegate();
}
