/*
 * Presents a guild battle result. SetData stores the round and total scores, merges duplicate
 * reward items, spawns one reward box per item plus an optional gold box, and fills the
 * enemy-clear and shop-point labels. Start then writes the score labels, hides the item row and
 * runs PlayAnimation. PlayAnimation plays the first legacy clip, slides the item row in, opens the
 * reward boxes one after another and ends with the second clip. RewardBox is the shared state:
 * SetRewardItems and SetRewardGold append to it, and ShowRewardBoxOpen walks it in that order, so
 * items open before gold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUIGuildBattlePopup : cGameResultPopupBase
{
    public GameObject ItemPrefab = null;
    public UISprite[] Title = null;
    public UILabel CurrentScore = null;
    public UILabel TotalScore = null;
    public UILabel ClearEnemyCount = null;
    public UILabel GainGuildShopPoint = null;
    public UIGrid Grid = null;

	/// <summary>
	/// Filled by SetData and read only by BuildUI in Start, so SetData has to run before Start or
	/// both score labels show 0.
	/// </summary>
	private long mCurrentScore = 0;
    private long mTotalScore = 0;

    // 애니메이션
    public UISprite[] AniTitle = null;
    public UIWidget AniScoreBG = null;
    public GameObject AniDamageParent = null;
    public GameObject AniTotalDamageParent = null;
    public GameObject AniButtonParent = null;
    public GameObject AniItemParent = null;
    /// <summary>
    /// Reward boxes in spawn order: items first, then the gold box if there is one. This is also
    /// the order in which they open.
    /// </summary>
    public List<cUIGuildBattleRewardBox> RewardBox = new List<cUIGuildBattleRewardBox>();


    /// <summary>
    /// Resets the time scale because WaitForSeconds and the default iTween moves use scaled time; a
    /// scale left at 0 would stall the whole result sequence.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        // 타임 스케일 1로
        Time.timeScale = 1.0f;
    }

    public override void Start()
    {
        base.Start();

		MakeDarkBG(0.0f);
        // BuildUI and InitUI must run before the coroutine starts. The labels are written only
        // once here, and the item row has to be hidden before ShowRewardItems turns it back on and
        // slides it in.
        BuildUI();

        InitUI();
        StartCoroutine(PlayAnimation());
    }

    public override void Update()
    {
        base.Update();
    }


    #region [InitUI]
    void InitUI()
    {
        AniItemParent.SetActive(false);
    }
    #endregion


    #region [PlayAnimation]
    /// <summary>
    /// Plays the first clip and waits for its full length before any reward motion, so the item
    /// slide does not overlap it. Both named clips must exist on the Animation component, because
    /// GetClip returns null for an unknown name.
    /// </summary>
    IEnumerator PlayAnimation()
    {
        Animation animation = GetComponent<Animation>();
        string anim_name = "Popup_Result_GuildBattle_0";
        AnimationClip clip = animation.GetClip(anim_name);
        animation.Play(anim_name);
        yield return new WaitForSeconds(clip.length);

        float time = 0.3f;
        // 보상
        ShowRewardItems(time);
        // The wait matches the slide duration handed to ShowRewardItems, so the boxes start
        // opening only once the row is in place.
        yield return new WaitForSeconds(time);

        // 상자 상품 보상(완료되면 closeAll체크를 하기위해서 시간을 기억해둠)
        time = ShowRewardBoxOpen();
        // Waits for the summed box animation time; with no boxes this is 0 s and the second clip
        // starts right away.
        yield return new WaitForSeconds(time);

        string anim_name2 = "Popup_Result_GuildBattle_1";
        AnimationClip clip2 = animation.GetClip(anim_name2);
        animation.Play(anim_name2);
    }
    #endregion


    #region [버튼]
    void OnGuildBattleButton()
    {
        SceneChanger.LoadLevel("GuildBattleTeamLobby");
    }

    void OnGuildButton()
    {
		SceneChanger.LoadLevel("GuildLobby");
    }

    void OnLobbyButton()
    {
        SceneChanger.LoadLevel("Lobby");
    }

    void OnMakeWeaponButton()
    {
        GameObject pref = LocalDefine.GetPopupPrefab("Popup_WeaponMake");
        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject ,pref);
        cUIWeaponMakePopup popup = go.GetComponent<cUIWeaponMakePopup>();
    }
    #endregion


    #region [SetData]
    /// <summary>
    /// Entry point for the result data. Merged items are spawned before the gold box, so gold ends
    /// up last both in RewardBox and in the grid.
    /// </summary>
    public void SetData( long current_score, long total_score, cItemInfo[] add_reward, int add_gold)
    {
        mCurrentScore = current_score;
        mTotalScore = total_score;

        cItemInfo[] mergeReward = MergeReward(add_reward);

        SetRewardItems(mergeReward);
        SetRewardGold(add_gold);

        SetEnemyClearCount();

    
    }

    // 클리어한 적의 카운트
    void SetEnemyClearCount()
    {
        int cnt = 0;
        // The count comes from the global damage record, not from SetData's arguments. The
        // shop-point label shows twice that count, so 7 cleared enemies give 14.
        cnt = GlobalData.Instance.DamageInfo.EnemyDeadCount;

        ClearEnemyCount.text = LocalDefine.GetConcatString("x", cnt);

        GainGuildShopPoint.text = LocalDefine.GetConcatString("x", cnt * 2);
    }

    // 같은아이템끼리 머지
    cItemInfo[] MergeReward(cItemInfo[] rewards)
    {
        // Merges entries that share mItemInfoNo and keeps the order in which each item first
        // appears. The first entry of each item is reused and its mCount is raised in place, so
        // the caller's cItemInfo objects change too. Example: A×2, B×1, A×3 gives A×5, B×1. An
        // empty input gives an empty array.
        List<cItemInfo> outList = new List<cItemInfo>();
        for (int i = 0; i < rewards.Length; ++i)
        {
            bool isHave = false; // 벡터에 아이템이 있는지..
            cItemInfo rewardInfo = rewards[i];
            for (int j = 0; j < outList.Count; ++j)
            {
                if (rewardInfo.mItemInfoNo == outList[j].mItemInfoNo)
                {
                    outList[j].mCount += rewardInfo.mCount;
                    isHave = true;
                    break;
                }
            }

            // 리스트에 없는 아이템이면 추가
            if (!isHave)
            {
                outList.Add(rewardInfo);
            }
        }

        return outList.ToArray();
    }
    #endregion


    #region [BuildUI]
    void BuildUI()
    {
        // The round score always has a + prepended; the total score has none.
        CurrentScore.text = "+" + UIUtil.GetCommaNumber(mCurrentScore, ",", 3);
        TotalScore.text = UIUtil.GetCommaNumber(mTotalScore, ",", 3);
		
    }

    public void SetRewardItems(cItemInfo[] reward_items)
    {
        for (int i = 0; i < reward_items.Length; ++i)
        {
            // Each item becomes a child of the grid, named by its 1-based position (1_reward,
            // 2_reward, ...). Its box is recorded in RewardBox for the opening sequence, and
            // Reposition runs once after all children are added.
            GameObject go = NGUITools.AddChild(Grid.gameObject, ItemPrefab);
            cUIGuildBattleRewardBox comp = go.GetComponent<cUIGuildBattleRewardBox>();
            go.name = (i + 1) + "_reward";
            RewardBox.Add(comp);
            comp.SetData(reward_items[i]);
        }

        Grid.Reposition();
    }


    public void SetRewardGold(int add_gold)
    {
        // No gold box is created for 0 or negative gold, so nothing is added to RewardBox or the
        // grid.
        if (add_gold <= 0)
        {
            return;
        }

        GameObject go = NGUITools.AddChild(Grid.gameObject, ItemPrefab);
        cUIGuildBattleRewardBox comp = go.GetComponent<cUIGuildBattleRewardBox>();
        go.name = "gold_reward";
        RewardBox.Add(comp);        
        comp.SetDataByGold(add_gold);

        Grid.Reposition();
    }
    #endregion
	


    #region [에니메이션]
    void InitAnimation()
    {
        for (int i = 0; i < AniTitle.Length; ++i)
        {
            AniTitle[i].gameObject.SetActive(false);
        }
        AniScoreBG.gameObject.SetActive(false);
        AniDamageParent.SetActive(false);
        AniTotalDamageParent.SetActive(false);
        AniButtonParent.SetActive(false);
        AniItemParent.SetActive(false);
    }

    IEnumerator StartAnimation()
    {
        // 배경에 이팩트?
        float time = 0.5f;
        yield return new WaitForSeconds(time);

        // 탭 켜져라..
        time = 0.5f;
        DecoShow(time);
        yield return new WaitForSeconds(time);

        // 텍스트
        time = 0.2f;
        for (int i = 0; i < AniTitle.Length; ++i)
        {
            TitleShow(i, time);
            yield return new WaitForSeconds(time);
        }

        // 백그라운드 나타나기
        time = 0.5f;
        ScoreBGShow(time);
        yield return new WaitForSeconds(time);

        // 점수, 계급
        time = 0.5f;
        ShowDamage(time);
        yield return new WaitForSeconds(time);

        // 아이템
        time = 0.3f;
        ShowRewardItems(time);
        yield return new WaitForSeconds(time);

        // 상자 상품 보상(완료되면 closeAll체크를 하기위해서 시간을 기억해둠)
        time = ShowRewardBoxOpen();
        yield return new WaitForSeconds(time);

        // 버튼들 나타나기
        time = 0.5f;
        ShowButtons(time);
        yield return new WaitForSeconds(time);
    }


    void DecoShow(float time)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.05f,
            "onupdate", "DecoShowUpdate"));
    }
    void DecoShowUpdate(float v)
    {

    }

    void TitleShow(int index, float time)
    {
        AniTitle[index].gameObject.SetActive(true);
        TweenScale comp = AniTitle[index].GetComponent<TweenScale>();
        comp.ResetToBeginning();
        comp.Play(true);
    }

    void ScoreBGShow(float time)
    {
        AniScoreBG.gameObject.SetActive(true);
        // Alpha is forced to 0 first, so TweenAlpha fades from fully transparent to 1 over the
        // given time.
        AniScoreBG.alpha = 0.0f;
        TweenAlpha.Begin(AniScoreBG.gameObject, time, 1);
    }

    void ShowDamage(float time)
    {
        // 대미지 에니메이션
        AniDamageParent.SetActive(true);
        // Each panel is pushed 300 units sideways from its laid-out local position, damage to the
        // left and total to the right, then moved back there. The scene layout is therefore the
        // end point of the motion.
        Vector3 pos = AniDamageParent.transform.localPosition;
        AniDamageParent.transform.localPosition = pos + new Vector3(-300.0f, 0.0f, 0.0f);
        iTween.MoveTo(AniDamageParent, iTween.Hash("position", pos, "time", time, "islocal", true));

        AniTotalDamageParent.SetActive(true);
        pos = AniTotalDamageParent.transform.localPosition;
        AniTotalDamageParent.transform.localPosition = pos + new Vector3(300.0f, 0.0f, 0.0f);
        iTween.MoveTo(AniTotalDamageParent, iTween.Hash("position", pos, "time", time, "islocal", true));
    }


    void ShowRewardItems(float time)
    {
        AniItemParent.SetActive(true);
        // The item row starts 600 units to the right of its layout position and slides back over
        // the given time. Reading pos first keeps the layout position as the target.
        Vector3 pos = AniItemParent.transform.localPosition;
        AniItemParent.transform.localPosition = pos + new Vector3(600.0f, 0.0f, 0.0f);
        iTween.MoveTo(AniItemParent, iTween.Hash("position", pos, "time", time, "islocal", true));
    }
        

    // 상자 상품 보상
    float ShowRewardBoxOpen()
    {
        // Each box receives the running total so far and returns a duration that is added to it;
        // the final sum is what the caller waits. Example: boxes returning 0.4 and 0.6 give 1.0,
        // and the second box is passed 0.4.
        float time = 0.0f;
        for (int i = 0; i < RewardBox.Count; ++i)
        {
            time += RewardBox[i].ShowAnimation(time);
        }

        return time;
    }


    void ShowButtons(float time)
    {
        // The button row slides in from 300 units to the right of its layout position.
        AniButtonParent.SetActive(true);
        Vector3 pos = AniButtonParent.transform.localPosition;
        AniButtonParent.transform.localPosition = pos + new Vector3(300.0f, 0.0f, 0.0f);
        iTween.MoveTo(AniButtonParent, iTween.Hash("position", pos, "time", time, "islocal", true));
    }

    #endregion
}
