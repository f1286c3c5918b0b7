/*
 * Reflects the camera's animated pose across the base camera pose while a keyframe clip plays. It
 * works in LateUpdate, after the Animation has written the frame, reflecting z position and y/z
 * rotation as the prop flags select.
 */
using UnityEngine;

namespace seltanex.BattleAnimation
{
	public class cBattleAnimationKeyframeAnimationMirror : MonoBehaviour
	{
		public bool is_mirror = false;
		public bool prop_pos = false;
		public bool prop_rot = false;

        private bool mIsLastUpdate = false;

		void Start()
		{
		}

		void Update()
		{
		}

		void LateUpdate()
		{
			if (GetComponent<Animation>() == null)
			{
				return;
			}

			if (GetComponent<Animation>().isPlaying == false)
			{
                // On the first frame after playback stops, a mirrored run gets one more
                // reflection. The flag is then cleared so this happens only once.
                if (mIsLastUpdate)
                {
                    Change();
                    mIsLastUpdate = false;
                }

				return;
			}

			if (is_mirror == false)
			{
				return;
			}

            Change();

            mIsLastUpdate = true;
		}

        private void Change()
        {
            Vector3 pos = transform.localPosition;
            Vector3 rot = transform.localEulerAngles;

            Vector3 local_pos = Vector3.zero;
            Vector3 local_rot = Vector3.zero;

            cBattleView battle_view = cBattleView.ViewInstance;
            if (battle_view != null)
            {
                local_rot = battle_view.BattlePosition.BaseCameraRotate;
                local_pos = battle_view.BattlePosition.BaseCameraPosition;
            }

            if (prop_pos)
            {
                // Reflects z about the base camera z: a base of -10 and an animated -12 give -8.
                // With no battle view the base is zero.
                pos.z = local_pos.z + (local_pos.z - pos.z);
                transform.localPosition = pos;
            }

            if (prop_rot)
            {
                rot.y = local_rot.y + (local_rot.y - rot.y);
                rot.z = local_rot.z + (local_rot.z - rot.z);
                transform.localEulerAngles = rot;
            }
        }
	}
}
