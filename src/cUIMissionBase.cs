/*
 * Base class for the per-mission UI panels that cUIMissionManager drives: Init hides every
 * HideObjects entry and stores the mission form for subclasses, and the other hooks do nothing by
 * default.
 */
using System;
using UnityEngine;

public class cUIMissionBase : MonoBehaviour, IObserver
{
    public GameObject[] HideObjects;

    protected DataFormMission mMissionForm;

    public virtual void UpdateSubject(cSubjectParam param)
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Init(DataFormMission mission_form)
    {
        for (int i = 0; i < HideObjects.Length; i++)
        {
            HideObjects[i].SetActive(false);
        }
        mMissionForm = mission_form;
    }

    public virtual void ShowObject()
    {
    }

    public virtual void HideObject()
    {
    }

    public virtual void StageStart()
    {
    }

    public virtual void NextWave()
    {
    }

    /// <summary>
    /// Each callback hook runs the stage-flow callback at once; overrides that play an effect call
    /// the base hook when they finish, so the flow resumes after the effect.
    /// </summary>
    public virtual void ShowStartEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        if (null != callback)
        {
            callback();
        }
    }

    public virtual void ContinueGame(cBattleControllerLoader.StageStartDelegate callback)
    {
        if (null != callback)
        {
            callback();
        }
    }

    public virtual void ShowRunEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        if (null != callback)
        {
            callback();
        }
    }
}
