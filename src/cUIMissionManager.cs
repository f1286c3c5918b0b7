/*
 * Chooses one mission panel from Missions by the mission form's type, activates only that one and
 * forwards lifecycle, effect and observer calls to it. Until Init sets mCurrentMission every
 * forwarding method does nothing, and the three effect methods call their callback directly so the
 * stage flow still continues.
 */
using System;
using UnityEngine;

public class cUIMissionManager : MonoBehaviour, IObserver
{
    public cUIMissionBase[] Missions;

    private cUIMissionBase mCurrentMission;

    private DataFormMission mMissionForm;

    /// <summary>
    /// Reached through the battle core once Init has registered this manager as an observer;
    /// notifications go on to the active panel.
    /// </summary>
    public void UpdateSubject(cSubjectParam param)
    {
        if (null == this.mCurrentMission)
        {
            return;
        }
        this.mCurrentMission.UpdateSubject(param);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void ShowObject()
    {
        if (null == this.mCurrentMission)
        {
            return;
        }
        this.mCurrentMission.ShowObject();
    }

    public void HideObject()
    {
        if (null == this.mCurrentMission)
        {
            return;
        }
        this.mCurrentMission.HideObject();
    }

    public void Init(DataFormMission mission_form)
    {
        this.mMissionForm = mission_form;
        if (null == mission_form)
        {
            base.gameObject.SetActive(false);
            return;
        }
        DataFormMission.EMissionType mission_type = (DataFormMission.EMissionType)mission_form.mission_type;
        // Mission types start at 2 for the first Missions slot: type 2 maps to index 0 and type 5
        // to index 3, while a type below 2 gives a negative index.
        int missionIndex = (int)mission_type - 2;
        // Every panel except the chosen one is deactivated; with a negative index this deactivates
        // all of them.
        for (int i = 0; i < this.Missions.Length; i++)
        {
            if (missionIndex != i)
            {
                this.Missions[i].gameObject.SetActive(false);
            }
        }
        if (missionIndex < 0)
        {
            // Returns without selecting a panel or registering as an observer.
            return;
        }
        this.mCurrentMission = this.Missions[missionIndex];
        this.mCurrentMission.gameObject.SetActive(true);
        this.mCurrentMission.Init(mission_form);
        cBattleView.ViewInstance.BattleController.Core.AddObserver(this);
    }

    public void StageStart()
    {
        if (null == this.mCurrentMission)
        {
            return;
        }
        this.mCurrentMission.StageStart();
    }

    public void NextWave()
    {
        if (null == this.mCurrentMission)
        {
            return;
        }
        this.mCurrentMission.NextWave();
    }

    public void ShowStartEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        if (null == this.mCurrentMission)
        {
            if (null != callback)
            {
                callback();
            }
            return;
        }
        this.mCurrentMission.ShowStartEffect(callback);
    }

    public void ShowRunEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        if (null == this.mCurrentMission)
        {
            if (null != callback)
            {
                callback();
            }
            return;
        }
        this.mCurrentMission.ShowRunEffect(callback);
    }

    public void ContinueGame(cBattleControllerLoader.StageStartDelegate callback)
    {
        if (null == this.mCurrentMission)
        {
            if (null != callback)
            {
                callback();
            }
            return;
        }
        this.mCurrentMission.ContinueGame(callback);
    }

    public void OnMissionButton()
    {
        // Builds the mission info popup as a child of UICamera's popup event handler and fills it
        // from the form stored by Init.
        GameObject prefab = LocalDefine.GetPopupPrefab("Popup_Mission_info");
        GameObject popupObj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, prefab);
        cUIMissionInfoPopup missionInfoPopup = popupObj.GetComponent<cUIMissionInfoPopup>();
        missionInfoPopup.SetData(this.mMissionForm);
        missionInfoPopup.MakeDarkBG(0f);
    }
}
