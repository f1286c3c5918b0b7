/*
 * Base for rank-reward result popups. Awake sets timeScale to 1 and turns every list item
 * front-side up, and Start plays the clip named by the subclass. When a subclass calls
 * RankAnimationStart, the main animation is frozen while the first three rows flip to their backs.
 * SetRank then refills them with getCurrentRank's data, and they flip back to show it. After that
 * the animation resumes and RunCustom runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// @brief 랭킹보상 관련된 결과화면들에 공통으로 연출되어야 하는 부분들
/// </summary>
public abstract class cUIRankResultPopupBase : cGameResultPopupBase
{
    [System.Serializable]
    public class cListItem
    {
        public UILabel Rank;
        public UISprite RankImg;
        public UITexture LeaderIcon;
        public UILabel LevelName;
        public UILabel Score;
        public GameObject Effect;
        public GameObject Parent;

        // Flip을 위해 추가됨
        public GameObject Rotate;
        public GameObject Front;
        public GameObject Back;

        public void SetData(int rank, int leader_mercenary_info_no, int level, string nickname, long score, bool is_me, int costume_info_no = 0)
        {
            // Ranks 1 to 3 use a medal sprite chosen by rank-1 from the three names; any other
            // rank, including 0 or negative, is printed as a number.
            if( rank >= 1 && rank <= 3 )
            {
                Rank.gameObject.SetActive(false);
                RankImg.gameObject.SetActive(true);
                string[] list = { "one", "two", "three" };
                RankImg.spriteName = "raid_ranking_list_" + list[rank-1];
                RankImg.MakePixelPerfect();
            }
            else
            {
                Rank.gameObject.SetActive(true);
                RankImg.gameObject.SetActive(false);
                Rank.text = rank.ToString();
            }
            
            LeaderIcon.mainTexture = Util.getFaceTex(cDataUtil.GetDataFormHero(leader_mercenary_info_no), costume_info_no);
            LevelName.text = nickname;
            Score.text = UIUtil.GetCommaNumber(score);
            // The highlight effect is shown only on the row marked as the player's own.
            Effect.SetActive(is_me);
        }

        public void Show(bool is_front)
        {
            Front.SetActive( is_front );
            Back.SetActive( !is_front );
        }
    }

    public cListItem[] ListItem;
    /// <summary>
    /// Set by StartAnimation; RankAnimationStart reads it, so it must run after that coroutine has
    /// started.
    /// </summary>
    private AnimationState mCurrentAnimationState;

    public override void Awake()
    {
        base.Awake();

        // IronSource를 위해 timeScale을 여기에 필요
        Time.timeScale = 1f;
        Init();
    }

    public override void Start ()
    {
        base.Start();
       
        StartCoroutine(StartAnimation());
    }
    
    protected virtual void Init()
    {
        for( int i = 0; i < ListItem.Length; i++ )
        {
            ListItem[i].Show(true);
        }
    }

    
    /// <summary>
    /// @brief 리스트 아이템 셋팅작업을 하게 된다 셋팅 작업이 필요하다면 정의해여 한다. 
    /// </summary>
    public abstract void SetRank(List<cBattleRankInfo> rank_list);
    protected abstract List<cBattleRankInfo> getCurrentRank();
    protected abstract string GetAnimationName();

    private void OnLobbyButton()
    {
        SceneChanger.LoadLevel("Lobby");
    }

    private IEnumerator StartAnimation()
    {
        string anim_name = GetAnimationName();

        AnimationClip clip = GetComponent<Animation>().GetClip(anim_name);
        GetComponent<Animation>().Play (anim_name);    
        mCurrentAnimationState = GetComponent<Animation>()[anim_name];
        yield return 0;
    }

    protected void RankAnimationStart()
    {
        // Speed 0 freezes the main animation at its current frame; ieRankAnimationStart sets it
        // back to 1 when the flips end.
        mCurrentAnimationState.speed = 0.0f;   
        StartCoroutine( ieRankAnimationStart() );
    }

    /// <summary>
    /// Needs at least three ListItem entries. Each half-flip tween lasts 0.15s, and row 0's face is
    /// swapped 3 x 0.05 = 0.15s after its half-flip starts, just as it stands edge-on at 90
    /// degrees. SetRank changes the data while the backs are showing, and the second pass reveals
    /// the new fronts.
    /// </summary>
    IEnumerator ieRankAnimationStart()
    {
        float wait_time = 0.05f;

        FlipHalf(ListItem[0].Rotate);
        yield return new WaitForSeconds(wait_time);
        FlipHalf(ListItem[1].Rotate);
        yield return new WaitForSeconds(wait_time);
        FlipHalf(ListItem[2].Rotate);
        yield return new WaitForSeconds(wait_time);
        ListItem[0].Show(false);
        FlipComplete(ListItem[0].Rotate);
        yield return new WaitForSeconds(wait_time);
        ListItem[1].Show(false);
        FlipComplete(ListItem[1].Rotate);
        yield return new WaitForSeconds(wait_time);
        ListItem[2].Show(false);
        FlipComplete(ListItem[2].Rotate);
        yield return new WaitForSeconds(wait_time+0.2f);
        SetRank( getCurrentRank() );
        FlipHalf(ListItem[0].Rotate);
        yield return new WaitForSeconds(wait_time);
        FlipHalf(ListItem[1].Rotate);
        yield return new WaitForSeconds(wait_time);
        FlipHalf(ListItem[2].Rotate);
        yield return new WaitForSeconds(wait_time);
        ListItem[0].Show(true);
        FlipComplete(ListItem[0].Rotate);
        yield return new WaitForSeconds(wait_time);
        ListItem[1].Show(true);
        FlipComplete(ListItem[1].Rotate);
        yield return new WaitForSeconds(wait_time);
        ListItem[2].Show(true);
        FlipComplete(ListItem[2].Rotate);
        yield return new WaitForSeconds(wait_time);
        
        mCurrentAnimationState.speed = 1.0f;
        RunCustom();
    }

   
    private void FlipHalf( GameObject obj )
    {
        float anim_time = 0.15f;
        // Rotates the card to 90 degrees on X so it is edge-on; FlipComplete turns it back to 0
        // over the same 0.15s.
        iTween.RotateTo( obj,  iTween.Hash( "x", 90, "time", anim_time, "easetype", iTween.EaseType.linear  ));
    }

    private void FlipComplete( GameObject obj )
    {
        float anim_time = 0.15f;
        iTween.RotateTo( obj,  iTween.Hash( "x", 0, "time", anim_time, "easetype", iTween.EaseType.linear  ));
    }
    
    /// <summary>
    /// Hook that subclasses can override; it runs after the flip sequence has restored the
    /// animation speed.
    /// </summary>
    protected virtual void RunCustom()
    {
        
    }
}
