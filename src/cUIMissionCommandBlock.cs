/*
 * Command-block mission panel: on the first wave it shows a chain effect under the battle UI's
 * center text for 2.2 seconds, refreshes the command block UI and then continues the stage, and on
 * other waves it continues immediately.
 */
using System;
using System.Collections;
using UnityEngine;

public class cUIMissionCommandBlock : cUIMissionBase
{
    private GameObject m_startEffect;

    public override void ShowStartEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        cBattleView viewInstance = cBattleView.ViewInstance;

        if (null == viewInstance)
        {
            base.ShowStartEffect(callback);
            return;
        }

        if (null == viewInstance.BattleUI.UICommand)
        {
            base.ShowStartEffect(callback);
            return;
        }
        // The coroutine runs on the battle view, so its lifetime follows the view rather than this
        // panel's GameObject.
        viewInstance.StartCoroutine(this.ieStartEffect(callback));
    }

    private IEnumerator ieStartEffect(cBattleControllerLoader.StageStartDelegate callback)
    {
        if (0 != GlobalData.Instance.WaveNo)
        {
            base.ShowStartEffect(callback);
            yield break ;
        }
        if (null == this.m_startEffect)
        {
            this.m_startEffect = cEffectManager.InstantiateEffect("mission_chain", true);
        }
        if (null == this.m_startEffect)
        {
            base.ShowStartEffect(callback);
            yield break ;
        }
        cBattleView view = cBattleView.ViewInstance;
        this.m_startEffect.transform.parent = view.BattleUI.CenterTextParent.transform;
        this.m_startEffect.transform.localScale = Vector3.one;
        this.m_startEffect.transform.position = Vector3.zero;
        yield return new WaitForSeconds(2.2f);
        view.BattleUI.UICommand.UpdateCommandBlock();
        // After Destroy, Unity's overloaded == reports the field as null, so the next first-wave
        // call instantiates a fresh effect.
        UnityEngine.Object.Destroy(this.m_startEffect);
        base.ShowStartEffect(callback);
    }
}
