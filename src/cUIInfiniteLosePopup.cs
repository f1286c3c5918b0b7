/*
 * Result popup shown after a loss in an infinite mode stage. Start sets the title to the current
 * stage's name and runs a coroutine that moves the button group to a fixed position and plays two
 * animation clips back to back, waiting each clip's length. Each button handler loads a scene, and
 * retry first sets the core type to InfiniteOrdeal.
 */
using UnityEngine;
using System.Collections;

public class cUIInfiniteLosePopup : cGameResultPopupBase
{    
    public GameObject Buttons;
    public UILabel TitleText;
    AnimationState mCurrentAnimationState;

    public override void Start()
    {
        base.Start();
        Init();
        StartCoroutine( StartAnimation() );
    }

    protected virtual void Init()
    {
        // Any core type other than InfiniteOrdeal reads the challenge table, using the stage id
        // stored for that mode.
        if( GlobalData.Instance.CoreType == ECoreType.InfiniteOrdeal )
        {
            DataFormInfiniteOrdeal stage = GameData.Instance.mInfiniteOrdeal.Get( GlobalData.Instance.UserInfo.InfiniteOrdealInfo.current_stage_id );
            TitleText.text = stage.stage_name;
        } else
        {
            DataFormInfiniteChallenge stage = GameData.Instance.mInfiniteChallenge.Get( GlobalData.Instance.UserInfo.InfiniteChallengeInfo.current_stage_id );
            TitleText.text = stage.stage_name;
        }
    }

    void OnLobbyButton()
    {
        SceneChanger.LoadLevel( "Lobby" );
    }

    protected string GetAnimationName()
    {
        return "infinity_resultlose_new_1";
    }

    protected string GetAnimationName2()
    {
        return "infinity_resultlose_new_2";
    }

    IEnumerator StartAnimation()
    {
        HideButton();

        var anim_name = GetAnimationName();
        var clip = GetComponent<Animation>().GetClip( anim_name );
        GetComponent<Animation>().Play( anim_name );
        // The playing state is kept in mCurrentAnimationState and replaced when the second clip
        // starts.
        mCurrentAnimationState = GetComponent<Animation>()[ anim_name ];

        yield return new WaitForSeconds( clip.length );

        anim_name = GetAnimationName2();
        clip = GetComponent<Animation>().GetClip( anim_name );
        GetComponent<Animation>().Play( anim_name );
        mCurrentAnimationState = GetComponent<Animation>()[ anim_name ];

        yield return new WaitForSeconds( clip.length );
    }

    void HideButton()
    {
        Buttons.transform.localPosition = new Vector3( 305, -432.9f, 0 );
    }

    void OnOrdealButton()
    {
        SceneChanger.LoadLevel( "InfiniteOrdeal" );
    }
    
    void OnChallengeButton()
    {
        SceneChanger.LoadLevel( "InfiniteChallenge" );
    }

    void OnRetryButton()
    {
        // Retry always goes to the ordeal lobby, even when the loss came from the challenge mode.
        GlobalData.Instance.CoreType = ECoreType.InfiniteOrdeal;
        SceneChanger.LoadLevel( "InfiniteOrdealLobby" );
    }
}
