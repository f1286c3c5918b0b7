/*
 * Draws one row of the weekly attendance scroll list. setData shows the reward by type: items and
 * equipment use a sprite icon whose atlas is chosen by type, and heroes use a face texture. An
 * unknown type blanks the labels and returns early. updateData compares the row's day with the
 * attendance count to choose its cleared state. For today's row on first display, doAnimation runs
 * the stamp tweens and then settles the final state. Awake starts every row uncleared.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 일일출석 리스트 아이템
/// </summary>
public class cAttendanceListItem : cUIScrollListBase {

    // 보상종류
    public UIAtlas[] mAtlas;
    public UnityEngine.GameObject mClearObject;
    public UnityEngine.GameObject mClearAniObject;
    public UnityEngine.GameObject mAlphaObject;

    public UITexture    mHeroIcon;
    public UISprite mSprIcon;
    public UILabel  mLblDayN;
    public UILabel  mLblName;
    public UILabel  mLblCount;

    private sAttendanceInfo mItem;
    private cAttendance mMain;

    private void Awake()
    {
        mClearAniObject.SetActive(false);
        mClearObject.SetActive(false);
        mAlphaObject.SetActive(true);
    }

    private void Update()
    {
    }

    public void setData(cAttendance main, sAttendanceInfo item)
    {
        mMain = main;
        mItem = item;

        string    name      = string.Empty;
        int       amount    = 0;
        string    iconName = string.Empty;

        switch ( item.target_type )
        {
        case Types.REWARD_TYPE_ITEM:
            mHeroIcon.gameObject.SetActive(false);
            mSprIcon.gameObject.SetActive(true);

            DataFormItem itemData = GameData.Instance.mItems.Get(item.target_info_no);
            iconName = itemData.icon;
            name = itemData.name;
            amount = itemData.item_amount * item.target_cnt;

            // The atlas array is indexed by target_type minus one; a type value of 2 reads
            // mAtlas[1].
            mSprIcon.atlas = mAtlas[item.target_type - 1];
            mSprIcon.spriteName = itemData.icon;
            break;

        case Types.REWARD_TYPE_EQUIP:
            mHeroIcon.gameObject.SetActive(false);
            mSprIcon.gameObject.SetActive(true);

            DataFormEquip equipData = GameData.Instance.mEquip.Get(item.target_info_no);
            iconName = equipData.mIcon;
            name = equipData.mName;

            mSprIcon.atlas = mAtlas[item.target_type - 1];
            mSprIcon.spriteName = equipData.mIcon;
            break;
        case Types.REWARD_TYPE_HERO:
            mHeroIcon.gameObject.SetActive(true);
            mSprIcon.gameObject.SetActive(false);

            DataFormHero heroData = GameData.Instance.mHeros.GetHero(item.target_info_no);

            mHeroIcon.mainTexture = Util.getFaceTex(heroData, 0);
            name = heroData.name;
            break;
        default:
            mHeroIcon.gameObject.SetActive(false);

            mSprIcon.spriteName = string.Empty;
            mLblDayN.text = string.Empty;
            mLblName.text = string.Empty;
            mLblCount.text = string.Empty;
            return;
        }
        mLblDayN.text = item.day_n.ToString();
        mLblName.text = name;
        // Only amounts above 1 get a count label. Equipment and hero rewards leave amount at 0, so
        // their label is empty.
        if (amount > 1)
        {
            // The amount is formatted with comma grouping before it replaces <>COUNT<>.
            mLblCount.text = DataString.Get("UI_COUNT_TEXT", "<>COUNT<>", Util.getValueWithCommaToString(amount));
        }
        else
        {
            mLblCount.text = string.Empty;
        }
    }

    public void updateData( bool is_first = true )
    {
        // This reduces to day_n minus the attendance count. With a count of 3, day 3 gives 0
        // (today), day 2 gives -1 (past) and day 5 gives 2 (future).
        int attState = mItem.day_n - 1 - (mMain.mAttendanceCount - 1);

        mClearAniObject.SetActive( false );
        // Today's row on first display starts uncleared and animates into the cleared state.
        if (attState == 0 && is_first)
        {
            mClearObject.SetActive(false);
            mAlphaObject.SetActive(true);
            // The coroutine is started by name, so renaming doAnimation would stop it from
            // starting.
            StartCoroutine("doAnimation");
        }
        else
        {
            // Past rows and today's row show the clear and alpha objects; future rows hide both.
            mClearObject.SetActive(attState <= 0);
            mAlphaObject.SetActive(attState <= 0);
        }
    }

    IEnumerator doAnimation()
    {
        yield return new WaitForSeconds(0.5f);

        mClearAniObject.SetActive(true);

        // Used only when there is no TweenScale; otherwise the wait matches that tween.
        float ani_time = 0.4f;

        TweenScale ts = mClearObject.GetComponent<TweenScale>();

        if (ts != null)
        {
            ts.ResetToBeginning();
            ts.PlayForward();

            // A duration of 0.3 and a delay of 0.2 make the wait 0.5 seconds, so the final state
            // is set after the scale tween ends.
            ani_time = ts.duration + ts.delay;
        }

        TweenAlpha ta = mClearObject.GetComponent<TweenAlpha>();

        if (ta != null)
        {
            ta.ResetToBeginning();
            ta.PlayForward();
        }

        yield return new WaitForSeconds(ani_time);

        // The static cleared stamp replaces the animated one once the tweens finish.
        mClearObject.SetActive(true);
        mClearAniObject.SetActive(false);
    }
}
