/*
 * Runs the guild war result popup. SetData stores the round, total and guild scores, and Start
 * writes them into labels, hides every animated part and starts StartAnimation. That coroutine
 * reveals the parts one after another, each step waiting its own duration: decoration, titles,
 * score background, the three score panels, the item row, the reward boxes and finally the
 * buttons. With three titles and no reward boxes the sequence takes 0.5 + 1.0 + 0.6 + 0.5 + 0.5 +
 * 0.3 + 0.5 = 3.9 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUIGuildWarPopup : cGameResultPopupBase
{

    public UISprite[] Title = null;
    public UILabel CurrentScore = null;
    public UILabel TotalScore = null;
    public UILabel GuildScore = null;

    /// <summary>
    /// Filled by SetData and read once by BuildUI in Start, so SetData has to run before Start.
    /// </summary>
    int mCurrentScore = 0;
    int mTotalScore = 0;
    int mGuildScore = 0;

    // 애니메이션
    public GameObject AniDeco = null;
    public UISprite[] AniTitle = null;
    public UIWidget AniScoreBG = null;
    public GameObject AniDamageParent = null;
    public GameObject AniTotalDamageParent = null;
    public GameObject AniGuildDamageParent = null;
    public GameObject AniButtonParent = null;
    public GameObject AniItemParent = null;
    public List<cUIGuildBattleRewardBox> RewardBox = new List<cUIGuildBattleRewardBox>();


    /// <summary>
    /// Forces normal time so that the WaitForSeconds steps and scaled tweens run for their stated
    /// durations.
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

        BuildUI();
        // InitAnimation hides every part before the coroutine starts, since each step only
        // switches its own part back on. Starting the coroutine by name lets it be stopped by the
        // same name.
        InitAnimation();
        StartCoroutine("StartAnimation");
    }

    public override void Update()
    {
        base.Update();
    }

    #region [버튼]
    void OnOneMoreButton()
    {
		SceneChanger.LoadLevel("GuildWarLobby");
    }

    void OnLobbyButton()
    {
        SceneChanger.LoadLevel("Lobby");
    }

	protected void OnGotoGuildButton()
	{
		SceneChanger.LoadLevel("GuildLobby");
	}

    
    #endregion


    #region [SetData]
    public void SetData( int current_score, int total_score, int guild_score)
    {
        mCurrentScore = current_score;
        mTotalScore = total_score;
        mGuildScore = guild_score;
    }
    #endregion


    #region [BuildUI]
    void BuildUI()
    {
        // Only a positive round score gets a + sign; the total and guild scores never have one.
        CurrentScore.text = (mCurrentScore > 0 ? "+" : string.Empty) +UIUtil.GetCommaNumber(mCurrentScore, ",", 3);
        TotalScore.text = UIUtil.GetCommaNumber(mTotalScore, ",", 3);
        GuildScore.text = UIUtil.GetCommaNumber(mGuildScore, ",", 3);
    }
    #endregion


    #region [에니메이션]
    void InitAnimation()
    {
        // 불꽃이팩트
        AniDeco.SetActive(false);

        for (int i = 0; i < AniTitle.Length; ++i)
        {
            AniTitle[i].gameObject.SetActive(false);
        }
        AniScoreBG.gameObject.SetActive(false);
        AniDamageParent.SetActive(false);
        AniTotalDamageParent.SetActive(false);
        AniGuildDamageParent.SetActive(false);
        AniButtonParent.SetActive(false);
        AniItemParent.SetActive(false);
    }

    IEnumerator StartAnimation()
    {
        // 배경에 이팩트?
        float time = 0.5f;
        yield return new WaitForSeconds(time);

        // 탭 켜져라..
        time = 1.0f; // 불꽃놀이 시간때문에 참음
        DecoShow(time);
        yield return new WaitForSeconds(time);

        // 텍스트
        time = 0.2f;
        // Titles appear one per 0.2 s, so n titles add 0.2·n s.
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
        // Waits for the summed box time returned by ShowRewardBoxOpen; an empty RewardBox gives 0
        // s.
        yield return new WaitForSeconds(time);

        // 버튼들 나타나기
        time = 0.5f;
        ShowButtons(time);
        yield return new WaitForSeconds(time);
    }


    void DecoShow(float time)
    {
        // Only switches the effect object on; how long it shows alone is set by the wait in
        // StartAnimation.
        AniDeco.SetActive(true);
    }

    void TitleShow(int index, float time)
    {
        AniTitle[index].gameObject.SetActive(true);
        TweenScale comp = AniTitle[index].GetComponent<TweenScale>();
        // Resetting before play restarts the scale tween from its first frame every time.
        comp.ResetToBeginning();
        comp.Play(true);
    }

    void ScoreBGShow(float time)
    {
        AniScoreBG.gameObject.SetActive(true);
        AniScoreBG.alpha = 0.0f;
        TweenAlpha.Begin(AniScoreBG.gameObject, time, 1);
    }

    void ShowDamage(float time)
    {
        // 대미지 에니메이션
        AniDamageParent.SetActive(true);
        Vector3 pos = AniDamageParent.transform.localPosition;
        AniDamageParent.transform.localPosition = pos + new Vector3(-300.0f, 0.0f, 0.0f);
        iTween.MoveTo(AniDamageParent, iTween.Hash("position", pos, "time", time, "islocal", true));

        AniTotalDamageParent.SetActive(true);
        pos = AniTotalDamageParent.transform.localPosition;
        AniTotalDamageParent.transform.localPosition = pos + new Vector3(300.0f, 0.0f, 0.0f);
        iTween.MoveTo(AniTotalDamageParent, iTween.Hash("position", pos, "time", time, "islocal", true));

        // The guild panel slides in from 300 units to the left, like the round panel, while the
        // total panel comes from the right. All three return to their layout positions over the
        // given time.
        AniGuildDamageParent.SetActive(true);
        pos = AniGuildDamageParent.transform.localPosition;
        AniGuildDamageParent.transform.localPosition = pos + new Vector3(-300.0f, 0.0f, 0.0f);
        iTween.MoveTo(AniGuildDamageParent, iTween.Hash("position", pos, "time", time, "islocal", true));
    }


    void ShowRewardItems(float time)
    {
        AniItemParent.SetActive(true);
        Vector3 pos = AniItemParent.transform.localPosition;
        AniItemParent.transform.localPosition = pos + new Vector3(600.0f, 0.0f, 0.0f);
        iTween.MoveTo(AniItemParent, iTween.Hash("position", pos, "time", time, "islocal", true));
    }


    // 상자 상품 보상
    float ShowRewardBoxOpen()
    {
        // Each box is passed the running total and its returned duration is added to it; boxes
        // returning 0.4 and 0.6 give 1.0.
        float time = 0.0f;
        for (int i = 0; i < RewardBox.Count; ++i)
        {
            time += RewardBox[i].ShowAnimation(time);
        }

        return time;
    }


    void ShowButtons(float time)
    {
        AniButtonParent.SetActive(true);
        Vector3 pos = AniButtonParent.transform.localPosition;
        AniButtonParent.transform.localPosition = pos + new Vector3(300.0f, 0.0f, 0.0f);
        iTween.MoveTo(AniButtonParent, iTween.Hash("position", pos, "time", time, "islocal", true));
    }

    #endregion
}
