/*
 * Every LateUpdate copies the rotation of a chosen camera onto this object so it faces the same
 * way. The choice is the battle view's current camera, the HUD UI camera or the view's front
 * effect camera. Nothing happens without a cBattleView instance or when the chosen camera is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class cCustomBillboard : MonoBehaviour
{
    public enum ECamera
    {
        BattleCamera,
        HUDUICamera,
        FrontEffectCamera,
    }

    public cCustomBillboard.ECamera Camera;


    void Start()
    {

    }

    void LateUpdate()
    {
        cBattleView mView = cBattleView.ViewInstance;

        if (mView == null)
        {
            return;
        }
        else
        {
            Camera targetCamera = null;

            // An enum value outside the three cases leaves targetCamera null, so the rotation is
            // kept.
            switch (Camera)
            {
                case cCustomBillboard.ECamera.BattleCamera:
                    {
                        targetCamera = cBattleView.CurrentCamera;
                    }
                    break;

                case cCustomBillboard.ECamera.HUDUICamera:
                    {
                        targetCamera = cUIBattleMain.stHudUICamera;
                    }
                    break;


                case cCustomBillboard.ECamera.FrontEffectCamera:
                    {
                        targetCamera = mView.EffectFront;
                    }
                    break;
            }

            if ( targetCamera != null )
            {
                this.transform.rotation = targetCamera.transform.rotation;
            }
        }
    }
}
