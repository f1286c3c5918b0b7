/*
 * Shows a land the player is about to register: its bonus reward, icon, grade, name, resource
 * output, up to three nearby lands and a hero lineup. The lineup starts from a template of five
 * max-level heroes for the land type. Heroes passed to SetHeros then replace slots by slot_no.
 * Registering opens a land-selection popup, and the current posting list goes to
 * OnRegisterCallback only when that popup's occupy callback fires.
 */
using UnityEngine;

/// <summary>
/// cUIPopupNewLandRegister
/// 내근거지 등록 팝업
/// </summary>
public class cUIPopupNewLandRegister : PopupBase
{
	#region Member Variables
    public UISprite         LandIcon;
    public UILabel          LandGrade;
    public UILabel          LandName;
    public cUILandResource  Resource;
    public cUILandHeroInfo[] Heros;
    public UISprite KeyRewardIcon;
    public UILabel KeyRewardDesc;

    private tNewLandInfo mLandInfo;
    private tNewLandPostingHeroInfo[] mPostingHeroList;

    public delegate void RegisterDelegate(tNewLandPostingHeroInfo[] posting_hero_list);
    public RegisterDelegate OnRegisterCallback;

    public ResultHandler HeroManagementButtonCallback;

    public delegate void RegisterLandInfoDelegate(tNewLandInfo land_info);
    public RegisterLandInfoDelegate RemoveLandCallback; //모욕팝업에서 내근거지 제거가 성공했을 때
    public UnityEngine.GameObject ShowLandListObject;
    public UnityEngine.GameObject ShowLandListSprite;
    public cUILandIconMark[] LandIconMark;
    /// <summary>
    /// Whether the nearby-land list is expanded; OnShowLandList flips it on each call.
    /// </summary>
    private bool m_bShowLandList = false;
	#endregion

	#region Initialize
    public tNewLandPostingHeroInfo[] PostingHeroList
    {
        get { return mPostingHeroList; }
    }

    public override void Awake()
    {
        // Set before base.Awake runs, so the flag is already false during the base initialization.
        mbUseDarkBG = false;
		base.Awake ();
	}
		
	public override void Start()
	{
		base.Start ();

		ScreenLock.Instance.LockWithoutImg();
		LocalDefine.WaitFrameDrop(
			delegate() {
				ScreenLock.Instance.UnLock();
				CreateFinished();
			}
		);
	}
	#endregion

	#region Public Implementation
    /// <summary>
    /// Stores the land and redraws everything, heroes included.
    /// </summary>
    public void SetData(tNewLandInfo temporary_land_info)
    {
        mLandInfo = temporary_land_info;

        BuildUI();
    }

    /// <summary>
    /// Redraws only the hero slots.
    /// </summary>
    public void SetHeros(tNewLandPostingHeroInfo[] posting_hero_list)
    {
        this.mPostingHeroList = posting_hero_list;
        BuildHeros();
    }
    #endregion

    #region UI Proc
    public void BuildUI()
    {
        DataFormLandBonusRewardInfo reward_info = GameData.Instance.mLandBonusRewardInfo.Get(mLandInfo.reward_info_no);
        // Without reward data for reward_info_no, the reward icon and description are hidden.
        if (reward_info == null)
        {
            KeyRewardIcon.gameObject.SetActive(false);
            KeyRewardDesc.gameObject.SetActive(false);
        }
        else
        {
            KeyRewardIcon.spriteName = reward_info.reward_icon;
            KeyRewardDesc.text       = reward_info.reward_desc;
        }

        cNewLandManager.Instance.SetLandImageSprite(LandIcon, mLandInfo.land_icon);
        NewLandDefine.SetLandGradeLabel(LandGrade, mLandInfo);

        this.LandName.text = mLandInfo.land_name;

        if (this.Resource != null)
        {
            // Lands of type none have no resource output, so the resource panel is hidden.
            if(mLandInfo.GetLandType() == NewLandDefine.LandResourceType.none)
            {
                this.Resource.gameObject.SetActive(false);
            }
            else
            {
                this.Resource.gameObject.SetActive(true);
                this.Resource.SetData(mLandInfo.GetResourceData(), cUILandResource.EType.PerMin);
            }
        }

        BuildHeros();

        // All three marks are reset first, then one is shown per nearby land, capped at three.
        LandIconMark[0].gameObject.SetActive(false);
        LandIconMark[1].gameObject.SetActive(false);
        LandIconMark[2].gameObject.SetActive(false);
        if (mLandInfo.listNearLandInfo != null)
        {
            for (int i = 0; i < mLandInfo.listNearLandInfo.Count; i++)
            {
                if (i >= 3)
                    break;

                LandIconMark[i].gameObject.SetActive(true);
                LandIconMark[i].SetData(i,mLandInfo.listNearLandInfo[i].land_name, mLandInfo.listNearLandInfo[i].land_type, mLandInfo.listNearLandInfo[i].is_owned,mLandInfo.listNearLandInfo[i].owner_name);
            }
        }
    }

    /// <summary>
    /// Each call flips the state, stops any running tween and slides the list to local y 234 when
    /// open or 85 when closed, over 0.2 seconds. The arrow sprite is mirrored vertically while
    /// open.
    /// </summary>
    private void OnShowLandList()
    {
        m_bShowLandList = !m_bShowLandList;
        iTween.Stop(ShowLandListObject);
        if (m_bShowLandList)
        {
            iTween.MoveTo(ShowLandListObject, iTween.Hash("y", 234f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));
            ShowLandListSprite.transform.localScale = new Vector3(1, -1, 1);
        }
        else
        {
            iTween.MoveTo(ShowLandListObject, iTween.Hash("y", 85f, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));        
            ShowLandListSprite.transform.localScale = new Vector3(1, 1, 1);
        }
    }



    /// <summary>
    /// Clears every slot, then fills slots 0 to 4 from the land type's template heroes at their max
    /// level, passing true only for slot 0. Heros and the template therefore need at least five
    /// entries. Posting heroes then overwrite slots by slot_no, skipping null entries.
    /// </summary>
    public void BuildHeros()
    {
        for (int i = 0; i < Heros.Length; ++i)
        {
            Heros[i].SetEmpty();
        }

        DataFormTempPostingHero temp_posting = GameData.Instance.mTempPostingHero.Get(mLandInfo.land_type);
        for (int i = 0; i < 5; i++)
        {
            if (i == 0)
                Heros[i].SetHeroByPlunderEnemy(temp_posting.heros[i], cDataUtil.GetDataFormHero(temp_posting.heros[i]).maxLv, 0, true);
            else
                Heros[i].SetHeroByPlunderEnemy(temp_posting.heros[i], cDataUtil.GetDataFormHero(temp_posting.heros[i]).maxLv, 0, false);
        }

        // Without a posting list the template lineup stays in place.
        if (mPostingHeroList == null)
        {
            return;
        }

        for (int i = 0; i < mPostingHeroList.Length; ++i)
        {
            if (mPostingHeroList[i] == null)
            {
                continue;
            }
            int slot_no = mPostingHeroList[i].slot_no;
            Heros[slot_no].SetHero(mPostingHeroList[i].hero_info_no,
                                   mPostingHeroList[i].hero_level,
                                   mPostingHeroList[i].hero_strengthen,
                                   mPostingHeroList[i].is_leader == 1,
                                   false,
                                   mPostingHeroList[i].costume_info_no);
        }
    }
    #endregion

    #region On Clicks

    private void OnRegisterButton()
    {
      
        tNewLandInfo land_data = cNewLandManager.Instance.GetMyLandByLandPosition(cNewLandManager.Instance.CurrLandPosition);
        // Status 10 blocks registration with a notice, as the comment below says.
        if (land_data != null && land_data.status == 10)
        {
            // 반격중인 유저는 근거지 등록/해제를 할 수 없습니다
            Popup.Show(DataString.Get("UI_TITLE_NOTICE"), DataString.Get("UI_TEXT_NEWLAND_CANT_REGISTER"));
            return;
        }


        GameObject popup_prefab = LocalDefine.GetPopupPrefab("Popup_Plunder_Occupy_Select");
        GameObject popup_obj    = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, popup_prefab);

        cUISelectMyLand popup   = popup_obj.GetComponent<cUISelectMyLand>();
        popup.BuildUI(false);

        // mPostingHeroList is read when the callback fires, so heroes set after the popup opened
        // are the ones passed on.
        popup.StartOccupyCallback = delegate()
        {
            if (OnRegisterCallback != null)
            {
                OnRegisterCallback(mPostingHeroList);
            }
        };
	}
	#endregion
}
