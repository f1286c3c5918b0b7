/*
 * Shows an achievement notification that slides up, waits, slides back down and destroys itself.
 * makePopup puts the prefab under the popup root, fills it through setData and plays a sound. If
 * no achievement matches, setData destroys the popup at once. Otherwise iTween's oncomplete
 * callbacks chain ShowCompete, the countdown coroutine and HideCompete, which ends in ClosePopup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Rendering;

public class cAlertAchieveNoti : MonoBehaviour {

	public GameObject mObject;

	public UILabel mLblTitle;
	public UILabel mLblMessage;

    public static cAlertAchieveNoti makePopup(int achieve_group_no, int achieve_level)
    {
        GameObject uiroot = cUIRootPopup.getGameObject;
        // Falls back to the popup event handler's object when no popup root is available.
        if (uiroot == null)
        {
            uiroot = UICamera.popupEventHandler.gameObject;
        }
        if (uiroot == null)
        {
            return null;
        }

        GameObject prefab = LocalDefine.GetPopupPrefab("AlertAchieveNoti");
        GameObject popupObj = NGUITools.AddChild(uiroot, prefab);
        NGUITools.SetLayer(popupObj, uiroot.layer);
        cAlertAchieveNoti cAlert = popupObj.GetComponent<cAlertAchieveNoti>();
        cAlert.setData(achieve_group_no, achieve_level);
        cAlert.SoundAchievePlay();

        return cAlert;
    }

	public void Awake()
	{
        // Content stays hidden until setData finds a matching achievement.
        mObject.SetActive(false);

        this.transform.localPosition = new Vector3(0f, 0f, 0f);
        this.transform.localScale = Vector3.one;
	}
	
    public void setData(int achieve_group_no, int achieve_level)
	{
        DataFormAchieve achieveData = cDataUtil.GetGroupNoCountAchieve(achieve_group_no, achieve_level);
        if (achieveData == null) 
        {
            ClosePopup();
            return;
        }

        mObject.SetActive(true);

		// Starts low at y -550 so the tween raises it to -330 over 0.3 seconds.
		this.gameObject.transform.localPosition = new Vector3(490, -550, 0);

        if (mLblTitle != null)
        {
            mLblTitle.text = achieveData.name;
        }
        if (mLblMessage != null)
        {
            mLblMessage.text = achieveData.desc;
        }

		iTween.MoveTo(gameObject,  iTween.Hash("y", -330f ,"islocal", true, "time",0.3f, "easetype", iTween.EaseType.linear, "oncomplete","ShowCompete") );
	}

    private void SoundAchievePlay()
    {
        ESoundManager.Instance.Play(1775, false);
    }

	void ShowCompete()
	{
		// The coroutine is started by name, so renaming countdown breaks this call.
		StartCoroutine("countdown");
	}

	IEnumerator countdown()
	{
		yield return new WaitForSeconds(1.5f);
		iTween.MoveTo(gameObject,  iTween.Hash("y",-550f, "islocal", true ,"time",0.2f, "easetype", iTween.EaseType.linear, "oncomplete","HideCompete") );
	}
	
	void HideCompete()
	{
        ClosePopup();
	}

    private void ClosePopup()
    {
        Destroy(this.gameObject);
    }
    
}
