/*
 * Passes a battle item shop request on to the cHeroListFeedback given through setMain, which must
 * be called before the request.
 */
using UnityEngine;

public class cUIFriendHeroChoice : MonoBehaviour
{
    cHeroListFeedback mMain;
    /// <summary>
    /// 초기화 시.
    /// </summary>
    public void setMain(cHeroListFeedback main)
    {
        mMain = main;
    }

    void doGoBattleItemShop()
    {
        mMain.doGoBattleItemShop();
    }
}
