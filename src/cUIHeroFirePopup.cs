/*
 * Confirms dismissing a hero for gold. setData fills the face, grade, type, level, name and sell
 * price from the hero, and it must run before doHeroFire. doHeroFire first asks the costume
 * manager to remove a worn costume and sends the sell request only if that succeeds; otherwise it
 * sends the request at once. QueryHeroFire locks the screen, sets Protocol.OnFinish to unlock and
 * call clickOk or clickCancel, and sends HeroSell. ResultFireHero then applies the reply to the
 * local user data.
 */
using UnityEngine;
using System.Collections.Generic;

public class cUIHeroFirePopup : PopupBase {

    public UITexture mFace = null;
    public UISprite mGrade = null;
    public UISprite mBattleType = null;
    public UILabel mCost = null;
    public UILabel mLevel = null;
    public UILabel mName = null;
    public UILabel mNameTitle = null;

    cHeroInfo mHero = null;

    public override void Awake() {
        base.Awake();
    }


    // Use this for initialization
	public override void Start () {
	
	}
	
	// Update is called once per frame
	public override void Update () {
	
	}

    /// <summary>
    /// The sell price is shown with thousands separators and a + sign, so 12500 becomes +12,500.
    /// </summary>
    public void setData(cHeroInfo hero) {

        mHero = hero;

        // 이미지  세팅
        mFace.mainTexture = Util.getFaceTex(mHero.hero_data, mHero.CostumeInfo.costume_info_no);
        mFace.MakePixelPerfect();

        // 등급아이콘
        mGrade.spriteName = mHero.getUIIconGrade();
        mGrade.MakePixelPerfect();

        // 종류 아이콘
        mBattleType.spriteName = mHero.getIconBattleType3();

        // 레벨표시
        mLevel.text = "Lv." + mHero.getUILevel();

        // 이름표시
        mName.text = mHero.hero_data.mRealName;

        // 타이틀 이름표시
        mNameTitle.text = mHero.hero_data.mRealName;

        // 비용
        mCost.text = "+" + mHero.getSellCost().ToString("#,##0");

    }

    private void doClose() {
        if (clickCancel != null) {
            clickCancel();
        }
    }

    private void doHeroFire()
    {
        // 코스튬 분리부터 요청
        if (mHero.CostumeInfo.IsWearing)
        {
            // If unequipping does not succeed, the sell request is not sent and nothing further
            // happens here.
            cCostumeManager.Instance.QueryUnSetCostume(mHero.hero_no, (result) =>
            {
                if (result == cCostumeManager.EResult.SUCCESS)
                {
                    QueryHeroFire();
                }
            });
        }
        else
        {
            QueryHeroFire();
        }
    }

    private void ResultRegistLeaderHero(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int code = res.Status;
        // Status 200 passes 1 to the queue callback. Global errors pass 0 at once without a popup;
        // any other error shows a notice and passes 0 only after OK is pressed.
        switch (code)
        {
            case 200:
                next_step_callback(1);
                break;

            default:
                if(res.is_global_error)
                {
                    next_step_callback(0);
                    break;
                }
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res))
                .clickOk = () =>
                {
                    next_step_callback(0);
                };
                break;
        }
    }


    private void ResultSaveParty(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        int code = res.Status;
        switch (code)
        {
            case 200:
                next_step_callback(1);
                break;

            default:
                if (res.is_global_error)
                {
                    next_step_callback(0);
                    break;
                }
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res))
                .clickOk = () =>
                {
                    next_step_callback(0);
                };
                break;
        }
    }

    private void QueryHeroFire() {

        List<int> hero_nos = new List<int>();
        hero_nos.Add(mHero.hero_no);

        // The lock is released in OnFinish, which reports only success or failure to the popup's
        // callbacks.
        ScreenLock.Instance.LockNetwork();
        Protocol.OnFinish = (bool is_success)=>
        {
            ScreenLock.Instance.UnLock();
            if (is_success)
            {
                if (clickOk != null)
                {
                    clickOk();
                }
            }
            else
            {
                if (clickCancel != null)
                {
                    clickCancel();
                }
            }
        };
        Protocol.HeroSell(hero_nos.ToArray(), new tNetworkReceiver(this, ResultFireHero, cNetworkManager.ERetryType.ForceRetry));
    }
        
    private void ResultFireHero(tResult res, cNetworkManager.NextQueueDelegate next_step_callback)
    {
        ScreenLock.Instance.UnLock();

        // 결과
        int code = res.Status;
        // On 200 the hero is removed from the local list and gold is set from the server's
        // current_gold, so the local value matches the server. Errors follow the same
        // global/notice split as the other result handlers.
        switch (code)
        {
            case 200:
                {
                    cUserInfo user = GlobalData.Instance.UserInfo;
                    user.RemoveHero(mHero.hero_no);

                    int add_gold = Util.ParseInt(res.ResultJson["add_gold"]);
                    int gold = Util.ParseInt(res.ResultJson["current_gold"]);
                    user.mGold = gold;

                    // 하렘 갱신
                    cHeroManagement2D.IsChangeParty = false;


                    // 도전 과제 체크 해줌 
                    cUIRootPopup.checkAchieveAlert();

                    next_step_callback(1);
                }
                break;

                      default:
                if(res.is_global_error)
                {
                    next_step_callback(0);
                    break;
                }
                Popup.ShowUpFader(DataString.Get("NETWORK_ERROR_NOTICE"), DataString.GetNetErrMsg(res))
                .clickOk = () =>
                {
                    next_step_callback(0);
                };
                break;
        }
    }

}
