/*
 * Loading screen that plays a raid boss intro. SetBase builds the boss avatar from the avatar
 * bundle and adds its movie clip from the animations bundle. It attaches the scene camera to the
 * avatar's Camera01 child and plays the clip once. The clip length is returned, but SetBase leaves
 * the switch delay at 0, and the scene change callback does nothing.
 */
using UnityEngine;

public class SceneLoaderRaidBoss : SceneLoaderBase {
    /// <summary>
    /// Bundle operations are fetched on first use and kept for later calls.
    /// </summary>
    AssetBundleOperation m_avatarABO;
    AssetBundleOperation m_animationABO;

    public Camera Camera;

    public override void Start() {
        base.Start();
    }

    protected override void SetBase() {
        base.SetBase();

        float anilength = 0f;
        if (GlobalData.Instance.CoreType == ECoreType.GuildRaid)
        {         
            anilength = MakeGuildRaidBoss();
        }
        else
        {
            anilength = MakeGuildRaidBoss();
        }

        mDelayTime = anilength;
        mDelayTime = 0f;
    }

    float MakeGuildRaidBoss()
    {
        // Asset names come from the current raid's boss: "mini" plus avaid for the prefab, and
        // "mini" plus animation_name plus "/movie" for the clip.
        int boss_no = GlobalData.Instance.RaidInfo.CurrentRaid.boss_info_no;
        DataFormHero boss_hero = GameData.Instance.mHugeBoss.GetHero(boss_no);
        string raid_boss_avatar = "mini" + boss_hero.avaid;
        string animation_movie_name = "movie";
        string raid_boss_animation_name = "mini" + boss_hero.animation_name;
        if (m_avatarABO == null)
        {
            m_avatarABO = AssetBundleManager.Instance.GetAssetBundleOperation("avatar");
        }
        if (m_animationABO == null)
        {
            m_animationABO = AssetBundleManager.Instance.GetAssetBundleOperation("animations");
        }

        GameObject avatar = m_avatarABO.LoadAssetBundle<GameObject>(raid_boss_avatar, ".prefab", true);
        AnimationClip clip = m_animationABO.LoadAssetBundle<AnimationClip>(LocalDefine.GetConcatString(raid_boss_animation_name, "/", animation_movie_name), 
            ".anim"
            ,true);
        
        GameObject boss_obj = Instantiate(avatar) as GameObject;

        // The boss has no parent and sits at the world origin.
        boss_obj.transform.parent = null;
        boss_obj.transform.localPosition = Vector3.zero;
        boss_obj.transform.localScale = Vector3.one;
        boss_obj.transform.localRotation = Quaternion.identity;
        boss_obj.SetActive(true);
        // The avatar must contain a child named Camera01. The scene camera is re-parented onto it
        // so it follows that animated transform, with a fixed 270 degree yaw.
        Transform cameraObj = LocalDefine.FindChildWithName(boss_obj.transform, "Camera01");

        Camera.transform.parent = cameraObj;
        Camera.transform.localPosition = Vector3.zero;
        Camera.transform.localScale = Vector3.one;
        Camera.transform.localEulerAngles = new Vector3(0, 270, 0);

        // The clip is registered under "movie", made the default, played, then set to play once
        // and to animate even when off-screen.
        boss_obj.GetComponent<Animation>().AddClip(clip, animation_movie_name);
        boss_obj.GetComponent<Animation>().clip = boss_obj.GetComponent<Animation>().GetClip(animation_movie_name);
        boss_obj.GetComponent<Animation>().Play(animation_movie_name);
        boss_obj.GetComponent<Animation>().wrapMode = WrapMode.Once;
        boss_obj.GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
        // Returns the clip length in seconds.
        return clip.length;
    }

    protected override void SceneChangeCallback() {
    }
}
