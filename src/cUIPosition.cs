/*
 * Places UI objects by screen fractions: SetPosition, run from the inspector context menu
 * "Execute", turns each entry's Pos (measured from the top-left, y downward) plus a FixedPos pixel
 * offset into a local position centred on the screen, then disables this component.
 */
using UnityEngine;
using System;

/// <summary>
/// @brief 정렬 클래스
/// </summary>
public class cUIPosition : MonoBehaviour
{
    [Serializable]
    public class cUIPositionData
    {
        public GameObject Target;
        public Vector2 Pos;
        public Vector2 FixedPos;
    }

    public cUIPositionData[] UI;

    void Awake()
    {

    }

    void Start()
    {

    }

    void Update()
    {
    }

    //에디터 함수
    [ContextMenu("Execute")]
    public void SetPosition()
    {
        Vector2 screen_size = Util.GetScreenSize(gameObject);
        Vector3 position;
        cUIPositionData cur_ui = null;
        int obj_length = UI.Length;

        for (int i = 0; i < obj_length; ++i)
        {
            cur_ui = UI[i];
            if (cur_ui == null || cur_ui.Target == null)
            {
                continue;
            }

            position = cur_ui.Target.transform.localPosition;
            // Example with a 1280x720 screen size: Pos (0,0) gives x = 1280*(0-0.5) = -640 and y =
            // 720*(1-0-0.5) = 360, the top-left corner.
            position.x = (screen_size.x * (cur_ui.Pos.x - 0.5f)) + cur_ui.FixedPos.x;
            position.y = (screen_size.y * (1f - cur_ui.Pos.y - 0.5f)) + cur_ui.FixedPos.y;
            cur_ui.Target.transform.localPosition = position;
        }

        enabled = false;
    }
}
