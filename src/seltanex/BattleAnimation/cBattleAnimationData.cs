/*
 * Serializable data for the steps of a battle animation, built from LitJson data. The base class's
 * static GetWithJsonData reads the type key, lets the matching subclass reader build the object
 * from its own keys, then fills the shared type, start_frame and optional length. Numbers arrive
 * as double and are stored narrowed to float behind double-typed properties.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace seltanex.BattleAnimation
{
    [System.Serializable]
    public abstract class cBattleAnimationDataBase
    {
        /// <summary>
        /// Each subclass constructor sets this, and GetWithJsonData sets it again from JSON.
        /// </summary>
        public EAnimationType type;
        public int start_frame;
        float m_length;
        /// <summary>
        /// Takes the double read from JSON and keeps it as float, so it reads back as the float
        /// value; it stays 0 when the JSON has no length key.
        /// </summary>
        public double length { get { return m_length; } set { m_length = (float)value; } }

        /// <summary>
        /// Required keys are type and start_frame plus whatever the chosen subclass reads; subclass
        /// readers never set start_frame or length, so this entry point fills them.
        /// </summary>
        public static cBattleAnimationDataBase GetWithJsonData(JsonData json_data)
        {
            cBattleAnimationDataBase data = null;

            EAnimationType type = (EAnimationType)(int)json_data["type"];
            
            switch (type)
            {
                case EAnimationType.LookAtTarget: data = cBattleAnimationDataLookAtTarget.GetWithJsonData(json_data); break;
                case EAnimationType.LookAtPosition: data = cBattleAnimationDataLookAtPosition.GetWithJsonData(json_data); break;
                case EAnimationType.Follow: data = cBattleAnimationDataFollow.GetWithJsonData(json_data); break;
                case EAnimationType.Move: data = cBattleAnimationDataMove.GetWithJsonData(json_data); break;
                case EAnimationType.Rotate: data = cBattleAnimationDataRotate.GetWithJsonData(json_data); break;
                case EAnimationType.KeyframeAnimation: data = cBattleAnimationDataKeyframeAnimation.GetWithJsonData(json_data); break;
                case EAnimationType.ObjectShow: data = cBattleAnimationDataObjectShow.GetWithJsonData(json_data); break;
                case EAnimationType.ObjectHide: data = cBattleAnimationDataObjectHide.GetWithJsonData(json_data); break;
                case EAnimationType.Restore: data = cBattleAnimationDataRestore.GetWithJsonData(json_data); break;
            }
            // Set after the switch so every kind gets type and start_frame from the same code.
            data.type = type;
            data.start_frame = (int)json_data["start_frame"];

            // length is optional; the IDictionary view of the JSON object is used to test for the
            // key before reading it.
            if (((System.Collections.IDictionary)json_data).Contains("length"))
            {
                data.length = (double)json_data["length"];
            }
            
            return data;
        }
    }

    // 타겟만 바라보는 클래스
    [System.Serializable]
    public class cBattleAnimationDataLookAt : cBattleAnimationDataBase
    {
        private float m_look_speed;

        /// <summary>
        /// Defaults to Attacker, but both look-at readers always overwrite it from the target key.
        /// </summary>
        public ETarget target = ETarget.Attacker;
        public double look_speed
        { get { return m_look_speed; } set { m_look_speed = (float)value; } }
    }

    // 타겟을 바라볼 때 사용될 클래스
    [System.Serializable]
    public class cBattleAnimationDataLookAtTarget : cBattleAnimationDataLookAt
    {
        public cBattleAnimationDataLookAtTarget()
        {
            type = EAnimationType.LookAtTarget;
        }

        /// <summary>
        /// Reads target and look_speed; both keys are required.
        /// </summary>
        public static cBattleAnimationDataBase GetWithJsonData(JsonData json_data)
        {
            cBattleAnimationDataLookAtTarget data = new cBattleAnimationDataLookAtTarget();
            data.target = (ETarget)(int)json_data["target"];
            data.look_speed = (double)json_data["look_speed"];
            return data;
        }
    }

    [System.Serializable]
    public class cBattleAnimationDataFollow : cBattleAnimationDataBase
    {

        /// <summary>
        /// Stored as float; the pos_x, pos_y, pos_z properties widen them to double on read and
        /// narrow on write.
        /// </summary>
        private float m_pos_x;
        private float m_pos_y;
        private float m_pos_z;

        public ETarget target = ETarget.Attacker;

        public double pos_x
        { get { return m_pos_x; } set { m_pos_x = (float)value; } }
        public double pos_y
        { get { return m_pos_y; } set { m_pos_y = (float)value; } }
        public double pos_z
        { get { return m_pos_z; } set { m_pos_z = (float)value; } }

        public cBattleAnimationDataFollow()
        {
            type = EAnimationType.Follow;
        }

        /// <summary>
        /// Reads target and the pos_x, pos_y, pos_z triple, all required.
        /// </summary>
        public static cBattleAnimationDataBase GetWithJsonData(JsonData json_data)
        {
            cBattleAnimationDataFollow data = new cBattleAnimationDataFollow();
            data.target = (ETarget)(int)json_data["target"];
            data.pos_x = (double)json_data["pos_x"];
            data.pos_y = (double)json_data["pos_y"];
            data.pos_z = (double)json_data["pos_z"];
            return data;
        }
    }

    // 애니메이션 실행(키프레임 실행)
    [System.Serializable]
    public class cBattleAnimationDataKeyframeAnimation : cBattleAnimationDataBase
    {
        /// <summary>
        /// cross_fade must be present in JSON, while prop_pos and prop_rot are optional and stay
        /// false when absent.
        /// </summary>
        public bool cross_fade = false;
        public bool prop_pos = false;
        public bool prop_rot = false;

        public ETarget target = ETarget.Attacker;
        /// <summary>
        /// Empty until read from the required animation_name key.
        /// </summary>
        public string animation_name = string.Empty;

        public cBattleAnimationDataKeyframeAnimation()
        {
            type = EAnimationType.KeyframeAnimation;
        }

        public static cBattleAnimationDataBase GetWithJsonData(JsonData json_data)
        {
            cBattleAnimationDataKeyframeAnimation data = new cBattleAnimationDataKeyframeAnimation();
            data.target = (ETarget)(int)json_data["target"];
            data.animation_name = (string)json_data["animation_name"];
            data.cross_fade = (bool)json_data["cross_fade"];

            if (((System.Collections.IDictionary)json_data).Contains("prop_pos"))
            {
                data.prop_pos = (bool)json_data["prop_pos"];
            }

            if (((System.Collections.IDictionary)json_data).Contains("prop_rot"))
            {
                data.prop_rot = (bool)json_data["prop_rot"];
            }

            return data;
        }
    }

    [System.Serializable]
    public class cBattleAnimationDataObjectShow : cBattleAnimationDataBase
    {
        public cBattleAnimationDataObjectShow()
        {
            type = EAnimationType.ObjectShow;
        }

        /// <summary>
        /// ObjectShow has no keys of its own; only the base fields come from JSON.
        /// </summary>
        public static cBattleAnimationDataBase GetWithJsonData(JsonData json_data)
        {
            cBattleAnimationDataObjectShow data = new cBattleAnimationDataObjectShow();

            return data;
        }
    }

    [System.Serializable]
    public class cBattleAnimationDataObjectHide : cBattleAnimationDataBase
    {
        /// <summary>
        /// Backing floats for r, g and b, each read from the JSON key of the same name, all
        /// required.
        /// </summary>
        float m_r;
        float m_g;
        float m_b;
        public cBattleAnimationDataObjectHide()
        {
            type = EAnimationType.ObjectHide;
        }
        public double r { get { return m_r; } set { m_r = (float)value; } }
        public double g { get { return m_g; } set { m_g = (float)value; } }
        public double b { get { return m_b; } set { m_b = (float)value; } }
        public static cBattleAnimationDataBase GetWithJsonData(JsonData json_data)
        {
            cBattleAnimationDataObjectHide data = new cBattleAnimationDataObjectHide();
            data.r = (double)json_data["r"];
            data.g = (double)json_data["g"];
            data.b = (double)json_data["b"];
            return data;
        }
    }

    // 위치를 바라보는 클래스
    [System.Serializable]
    public class cBattleAnimationDataLookAtPosition : cBattleAnimationDataLookAt
    {
        public cBattleAnimationDataLookAtPosition()
        {
            type = EAnimationType.LookAtPosition;
        }

        /// <summary>
        /// Reads the same keys as the target look-at reader; the two classes differ only by type.
        /// </summary>
        public static cBattleAnimationDataBase GetWithJsonData(JsonData json_data)
        {
            cBattleAnimationDataLookAtPosition data = new cBattleAnimationDataLookAtPosition();
            data.target = (ETarget)(int)json_data["target"];
            data.look_speed = (double)json_data["look_speed"];
            return data;
        }
    }

    // 카메라 이동 (전투 위치 기준 offset, move_frame 프레임 동안)
    [System.Serializable]
    public class cBattleAnimationDataMove : cBattleAnimationDataBase
    {
        private float m_pos_x;
        private float m_pos_y;
        private float m_pos_z;

        public int move_frame;
        /// <summary>
        /// The linear default is always replaced, since the reader requires an ease_type key
        /// holding the enum's integer value.
        /// </summary>
        public iTween.EaseType ease_type = iTween.EaseType.linear;

        public double pos_x
        { get { return m_pos_x; } set { m_pos_x = (float)value; } }
        public double pos_y
        { get { return m_pos_y; } set { m_pos_y = (float)value; } }
        public double pos_z
        { get { return m_pos_z; } set { m_pos_z = (float)value; } }

        public cBattleAnimationDataMove()
        {
            type = EAnimationType.Move;
        }

        /// <summary>
        /// Reads pos_x, pos_y, pos_z, move_frame and ease_type; none are optional.
        /// </summary>
        public static cBattleAnimationDataBase GetWithJsonData(JsonData json_data)
        {
            cBattleAnimationDataMove data = new cBattleAnimationDataMove();
            data.pos_x = (double)json_data["pos_x"];
            data.pos_y = (double)json_data["pos_y"];
            data.pos_z = (double)json_data["pos_z"];
            data.move_frame = (int)json_data["move_frame"];
            data.ease_type = (iTween.EaseType)(int)json_data["ease_type"];
            return data;
        }
    }

    // 카메라 회전 (기본 회전 + offset, rotate_frame 프레임 동안)
    [System.Serializable]
    public class cBattleAnimationDataRotate : cBattleAnimationDataBase
    {
        private float m_rot_x;
        private float m_rot_y;
        private float m_rot_z;

        public int rotate_frame;
        /// <summary>
        /// As in the move class, the linear default is always replaced by the required ease_type
        /// value.
        /// </summary>
        public iTween.EaseType ease_type = iTween.EaseType.linear;

        public double rot_x
        { get { return m_rot_x; } set { m_rot_x = (float)value; } }
        public double rot_y
        { get { return m_rot_y; } set { m_rot_y = (float)value; } }
        public double rot_z
        { get { return m_rot_z; } set { m_rot_z = (float)value; } }

        public cBattleAnimationDataRotate()
        {
            type = EAnimationType.Rotate;
        }

        /// <summary>
        /// Reads rot_x, rot_y, rot_z, rotate_frame and ease_type, all required.
        /// </summary>
        public static cBattleAnimationDataBase GetWithJsonData(JsonData json_data)
        {
            cBattleAnimationDataRotate data = new cBattleAnimationDataRotate();
            data.rot_x = (double)json_data["rot_x"];
            data.rot_y = (double)json_data["rot_y"];
            data.rot_z = (double)json_data["rot_z"];
            data.rotate_frame = (int)json_data["rotate_frame"];
            data.ease_type = (iTween.EaseType)(int)json_data["ease_type"];
            return data;
        }
    }

    // 카메라를 원래 자리로
    [System.Serializable]
    public class cBattleAnimationDataRestore : cBattleAnimationDataBase
    {
        public cBattleAnimationDataRestore()
        {
            type = EAnimationType.Restore;
        }

        /// <summary>
        /// Restore carries no keys of its own; only type, start_frame and length are read by the
        /// base.
        /// </summary>
        public static cBattleAnimationDataBase GetWithJsonData(JsonData json_data)
        {
            cBattleAnimationDataRestore data = new cBattleAnimationDataRestore();

            return data;
        }
    }
}
