/*
 * Terms consent popup with three toggles, of which the first two are required and the third is
 * optional. setData loads the three term texts and sets the OK sprite. The doAgree handlers flip
 * single toggles, and doAgreeAll sets all three. The push and SMS handlers store the choice and a
 * dated consent string in prefs and cGameOption. doAgreeOK alerts on the first unchecked required
 * term, or runs clickOk and closes.
 */
using System;
using UnityEngine;


public class cTermsNew : PopupBase
{
	string[] mStrTerms;

	public cUIToggleCustom	mTogTerm1;
	public cUIToggleCustom	mTogTerm2;
	public cUIToggleCustom	mTogTerm3;
	public GameObject mAgreeAllObject;
	public UISprite			mSprOKButton;

	private string[] mTermsTitle = {"UI_LABEL_SUB_TITLE_TERMS1", "UI_LABEL_SUB_TITLE_TERMS2", "UI_LABEL_AGREE_TERMS_SMS" };
	private readonly int SUCCESS = -1;
	private readonly int AGREE_INDEX_USER = 0;
	private readonly int AGREE_INDEX_GAME = 1;
	private readonly int AGREE_INDEX_PUSH = 2;

	/// <summary>
	/// Returns the index of the first unchecked required toggle, or SUCCESS (-1) when both are on.
	/// mTogTerm3 is not tested, so it never blocks OK. For example, term1 on and term2 off returns
	/// 1.
	/// </summary>
	int ALL_CHECK()
	{
		bool[] bRes = new bool[] {mTogTerm1.value, mTogTerm2.value};
		for (int i = 0; i < bRes.Length; ++i)
			if (!bRes[i])
				return i;
		return SUCCESS;
	}

	int ALL_CHECKA()
	{
		bool[] bRes = new bool[] {mTogTerm1.value, mTogTerm2.value};
		for (int i = 0; i < bRes.Length; ++i)
			if (!bRes[i])
				return i;
		return SUCCESS;
	}

	void UpdateOKButton()
	{
        mSprOKButton.spriteName = (ALL_CHECKA() == SUCCESS) ? "btn_popup_sell" : "btn_popup_cancle3";
	}
	
	public override void Awake()
	{
		base.Awake ();
		mbUseAlpha = false;
		mAgreeAllObject.SetActive (false);
	}
	
	public override void Start()
	{
		base.Start ();
	}
	public override void Update()
	{
		base.Update ();    
	}
	public void setData()
	{
		// mStrTerms stays null until this runs, and ShowTermDetail returns early until then. The
		// three slots line up with mTermsTitle by index.
		mStrTerms = new string[3];

		var txt1 = Resources.Load("Terms/cs_terms1") as TextAsset;
		var txt2 = Resources.Load("Terms/cs_terms2") as TextAsset;
		var txt3 = Resources.Load("Terms/cs_terms3") as TextAsset;
		mStrTerms [0] = txt1.text;
		mStrTerms [1] = txt2.text;
		mStrTerms [2] = txt3.text;

		UpdateOKButton ();
    }

    void setToggle(int i, bool bStatue)
    {
        // Indexes other than 0 to 2 are ignored.
        switch (i)
        {
            case 0: mTogTerm1.value = bStatue;
                break;
            case 1: mTogTerm2.value = bStatue;
                break;
            case 2: mTogTerm3.value = bStatue;
                break;
        }
    }

    public void doAgree1()
    {
        mTogTerm1.doClick();
        UpdateOKButton();
    }

    public void doAgree2()
    {
        // doClick flips the toggle first, so the lines below read its new value.
        mTogTerm2.doClick();
        cGameOption.mbPushOn = mTogTerm2.value;
        cCustomPrefs.SetInt(PlayerPrefsString.GetPushRecvYN(), mTogTerm2.value ? 1 : 0, false);
        SetAgreeDatePUSH(mTogTerm2.value);
        UpdateOKButton();
    }

    public void doAgree3()
    {
        mTogTerm3.doClick();
        cCustomPrefs.SetInt(PlayerPrefsString.GetSMSRecvYN(), mTogTerm3.value ? 1 : 0, false);
        SetAgreeDateSMS(mTogTerm3.value);
        UpdateOKButton();
    }

	void SetAgreeDatePUSH(bool show)
	{
		if (!show)
		{
			// Opting out keeps "-1" in cGameOption but leaves the date stored in prefs unchanged.
			cGameOption.mPushAgreeDate = "-1";
			cUIRootPopup.ShowGameToastAlarm (DataString.Get("UI_LABEL_AGREE_PUSH_CANCEL"), 0, 150);
		}
		else
		{
			DateTime dt = DateTime.Now;
			// Month and day are zero-padded to two digits, so month 3 and day 7 give
			// "<year>.03.07".
			cGameOption.mPushAgreeDate = LocalDefine.GetConcatString(dt.Year, ".", (dt.Month < 10 ? "0"+dt.Month : dt.Month.ToString()), ".", (dt.Day < 10 ? "0"+dt.Day : dt.Day.ToString()));
			cCustomPrefs.SetString(PlayerPrefsString.GetAgreePush(), cGameOption.mPushAgreeDate, false);
			cUIRootPopup.ShowGameToastAlarm (DataString.Get("UI_LABEL_AGREE_PUSH_DATE", "<>AGREE_PUSH_DT<>", cGameOption.mPushAgreeDate), 0, 150);
		}
	}

	void SetAgreeDateSMS(bool show)
	{
		// The SMS toast passes -40 as this argument where the push toast passes 0, so when
		// doAgreeAll raises both they get different offsets.
		float y = -40;

		if (!show)
		{
			cGameOption.mSMSAgreeDate = "-1";
			cUIRootPopup.ShowGameToastAlarm (DataString.Get("UI_LABEL_AGREE_SMS_CANCEL"), y, 150);
		}
		else
		{
			DateTime dt = DateTime.Now;
			cGameOption.mSMSAgreeDate = LocalDefine.GetConcatString(dt.Year, ".", (dt.Month < 10 ? "0"+dt.Month : dt.Month.ToString()), ".", (dt.Day < 10 ? "0"+dt.Day : dt.Day.ToString()));
			cCustomPrefs.SetString(PlayerPrefsString.GetAgreeSMS(), cGameOption.mSMSAgreeDate, false);
			cUIRootPopup.ShowGameToastAlarm (DataString.Get("UI_LABEL_AGREE_SMS_DATE", "<>AGREE_SMS_DT<>", cGameOption.mSMSAgreeDate), y, 150);
		}
	}

	public void doAgreeAll()
	{
		mAgreeAllObject.SetActive (true);
		// Invoke finds releaseAgreeAll by name, so renaming that method stops mAgreeAllObject from
		// hiding after 0.3 seconds.
		Invoke ("releaseAgreeAll", 0.3f);
		// Sets the toggles directly, so the push and SMS prefs written in doAgree2/doAgree3 are
		// written here as well.
		setToggle (0, true);
		setToggle (1, true);
		setToggle (2, true);

		cGameOption.mbPushOn = true;
		cCustomPrefs.SetInt(PlayerPrefsString.GetPushRecvYN(), 1, false);
		cCustomPrefs.SetInt(PlayerPrefsString.GetSMSRecvYN(), 1, false);

		SetAgreeDatePUSH (true);
		SetAgreeDateSMS (true);

		UpdateOKButton ();
	}
	void releaseAgreeAll()
	{
		mAgreeAllObject.SetActive (false);
	}

	public void doAgreeOK()
	{
		int noCheckIndex = ALL_CHECK ();
        if( noCheckIndex != SUCCESS) 
        {
            // Only 0 and 1 can come back here, because ALL_CHECK tests just two toggles.
            switch (noCheckIndex)
            {
                case 0: Popup.Show(DataString.Get("UI_ALERT_AGREE_TERMS1"));
                    break;
                case 1: Popup.Show(DataString.Get("UI_ALERT_AGREE_TERMS2"));
                    break;
            }
			return;
		}
        // 약관 확인완료 버튼이벤트
        if (clickOk != null) clickOk();
        ClosePopup();

    }
    void doAgreeCancel()
    {
        Native.ShowCloseBanner();
    }
    void doShowTermDetail1()
    {
        ShowTermDetail(0);
    }

    void doShowTermDetail2()
    {
        ShowTermDetail(1);
    }

    void doShowTermDetail3()
    {
        ShowTermDetail(2);
    }
    void ShowTermDetail(int idx)
    {
        if (mStrTerms == null)
            return;

        GameObject aPrefab = LocalDefine.GetPopupPrefab("Popup_Terms_Text");

        GameObject go = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, aPrefab);
        cTermsDetail kComp = go.GetComponent<cTermsDetail>();

        // idx picks the matching title key and text. The doShowTermDetail handlers pass 0, 1 and
        // 2.
        kComp.setData(DataString.Get(mTermsTitle[idx]), mStrTerms[idx]);
    }
}
