/*
 * Loads effect prefabs from the shared effect asset bundle, spawns copies of them and mirrors
 * their transforms when the owner is flipped. The bundle operation is fetched lazily into a static
 * field by LoadImmediately or GetEffect and then reused by every caller. InstantiateEffect builds
 * on GetEffect, while SetEffectScale walks an effect's hierarchy and marks it with IgnoreMirror so
 * a flip is applied once and undone when the scale turns positive again.
 */
using UnityEngine;

public class cEffectManager : cFakeMonoBehaviour
{
    //- constructor -------------------------------
    public cEffectManager(cBattleView view) : base(view)
    {
    }

    public cEffectManager(MonoBehaviour view) : base(view)
    {
    }

    /// <summary>
    /// Shared by all instances; null until the first load request.
    /// </summary>
    static AssetBundleOperation effectABO;

    /// <summary>
    /// 이펙트 찾아둠.
    /// </summary>
    public static void LoadImmediately(string effect)
    {
        if (effectABO == null)
        {
            effectABO = AssetBundleManager.Instance.GetAssetBundleOperation("effect");
        }
    }

    public static void Unload(string effect)
    {
    }

    /// <summary>
    /// Negates local x position and the local y and z rotations; with is_mirror false nothing
    /// changes.
    /// </summary>
    public static void SetCameraEffectScale(GameObject effect, bool is_mirror)
    {
        Transform eff_trs = effect.transform;

        if (is_mirror)
        {
            Vector3 pos = eff_trs.localPosition;
            Vector3 rot = eff_trs.localEulerAngles;
            pos.x = -1f * pos.x;
            rot.y = -1f * rot.y;
            rot.z = -1f * rot.z;
            eff_trs.localPosition = pos;
            eff_trs.localEulerAngles = rot;
        }
    }

    public static void SetEffectScale(GameObject effect)
    {
        // The sign of the world-space x scale tells whether the effect sits under a flipped
        // hierarchy.
        Vector3 player_scale = LocalDefine.GetLossyScale(effect.transform);

        IgnoreMirror ignore_mirror = null;

        bool exist_ignore_mirror = false;

        // A positive scale with the IgnoreMirror flag set means an earlier flip was applied;
        // clearing the flag first lets the recursion below reach the root again and undo it.
        if (player_scale.x > 0f)
        {
            ignore_mirror = effect.GetComponent<IgnoreMirror>();
            if (ignore_mirror != null && ignore_mirror.IsIgnore)
            {
                exist_ignore_mirror = true;
                ignore_mirror.IsIgnore = false;
            }
        }

        SetEffectScale(effect.transform, player_scale.x < 0f, exist_ignore_mirror);

        // The flag is set only after the recursion, because the recursive pass returns at once
        // from a root whose IgnoreMirror is set.
        if (player_scale.x < 0f)
        {
            ignore_mirror = effect.GetComponent<IgnoreMirror>();

            if (ignore_mirror == null)
            {
                ignore_mirror = effect.AddComponent<IgnoreMirror>();
            }

            ignore_mirror.IsIgnore = true;
        }
    }

    /// <summary>
    /// Depth-first walk that stops at any node flagged IgnoreMirror and at any node with a
    /// ParticleSystem, so children of a particle system are not visited.
    /// </summary>
    static void SetEffectScale(Transform parent, bool is_mirror, bool exist_ignore_mirror)
    {
        IgnoreMirror ignore_mirror = parent.GetComponent<IgnoreMirror>();
        if (ignore_mirror != null && ignore_mirror.IsIgnore)
        {
            return;
        }

        ParticleSystem ps = parent.GetComponent<ParticleSystem>();

        if (is_mirror)
        {
            if (ps != null)
            {
                // Only the world rotation axes enabled on ParticleRotateMirror are negated; a
                // particle system without that component is left as is but still ends the walk.
                ParticleRotateMirror prm = ps.GetComponent<ParticleRotateMirror>();

                if (prm != null)
                {
                    Vector3 Rotation = parent.eulerAngles;

                    if (prm.rotate_x)
                    {
                        Rotation.x = -1f * Rotation.x;
                    }
                    if (prm.rotate_y)
                    {
                        Rotation.y = -1f * Rotation.y;
                    }
                    if (prm.rotate_z)
                    {
                        Rotation.z = -1f * Rotation.z;
                    }

                    parent.eulerAngles = Rotation;
                }
                return;
            }
        }
        else
        {
            // Negating the same axes a second time restores the angles from before the flip.
            if (ps != null && exist_ignore_mirror)
            {
                ParticleRotateMirror prm = ps.GetComponent<ParticleRotateMirror>();

                if (prm != null)
                {
                    Vector3 Rotation = parent.eulerAngles;

                    if (prm.rotate_x)
                    {
                        Rotation.x = -1f * Rotation.x;
                    }
                    if (prm.rotate_y)
                    {
                        Rotation.y = -1f * Rotation.y;
                    }
                    if (prm.rotate_z)
                    {
                        Rotation.z = -1f * Rotation.z;
                    }

                    parent.eulerAngles = Rotation;
                }
                return;
            }
        }

        // Nodes without a particle system pass the same flags on to each child.
        int size = parent.childCount;

        for (int i = 0; i < size; ++i)
        {
            Transform trs = parent.GetChild(i);

            SetEffectScale(trs, is_mirror, exist_ignore_mirror);
        }
    }

    //------------------------------------------------------------------------//
    public static GameObject GetEffect(string effect)
    {
        GameObject effectGo = null;

        if (effectABO == null)
        {
            effectABO = AssetBundleManager.Instance.GetAssetBundleOperation("effect");
        }

        effectGo = effectABO.LoadAssetBundle<GameObject>(effect, ".prefab", true);

        if (effectGo != null)
        {
            effectGo.SetActive(true);
        }

        Util.offShadows(effectGo); // 임시 그림자 효과 제거

        return effectGo;
    }

    /// <summary>
    /// Returns null when the prefab cannot be loaded; otherwise a new copy at the origin with no
    /// rotation, or at the prefab's own position and rotation when bInitTransform is false,
    /// activated and with its animations started.
    /// </summary>
    public static GameObject InstantiateEffect(string effect, bool bInitTransform = true)
    {
        GameObject effectRes = GetEffect(effect);
        if (effectRes == null)
        {
            return null;
        }

        GameObject effectGo = null;

        if (bInitTransform)
        {
            effectGo = UnityEngine.Object.Instantiate(effectRes, Vector3.zero, Quaternion.identity) as GameObject;
        }
        else
        {
			effectGo = UnityEngine.Object.Instantiate(effectRes) as GameObject;
        }

        Util.offShadows(effectGo); // 임시 그림자 효과 제거

        effectGo.SetActive(true);

        cObjectPoolManager.PlayAnimations(effectGo);
        cObjectPoolManager.PlayUVTextureAni(effectGo);

        return effectGo;
    }
}
