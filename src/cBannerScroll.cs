using UnityEngine;
using System;

/// <summary>
/// Looping banner carousel. A copy of the last banner is placed before the first and a copy of the
/// first after the last, so with N banners there are N+2 cells. The view wraps between the copies
/// and the real ends.
/// </summary>
public class cBannerScroll : MonoBehaviour
{
    [Serializable]
    public class cUIBannerNaviDot
    {
        public GameObject On;
        public GameObject Off;

        public void BuildUI(bool is_on)
        {
            On.SetActive(is_on);
            Off.SetActive(!is_on);
        }
    }


    [Header("Move Vars")]
    public int WaitImageTime;                                                   // 일정 시간 주기로 배너 자동 Move 시간
    public float FlowImageTime;                                                 // 배너 Move가 완료되는 시간

    [Header("Navi DOT")]
    [Space(5)]
    public cUIBannerNaviDot[] NaviDot;                                          // 배너 Slide Dot


    [Header("Banner")]
    [Space(5)]
    public GameObject[] BannerParent;                                           // N배수의 배너 목록 [5줄]


    [Space(5)]
    [Header("Banner Scroll")]                                                 // 배너 Move Control 할 수 있도록 함.
    public UIScrollView BannerScrollView;
    public UICenterOnChild Banner2Center;
    private SpringPanel _springPanel;

    
    private GameObject obj_Left;                                                // Scroll 관리를 위한 왼쪽 배너 더미 객체
    private GameObject obj_Right;                                               // Scroll 관리를 위한 오른쪽 배너 더미 객체


    private float fBannerScrollOffset = 0;                                      // 배너 Scroll Offset
    private float fBannerWidth = 0;                                             // 배너 Scroll Drag 할 수 있는 중심 길이
    private float fScrollTerm = 0;                                              // 배너 Scroll Term ( 배너 최대 갯수가 5개 이면 Term은 1/5 )


    private float mNextUpdateTime;
    private int mCurrentIndex = 0;
    private bool bPressingBanner = false;                                       // 배너 누르는 여부

    
    // Use this for initialization
    void Start()
    {
        // 배너 최초 출력 상태는 1 이여야 함 (2, 3, 4, 5, 6) 중앙 배너 오브젝트는 자리를 두고 슬라이딩 되어야함.]
        mCurrentIndex = 1;
        // WaitImageTime is seconds before each auto-slide; it counts down in Update.
        mNextUpdateTime = WaitImageTime;


        ///////////////////////////////////////////////////////////
        /// 배너 Scroll 관리 위한 변수 셋팅
        fBannerScrollOffset = BannerScrollView.transform.localPosition.x;
        Banner2Center.onFinished = onBannerMoveStop;

        _springPanel = BannerScrollView.GetComponent<SpringPanel>(); 
        _springPanel.onFinished = onBannerMoveStop;

        UIGrid grid = Banner2Center.GetComponent<UIGrid>();
        fBannerWidth = grid.cellWidth;

        ///////////////////////////////////////////////////////////
        /// 배너 스크롤 더미객체 셋팅
        obj_Left = NGUITools.AddChild(Banner2Center.gameObject, BannerParent[BannerParent.Length - 1]);
        obj_Left.name = "0";
        obj_Right = NGUITools.AddChild(Banner2Center.gameObject, BannerParent[0]);
        obj_Right.name = (BannerParent.Length + 1).ToString();

        grid.Reposition();
        
        ///////////////////////////////////////////////////////////
        /// 배너 초기 배너 사이즈 와 Scroll 사이즈 셋팅 및 초기 출력시 배너 1이 출력 되게 함.
        fScrollTerm = 1.0f / (BannerParent.Length + 1);
        // The view starts shifted one cell so banner 1 shows, not the copy at 0.
        BannerScrollView.MoveRelative(new Vector3(-grid.cellWidth, 0, 0));
    }

    void Update()
    {
        // While the banner is held, the timer is frozen and no auto-slide starts.
        if (bPressingBanner)        // 배너 누르고 있는 동안 배너 Auto 슬라이딩 시간 초기화 및 자동 Scroll 동작 X
            return;

        if (mNextUpdateTime > 0)    // 배너 Auto Slide 시간 결정

            mNextUpdateTime -= Time.deltaTime;
        else
            FlowBanner();
    }

    void FlowBanner()
    {
        mNextUpdateTime = WaitImageTime;

        /// 우측 슬라이딩 시 움직이여야 할 범위 셋팅 ( _startV : 시작 Scroll 일 때 버퍼 값을 위한 Scroll 크기 , _targetV : 슬라이딩 후 최종 완료상태 Scroll 크기 )
        float _startV = fScrollTerm * mCurrentIndex;
        float _targetV = _startV + fScrollTerm;


        iTween.ValueTo(gameObject, iTween.Hash("from", _startV, "to", _targetV, "time", FlowImageTime, "easetype", iTween.EaseType.linear, "onupdate", "onAutoScrollUpdate", "oncomplete", "onBannerMoveStop"));
    }

    void ResetNaviDot()
    {
        for (int i = 0; i < NaviDot.Length;i++ )
        {
            // Dot i lights for index i+1, since index 0 is the left copy.
            NaviDot[i].BuildUI((i == mCurrentIndex - 1));
        }
    }

    // 자동 슬라이딩
    void onAutoScrollUpdate(float v)
    {
        float targetValue = v;
        float limit = 1 - fScrollTerm;

        // Past the last real cell, the value is pulled back by N steps onto the matching real
        // cell. For example, with N=5, 5.5/6 becomes 0.5/6.
        if (v > limit)
        {
            targetValue -= fScrollTerm * BannerParent.Length;
        }

        BannerScrollView.SetDragAmount(Mathf.Clamp01(targetValue), 0f, false);
    }

    // 배너 이동이 멈췄을 때 체크
    void onBannerMoveStop()
    {
        // Index is the number of whole cell widths the view has moved from its start position.
        float _x = (BannerScrollView.transform.localPosition.x - fBannerScrollOffset) / fBannerWidth;

        mCurrentIndex = Mathf.FloorToInt(Mathf.Abs(_x));
        ResetNaviDot();
    }

    // 배너 터칭
    public void OnPressBanner()
    {
        bPressingBanner = true;
        mNextUpdateTime = WaitImageTime;
    }

    // 배너 Release
    public void OnReleaseBanner()
    {
        mNextUpdateTime = WaitImageTime;
        bPressingBanner = false;

        if (_springPanel.enabled)
        {
            // On release the index is read from the spring target, not the current position, so it
            // matches where the view will settle.
            float _x = (_springPanel.target.x - fBannerScrollOffset) / fBannerWidth;
            mCurrentIndex = Mathf.FloorToInt(Mathf.Abs(_x));

            // Landing on the left copy jumps the view and target N cells right, to the real last
            // banner, so the loop is seamless.
            if (mCurrentIndex == 0)        //좌측끝 도달 시 전역 인덱스 설정하고 우측끝 배너의 목적지로 처리
            {
                mCurrentIndex = BannerParent.Length;
                BannerScrollView.SetDragAmount(fScrollTerm * (BannerParent.Length + 1 + _x), 0f, false);

                _springPanel.target = _springPanel.target - new Vector3(fBannerWidth * BannerParent.Length, 0, 0);
                _springPanel.enabled = true;
            }

            // Landing on the right copy (index N+1) jumps N cells left, to the real first banner.
            if (mCurrentIndex > BannerParent.Length)      //우측끝 도달 시 전역 인덱스 설정하고 좌측끝 배너의 목적지로 처리
            {
                mCurrentIndex = 1;
                BannerScrollView.SetDragAmount(fScrollTerm * (1 + _x), 0f, false);

                _springPanel.target = _springPanel.target + new Vector3(fBannerWidth * BannerParent.Length, 0, 0);
                _springPanel.enabled = true;
            }
        }

        ResetNaviDot();
    }
}
