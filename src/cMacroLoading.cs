/*
 * Closing this loading view destroys its own object, turns off the shared macro auto-play and,
 * when a battle view with a controller exists, switches macro mode off.
 */
using UnityEngine;

public class cMacroLoading : MonoBehaviour
{
    public void doClose()
    {
        Destroy(gameObject);

        cMacroAutoPlay.Instance.mbEnabled = false;

        // 매크로가 켜져있을 때 닫히면 매크로 모드를 해제한다.
        cBattleView view = cBattleView.ViewInstance;
        if (view != null && view.BattleController != null)
        {
            view.BattleController.MacroMode = false;
        }

    }
}
