/*
 * Lets the player edit either a land's name or a provocation message, validates the text by mode
 * and hands it to OnNameChangeCallback. The popup neither sends nor closes on success by itself.
 * SetDataByChangeLandName also picks between the free and paid rename buttons, and through
 * FixedUpdate closes the popup once that land expires.
 */
using UnityEngine;

/// <summary>
/// cUIPopupNewLandNameChange
/// 근거지 이름변경 팝업
/// </summary>
public class cUIPopupNewLandNameChange : PopupBase
{
	#region Member Variables
    public UIInput LandName;
    public GameObject NameChangeButton;
    public GameObject NameChangeByMoneyButton;
    public UILabel NameChangeCost;
    private string mOldName;
    public delegate void NameChangeDelegate(string land_name);
    public NameChangeDelegate OnNameChangeCallback;
    private bool IsProvocationMessage = false;
    /// <summary>
    /// Used here only to fill the paid-rename cost label.
    /// </summary>
    private const int NAME_CHANGE_COST = 100;

    private tNewLandInfo mLandInfo;

	#endregion

	#region Initialize
	#endregion
	#region Public Implementation
    public void SetDataByProvocationMessage(string old_name, bool is_provocation_message = false)
    {
        LandName.value = old_name;
        IsProvocationMessage = is_provocation_message;
    }

    public void SetDataByChangeLandName(tNewLandInfo land_info)
    {
        mLandInfo = land_info;
        IsProvocationMessage = false;
        BuildUIByChangeLandName();
    }
    #endregion
    #region UI Proc
    private void BuildUIByChangeLandName()
    {
        this.LandName.value = mLandInfo.land_name;

        // "#,##0" adds group separators, so 100 shows as "100" and 1000 would show as "1,000".
        this.NameChangeCost.text = NAME_CHANGE_COST.ToString("#,##0");

        // is_rename 0 shows the free button; any other value shows the paid one.
        if (mLandInfo.is_rename == 0)
        {
            this.NameChangeButton.SetActive(true);
            this.NameChangeByMoneyButton.SetActive(false);
        }
        else
        {
            this.NameChangeButton.SetActive(false);
            this.NameChangeByMoneyButton.SetActive(true);
        }
    }

    private void FixedUpdate()
    {
        // Only acts in land-name mode, since mLandInfo stays null after
        // SetDataByProvocationMessage alone.
        if (mLandInfo != null && mLandInfo.isExpireLand == true)
        {
            ClosePopup();
        }
    }

    #endregion
    #region On Clicks
    private void OnCancelButton()
    {
        ClosePopup();
    }

    private void OnLandChangeButton()
    {
        string textName = this.LandName.value;
        // Provocation messages need 2 to 20 characters and are checked against the chat bad-word
        // list. Land names need 1 to 7 characters, no special characters, and are checked against
        // the other bad-word list.
        if (IsProvocationMessage == true)
        {
            if (string.IsNullOrEmpty(textName) || textName.Length < 2 || textName.Length > 20)
            {
                Popup.Show(DataString.Get("UI_TEXT_INPUT_PROVOKE_MESSAGE_MAX_LENGTH"));
                return;
            }
            // 욕설 처리
            if (DataBadWordChat.hasBadWord(textName))
            {
                Popup.Show(DataString.Get("UI_ALERT_BAD_WORD"), Popup.Type.OK);
                return;
            }
        }
        else
        {
            if (string.IsNullOrEmpty(textName))
            {
                Popup.Show(DataString.Get("UI_TEXT_INPUT_LAND_NAME"));
                return;
            }
            if (textName.Length > 7)
            {
                Popup.Show(DataString.Get("UI_TEXT_INPUT_LAND_NAME_MAX_LENGTH"));
                return;
            }
            if (Util.CheckSpecial(textName))
            {
                Popup.Show(DataString.Get("UI_REGIST_INPUT_LANDMARK_NICK_SPECIAL_LETTER")
                           , Popup.Type.OK); // 사용할 수 없는 문자(특수기호) 가 포함되어 있습니다.
                return;
            }
            // 욕설 처리
            if (DataBadWord.hasBadWord(textName))
            {
                Popup.Show(
                    DataString.Get("UI_ALERT_BAD_WORD")
                    , Popup.Type.OK);
                return;
            }
        }

        if (OnNameChangeCallback != null)
        {
            // Passes the raw input value; each failed check above returns before reaching here.
            OnNameChangeCallback(LandName.value);
        }
    }
    #endregion
    #region Network Protocol
    #endregion
}
