/*
 * Drives one hero slot in a placement view. It shows the hero's face, grade, level, name and
 * leader mark, or an inactive look when the slot is empty. setData binds the slot to its owning
 * feedback object, a type and the hero; updateData redraws it and can be called again alone when
 * the hero changes. Clicks, pop requests and long presses are forwarded to the owner with mType
 * and mPos, and the owner decides what happens. In infinite-ordeal and infinite-challenge modes,
 * an overlay shows a restriction mark or the hero's remaining challenge HP.
 */
using UnityEngine;

public class cUIHeroPos2DItem : MonoBehaviour {

    /// <summary>
    /// UIImageButton 컴포넌트
    /// </summary>
    public UIImageButton mImgButton;

    /// <summary>
    /// 영웅 얼굴 이미지
    /// </summary>
    public UITexture mSprFace;

    /// <summary>
    /// 영웅 등급(별) 이미지
    /// </summary>
    public UISprite mSprStar;

    /// <summary>
    /// 선택 영역 이미지
    /// </summary>
    public UISprite mSprSelect;

    /// <summary>
    /// 선택 화살표 이미지
    /// </summary>
    public UISprite mSprSelectArrow;

    /// <summary>
    /// 전투 타입 이미지
    /// </summary>
    public UISprite mSprBattleType;

    /// <summary>
    /// 영웅 레벨 텍스트
    /// </summary>
    public UILabel mLblLevel;

    /// <summary>
    /// 포지션 텍스트 (전방, 후방 .. )
    /// </summary>
    public UILabel mLblPositionName;

    /// <summary>
    /// 영웅 이름 텍스트
    /// </summary>
    public UILabel mLblName;

    /// <summary>
    /// 영웅 종족 타입 텍스트
    /// </summary>
    public UILabel mLblTribeType;

    /// <summary>
    /// 영웅 정보 (Start, Level, Name 등) 담당 게임 오브젝트
    /// </summary>
    public GameObject mHefoInfoGroup;

    /// <summary>
    /// 위치값
    /// </summary>
    public int mPos;

    /// <summary>
    /// cHeroInfo 객체
    /// </summary>
    public cHeroInfo mHero;

    /// <summary>
    /// 영웅 교체 할때 보여질 이미지
    /// </summary>
    public UISprite mSprChangeShow;

    /// <summary>
    /// 영웅 아이템 클릭 시 정보를 얻기 위해 보여질 부트
    /// </summary>
    public GameObject mButtonPopHeroObject;

    /// <summary>
    /// 타겟팅 퍼센테이지
    /// </summary>
    public UILabel TargettingPercent;

    /// <summary>
    /// 부대장 마크
    /// </summary>
    public GameObject mMarkLeader;

    /// <summary>
    /// Optional overlay for the infinite modes; every use checks InfiniteParent for null, and the
    /// child objects below are only touched when it is set.
    /// </summary>
    public GameObject InfiniteParent;
    public GameObject InfiniteRestriction;
    public GameObject InfiniteDead;
    public GameObject InfiniteBG;

    public UISlider InfiniteHPBar;


    /// <summary>
    /// Local position captured in Awake, before anything can move the slot, so callers can put it
    /// back where it started.
    /// </summary>
    private Vector3 mOriginalLocalPosition;
    public Vector3 OriginalLocalPosition { get { return mOriginalLocalPosition; } }

    private bool mbEmpty;
    public bool isEmpty { get { return mbEmpty; } }

    /// <summary>
    /// Owner that receives clicks; while it is null, the click, pop and long-press handlers do
    /// nothing.
    /// </summary>
    private cHeroListFeedback mMain;

    private int mType;

    /// <summary>
    /// When true, the leader mark comes from mbLeader passed in by the caller instead of from the
    /// hero itself.
    /// </summary>
    private bool mbVisitFriend;

    private bool mbLeader;

    #region Event
    public void setData(cHeroListFeedback main, cHeroInfo hero, int type, bool in_bVisitFriend = false, bool in_bLeader = false)
    {
        mMain = main;
        mType = type;
        // The pop-hero button starts hidden every time the slot is rebound.
        mButtonPopHeroObject.SetActive(false);
        mbVisitFriend = in_bVisitFriend;
        mbLeader = in_bLeader;
        updateData(hero);
    }

    public void updateData(cHeroInfo hero)
    {
        mHero = hero;
        // A null hero makes the slot empty: the info group is hidden and the else branch below
        // sets the inactive look.
        mbEmpty = hero == null;
        mHefoInfoGroup.SetActive(!mbEmpty);

        if (!mbEmpty)
        {
            mSprStar.spriteName = heroStarGrade(mHero.hero_data.grade);
            mSprStar.MakePixelPerfect();

            // The battle-type sprite and tribe label are optional widgets and are skipped when not
            // assigned.
            if (mSprBattleType != null)
            {
                mSprBattleType.spriteName = heroBattleType(mHero.hero_data.battleType);
                mSprBattleType.MakePixelPerfect();
            }

            if (mLblTribeType != null)
            {
                mLblTribeType.text = mHero.GetDataStringTribeType();
            }

            mLblLevel.text = hero.LevelInfo.Level.ToString();
            mLblName.text = hero.hero_data.mRealName;
            bool attackmaster = false;

            attackmaster = CheckLeader();

            mMarkLeader.SetActive(attackmaster);
            mImgButton.MakePixelPerfect();

            Texture2D t = null;

            // The face texture is loaded from the "facecut" asset bundle by the hero's face name
            // plus ".png".
            var operation = AssetBundleManager.Instance.GetAssetBundleOperation("facecut");
            t = operation.LoadAssetBundle<Texture2D>(mHero.hero_data.face, ".png", true);
            mSprFace.mainTexture = t;

            SetInfiniteTower();
        }
        else
        {
            // An empty slot switches the button to the inactive image set and hides the leader
            // mark and any infinite overlay.
            mImgButton.SetImages("cs_hero_manager_inactive_");
            mImgButton.MakePixelPerfect();
            mMarkLeader.SetActive(false);
            if (InfiniteParent != null)
            {
                InfiniteParent.SetActive(false);
            }
        }
    }

    public void SetLeader(bool tf)
    {
        mMarkLeader.SetActive(tf);
    }

    private void SetInfiniteTower()
    {
        if (GlobalData.Instance.CoreType == ECoreType.InfiniteOrdeal)
        {
            DataFormInfiniteOrdeal ordeal = GameData.Instance.mInfiniteOrdeal.Get(GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id);
            // The restriction overlay appears when the hero fails the current stage's restriction
            // check; a hero that passes gets no overlay.
            if (!LocalDefine.IsInfiniteOrdealRestrictionWithSingleHero(mHero, ordeal.restriction, ordeal.restriction_count))
            {
                if (InfiniteParent != null)
                {
                    InfiniteParent.SetActive(true);
                    InfiniteRestriction.SetActive(true);
                    InfiniteBG.SetActive(true);
                    InfiniteDead.SetActive(false);
                    InfiniteHPBar.gameObject.SetActive(false);
                }
            }
            else
            {
                if (InfiniteParent != null)
                {
                    InfiniteParent.SetActive(false);
                }
            }
        }
        else if (GlobalData.Instance.CoreType == ECoreType.InfiniteChallenge)
        {
            // HP is stored on a 0..10000 scale: 0 marks the hero dead, and for example 2500 puts
            // the slider at 0.25.
            bool isDead = mHero.status.InfiniteChallengeHP == 0;

            if (InfiniteParent != null)
            {
                InfiniteParent.SetActive(true);
                InfiniteRestriction.SetActive(false);
                InfiniteBG.SetActive(isDead);
                InfiniteDead.SetActive(isDead);
                InfiniteHPBar.gameObject.SetActive(true);
                InfiniteHPBar.value = mHero.status.InfiniteChallengeHP / 10000f;
            }
        }
        else
        {
            if (InfiniteParent != null)
            {
                InfiniteParent.SetActive(false);
            }
        }
    }

    private bool CheckLeader()
    {
        bool attack;

        int groupCurrentLeader = cPlacementGroupManager.Instance.getGroupLeaderHeroNo(1);


        // For a visited friend's team the leader flag given to setData is used; otherwise it comes
        // from the hero's own IsLeader.
        if (mbVisitFriend == true)
        {
            attack = mbLeader;
        }
        else
        {
            attack = mHero.IsLeader;
        }
        return attack;
    }

    public void updateLeader()
    {
        // Unlike CheckLeader, this compares the hero with the placement manager's current leader,
        // so it can refresh the mark without rebinding the slot.
        mMarkLeader.SetActive(mHero != null && cPlacementGroupManager.Instance.getCurrentLeaderHeroNo() == mHero.hero_no);
    }

    public string heroStarGrade(int grade)
    {
        return cHeroInfo.GetIconGrade(grade);
    }
    public string heroBattleType(int battleType)
    {
        return cHeroInfo.GetIconAttribute(battleType);
    }

    void Awake()
    {
        mOriginalLocalPosition = this.gameObject.transform.localPosition;
        // The position label key is built from mPos; for example, mPos 2 looks up
        // "UI_LABEL_POSITION_2".
        mLblPositionName.text = DataString.Get("UI_LABEL_POSITION_" + mPos.ToString());
    }

    void placementClick()
    {
        if (mMain != null)
        {
            mMain.placementClick(mType, mPos);
        }
    }

    public void doPopHero()
    {
        if (mMain != null)
        {
            mMain.popHero(mType, mPos);
        }
    }

    /// <summary>
    /// Set by OnPress and cleared by OnDrag, so a long touch counts only if the finger stayed down
    /// without dragging.
    /// </summary>
    private bool _isPressed = false;
    public void OnLongTouch(GameObject obj)
    {
        if (!_isPressed)
            return;

        // Long presses are ignored while a tutorial is playing.
        if (ATManager.getInstance().IsTutorialPlaying())
            return;

        if (mMain != null)
        {
            mMain.showHeroDetailPlacement(mPos);
        }
    }

    // 드래그해서 촬영 포지션을 변경할 때 롱프레스가 호출되는 버그를 잡기 위한 코드
    public void OnDrag(Vector2 delta)
    {
        _isPressed = false;
    }

    // 롱프레스 판정을 위한 값
    void OnPress(bool pressed)
    {
        _isPressed = pressed;
    }
    #endregion
}
