/*
 * Turns animation event tables, whose keys and values are all strings, into battle presentation
 * and battle results: pooled effects, projectiles, damage, hiding and showing parts, material and
 * shader swaps, sounds, camera shake and time scale. Global is the entry point. It checks which
 * keys the table holds and starts a coroutine for each matching event, so one table can fire
 * several events at once. Most coroutines first wait an optional "delay" in seconds, then look up
 * the cActor on Receiver and the cBattleView singleton, and give up quietly if either is missing.
 * Hit reuses DoEffect and DoSound, and it writes default keys back into the caller's table before
 * spawning hit effects.
 */
using seltanex.BattleAnimation;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The coroutines started here run on this component. Deactivating or destroying its GameObject
/// stops them, including any still waiting out a "delay".
/// </summary>
public class cActorEventReceiver : MonoBehaviour
{
    /// <summary>
    /// Every event looks up the cActor component on this object. While it is null, or has no
    /// cActor, effect, fire, hit, create, destroy, show, hide, material and shader events do
    /// nothing; FadeIn, FadeOut, Shake and Timescale do not read it.
    /// </summary>
    public GameObject Receiver;
    private static Dictionary<string, int> btr;
    private static Dictionary<string, int> bts;

    /// <summary>
    /// Only one tint is defined. Hit tints a target only when the index from GetHitColorIndex is 0,
    /// because any other index falls outside this array.
    /// </summary>
    private Color[] hit_color = new Color[] { new Color(0.55f, 0.55f, 0.55f) };

    /// <summary>
    /// Same shape as Global, one event table and no return value.
    /// </summary>
    public delegate void EventDelegate(Hashtable table);

    /// <summary>
    /// Coroutine behind the "effect" key when the table has no "hit" key. It converts the frame
    /// lifetime to seconds and hands the actual spawning to DoEffect.
    /// </summary>
    private IEnumerator Effect(Hashtable table)
    {
        if (table.Contains("delay"))
        {
            string v = (string)table["delay"];
            // Invariant culture makes "0.5" parse as one half on any device locale; a
            // comma-decimal locale would reject it otherwise.
            float delay = float.Parse(v, CultureInfo.InvariantCulture);
            yield return new WaitForSeconds(delay);
        }

        int life_time_frame = 0;
        if (table.Contains("lifetime"))
        {
            string v = (string)table["lifetime"];
            // int.Parse uses the current culture and accepts whole numbers only. A value such as
            // "1.5" throws, which ends this coroutine before anything spawns.
            life_time_frame = int.Parse(v);
        }

        bool include_play_time = false;
        float life_time = -1;
        // Frames are divided by 30, so a "lifetime" of 45 becomes 1.5 seconds. A missing key or 0
        // leaves life_time at -1, and DoEffect later replaces that with the actor's current
        // animation time.
        float life_time_data = life_time_frame / 30.0f;
        if (life_time_frame > 0)
        {
            life_time = life_time_data;
        }

        // include_play_time is false here. DoEffect's own default is true, and that default is
        // what Hit gets.
        DoEffect(table, life_time, include_play_time);
    }

    /// <summary>
    /// Spawns pooled copies of the "effect" object for the chosen target mode. Each branch first
    /// collects the objects with the parent and base position already set. The shared loops at the
    /// end then add the px/py/pz offset, set rotation and scale, activate the objects and fix up
    /// their lifetimes. Hit calls this with a life_time of 3 seconds.
    /// </summary>
    public void DoEffect(Hashtable table, float life_time = -1, bool include_play_time = true)
    {
        if (Receiver == null)
            return;

        cActor actor = Receiver.GetComponent<cActor>();
        if (actor == null)
            return;

        cBattleView view = cBattleView.ViewInstance;
        if (view == null)
            return;

        if (table.Contains("effect") == false)
            return;

        string effect_name = (string)table["effect"];

        // The spawned objects take this name. ObjectDestroy later finds effects by name, so
        // "create_name" lets a table give an effect a name it can be destroyed by. An empty value
        // falls back to the effect name.
        string effect_obj_name = effect_name;
        if (table.Contains("create_name"))
        {
            effect_obj_name = (string)table["create_name"];
            if (string.IsNullOrEmpty(effect_obj_name))
            {
                effect_obj_name = effect_name;
            }
        }
        
        // Bone lookup falls back to this default name when the table gives none. Actors that lack
        // the bone get a null transform from GetBone, which the branches below handle.
        string bone_name;
        if (table.Contains("bone"))
            bone_name = (string)table["bone"];
        else
            bone_name = "Freeze Bip01 Spine1";

        // The offset starts at zero and is added to each object's localPosition after placement.
        // It is therefore in bone space when an object is parented and in world space when it is
        // not.
        Vector3 create_pos = Vector3.zero;
        if (table.Contains("px"))
            create_pos.x = float.Parse((string)table["px"], CultureInfo.InvariantCulture);
        if (table.Contains("py"))
            create_pos.y = float.Parse((string)table["py"], CultureInfo.InvariantCulture);
        if (table.Contains("pz"))
            create_pos.z = float.Parse((string)table["pz"], CultureInfo.InvariantCulture);

        Vector3 create_rot = Vector3.zero;
        if (table.Contains("rx"))
            create_rot.x = float.Parse((string)table["rx"], CultureInfo.InvariantCulture);
        if (table.Contains("ry"))
            create_rot.y = float.Parse((string)table["ry"], CultureInfo.InvariantCulture);
        if (table.Contains("rz"))
            create_rot.z = float.Parse((string)table["rz"], CultureInfo.InvariantCulture);

        // Scale starts at one on every axis, so giving only "sx" = "2" yields (2, 1, 1).
        Vector3 create_scale = Vector3.one;
        if (table.Contains("sx"))
            create_scale.x = float.Parse((string)table["sx"], CultureInfo.InvariantCulture);
        if (table.Contains("sy"))
            create_scale.y = float.Parse((string)table["sy"], CultureInfo.InvariantCulture);
        if (table.Contains("sz"))
            create_scale.z = float.Parse((string)table["sz"], CultureInfo.InvariantCulture);

        // Set only by the "my_center" and "enemy_center" branches on a map whose name contains
        // "boss". It turns on the mirroring step in the final loops.
        bool is_rotate = false;

        // Target mode. A value that matches no branch leaves both lists empty, so nothing spawns
        // and the method returns after the empty loops.
        string t = "me";
        if (table.Contains("target"))
            t = (string)table["target"];

        // Camera-attached objects go in their own list because they are scaled with
        // SetCameraEffectScale and a mirror flag, not with SetEffectScale.
        List<GameObject> effectList = new List<GameObject>();
        List<GameObject> cameraEffectList = new List<GameObject>();
        if (t == "me")
        {
            // If the actor has no such bone, the layer comes from the actor and the parent is set
            // to null. The object then sits at the scene root, and localPosition zero puts it at
            // the world origin.
            Transform targetActorDestBone = actor.GetBone(bone_name);
            GameObject obj = cObjectPoolManager.Instance.Get(effect_name, life_time, include_play_time);
            obj.name = effect_obj_name;
            if (targetActorDestBone == null)
                NGUITools.SetLayer(obj, actor.gameObject.layer);
            else
                NGUITools.SetLayer(obj, targetActorDestBone.gameObject.layer);
            obj.transform.parent = targetActorDestBone;
            obj.transform.localPosition = Vector3.zero;
            effectList.Add(obj);
        }
        else if (t == "target")
        {
            // Uses the global cBattleTarget selection, not the actor's own attack, and spawns one
            // object per current target.
            cBattleTarget battle_target = cBattleTarget.Instance;
            if (battle_target != null)
            {
                for (int i = 0; i < battle_target.TargetCount; i++)
                {
                    cHeroInfo targetHero = battle_target.GetTarget(i);
                    cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                    Transform targetActorDestBone = targetActor.GetBone(bone_name);
                    GameObject obj = cObjectPoolManager.Instance.Get(effect_name, life_time, include_play_time);
                    obj.name = effect_obj_name;
                    if (targetActorDestBone == null)
                        NGUITools.SetLayer(obj, targetActor.gameObject.layer);
                    else
                        NGUITools.SetLayer(obj, targetActorDestBone.gameObject.layer);
                    obj.transform.parent = targetActorDestBone;
                    obj.transform.localPosition = Vector3.zero;
                    effectList.Add(obj);
                }
            }
        }
        else if (t == "center")
        {
            // World-space placement at the battle centre on layer 0. For an enemy actor the z
            // offset is negated and 180 degrees is added to yaw, so a "pz" of 2 becomes -2 and the
            // effect faces the other way.
            GameObject obj = cObjectPoolManager.Instance.Get(effect_name, life_time, include_play_time);
            obj.name = effect_obj_name;
            NGUITools.SetLayer(obj, 0);
            obj.transform.parent = null;
            obj.transform.position = view.BattlePosition.transform.position;
            create_pos.z = actor.HeroInfo.IsEnemy ? -create_pos.z : create_pos.z;
            create_rot.y += actor.HeroInfo.IsEnemy ? 180 : 0;
            effectList.Add(obj);
        }
        else if (t == "front")
        {
            // "front" and "back" parent the object to the view's effect anchors and skip spawning
            // when the anchor is null. The identity rotation set here is overwritten by create_rot
            // in the final loop.
            if (view.EffectFront != null)
            {
                GameObject obj = cObjectPoolManager.Instance.Get(effect_name, life_time, include_play_time);
                obj.name = effect_obj_name;
                NGUITools.SetLayer(obj, view.EffectFront.gameObject.layer);
                obj.transform.parent = view.EffectFront.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                effectList.Add(obj);
            }
        }
        else if (t == "back")
        {
            if (view.EffectBack != null)
            {
                GameObject obj = cObjectPoolManager.Instance.Get(effect_name, life_time, include_play_time);
                obj.name = effect_obj_name;
                NGUITools.SetLayer(obj, view.EffectBack.gameObject.layer);
                obj.transform.parent = view.EffectBack.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                effectList.Add(obj);
            }
        }
        else if (t == "my_center")
        {
            // This branch passes false for include_play_time whatever the caller passed. It places
            // the object at the actor's own side position from BattlePosition, with the same enemy
            // mirroring of z and yaw as "center".
            GameObject obj = cObjectPoolManager.Instance.Get(effect_name, life_time, false);
            obj.name = effect_obj_name;
            obj.transform.parent = null;
            obj.transform.position = actor.HeroInfo.IsEnemy ? view.BattlePosition.GetEnemyPosition(1, 1, cBattleCoreBase.EFormationType.Normal) : view.BattlePosition.GetAllyPosition(1, 1, cBattleCoreBase.EFormationType.Normal);
            create_pos.z = actor.HeroInfo.IsEnemy ? -create_pos.z : create_pos.z;
            create_rot.y += actor.HeroInfo.IsEnemy ? 180 : 0;
            effectList.Add(obj);
            // Boss maps are recognised only by the map name, case-insensitively. MapName must be
            // non-null here.
            bool is_boss_map = view.MapName.ToLower().Contains("boss");
            if (is_boss_map)
            {
                is_rotate = true;
            }
        }
        else if (t == "enemy_center")
        {
            GameObject obj = cObjectPoolManager.Instance.Get(effect_name, life_time, false);
            obj.name = effect_obj_name;
            obj.transform.parent = null;
            // Places the object at the opposing side's position. Both arms of the boss check
            // negate z the same way for enemy actors; the boss arm differs only in setting
            // is_rotate.
            obj.transform.position = actor.HeroInfo.IsEnemy ? view.BattlePosition.GetAllyPosition(1, 1, cBattleCoreBase.EFormationType.Normal) : view.BattlePosition.GetEnemyPosition(1, 1, cBattleCoreBase.EFormationType.Normal);
            bool is_boss_map = view.MapName.ToLower().Contains("boss");
            if (is_boss_map)
            {
                is_rotate = true;
                create_pos.z = actor.HeroInfo.IsEnemy ? -create_pos.z : create_pos.z;
            }
            else
            {
                create_pos.z = actor.HeroInfo.IsEnemy ? -create_pos.z : create_pos.z;
            }
            create_rot.y += actor.HeroInfo.IsEnemy ? 180 : 0;
            effectList.Add(obj);
        }
        else if (t == "ally")
        {
            // Without HeroInfo or its Core there is no team to read, so the branch falls back to
            // the current cBattleTarget targets. Otherwise it spawns on every living hero of the
            // actor's own side, which is EnemyTeam when the actor is an enemy.
            if (actor.HeroInfo == null || actor.HeroInfo.Core == null)
            {
                cBattleTarget battle_target = cBattleTarget.Instance;
                if (battle_target != null)
                {
                    for (int i = 0; i < battle_target.TargetCount; i++)
                    {
                        cHeroInfo targetHero = battle_target.GetTarget(i);
                        cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                        Transform targetActorDestBone = targetActor.GetBone(bone_name);
                        GameObject obj = cObjectPoolManager.Instance.Get(effect_name, life_time, include_play_time);
                        obj.name = effect_obj_name;
                        if (targetActorDestBone == null)
                            NGUITools.SetLayer(obj, targetActor.gameObject.layer);
                        else
                            NGUITools.SetLayer(obj, targetActorDestBone.gameObject.layer);
                        obj.transform.parent = targetActorDestBone;
                        obj.transform.localPosition = Vector3.zero;
                        effectList.Add(obj);
                    }
                }
            }
            else
            {
                // GetActor must find an actor for every living hero, because the loop dereferences
                // the result without a null check.
                cTeamInfo team = actor.HeroInfo.IsEnemy ? actor.HeroInfo.Core.EnemyTeam : actor.HeroInfo.Core.UserTeam;
                List<cHeroInfo> hero_list = team.GetHeroListWithAlive();
                for (int i = 0; i < hero_list.Count; i++)
                {
                    cHeroInfo targetHero = hero_list[i];
                    cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                    Transform targetActorDestBone = targetActor.GetBone(bone_name);
                    GameObject obj = cObjectPoolManager.Instance.Get(effect_name, life_time, include_play_time);
                    obj.name = effect_obj_name;
                    if (targetActorDestBone == null)
                        NGUITools.SetLayer(obj, targetActor.gameObject.layer);
                    else
                        NGUITools.SetLayer(obj, targetActorDestBone.gameObject.layer);
                    obj.transform.parent = targetActorDestBone;
                    obj.transform.localPosition = Vector3.zero;
                    effectList.Add(obj);
                }
            }
        }
        else if (t == "enemy")
        {
            // Same fallback as "ally". With a Core it uses the opposite side: UserTeam for an
            // enemy actor, EnemyTeam otherwise.
            if (actor.HeroInfo == null || actor.HeroInfo.Core == null)
            {
                cBattleTarget battle_target = cBattleTarget.Instance;
                if (battle_target != null)
                {
                    for (int i = 0; i < battle_target.TargetCount; i++)
                    {
                        cHeroInfo targetHero = battle_target.GetTarget(i);
                        cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                        Transform targetActorDestBone = targetActor.GetBone(bone_name);
                        GameObject obj = cObjectPoolManager.Instance.Get(effect_name, life_time, include_play_time);
                        obj.name = effect_obj_name;
                        if (targetActorDestBone == null)
                            NGUITools.SetLayer(obj, targetActor.gameObject.layer);
                        else
                            NGUITools.SetLayer(obj, targetActorDestBone.gameObject.layer);
                        obj.transform.parent = targetActorDestBone;
                        obj.transform.localPosition = Vector3.zero;
                        
                        effectList.Add(obj);
                    }
                }
            }
            else
            {
                cTeamInfo team = actor.HeroInfo.IsEnemy ? actor.HeroInfo.Core.UserTeam : actor.HeroInfo.Core.EnemyTeam;
                List<cHeroInfo> hero_list = team.GetHeroListWithAlive();
                for (int i = 0; i < hero_list.Count; i++)
                {
                    cHeroInfo targetHero = hero_list[i];
                    cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                    Transform targetActorDestBone = targetActor.GetBone(bone_name);
                    GameObject obj = cObjectPoolManager.Instance.Get(effect_name, life_time, include_play_time);
                    obj.name = effect_obj_name;
                    if (targetActorDestBone == null)
                        NGUITools.SetLayer(obj, targetActor.gameObject.layer);
                    else
                        NGUITools.SetLayer(obj, targetActorDestBone.gameObject.layer);
                    obj.transform.parent = targetActorDestBone;
                    obj.transform.localPosition = Vector3.zero;
                    effectList.Add(obj);
                }
            }
        }
        else if (t == "camera")
        {
            // Parents to the battle camera's transform so the effect moves with the camera.
            // cBattleView.CurrentCamera must be set.
            Camera current_camera = cBattleView.CurrentCamera;
            Transform targetActorDestBone = current_camera.transform;
            GameObject obj = cObjectPoolManager.Instance.Get(effect_name, life_time, include_play_time);
            obj.name = effect_obj_name;
            NGUITools.SetLayer(obj, targetActorDestBone.gameObject.layer);
            obj.transform.parent = targetActorDestBone;
            obj.transform.localPosition = Vector3.zero;
            cameraEffectList.Add(obj);
        }

        // Mirrors the offset for the boss-map centre modes. normal keeps the offset direction with
        // y cleared but is not renormalised. For an offset of (0, 3, 4) the normalised vector is
        // (0, 0.6, 0.8), so normal is (0, 0, 0.8) and distance is 5. Subtracting twice their
        // product, (0, 0, 8), moves the object's net offset from (0, 3, 4) to (0, 3, -4).
        Vector3 normal = Vector3.zero;
        float distance = 0;
        if (is_rotate)
        {
            normal = create_pos.normalized;
            normal.y = 0f;
            distance = create_pos.magnitude;
        }

        // Offsets are added only after the branch has set the parent and base position. The order
        // matters because localPosition is relative to whatever parent the branch chose.
        for (int i = 0; i < effectList.Count; i++)
        {
            Vector3 base_pos = effectList[i].transform.position;
            effectList[i].transform.localPosition += create_pos;
            // Rotation is assigned, not added, so the branch's identity rotation or zero local
            // rotation is replaced outright by "rx/ry/rz".
            effectList[i].transform.localEulerAngles = create_rot;
            effectList[i].transform.localScale = create_scale;
            effectList[i].SetActive(true);
            cEffectManager.SetEffectScale(effectList[i]);
            cPoolObject timer = effectList[i].GetComponent<cPoolObject>();
            // A negative pool lifetime, such as the -1 from a missing "lifetime", is replaced by
            // the length of the actor's current animation, so the effect lasts the rest of the
            // animation.
            if (timer != null && timer.LifeTime < 0)
            {
                timer.LifeTime = actor.GetCurrentAnimationTime();
            }

            if (is_rotate)
            {
                // The flip runs after activation and scaling. It adds 180 degrees of world yaw and
                // then applies the mirrored shift computed above.
                effectList[i].transform.eulerAngles += new Vector3(0, 180, 0);
                effectList[i].transform.position -= normal * distance * 2f;
            }
        }

        for (int i = 0; i < cameraEffectList.Count; i++)
        {
            Vector3 base_pos = cameraEffectList[i].transform.position;
            cameraEffectList[i].transform.localPosition += create_pos;
            cameraEffectList[i].transform.localEulerAngles = create_rot;
            cameraEffectList[i].transform.localScale = create_scale;
            cameraEffectList[i].SetActive(true);
            // The mirror flag comes from the acting actor's transform, not from the camera, so
            // camera effects follow the side of whoever triggered them.
            cEffectManager.SetCameraEffectScale(cameraEffectList[i], LocalDefine.IsMirror(actor.transform));
            cPoolObject timer = cameraEffectList[i].GetComponent<cPoolObject>();
            if (timer != null && timer.LifeTime < 0)
            {
                timer.LifeTime = actor.GetCurrentAnimationTime();
            }

            if (is_rotate)
            {
                cameraEffectList[i].transform.eulerAngles += new Vector3(0, 180, 0);
                cameraEffectList[i].transform.position -= normal * distance * 2f;
            }
        }
        
    }

    /// <summary>
    /// Fades the screen to fully covered over "time" seconds, 0.5 by default, after the optional
    /// delay.
    /// </summary>
    private IEnumerator FadeIn(Hashtable table)
    {
        if (table.Contains("delay"))
        {
            string v = (string)table["delay"];
            float delay = float.Parse(v, CultureInfo.InvariantCulture);
            yield return new WaitForSeconds(delay);
        }

        float t = 0.5f;
        if (table.Contains("time"))
        {
            string v = (string)table["time"];
            t = float.Parse(v, CultureInfo.InvariantCulture);
        }

        // CameraFadeAdd creates the full-screen fade object that CameraFadeTo then animates.
        // "ignoretimescale" keeps the fade length in real time even while LastAttackEffect slows
        // the game to 0.3.
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(iTween.Hash("amount", 1, "time", t, "ignoretimescale", true));
    }

    /// <summary>
    /// Mirror of FadeIn. It animates the fade amount back to 0 so the screen becomes visible again
    /// over "time" seconds.
    /// </summary>
    private IEnumerator FadeOut(Hashtable table)
    {
        if (table.Contains("delay"))
        {
            string v = (string)table["delay"];
            float delay = float.Parse(v, CultureInfo.InvariantCulture);
            yield return new WaitForSeconds(delay);
        }

        float t = 0.5f;
        if (table.Contains("time"))
        {
            string v = (string)table["time"];
            t = float.Parse(v, CultureInfo.InvariantCulture);
        }

        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(iTween.Hash("amount", 0, "time", t, "ignoretimescale", true));
    }

    #region Fire
    /// <summary>
    /// Launches projectile objects. Each one starts at a bone picked by "target" plus an offset, is
    /// detached from that bone, and is then moved by cAttackFireObject toward a bone picked by
    /// "dest_target". The actor must have an AttackAction, which supplies the attacker, its size
    /// and the target list.
    /// </summary>
    private IEnumerator Fire(Hashtable table)
    {
        if (table.Contains("delay"))
        {
            string v = (string)table["delay"];
            float delay = float.Parse(v, CultureInfo.InvariantCulture);
            yield return new WaitForSeconds(delay);
        }

        if (Receiver == null)
            yield break;

        cActor actor = Receiver.GetComponent<cActor>();
        if (actor == null)
            yield break;

        cBattleView view = cBattleView.ViewInstance;
        if (view == null)
            yield break;

        if (table.Contains("fire") == false)
            yield break;

        cActionAttack attack = actor.AttackAction;
        if (attack == null)
            yield break;

        cHeroInfo attacker = attack.Attacker;

        string fire_object_name = string.Empty;
        if (table.Contains("fire"))
            fire_object_name = (string)table["fire"];

        // A "fire" value of "0" is treated the same as an empty name and launches nothing.
        if (fire_object_name == "0" || string.IsNullOrEmpty(fire_object_name))
            yield break;

        // Flight length in animation frames, 10 by default. It becomes seconds by dividing by the
        // actor's clip frame rate, so 10 frames at 30 fps take about 0.33 s.
        float range_frame = 10;
        if (table.Contains("frame"))
            range_frame = float.Parse((string)table["frame"], CultureInfo.InvariantCulture);

        // Unlike Effect and ObjectCreate, this lifetime is passed to cAttackFireObject as the raw
        // integer, with no division by 30.
        int life_time = 0;
        if (table.Contains("lifetime"))
        {
            life_time = int.Parse((string)table["lifetime"]);
        }

        cTarget create_target = new cTarget();
        string target = "me";
        if (table.Contains("target"))
            target = (string)table["target"];
        string bone_name = "Freeze Bip01 Spine1";
        if (table.Contains("bone"))
            bone_name = (string)table["bone"];
        Vector3 pos = Vector3.zero;
        if (table.Contains("px"))
            pos.x = float.Parse((string)table["px"], CultureInfo.InvariantCulture);
        if (table.Contains("py"))
            pos.y = float.Parse((string)table["py"], CultureInfo.InvariantCulture);
        if (table.Contains("pz"))
            pos.z = float.Parse((string)table["pz"], CultureInfo.InvariantCulture);
        Vector3 rot = Vector3.zero;
        if (table.Contains("rx"))
            rot.x = float.Parse((string)table["rx"], CultureInfo.InvariantCulture);
        if (table.Contains("ry"))
            rot.y = float.Parse((string)table["ry"], CultureInfo.InvariantCulture);
        if (table.Contains("rz"))
            rot.z = float.Parse((string)table["rz"], CultureInfo.InvariantCulture);
        // A single "scale" value is applied to all three axes.
        float scale = 1.0f;
        if (table.Contains("scale"))
            scale = float.Parse((string)table["scale"], CultureInfo.InvariantCulture);

        Vector3 curve = Vector3.zero;
        if (table.Contains("cx"))
            curve.x = float.Parse((string)table["cx"], CultureInfo.InvariantCulture);
        if (table.Contains("cy"))
            curve.y = float.Parse((string)table["cy"], CultureInfo.InvariantCulture);
        if (table.Contains("cz"))
            curve.z = float.Parse((string)table["cz"], CultureInfo.InvariantCulture);
        // Curve z is flipped for an enemy actor so the arc bends the same way relative to the side
        // that fires it.
        if (actor.HeroInfo != null && actor.HeroInfo.IsEnemy)
        {
            curve.z *= -1;
        }

        // Start bones. "target" reads the attack's own target list, not the global cBattleTarget.
        // Any other mode adds no bones. Whenever one of the two bone lists is non-empty, both must
        // be, because the placement loops index with Count - 1.
        switch (target)
        {
            case "me":
                create_target.BoneList.Add(actor.GetBone(bone_name));
                break;
            case "target":
                for (int i = 0; i < attack.Target.TargetCount; i++)
                    create_target.BoneList.Add(cActorManager.Instance.GetActor(attack.Target.GetTarget(i)).GetBone(bone_name));
                break;
            case "center":
                create_target.BoneList.Add(view.BattlePosition.transform);
                break;
        }
        create_target.Pos = pos;
        create_target.Rot = rot;
        create_target.Scale = scale;

        cTarget dest_target = new cTarget();
        // The destination defaults to "target", so a table that gives only "fire" sends one
        // projectile from the actor's spine bone to each attack target.
        target = "target";
        if (table.Contains("dest_target"))
            target = (string)table["dest_target"];
        bone_name = "Freeze Bip01 Spine1";
        if (table.Contains("dest_bone"))
            bone_name = (string)table["dest_bone"];
        Vector3 dest_pos = Vector3.zero;
        if (table.Contains("dpx"))
            dest_pos.x = float.Parse((string)table["dpx"], CultureInfo.InvariantCulture);
        if (table.Contains("dpy"))
            dest_pos.y = float.Parse((string)table["dpy"], CultureInfo.InvariantCulture);
        if (table.Contains("dpz"))
            dest_pos.z = float.Parse((string)table["dpz"], CultureInfo.InvariantCulture);

        // The destination offset is mirrored in z only when the attack has a main target and the
        // attacker is an enemy.
        if (attack != null)
        {
            if (attack.Target != null)
            {
                if (attack.Target.MainTarget != null)
                {
                    if (attacker.IsEnemy)
                    {
                        dest_pos.z = -dest_pos.z;
                    }
                }
            }
        }

        switch (target)
        {
            case "me":
                dest_target.BoneList.Add(actor.GetBone(bone_name));
                break;
            case "target":
                for (int i = 0; i < attack.Target.TargetCount; i++)
                    dest_target.BoneList.Add(cActorManager.Instance.GetActor(attack.Target.GetTarget(i)).GetBone(bone_name));
                break;
            case "center":
                dest_target.BoneList.Add(view.BattlePosition.transform);
                break;
        }
        dest_target.Pos = pos;

        // Creates one projectile per bone on the longer side. With one "me" start bone and three
        // target bones, three objects are made; all start from the same bone, and the Mathf.Min
        // clamp reuses the last start bone for indices 1 and 2.
        int fire_object_count = Mathf.Max(create_target.BoneList.Count, dest_target.BoneList.Count);
        GameObject[] fire_objs = new GameObject[fire_object_count];

        for (int i = 0; i < fire_object_count; i++)
        {
            // All projectiles are fetched before any is placed, so the array is full before the
            // placement loop indexes it.
            GameObject fireObj = cObjectPoolManager.Instance.Get(fire_object_name);
            fireObj.name = fire_object_name + "(Fire)";
            fire_objs[i] = fireObj;
        }

        // The size factor comes from hero data in percent, so a size of 150 gives 1.5. A costume
        // whose form is found overrides it, and a costume_info_no of 0 or less keeps the hero
        // value.
        float size = 1.0f;
        if (attacker.hero_data != null)
            size = attacker.hero_data.size / 100.0f;
        
        if (attacker.CostumeInfo.costume_info_no > 0)
        {
            DataFormCostume costume_form = GameData.Instance.mCostume.Get(attacker.CostumeInfo.costume_info_no);
            if (costume_form != null)
                size = costume_form.size / 100.0f;
        }

		// Each object is parented to its start bone just long enough to turn the local offset and
		// rotation into a world pose. It is then detached so it does not follow the bone's
		// animation, and its scale is re-set in world terms times size; a "scale" of 2 with size
		// 1.5 gives 3.
		for (int i = 0; i < fire_object_count; i++)
        {
            Transform bone = create_target.BoneList[Mathf.Min(i, create_target.BoneList.Count - 1)];

            fire_objs[i].transform.parent = bone;
            fire_objs[i].transform.localPosition = create_target.Pos;
            fire_objs[i].transform.localEulerAngles = create_target.Rot;
            fire_objs[i].transform.localScale = new Vector3(create_target.Scale, create_target.Scale, create_target.Scale);
            fire_objs[i].SetActive(true);
            cEffectManager.SetEffectScale(fire_objs[i]);

            fire_objs[i].transform.parent = null;
            fire_objs[i].transform.localScale = new Vector3(create_target.Scale, create_target.Scale, create_target.Scale) * size;

            // Finds the actor that owns the start bone. The projectile starting on the attack's
            // main target becomes MainFireObject. Bones that belong to no actor, such as the
            // battle centre, are skipped.
            cActor bone_actor = NGUITools.FindInParents<cActor>(bone);
            if (bone_actor == null)
                continue;
            if (bone_actor.HeroInfo == attack.Target.MainTarget)
                attack.Target.MainFireObject = fire_objs[i].transform;
        }

        // Plays the animation manager's Fire action once per event, after every projectile has
        // been placed and before any starts moving.
        view.AnimationManager.PlayWithActionType(cActionData.EActionType.Fire);

        // Destination bones use the same clamp as the start bones, so a single destination
        // receives every projectile.
        for (int i = 0; i < fire_object_count; i++)
        {
            Transform bone = dest_target.BoneList[Mathf.Min(i, dest_target.BoneList.Count - 1)];

            // Reuses the mover component when the pooled object already has one from an earlier
            // launch; otherwise it is added here.
            cAttackFireObject afo = fire_objs[i].GetComponent<cAttackFireObject>();
            if (afo == null)
            {
                afo = fire_objs[i].AddComponent<cAttackFireObject>();
            }
            afo.AutoCompleteDestory = true;
            afo.LifeTime = life_time;
            try
            {
                // Projectiles of an actor with no legacy Animation component are left placed but
                // never given a move. Exceptions from the setup are caught so the remaining
                // projectiles are still launched.
                Animation actorAnim = actor.GetComponent<Animation>();
                if (actorAnim == null)
                {
                    continue;
                }

                // Flight time in seconds is range_frame divided by the actor's current clip frame
                // rate, so actor.GetComponent<Animation>().clip must be set.
                afo.SetMove(bone.gameObject, dest_pos, range_frame / actorAnim.clip.frameRate);
                afo.SetCurve(curve);
                // The projectile's damage callback is replaced with one that does nothing.
                afo.OnDamaged = delegate ()
                {
                };
            }
            catch (System.Exception e)
            {
                System.Exception a = e;
            }
        }
    }

    #endregion
    #region Event
    /// <summary>
    /// Public entry for an animation event. It returns when the object is inactive in the
    /// hierarchy, because Unity cannot start coroutines on an inactive object. Each started
    /// coroutine runs synchronously up to its first yield, so events without a "delay" take effect
    /// in this call order: Hit before Fire, and so on down the list.
    /// </summary>
    public void Global(Hashtable table)
    {
        if (gameObject.activeInHierarchy == false)
            return;
        GlobalHit(table);
        GlobalFire(table);
        GlobalEffect(table);
        GlobalObjectCreate(table);
        GlobalObjectDestroy(table);
        GlobalShow(table);
        GlobalHide(table);
        GlobalSound(table);
        GlobalMaterialSet(table);
        GlobalMaterialUnset(table);
        GlobalShaderSet(table);
        GlobalShaderUnset(table);
        GlobalTimescale(table);
    }

    /// <summary>
    /// A "hit" key starts damage. The same table's "effect" and "sound" keys are then left to Hit
    /// instead of their own handlers.
    /// </summary>
    private void GlobalHit(Hashtable table)
    {
        if (table.Contains("hit"))
        {
            StartCoroutine(Hit(table));
        }
    }

    /// <summary>
    /// Starts the projectile coroutine. Fire re-checks the key itself after its delay.
    /// </summary>
    private void GlobalFire(Hashtable table)
    {
        if (table.Contains("fire"))
        {
            StartCoroutine(Fire(table));
        }
    }

    /// <summary>
    /// "create" spawns a named object that a later "destroy" event can remove by name.
    /// </summary>
    private void GlobalObjectCreate(Hashtable table)
    {
        if (table.Contains("create"))
        {
            StartCoroutine(ObjectCreate(table));
        }
    }

    /// <summary>
    /// Starts removal of a previously created object, found by name under the chosen target.
    /// </summary>
    private void GlobalObjectDestroy(Hashtable table)
    {
        if (table.Contains("destroy"))
        {
            StartCoroutine(ObjectDestroy(table));
        }
    }

    /// <summary>
    /// The value of "hide" is the mode string read by ObjectHide, not a flag.
    /// </summary>
    private void GlobalHide(Hashtable table)
    {
        if (table.Contains("hide"))
        {
            StartCoroutine(ObjectHide(table));
        }
    }

    /// <summary>
    /// The value of "show" is the mode string read by ObjectShow.
    /// </summary>
    private void GlobalShow(Hashtable table)
    {
        if (table.Contains("show"))
        {
            StartCoroutine(ObjectShow(table));
        }
    }

    /// <summary>
    /// Skipped for hit tables, because Hit calls DoEffect itself once per damaged target, after
    /// SetEffectTable has filled in defaults.
    /// </summary>
    private void GlobalEffect(Hashtable table)
    {
        if (table.Contains("effect"))
        {
            if (table.Contains("hit") == false)
            {
                StartCoroutine(Effect(table));
            }
        }
    }

    /// <summary>
    /// Skipped for hit tables, so "sound" keys are ignored there; Hit plays "hit_sound" instead.
    /// </summary>
    private void GlobalSound(Hashtable table)
    {
        if (table.Contains("sound"))
        {
            if (table.Contains("hit") == false)
            {
                StartCoroutine(Sound(table));
            }
        }
    }

    /// <summary>
    /// Runs synchronously, not as a coroutine, so any "delay" in the table does not apply to the
    /// time-scale change.
    /// </summary>
    private void GlobalTimescale(Hashtable table)
    {
        if (table.Contains("timescale"))
        {
            Timescale(table);
        }
    }

    /// <summary>
    /// Builds a fresh table that carries the shake value, the optional delay and a fixed 0.15
    /// second time, then passes it to Shake.
    /// </summary>
    private void GlobalShake(Hashtable table)
    {
        if (table.Contains("shake"))
        {
            Hashtable t = new Hashtable();
            t.Add("value", (string)table["shake"]);
            t.Add("time", "0.15");
            if (table.Contains("delay"))
            {
                t.Add("delay", (string)table["delay"]);
            }
            StartCoroutine(Shake(t));
        }
    }

    /// <summary>
    /// Starts adding a material to a mesh renderer on the actor.
    /// </summary>
    private void GlobalMaterialSet(Hashtable table)
    {
        if (table.Contains("material_set"))
        {
            StartCoroutine(MaterialSet(table));
        }
    }

    /// <summary>
    /// Starts removing materials by name from a mesh renderer on the actor.
    /// </summary>
    private void GlobalMaterialUnset(Hashtable table)
    {
        if (table.Contains("material_unset"))
        {
            StartCoroutine(MaterialUnset(table));
        }
    }

    /// <summary>
    /// Starts swapping the actor's shader, with an optional texture property.
    /// </summary>
    private void GlobalShaderSet(Hashtable table)
    {
        if (table.Contains("shader_set"))
        {
            StartCoroutine(ShaderSet(table));
        }
    }

    /// <summary>
    /// Starts restoring the actor's shader through cActor.RestoreShaderSetNo.
    /// </summary>
    private void GlobalShaderUnset(Hashtable table)
    {
        if (table.Contains("shader_unset"))
        {
            StartCoroutine(ShaderUnset(table));
        }
    }

    // Event : Hit
    private IEnumerator Hit(Hashtable table)
    {
        // Applies damage to every target of the actor's current attack after the optional delay.
        // It then plays hit effects and sounds, tints and shakes for actual hits, and may start
        // the last-hit slow motion.
        if (table.Contains("delay"))
        {
            string v = (string)table["delay"];
            float delay = float.Parse(v, CultureInfo.InvariantCulture);
            yield return new WaitForSeconds(delay);
        }

        if (Receiver != null)
        {
            cActor actor = Receiver.GetComponent<cActor>();
            if (actor == null)
                yield break;

            cBattleView view = cBattleView.ViewInstance;
            if (view == null)
                yield break;

            if (table.Contains("hit") == false)
                yield break;

            // The "hit" value is a float ratio passed straight to cBattleDamage.DoDamage for every
            // target.
            string v = (string)table["hit"];

            // hit ratio
            float ratio = float.Parse(v, CultureInfo.InvariantCulture);

            // 효과 사용 여부 체크 1이면 없음
            bool is_no_effect = false;
            if (table.Contains("is_no_effect"))
            {
                v = (string)table["is_no_effect"];
                // Only the exact integer 1 turns off hit effects. Any other integer keeps them,
                // and a non-integer value throws.
                is_no_effect = (int.Parse(v) == 1);
            }

            // sound
            string sound_name = string.Empty;
            float sound_delay = 0f;
            if (table.Contains("hit_sound"))
            {
                sound_name = (string)table["hit_sound"];
            }
            if (table.Contains("hit_sound_delay"))
            {
                v = (string)table["hit_sound_delay"];
                sound_delay = float.Parse(v, CultureInfo.InvariantCulture);
            }
            // The hit sound is played once per event, before damage. A missing "hit_sound" leaves
            // the name empty, and DoSound returns without playing.
            DoSound(sound_name, sound_delay);

            // shake
            bool isShake = false;

            // When there is no attack the coroutine ends here, after the sound has already been
            // started.
            cActionAttack attack = actor.AttackAction;
            if (attack == null)
                yield break;

            // Loops over the attack's own target list. Each entry may be swapped for its
            // DefencedHero when that hero is not itself among the targets and is non-null.
            for (int i = 0; i < attack.Target.TargetCount; ++i)
            {
                cHeroInfo target = attack.Target.GetTarget(i);
                // 더블돌파 처리
                if (!attack.Target.IsContainHero(target.DefencedHero))
                {
                    target = target.DefencedHero != null ? target.DefencedHero : target;
                }

                // 광역기 곱하기를 해주면 디펜스가 폭증한다. 동일하게 해주기 위함.
                target.status.TempStatus.DamageCount++;
                // DamageCount is raised before the damage is built. IsLastAttack later compares
                // this running count to cHeroInfo.AttackCount.
                cBattleDamage damage = new cBattleDamage(attack.Attacker, target, attack.Skill);
                damage.DoDamage(ratio);
                // Effects, tint and the Hit action run only when the damage reports an actual hit.
                if (damage.IsAttack)
                {
                    view.AnimationManager.PlayWithActionType(cActionData.EActionType.Hit);

                    if (!is_no_effect)
                    {
                        // SetEffectTable writes missing keys into the caller's table, and the
                        // table keeps them. On the first damaged target it chooses "effect" from
                        // that target's critical state; later targets in the same event, and any
                        // later reuse of the table, find the key already present and get the same
                        // effect.
                        SetEffectTable(attack.Attacker, target, table);
                        // With the default target of "target", each call spawns one object on
                        // every current cBattleTarget target, with a 3 second lifetime.
                        DoEffect(table, 3f);
                    }

                    cActor targetActor = cActorManager.Instance.GetActor(target);
                    if (targetActor != null && targetActor.gameObject.activeInHierarchy)
                    {
                        // Targets are tinted only when their actor is active. With a single colour
                        // defined, only index 0, which normal attacks always return, passes the
                        // range check.
                        int hit_color_index = GetHitColorIndex(attack.Skill);
                        if (hit_color_index >= 0 && hit_color_index < hit_color.Length)
                        {
                            targetActor.StartCoroutine(targetActor.HitColorChange(GetHitColor(hit_color_index)));
                        }
                    }
                }

                // The shake flag follows the main target's hit result. It compares against the
                // unsubstituted entry, so a main target replaced by its DefencedHero still counts.
                if (attack.Target.MainTarget == attack.Target.GetTarget(i))
                {
                    isShake = damage.IsAttack;
                }
            }

            // Picks the shake strength from the actor's current animation name. An exact
            // "critical_atk" or any name containing "skill1" or "skill2" gives 1, an exact
            // "normal_atk" gives 2, and any other name gives no shake.
            int atk = 0;
            if (actor != null)
            {
                if (actor.GetCurrentAnimationName().CompareTo("critical_atk") == 0 || actor.GetCurrentAnimationName().Contains("skill1") || actor.GetCurrentAnimationName().Contains("skill2"))
                {
                    atk = 1;
                }
                else if (actor.GetCurrentAnimationName() == "normal_atk")
                {
                    atk = 2;
                }
            }

            if (isShake && atk > 0)
            {
                // A strength of 1 shakes at 0.12 and 2 at 0.2, on both y and z, after a 0.05
                // second delay for 0.25 seconds.
                float amp = atk == 1 ? 0.12f : 0.2f;

                float shake_time = 0.25f;
                float delay = 0.05f;
                shakeEx(0f, amp, amp, delay, shake_time);
            }

            // Stopping by name before starting again restarts the one-second slow motion instead
            // of stacking copies. This works only because both calls use the string overload.
            if (IsLastAttack(actor, attack.Target.MainTarget))
            {
                StopCoroutine("LastAttackEffect");
                StartCoroutine("LastAttackEffect");
            }
        }
    }

    /// <summary>
    /// Normal attacks use index 0. Skills read hit_color from their skill data, so
    /// cDataUtil.GetSkill must return a form for the skill number.
    /// </summary>
    private int GetHitColorIndex(cBattleSkill skill)
    {
        if (skill.IsNormalAttack)
        {
            return 0;
        }

        DataFormSkill skillForm = cDataUtil.GetSkill(skill.Skill.SkillNo);
        int hit_color_index = skillForm.hit_color;
        return hit_color_index;
    }

    /// <summary>
    /// An out-of-range index falls back to the first colour.
    /// </summary>
    private Color GetHitColor(int index)
    {
        if (index < 0 || index >= hit_color.Length)
        {
            return hit_color[0];
        }

        return hit_color[index];
    }

    /// <summary>
    /// True only for the finishing blow of the final wave. The time scale must not already be 0.3,
    /// the value LastAttackEffect sets, so an active slow motion blocks a new one. The attacker
    /// must be an ally, and the wave must be the last one, counted from 0: with MaxWave 3, WaveNo
    /// must be 2. The main target must have taken at least AttackCount hits, and every enemy must
    /// be dead.
    /// </summary>
    bool IsLastAttack(cActor attackActor, cHeroInfo target)
    {
        if (Time.timeScale == 0.3f)
            return false;

        if (attackActor.HeroInfo.IsEnemy)
            return false;

        if ((GlobalData.Instance.MaxWave - 1) != GlobalData.Instance.WaveNo)
            return false;

        if (attackActor.HeroInfo.Core == null)
            return false;
        if (attackActor.HeroInfo.Core.EnemyTeam == null)
            return false;
        if (target == null)
            return false;

        if (target.status.TempStatus.DamageCount < cHeroInfo.AttackCount)
            return false;

        // 광역기 의외의 스킬들은 IsAllDead 체크만 해도 됨.
        return attackActor.HeroInfo.Core.EnemyTeam.IsAllDead;
    }

    /// <summary>
    /// LockSpeed is held for the duration. WaitForSeconds uses scaled time, so one second at scale
    /// 0.3 lasts about 3.3 real seconds. The timer's own time scale is restored afterwards.
    /// </summary>
    private IEnumerator LastAttackEffect()
    {
        cBattleTimer.LockSpeed = true;
        Time.timeScale = 0.3f;
        yield return new WaitForSeconds(1f);
        cBattleTimer.LockSpeed = false;
        Time.timeScale = cBattleTimer.TimeScale;
    }

    /// <summary>
    /// Adds only the keys that are missing. A caller's own "effect", "target" or "bone" always
    /// wins, and the added keys stay in the table after Hit returns.
    /// </summary>
    private void SetEffectTable(cHeroInfo attacker, cHeroInfo target, Hashtable table)
    {
        if (table.Contains("effect") == false)
        {
            bool is_cri = target.status.TempStatus.IsCri(attacker);
            // The critical check uses the target's temporary status against this attacker. The
            // attacker's hero_data must be set.
            table.Add("effect", is_cri ? attacker.hero_data.hit_critical_effect : attacker.hero_data.hit_effect);
        }
        if (table.Contains("target") == false)
            table.Add("target", "target");
        if (table.Contains("bone") == false)
            table.Add("bone", "Freeze Bip01 Spine1");
    }

    // Event : Material Set
    private IEnumerator MaterialSet(Hashtable table)
    {
        // Runs without a delay. Appends a material from the "materials" bundle to the renderer on
        // the actor's child named by "mesh", renamed to "name" or else to the "material_set"
        // value, so that MaterialUnset can match it later.
        if (Receiver != null)
        {
            cActor actor = Receiver.GetComponent<cActor>();
            if (actor == null)
                yield break;

            string material_name = string.Empty;
            string mesh_name = string.Empty;
            string target_name = string.Empty;

            if (table.Contains("material_set"))
                material_name = (string)table["material_set"];
            if (table.Contains("mesh"))
                mesh_name = (string)table["mesh"];
            if (table.Contains("name"))
                target_name = (string)table["name"];
            else
                target_name = material_name;

            if (string.IsNullOrEmpty(mesh_name) || string.IsNullOrEmpty(material_name))
                yield break;

            // The value must contain ".mat"; "glow.mat" becomes "glow". Without it LastIndexOf
            // returns -1 and Remove throws.
            string remove_string = ".mat";
            int last_index = material_name.LastIndexOf(remove_string);
            material_name = material_name.Remove(last_index, remove_string.Length);
            Material mat = AssetBundleManager.LoadAsset<Material>("materials", material_name, ".mat");
            if (mat == null)
                yield break;

            // Renames the loaded material itself, which is the name MaterialUnset compares
            // against.
            mat.name = target_name;

            Transform bone = actor.GetBone(mesh_name);
            if (bone != null)
            {
                Renderer r = bone.GetComponent<Renderer>();
                // sharedMaterials returns a copy, so the list is built from it and assigned back
                // for the change to take effect.
                Material[] mats = r.sharedMaterials;
                List<Material> list = new List<Material>();
                for (int i = 0; i < mats.Length; ++i)
                {
                    list.Add(mats[i]);
                }
                list.Add(mat);
                r.sharedMaterials = list.ToArray();

                // Called with the renderer again after the material array has been replaced.
                AssetBundleManager.InjectShader(ref r);
            }
        }
    }

    // Event : Material Unset
    private IEnumerator MaterialUnset(Hashtable table)
    {
        // Runs without a delay. Removes every material on the "mesh" renderer whose name matches
        // the "material_unset" value, so duplicates added by repeated sets all go at once.
        if (Receiver != null)
        {
            cActor actor = Receiver.GetComponent<cActor>();
            if (actor == null)
                yield break;

            string mesh_name = string.Empty;
            string material_name = string.Empty;
            string target_name = string.Empty;

            if (table.Contains("material_unset"))
                target_name = (string)table["material_unset"];
            if (table.Contains("mesh"))
                mesh_name = (string)table["mesh"];

            if (string.IsNullOrEmpty(mesh_name) || string.IsNullOrEmpty(target_name))
                yield break;

            Transform bone = actor.GetBone(mesh_name);
            if (bone == null)
                yield break;

            Renderer r = bone.GetComponent<Renderer>();
            Material[] mats = r.sharedMaterials;
            List<Material> list = new List<Material>();
            for (int i = 0; i < mats.Length; ++i)
            {
                // The " (Instance)" suffix is stripped before comparing, so an instanced "glow
                // (Instance)" matches "glow".
                if (mats[i].name.Replace(" (Instance)", string.Empty) != target_name)
                    list.Add(mats[i]);
            }
            r.sharedMaterials = list.ToArray();

            AssetBundleManager.InjectShader(ref r);
        }
    }

    // Event : Create Object
    private IEnumerator ObjectCreate(Hashtable table)
    {
        // Spawns a named object from the pool in the same target modes as DoEffect. Unlike
        // DoEffect it leaves the layer alone except in the front, back, ally, enemy and camera
        // branches, and it takes front and back objects from GetEffectObject.
        if (table.Contains("delay"))
        {
            string v = (string)table["delay"];
            float delay = float.Parse(v, CultureInfo.InvariantCulture);
            yield return new WaitForSeconds(delay);
        }

        if (Receiver == null)
            yield break;

        cActor actor = Receiver.GetComponent<cActor>();
        if (actor == null)
            yield break;

        cBattleView view = cBattleView.ViewInstance;
        if (view == null)
            yield break;

        if (table.Contains("create") == false)
            yield break;

        string obj_name = (string)table["create"];

        string create_name = obj_name;
        if (table.Contains("create_name"))
        {
            create_name = (string)table["create_name"];
            if (string.IsNullOrEmpty(create_name))
            {
                create_name = obj_name;
            }
        }

        int life_time_frame = 0;
        if (table.Contains("lifetime"))
        {
            string v = (string)table["lifetime"];
            life_time_frame = int.Parse(v);
        }
        // Frames become seconds by dividing by 30, so "15" gives 0.5. A missing or zero lifetime
        // becomes -1, which the final loop replaces with the actor's current animation time.
        float life_time_data = life_time_frame / 30.0f;
        if (life_time_data == 0)
            life_time_data = -1;

        string bone_name;
        if (table.Contains("bone"))
            bone_name = (string)table["bone"];
        else
            bone_name = "Freeze Bip01 Spine1";

        Vector3 create_pos = Vector3.zero;
        if (table.Contains("px"))
            create_pos.x = float.Parse((string)table["px"], CultureInfo.InvariantCulture);
        if (table.Contains("py"))
            create_pos.y = float.Parse((string)table["py"], CultureInfo.InvariantCulture);
        if (table.Contains("pz"))
            create_pos.z = float.Parse((string)table["pz"], CultureInfo.InvariantCulture);

        Vector3 create_rot = Vector3.zero;
        if (table.Contains("rx"))
            create_rot.x = float.Parse((string)table["rx"], CultureInfo.InvariantCulture);
        if (table.Contains("ry"))
            create_rot.y = float.Parse((string)table["ry"], CultureInfo.InvariantCulture);
        if (table.Contains("rz"))
            create_rot.z = float.Parse((string)table["rz"], CultureInfo.InvariantCulture);

        Vector3 create_scale = Vector3.one;
        if (table.Contains("sx"))
            create_scale.x = float.Parse((string)table["sx"], CultureInfo.InvariantCulture);
        if (table.Contains("sy"))
            create_scale.y = float.Parse((string)table["sy"], CultureInfo.InvariantCulture);
        if (table.Contains("sz"))
            create_scale.z = float.Parse((string)table["sz"], CultureInfo.InvariantCulture);

        bool is_rotate = false;

        string t = "me";
        if (table.Contains("target"))
            t = (string)table["target"];

        List<GameObject> effectList = new List<GameObject>();
        List<GameObject> cameraEffectList = new List<GameObject>();
        if (t == "me")
        {
            Transform targetActorDestBone = actor.GetBone(bone_name);
            // Keeps the pooled object's existing layer, and a missing bone leaves it at the world
            // origin at the scene root.
            GameObject obj = cObjectPoolManager.Instance.Get(obj_name, life_time_data);
            obj.name = create_name;
            obj.transform.parent = targetActorDestBone;
            obj.transform.localPosition = Vector3.zero;
            effectList.Add(obj);
        }
        else if (t == "target")
        {
            cBattleTarget battle_target = cBattleTarget.Instance;
            if (battle_target != null)
            {
                for (int i = 0; i < battle_target.TargetCount; i++)
                {
                    cHeroInfo targetHero = battle_target.GetTarget(i);
                    cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                    Transform targetActorDestBone = targetActor.GetBone(bone_name);
                    GameObject obj = cObjectPoolManager.Instance.Get(obj_name, life_time_data);
                    obj.name = create_name;
                    obj.transform.parent = targetActorDestBone;
                    obj.transform.localPosition = Vector3.zero;
                    effectList.Add(obj);
                }
            }
        }
        else if (t == "center")
        {
            GameObject obj = cObjectPoolManager.Instance.Get(obj_name, life_time_data);
            obj.name = create_name;
            obj.transform.parent = null;
            obj.transform.position = view.BattlePosition.transform.position;
            create_pos.z = actor.HeroInfo.IsEnemy ? -create_pos.z : create_pos.z;
            create_rot.y += actor.HeroInfo.IsEnemy ? 180 : 0;
            effectList.Add(obj);
        }
        else if (t == "front")
        {
            if (view.EffectFront != null)
            {
                // Front and back objects come from the static GetEffectObject instead of the pool
                // instance's Get.
                GameObject obj = cObjectPoolManager.GetEffectObject(obj_name, life_time_data);
                obj.name = create_name;
                NGUITools.SetLayer(obj, view.EffectFront.gameObject.layer);
                obj.transform.parent = view.EffectFront.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                effectList.Add(obj);
            }
        }
        else if (t == "back")
        {
            if (view.EffectBack != null)
            {
                GameObject obj = cObjectPoolManager.GetEffectObject(obj_name, life_time_data);
                obj.name = create_name;
                NGUITools.SetLayer(obj, view.EffectBack.gameObject.layer);
                obj.transform.parent = view.EffectBack.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                effectList.Add(obj);
            }
        }
        else if (t == "my_center")
        {
            GameObject obj = cObjectPoolManager.Instance.Get(obj_name, life_time_data);
            obj.name = create_name;
            obj.transform.parent = null;
            // Same side selection and enemy mirroring as DoEffect's "my_center", and the same
            // boss-map rotation.
            obj.transform.position = actor.HeroInfo.IsEnemy ? view.BattlePosition.GetEnemyPosition(1, 1, cBattleCoreBase.EFormationType.Normal) : view.BattlePosition.GetAllyPosition(1, 1, cBattleCoreBase.EFormationType.Normal);
            create_pos.z = actor.HeroInfo.IsEnemy ? -create_pos.z : create_pos.z;
            create_rot.y += actor.HeroInfo.IsEnemy ? 180 : 0;
            effectList.Add(obj);
            bool is_boss_map = view.MapName.ToLower().Contains("boss");
            if (is_boss_map)
            {
                is_rotate = true;
            }
        }
        else if (t == "enemy_center")
        {
            GameObject obj = cObjectPoolManager.Instance.Get(obj_name, life_time_data);
            obj.name = create_name;
            obj.transform.parent = null;
            // Places the object at the opposing side's centre, with the same boss-map handling as
            // DoEffect.
            obj.transform.position = actor.HeroInfo.IsEnemy ? view.BattlePosition.GetAllyPosition(1, 1, cBattleCoreBase.EFormationType.Normal) : view.BattlePosition.GetEnemyPosition(1, 1, cBattleCoreBase.EFormationType.Normal);
            bool is_boss_map = view.MapName.ToLower().Contains("boss");
            if (is_boss_map)
            {
                is_rotate = true;
                create_pos.z = actor.HeroInfo.IsEnemy ? -create_pos.z : create_pos.z;
            }
            else
            {
                create_pos.z = actor.HeroInfo.IsEnemy ? -create_pos.z : create_pos.z;
            }
            create_rot.y += actor.HeroInfo.IsEnemy ? 180 : 0;
            effectList.Add(obj);
        }
        else if (t == "ally")
        {
            // Without HeroInfo or Core it falls back to the current cBattleTarget targets;
            // otherwise it spawns on every living hero of the actor's own side.
            if (actor.HeroInfo == null || actor.HeroInfo.Core == null)
            {
                cBattleTarget battle_target = cBattleTarget.Instance;
                if (battle_target != null)
                {
                    for (int i = 0; i < battle_target.TargetCount; i++)
                    {
                        cHeroInfo targetHero = battle_target.GetTarget(i);
                        cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                        Transform targetActorDestBone = targetActor.GetBone(bone_name);
                        GameObject obj = cObjectPoolManager.Instance.Get(obj_name, life_time_data);
                        obj.name = create_name;
                        if (targetActorDestBone == null)
                            NGUITools.SetLayer(obj, targetActor.gameObject.layer);
                        else
                            NGUITools.SetLayer(obj, targetActorDestBone.gameObject.layer);
                        obj.transform.parent = targetActorDestBone;
                        obj.transform.localPosition = Vector3.zero;
                        effectList.Add(obj);
                    }
                }
            }
            else
            {
                cTeamInfo team = actor.HeroInfo.IsEnemy ? actor.HeroInfo.Core.EnemyTeam : actor.HeroInfo.Core.UserTeam;
                List<cHeroInfo> hero_list = team.GetHeroListWithAlive();
                for (int i = 0; i < hero_list.Count; i++)
                {
                    cHeroInfo targetHero = hero_list[i];
                    cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                    Transform targetActorDestBone = targetActor.GetBone(bone_name);
                    GameObject obj = cObjectPoolManager.Instance.Get(obj_name, life_time_data);
                    obj.name = create_name;
                    if (targetActorDestBone == null)
                        NGUITools.SetLayer(obj, targetActor.gameObject.layer);
                    else
                        NGUITools.SetLayer(obj, targetActorDestBone.gameObject.layer);
                    obj.transform.parent = targetActorDestBone;
                    obj.transform.localPosition = Vector3.zero;
                    effectList.Add(obj);
                }
            }
        }
        else if (t == "enemy")
        {
            // Same fallback as "ally". With a Core it uses the opposing team's living heroes.
            if (actor.HeroInfo == null || actor.HeroInfo.Core == null)
            {
                cBattleTarget battle_target = cBattleTarget.Instance;
                if (battle_target != null)
                {
                    for (int i = 0; i < battle_target.TargetCount; i++)
                    {
                        cHeroInfo targetHero = battle_target.GetTarget(i);
                        cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                        Transform targetActorDestBone = targetActor.GetBone(bone_name);
                        GameObject obj = cObjectPoolManager.Instance.Get(obj_name, life_time_data);
                        obj.name = create_name;
                        if (targetActorDestBone == null)
                            NGUITools.SetLayer(obj, targetActor.gameObject.layer);
                        else
                            NGUITools.SetLayer(obj, targetActorDestBone.gameObject.layer);
                        obj.transform.parent = targetActorDestBone;
                        obj.transform.localPosition = Vector3.zero;
                        effectList.Add(obj);
                    }
                }
            }
            else
            {
                cTeamInfo team = actor.HeroInfo.IsEnemy ? actor.HeroInfo.Core.UserTeam : actor.HeroInfo.Core.EnemyTeam;
                List<cHeroInfo> hero_list = team.GetHeroListWithAlive();
                for (int i = 0; i < hero_list.Count; i++)
                {
                    cHeroInfo targetHero = hero_list[i];
                    cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                    Transform targetActorDestBone = targetActor.GetBone(bone_name);
                    GameObject obj = cObjectPoolManager.Instance.Get(obj_name, life_time_data);
                    obj.name = create_name;
                    if (targetActorDestBone == null)
                        NGUITools.SetLayer(obj, targetActor.gameObject.layer);
                    else
                        NGUITools.SetLayer(obj, targetActorDestBone.gameObject.layer);
                    obj.transform.parent = targetActorDestBone;
                    obj.transform.localPosition = Vector3.zero;
                    effectList.Add(obj);
                }
            }
        }
        else if (t == "camera")
        {
            // Parents to the current battle camera, so the object moves with it.
            Camera current_camera = cBattleView.CurrentCamera;
            Transform targetActorDestBone = current_camera.transform;
            GameObject obj = cObjectPoolManager.Instance.Get(obj_name, life_time_data);
            obj.name = create_name;
            NGUITools.SetLayer(obj, targetActorDestBone.gameObject.layer);
            obj.transform.parent = targetActorDestBone;
            obj.transform.localPosition = Vector3.zero;
            cameraEffectList.Add(obj);
        }

        // Same offset mirroring as DoEffect. An offset of (0, 0, 3) ends up at (0, 0, -3), with
        // 180 degrees added to yaw.
        Vector3 normal = Vector3.zero;
        float distance = 0;
        if (is_rotate)
        {
            normal = create_pos.normalized;
            normal.y = 0f;
            distance = create_pos.magnitude;
        }

        // Offsets, rotation and scale are applied after placement, and negative pool lifetimes are
        // replaced by the actor's current animation time, as in DoEffect.
        for (int i = 0; i < effectList.Count; i++)
        {
            effectList[i].transform.localPosition += create_pos;
            effectList[i].transform.localEulerAngles = create_rot;
            effectList[i].transform.localScale = create_scale;
            effectList[i].SetActive(true);
            cEffectManager.SetEffectScale(effectList[i]);
            cPoolObject timer = effectList[i].GetComponent<cPoolObject>();
            if (timer != null && timer.LifeTime < 0)
            {
                timer.LifeTime = actor.GetCurrentAnimationTime();
            }

            if (is_rotate)
            {
                effectList[i].transform.eulerAngles += new Vector3(0, 180, 0);
                effectList[i].transform.position -= normal * distance * 2f;
            }
        }

        // Camera objects are scaled with the mirror flag of the acting actor.
        for (int i = 0; i < cameraEffectList.Count; i++)
        {
            Vector3 base_pos = cameraEffectList[i].transform.position;
            cameraEffectList[i].transform.localPosition += create_pos;
            cameraEffectList[i].transform.localEulerAngles = create_rot;
            cameraEffectList[i].transform.localScale = create_scale;
            cameraEffectList[i].SetActive(true);
            cEffectManager.SetCameraEffectScale(cameraEffectList[i], LocalDefine.IsMirror(actor.transform));
            cPoolObject timer = cameraEffectList[i].GetComponent<cPoolObject>();
            if (timer != null && timer.LifeTime < 0)
            {
                timer.LifeTime = actor.GetCurrentAnimationTime();
            }

            if (is_rotate)
            {
                cameraEffectList[i].transform.eulerAngles += new Vector3(0, 180, 0);
                cameraEffectList[i].transform.position -= normal * distance * 2f;
            }
        }

    }

    // Event : Destroy Effect
    private IEnumerator ObjectDestroy(Hashtable table)
    {
        // Removes an object by the name it was created with, after the optional delay. The search
        // root depends on "target", and "me" is the default.
        if (table.Contains("delay"))
        {
            string v = (string)table["delay"];
            float delay = float.Parse(v, CultureInfo.InvariantCulture);
            yield return new WaitForSeconds(delay);
        }

        if (Receiver == null)
            yield break;

        cActor actor = Receiver.GetComponent<cActor>();
        if (actor == null)
            yield break;

        cBattleView view = cBattleView.ViewInstance;
        if (view == null)
            yield break;
        if (table.Contains("destroy") == false)
            yield break;

        string obj_name = (string)table["destroy"];

        string t = "me";
        if (table.Contains("target"))
            t = (string)table["target"];

        if (t == "me")
        {
            // Only the child returned by FindChildWithName is removed, so two effects with the
            // same name need two destroy events.
            Transform parent = LocalDefine.FindChildWithName(actor.transform, obj_name);
            if (parent != null)
            {
                DestroyEffect(parent.gameObject);
            }
        }
        else if (t == "target")
        {
            cBattleTarget battle_target = cBattleTarget.Instance;
            if (battle_target != null)
            {
                for (int i = 0; i < battle_target.TargetCount; i++)
                {
                    cHeroInfo targetHero = battle_target.GetTarget(i);
                    cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                    Transform parent = LocalDefine.FindChildWithName(targetActor.transform, obj_name);
                    if (parent != null)
                    {
                        DestroyEffect(parent.gameObject);
                    }
                }
            }
        }
        else if (t == "front")
        {
            if (view.EffectFront != null)
            {
                Transform parent = LocalDefine.FindChildWithName(view.EffectFront.transform, obj_name);
                if (parent != null)
                {
                    DestroyEffect(parent.gameObject);
                }
            }
        }
        else if (t == "back")
        {
            if (view.EffectBack != null)
            {
                Transform parent = LocalDefine.FindChildWithName(view.EffectBack.transform, obj_name);
                if (parent != null)
                {
                    DestroyEffect(parent.gameObject);
                }
            }
        }
        else if (t == "center")
        {
            // The "center" mode searches the whole scene. GameObject.Find finds only active
            // objects, so a created object that is already inactive is not removed.
            GameObject obj = GameObject.Find(obj_name);
            if (obj != null)
            {
                DestroyEffect(obj);
            }
        }
        else if (t == "camera")
        {
            // The camera search needs cBattleView.CurrentCamera to be non-null, since its
            // transform is read before the null check.
            Transform parent = cBattleView.CurrentCamera.transform;
            if (parent != null)
            {
                Transform destory_obj = LocalDefine.FindChildWithName(parent, obj_name);
                if (destory_obj != null)
                {
                    DestroyEffect(destory_obj.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Pooled objects are taken off the pool manager's active list and completed, not destroyed, so
    /// they can be reused. Objects without cPoolObject are destroyed outright.
    /// </summary>
    private void DestroyEffect(GameObject parent)
    {
        cPoolObject si = parent.gameObject.GetComponent<cPoolObject>();
        if (si != null)
        {
            cObjectPoolManager.Instance.removeActiveEffect(si);
            si.Complete();
        }
        else
        {
            GameObject.Destroy(parent.gameObject);
        }
    }

    // Event : Hide
    IEnumerator ObjectHide(Hashtable table)
    {
        // Hides objects after the optional delay. The "hide" value picks the mode, and "renderer"
        // names the child to deactivate for the "me" and "target" modes.
        if (table.Contains("delay"))
        {
            string v = (string)table["delay"];
            float delay = float.Parse(v, CultureInfo.InvariantCulture);
            yield return new WaitForSeconds(delay);
        }

        if (Receiver == null)
            yield break;

        cActor actor = Receiver.GetComponent<cActor>();
        if (actor == null)
            yield break;

        cBattleView view = cBattleView.ViewInstance;
        if (view == null)
            yield break;
        if (table.Contains("hide") == false)
            yield break;

        string bone_name = (string)table["renderer"];

        string t = "me";
        // The key is already known to be present, so t always takes the table's value here.
        if (table.Contains("hide"))
            t = (string)table["hide"];

        if (t == "me")
        {
            Transform bone = LocalDefine.FindChildWithName(actor.transform, bone_name);
            if (bone != null)
            {
                bone.gameObject.SetActive(false);
            }
        }
        else if (t == "target")
        {
            cBattleTarget battle_target = cBattleTarget.Instance;
            if (battle_target != null)
            {
                for (int i = 0; i < battle_target.TargetCount; i++)
                {
                    cHeroInfo targetHero = battle_target.GetTarget(i);
                    cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                    Transform bone = LocalDefine.FindChildWithName(targetActor.transform, bone_name);
                    if (bone == null)
                    {
                        continue;
                    }
                    bone.gameObject.SetActive(false);
                }
            }
        }
        else if (t == "center")
        {
            // The "center" mode has nothing to hide and ends the coroutine.
            yield break;
        }
        else if (t == "me_obj")
        {
            // Hides the whole actor through its renderers instead of deactivating a single child.
            actor.HideActorWithRenderer();
        }
        else if (t == "target_obj")
        {
            // Hides every current target except huge bosses.
            cBattleTarget battle_target = cBattleTarget.Instance;
            if (battle_target != null)
            {
                for (int i = 0; i < battle_target.TargetCount; i++)
                {
                    cHeroInfo targetHero = battle_target.GetTarget(i);
                    // except huge boss
                    if (targetHero.BossType == cHeroInfo.EBossType.HugeBoss)
                        continue;
                    cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                    if (targetActor != null)
                        targetActor.HideActorWithRenderer();
                }
            }
        }
        else if (t == "bossmap")
        {
            // Hides the boss map, if there is one, and then every current target, huge bosses
            // included.
            if (view.BattleMapManager.BossMap != null)
                view.BattleMapManager.BossMap.SetActive(false);

            cBattleTarget battle_target = cBattleTarget.Instance;
            if (battle_target != null)
            {
                for (int i = 0; i < battle_target.TargetCount; i++)
                {
                    cHeroInfo targetHero = battle_target.GetTarget(i);
                    cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                    if (targetActor != null)
                        targetActor.HideActorWithRenderer();
                }
            }
        }

    }

    // Event : Show
    IEnumerator ObjectShow(Hashtable table)
    {
        // Mirror of ObjectHide. Each mode reactivates or shows what the matching hide mode turned
        // off, with the same huge-boss exception for "target_obj".
        if (table.Contains("delay"))
        {
            string v = (string)table["delay"];
            float delay = float.Parse(v, CultureInfo.InvariantCulture);
            yield return new WaitForSeconds(delay);
        }

        if (Receiver == null)
            yield break;

        cActor actor = Receiver.GetComponent<cActor>();
        if (actor == null)
            yield break;

        cBattleView view = cBattleView.ViewInstance;
        if (view == null)
            yield break;

        if (table.Contains("show") == false)
            yield break;

        // "renderer" names the child to reactivate for the "me" and "target" modes.
        string bone_name = (string)table["renderer"];

        string t = "me";
        if (table.Contains("show"))
            t = (string)table["show"];

        if (t == "me")
        {
            Transform bone = LocalDefine.FindChildWithName(actor.transform, bone_name);
            if (bone != null)
            {
                bone.gameObject.SetActive(true);
            }
        }
        else if (t == "target")
        {
            cBattleTarget battle_target = cBattleTarget.Instance;
            if (battle_target != null)
            {
                for (int i = 0; i < battle_target.TargetCount; i++)
                {
                    cHeroInfo targetHero = battle_target.GetTarget(i);
                    cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                    Transform bone = LocalDefine.FindChildWithName(targetActor.transform, bone_name);
                    if (bone == null)
                    {
                        continue;
                    }
                    bone.gameObject.SetActive(true);
                }
            }
        }
        else if (t == "center")
        {
            yield break;
        }
        else if (t == "me_obj")
        {
            // Shows the whole actor again through its renderers.
            actor.ShowActorWithRenderer();
        }
        else if (t == "target_obj")
        {
            cBattleTarget battle_target = cBattleTarget.Instance;
            if (battle_target != null)
            {
                for (int i = 0; i < battle_target.TargetCount; i++)
                {
                    cHeroInfo targetHero = battle_target.GetTarget(i);
                    // except huge boss
                    if (targetHero.BossType == cHeroInfo.EBossType.HugeBoss)
                        continue;
                    cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                    if (targetActor != null)
                        targetActor.ShowActorWithRenderer();
                }
            }
        }
        else if (t == "bossmap")
        {
            // Shows the boss map again and then every current target, huge bosses included.
            if (view.BattleMapManager.BossMap != null)
                view.BattleMapManager.BossMap.SetActive(true);
            cBattleTarget battle_target = cBattleTarget.Instance;
            if (battle_target != null)
            {
                for (int i = 0; i < battle_target.TargetCount; i++)
                {
                    cHeroInfo targetHero = battle_target.GetTarget(i);
                    cActor targetActor = cActorManager.Instance.GetActor(targetHero);
                    if (targetActor != null)
                        targetActor.ShowActorWithRenderer();
                }
            }
        }
    }

    // Event : Shader Set
    private IEnumerator ShaderSet(Hashtable table)
    {
        // Runs without a delay. Loads a shader from Resources under "Shaders/", and optionally a
        // texture, then hands both to the actor. The "shader_set" value must contain ".shader",
        // because the extension is removed before loading.
        if (Receiver != null)
        {
            cActor actor = Receiver.GetComponent<cActor>();
            if (actor == null)
                yield break;

            string shader_name = string.Empty;
            string property_name = string.Empty;
            string texture_name = string.Empty;

            if (table.Contains("shader_set") == false)
                yield break;

            shader_name = (string)table["shader_set"];
            if (table.Contains("property"))
                property_name = (string)table["property"];
            if (table.Contains("texture"))
                texture_name = (string)table["texture"];

            if (string.IsNullOrEmpty(shader_name))
                yield break;

            string remove_string = ".shader";
            int last_index = shader_name.LastIndexOf(remove_string);
            // "glow.shader" becomes "glow" and is loaded as "Shaders/glow". Without the extension,
            // Remove throws.
            shader_name = shader_name.Remove(last_index, remove_string.Length);
            Shader shader = Resources.Load("Shaders/" + shader_name) as Shader;
            if (shader == null)
                yield break;

            Texture tex = null;
            // A texture is loaded only when both "property" and "texture" are given. Otherwise
            // setCustomShader receives a null texture, with the property name possibly empty.
            if (string.IsNullOrEmpty(property_name) == false && string.IsNullOrEmpty(texture_name) == false)
            {
                remove_string = ".png";
                last_index = texture_name.LastIndexOf(remove_string);
                // The texture value must contain ".png", which is stripped before loading from the
                // "texture" bundle.
                texture_name = texture_name.Remove(last_index, remove_string.Length);
                tex = AssetBundleManager.LoadAsset<Texture>("texture", texture_name, ".png");
            }

            actor.setCustomShader(shader, property_name, tex);
        }
    }

    // Event : Shader Unset
    private IEnumerator ShaderUnset(Hashtable table)
    {
        if (Receiver != null)
        {
            cActor actor = Receiver.GetComponent<cActor>();
            if (actor == null)
                yield break;
            // Hands the restore to the actor and reads nothing from the table.
            actor.RestoreShaderSetNo();
        }
    }

    // Event : Camera
    private IEnumerator Shake(Hashtable table)
    {
        // The camera parent is looked up by tag before any delay. If none exists, the coroutine
        // ends at once.
        GameObject camObj = GameObject.FindWithTag("BattleCameraParent");
        if (camObj == null)
        {
            yield break;
        }

        if (table.Contains("delay"))
        {
            string v = (string)table["delay"];
            float delay = float.Parse(v, CultureInfo.InvariantCulture);
            yield return new WaitForSeconds(delay);
        }

        // "value" must be present, since the cast of a missing key gives null and float.Parse then
        // throws.
        string valueText = (string)table["value"];
        float value = float.Parse(valueText, CultureInfo.InvariantCulture);
        float time = 0.15f;
        if (table.Contains("time"))
        {
            string v = (string)table["time"];
            time = float.Parse(v, CultureInfo.InvariantCulture);
        }
        // The shake component is added on first use and reused after that.
        cBattleCameraShake comp = camObj.GetComponent<cBattleCameraShake>();
        if (comp == null)
            comp = camObj.AddComponent<cBattleCameraShake>();
        comp.doIt();
    }

    /// <summary>
    /// Like Shake, but its table comes from shakeEx and carries the strengths on three axes.
    /// </summary>
    private IEnumerator ShakeEx(Hashtable table)
    {
        GameObject camObj = GameObject.FindWithTag("BattleCameraParent");
        if (camObj == null)
        {
            yield break;
        }

        if (table.Contains("delay"))
        {
            string v = (string)table["delay"];
            // Parses with the current culture, matching shakeEx, which formats with ToString() in
            // the current culture. A comma-decimal locale therefore round-trips "0,05".
            float delay = float.Parse(v);
            yield return new WaitForSeconds(delay);
        }

        // All three value keys must be present, as shakeEx always supplies them.
        string v_x = (string)table["value_x"];
        float value_x = float.Parse(v_x);
        string v_y = (string)table["value_y"];
        float value_y = float.Parse(v_y);
        string v_z = (string)table["value_z"];
        float value_z = float.Parse(v_z);

        float time = 0.15f;
        if (table.Contains("time"))
        {
            string v = (string)table["time"];
            time = float.Parse(v);
        }
        cBattleCameraShake comp = camObj.GetComponent<cBattleCameraShake>();
        if (comp == null)
            comp = camObj.AddComponent<cBattleCameraShake>();
        comp.doIt();
    }

    /// <summary>
    /// Packs the shake strengths, delay and time into a table of strings and starts ShakeEx with
    /// it.
    /// </summary>
    private void shakeEx(float vx, float vy, float vz, float delay, float shake_time)
    {
        Hashtable table = new Hashtable();
        table.Add("value_x", vx.ToString());
        table.Add("value_y", vy.ToString());
        table.Add("value_z", vz.ToString());
        table.Add("delay", delay.ToString());
        table.Add("time", shake_time.ToString());
        StartCoroutine(ShakeEx(table));
    }

    // Event : Sound
    private IEnumerator Sound(Hashtable table)
    {
        // Plays every sound key from "sound" to "sound5" that the table holds, in that order, all
        // at once after the optional delay.
        if (table.Contains("delay"))
        {
            string v = (string)table["delay"];
            float delay = float.Parse(v, CultureInfo.InvariantCulture);
            yield return new WaitForSeconds(delay);
        }

        if (Receiver != null)
        {
            cActor actor = Receiver.GetComponent<cActor>();
            if (actor == null)
                yield break;
            string[] sounds = new string[] { "sound", "sound2", "sound3", "sound4", "sound5" };
            foreach (string k in sounds)
            {
                if (table.Contains(k))
                {
                    string sound = (string)table[k];
                    // Sounds from the table play immediately, because the delay has already been
                    // waited out above.
                    DoSound(sound, 0.0f);
                }
            }

        }
    }

    /// <summary>
    /// Public so other code can play one effect sound. An empty name or an unknown clip does
    /// nothing, and a delay of zero or less plays it at once.
    /// </summary>
    public void DoSound(string sound_name, float delay)
    {
        if (string.IsNullOrEmpty(sound_name))
            return;

        AudioClip clip = ESoundManager.Instance.GetAudioClip(sound_name);
        if (clip == null)
            return;

        if (delay <= 0)
            ESoundManager.Instance.PlayClip(clip, ESoundManager.ESoundType.EFFECT);
        else
        {
            StartCoroutine(this.ieDoSound(clip, delay));
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so during the 0.3 slow motion a 0.1 second delay lasts
    /// about 0.33 real seconds.
    /// </summary>
    IEnumerator ieDoSound(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);

        ESoundManager.Instance.PlayClip(clip, ESoundManager.ESoundType.EFFECT);
    }

    // Event : Timescale
    private void Timescale(Hashtable table)
    {
        // The time-scale value is multiplied by the "battle_speed_x1" constant divided by 1000. A
        // constant of 1200 with "timescale" = "1.5" gives 1.2 times 1.5, which is 1.8.
        float speed_ratio = cDataUtil.GetConstant("battle_speed_x1") / 1000.0f;
        if (table.Contains("timescale"))
        {
            string v = (string)table["timescale"];
            float timescale = float.Parse(v, CultureInfo.InvariantCulture);
            // The product goes through cBattleTimer, not straight to Time.timeScale.
            cBattleTimer.SetTimeScale(speed_ratio * timescale);
        }
    }

    #endregion

    /// <summary>
    /// Start or destination description for Fire: the bones to attach to, plus a local offset,
    /// rotation and uniform scale.
    /// </summary>
    public class cTarget
    {
        public Vector3 Pos;
        public Vector3 Rot;
        public float Scale;
        /// <summary>
        /// Fire indexes this list with a clamp to Count - 1, so it must hold at least one bone
        /// whenever the other cTarget's list does.
        /// </summary>
        public List<Transform> BoneList = new List<Transform>();
    }
}
