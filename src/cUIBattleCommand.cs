/*
 * Drives the battle command bar. Init binds each slot in Commands to the matching command data,
 * loads center text for it, sets the fury gauge at once and subscribes to the command manager and
 * user team. Notifications arrive through UpdateSubject and are dispatched by parameter type to
 * every slot; fury changes also animate the gauge and flash the point effect with iTween. The Show
 * methods place a tooltip above a slot, move it by a screen-boundary delta and hide it two seconds
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUIBattleCommand : MonoBehaviour, IObserver
{
    /// <summary>
    /// Slot i is paired with data_arr[i] in Init and receives every forwarded update.
    /// </summary>
    public cUIBattleCommandItem[] Commands = null;
    public UIProgressBar FuryGauge = null;
    public Transform FuryGaugePointTarget = null;
    public UISprite FuryPointEffect = null;
    public GameObject FocusSelectPrefab = null;
    public GameObject FocusingPrefab = null;

    public GameObject Tooltip = null;
    public UILabel	TooltipText = null;
    public UILabel FuryGaugeText = null;

    void Awake()
    {
    }

    /// <summary>
    /// Subscribes only when a battle controller exists; the tooltip starts hidden either way.
    /// </summary>
    public void AddObserver()
    {
        cBattleView view = cBattleView.ViewInstance;
        if (view != null && view.BattleController != null)
        {
            view.BattleController.CommandManager.AddObserver(this);
            view.BattleController.Core.UserTeam.AddObserver(this);
        }
        Tooltip.SetActive(false);
    }
    /// <summary>
    /// data_arr must hold at least as many entries as Commands. Slots whose data has no form are
    /// skipped entirely.
    /// </summary>
    public void Init(cCommandDataLord[] data_arr)
    {
        cBattleView view = cBattleView.ViewInstance;
        if (view == null)
            return;

        if (data_arr == null)
            return;

        // The current fury is read once and pushed to every slot without animation.
        float points = view.BattleController.CommandManager.FuryValue;
        cUIBattleMain.ECenterTextKey[] keys = {
                                                    cUIBattleMain.ECenterTextKey.CommandAttack,
                                                    cUIBattleMain.ECenterTextKey.CommandDefence,
                                                    cUIBattleMain.ECenterTextKey.CommandUtil,
                                              };
        
        for (int i = 0; i < Commands.Length; ++i)
		{		
            if(data_arr[i].form == null)
            {
                continue;
            }

            if (view.BattleUI != null)
            {
                // command_type indexes keys as 0 attack, 1 defence and 2 utility, so a defence
                // command with parent_info_no 305 loads CommandDefence under the code Command305.
                cUIBattleMain.ECenterTextKey key = keys[data_arr[i].form.command_type];
                string CommandCodeStr = "Command" + data_arr[i].form.parent_info_no;
                view.BattleUI.LoadCenterText(key, CommandCodeStr);
            }

            Commands[i].SetCommand(this, i, data_arr[i]);
            Commands[i].UpdateCommandFuryValueChange(points, false);
        }

        // Fury is truncated before the integer division, so 45.7 shows 2 and 19.9 shows 0.
        FuryGaugeText.text = ((int)points / 20).ToString();
        // The effect alpha starts at zero and the gauge is set immediately, so initialization
        // produces no flash.
        FuryPointEffect.alpha = 0;
        GetFuryPoint(points, true);
        AddObserver();
    }

    public void UpdateCommandBlock()
    {
        cBattleView view = cBattleView.ViewInstance;
        if (view == null)
            return;

        for (int i = 0; i < Commands.Length; ++i)
        {
            Commands[i].UpdateCommandBlock();
        }
    }

    public void UpdateSubject(cSubjectParam param)
    {
        // Notifications received while inactive are dropped, not queued; the first matching type
        // wins.
        if (gameObject.activeSelf == false)
            return;

        if (param is cCommandReserve)
            UpdateCommandReserve(param as cCommandReserve);
        else if (param is cCommandCancel)
            UpdateCommandCancel(param as cCommandCancel);
        else if (param is cCommandUse)
            UpdateCommandUse(param as cCommandUse);
        else if (param is cCommandFuryPointChange)
            UpdateCommandFuryValueChange(param as cCommandFuryPointChange);
        else if (param is cCommandCooltime)
            UpdateCommandCooltime(param as cCommandCooltime);
    }

    void UpdateCommandReserve(cCommandReserve param)
    {
        for (int i = 0; i < Commands.Length; ++i)
        {
            Commands[i].UpdateCommandReserve(param.Data);
        }
    }

    void UpdateCommandCancel(cCommandCancel param)
    {
        for (int i = 0; i < Commands.Length; ++i)
        {
            Commands[i].UpdateCommandCancel(param.Data);
        }
    }

    void UpdateCommandUse(cCommandUse param)
    {
        for (int i = 0; i < Commands.Length; ++i)
        {
            Commands[i].UpdateCommandUse(param.Data);
        }
    }

    void UpdateCommandFuryValueChange(cCommandFuryPointChange param)
    {
        for (int i = 0; i < Commands.Length; ++i)
        {
            Commands[i].UpdateCommandFuryValueChange(param.FuryValue, true);
        }
        FuryGaugeText.text = ((int)param.FuryValue / 20).ToString();

        GetFuryPoint(param.FuryValue);
    }

    void UpdateCommandCooltime(cCommandCooltime param)
    {
        // Only the user team's cooldown is shown.
        if (param.Team.IsUserTeam == false)
            return;

        // Remaining fraction of the cooldown, floored at 0: with Last 30, elapsed 25 and Cooltime
        // 10 it is 0.5.
        float val = Mathf.Max(0.0f, (param.Last - cBattleTimer.ElapseTime) / param.Cooltime);

        for (int i = 0; i < Commands.Length; ++i)
        {
            Commands[i].UpdateCommandCooltime(val);
        }
    }

    /// <summary>
    /// Stopping the gauge's tweens first lets a new change start from the value currently shown.
    /// The tween lives on the gauge object, so its update callback is pointed back at this
    /// component.
    /// </summary>
    public void GetFuryPoint(float point, bool immediately = false)
    {
        if (FuryGauge == null)
            return;

        iTween.Stop(FuryGauge.gameObject);
        if (immediately == false)
        {
            ShowGetFuryEffect();
            iTween.ValueTo(FuryGauge.gameObject, iTween.Hash(
                "from", FuryGauge.value,
                "to", point / cCommandManager.MAX_FURY_VALUE,
                "time", 0.5f,
                "easetype", iTween.EaseType.linear,
                "onupdatetarget", gameObject,
                "onupdate", "FuryGaugeUpdate"
                ));
        }
        else
        {
            FuryGauge.value = point / cCommandManager.MAX_FURY_VALUE;            
        }

        UpdateCommandButton(point);
    }

    void ShowGetFuryEffect()
    {
        // A 0.15-second fade in, then FuryPointEffectReverse fades out over 0.15 seconds; stopping
        // first cancels an unfinished flash, including its fade-out.
        iTween.Stop(FuryPointEffect.gameObject);
        iTween.ValueTo(FuryPointEffect.gameObject, iTween.Hash(
            "from", 0,
            "to", 1,
            "time", 0.15f,
            "easetype", iTween.EaseType.linear,
            "onupdatetarget", gameObject,
            "onupdate", "FuryPointEffectUpdate",
            "oncompletetarget", gameObject,
            "oncomplete", "FuryPointEffectReverse"
            ));
    }

    void FuryPointEffectReverse()
    {
        iTween.ValueTo(FuryPointEffect.gameObject, iTween.Hash(
            "from", 1,
            "to", 0,
            "time", 0.15f,
            "easetype", iTween.EaseType.linear,
            "onupdatetarget", gameObject,
            "onupdate", "FuryPointEffectUpdate"
            ));
    }

    void FuryPointEffectUpdate(float a)
    {
        FuryPointEffect.alpha = a;
    }

    void FuryGaugeUpdate(float a)
    {
        FuryGauge.value = a;
    }

    /// <summary>
    /// The body is empty, so calls from GetFuryPoint change nothing.
    /// </summary>
    public void UpdateCommandButton(float currentPoint)
    {
    }

    /// <summary>
    /// Both checks return true exactly when lock entry 23 is not locked.
    /// </summary>
    public bool CheckShowCommnadUI()
    {
        return cLockMenuManager.Instance.IsLock(23) == false;
    }

	public bool CheckShowCommnadUI_Else()
	{
		return cLockMenuManager.Instance.IsLock(23) == false;
	}

    public void ShowNotEnoughFuryGauge(int index)
    {
        string text = DataString.Get("UI_TEXT_NOT_ENOUGH_FURY_GAUGE");
        SetTooltip(index, text);
    }

    public void ShowOtherCommandUsed(int index)
    {
        string text = DataString.Get("UI_TEXT_OTHER_COMMAND_USED");
        SetTooltip(index, text);    
    }

    public void ShowThisCommandUsed(int index)
    {
        string text = DataString.Get("UI_TEXT_THIS_COMMAND_USED");
        SetTooltip(index, text);

    }

    public void ShowCommandLock(int index)
    {
        string text = DataString.Get("UI_TEXT_COMMAND_LOCK");
        SetTooltip(index, text);
    }

    public void ShowCommandImpossible(int index)
    {
        string text = DataString.Get("UI_TEXT_COMMAND_IMPOSSIBLE");
        SetTooltip(index, text);
    }

    void SetTooltip(int index, string text)
    {
        // Coroutines cannot start on an inactive object, so the tooltip is skipped then.
        if (gameObject.activeInHierarchy == false)
            return;

        Tooltip.SetActive(true);
        TooltipText.text = text;
        // The tooltip goes 110 units above the slot, then moves by the delta
        // LocalDefine.GetScreenInsideDelta returns.
        Tooltip.transform.localPosition = Commands[index].transform.localPosition + new Vector3(0.0f, 110.0f, 0.0f);
        
        Vector3 boundary_offset = LocalDefine.GetScreenInsideDelta(Tooltip);
        Tooltip.transform.localPosition += boundary_offset;

        // Stopping the coroutine started under this name restarts the timer, so each new message
        // stays up a full two seconds.
        StopCoroutine("ShowTooltip");
        StartCoroutine("ShowTooltip", text);
    }

    /// <summary>
    /// Waits in scaled time before hiding the tooltip.
    /// </summary>
    public IEnumerator ShowTooltip(string text)
    {
        yield return new WaitForSeconds(2.0f);
        Tooltip.SetActive(false);
    }
}
