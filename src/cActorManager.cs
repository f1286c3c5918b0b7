/*
 * Keeps the battle's actor objects in one scene-surviving component: a grid of player actors, a
 * grid of enemy actors, one friend actor and one summoned actor per side. Actor models are built
 * through a cache of cActorLoader objects keyed by avatar id plus grade, or by avatar id plus
 * costume sort number when a costume is shown. MakeActor fills that cache on first use and clones
 * the cached prefab; the Clear methods rebuild the same key from each actor's hero and costume
 * data so that they reach the right loader before destroying the object. Shared hero shaders and a
 * matcap texture are loaded here for other code to use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

#region cActorManager.cs
public class cActorManager : MonoBehaviour
{
	/// <summary>
	/// Backing field for the lazily created singleton; it is filled on the first read of Instance.
	/// </summary>
	private static cActorManager _instance;
	public static cActorManager Instance
	{
		// Reuses a scene object named "ActorManager" if one exists, otherwise creates it, and adds
		// the component if missing. AddComponent runs Awake at once, so Init and BuildShader have
		// already run when the getter returns a new instance.
		get
		{
			if (_instance == null)
			{
				GameObject go = GameObject.Find("ActorManager");
				if (go == null)
					go = new GameObject("ActorManager");
				
				_instance = go.GetComponent<cActorManager>();
				if (_instance == null)
					_instance = go.AddComponent<cActorManager>();
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Shared across all instances and filled only by LoadMatcapPlainAdditiveTexture; it stays null
	/// until that is called.
	/// </summary>
	public static Texture mMatcapPlainAdditiveTexture;
	
	/// <summary>
	/// Loader cache keyed by avaid plus "_" plus grade, or avaid plus "_cos" plus the costume sort
	/// number when a visible costume applies. Every method that reads or writes it must build the
	/// key the same way, or lookups miss the entry.
	/// </summary>
	private Dictionary<string, cActorLoader> actorLoader = new Dictionary<string, cActorLoader>();
	
	void Awake()
	{
		// Keeps the manager, its cache and its actor references alive across scene loads.
		DontDestroyOnLoad(this);
		
		Init(true);
		
		BuildShader();
	}
	
	/// <summary>
	/// Creates new empty position grids sized by LocalDefine.BattlePositionSize and drops the
	/// friend reference. Actors held by the old grids are not destroyed here, so call a Clear or
	/// Destroy method first if they must go. Summon references are reset only when
	/// include_summon_actor is true.
	/// </summary>
	public void Init(bool include_summon_actor)
	{
		userActor = new cActor[LocalDefine.BattlePositionSize.x, LocalDefine.BattlePositionSize.y];
		enemyActor = new cActor[LocalDefine.BattlePositionSize.x, LocalDefine.BattlePositionSize.y];
		
		friendActor = null;
		
		if (include_summon_actor)
		{
			userSummonActor = null;
			enemySummonActor = null;
		}
	}
	
	/// <summary>
	/// Always builds a new clip-only loader and never uses the actor cache. The key is built but
	/// not used for lookup, and costume_info_no is passed on to the loader.
	/// </summary>
	public cActorAnimateClipForSimulate LoadActorAnimationClipForSimulate(DataFormHero heroData, cHeroInfo.EBossType boss_type, int costume_info_no = 0)
	{
		DataFormHero form = heroData;
		// Heroes that point at another hero record take their avatar id and grade from that
		// record; if the lookup fails, the hero's own record is used.
		if (heroData.heroInfoNo != heroData.ReferenceHeroInfoNo)
		{
			form = cDataUtil.GetDataFormHero(heroData.ReferenceHeroInfoNo);
			if (form == null)
				form = heroData;
		}
		
		
		cActorAnimateClipForSimulate actor = null;
		string key = string.Concat
			(
				form.avaid, "_", form.grade
			);
		
		actor = new cActorAnimateClipForSimulate();
		actor.LoadActorAnimationClipForSimulate(heroData, boss_type, costume_info_no);
		return actor;
	}
	
	/// <summary>
	/// Fills the loader cache for a hero without instantiating anything. If the key is already
	/// present, nothing is reloaded, so a second call with the same hero and costume does no work.
	/// </summary>
	public void LoadActorImmediately(DataFormHero heroData, cHeroInfo.EBossType boss_type, int costume_info_no = 0)
	{
		DataFormHero form = heroData;
		if (heroData.heroInfoNo != heroData.ReferenceHeroInfoNo)
		{
			form = cDataUtil.GetDataFormHero(heroData.ReferenceHeroInfoNo);
			if (form == null)
				form = heroData;
		}
		
		var key = LocalDefine.GetConcatString(form.avaid, "_", form.grade);
		
		DataFormCostume costume_data = null;
		// A costume number of zero or less means no costume.
		if (costume_info_no > 0)
			costume_data = GameData.Instance.mCostume.Get(costume_info_no);
		
		if (costume_data != null)
		{
			// A costume the player does not own (my_data null) still counts as visible. Only an
			// owned costume whose is_visible is false falls back to the plain key.
			bool isVisible = true;
			tCostumeData my_data = cCostumeManager.Instance.GetMyCostumeByInfoNo(costume_data.costume_info_no);
			if (my_data != null)
				isVisible = my_data.is_visible;
			
			if (isVisible == true)
			{
				key = LocalDefine.GetConcatString(form.avaid, "_cos", costume_data.sort_no);
			}
		}
		
		if (actorLoader.ContainsKey(key) == false)
		{
			cActorLoader actor = new cActorLoader();
			// The full costume record goes to the loader, which builds the same key and also picks
			// the costume's animation set.
			actor.LoadActorImmediately(heroData, boss_type, costume_data);
			actorLoader.Add(key, actor);
		}
	}
	
	/// <summary>
	/// Builds the same key that LoadActorImmediately would use for this hero and costume, but
	/// nothing in the shown body reads the cache with it.
	/// </summary>
	public void UnloadActor(DataFormHero form, int costume_info_no = 0)
	{
		if (form == null)
			return;
		
		if (form.heroInfoNo != form.ReferenceHeroInfoNo)
		{
			form = cDataUtil.GetDataFormHero(form.ReferenceHeroInfoNo);
		}
		
		string key = LocalDefine.GetConcatString(form.avaid, "_", form.grade);
		
		DataFormCostume costume_data = null;
		if (costume_info_no > 0)
			costume_data = GameData.Instance.mCostume.Get(costume_info_no);
		
		if (costume_data != null)
		{
			bool isVisible = true;
			tCostumeData my_data = cCostumeManager.Instance.GetMyCostumeByInfoNo(costume_data.costume_info_no);
			if (my_data != null)
				isVisible = my_data.is_visible;
			
			if (isVisible == true)
			{
				key = LocalDefine.GetConcatString(form.avaid, "_cos", costume_data.sort_no);
			}
		}
	}
	
	/// <summary>
	/// Returns a new actor instance for the hero. The cache is filled on demand, the model is
	/// scaled, huge-boss adjustments are applied and per-hero effects are attached. It returns null
	/// only if even a fresh load cannot produce an instance.
	/// </summary>
	public cActor MakeActor(DataFormHero heroData, cHeroInfo.EBossType boss_type, int costume_info_no = 0, bool bMakeShadow = true)
	{
		DataFormHero form = heroData;
		if (heroData.heroInfoNo != heroData.ReferenceHeroInfoNo)
		{
			form = cDataUtil.GetDataFormHero(heroData.ReferenceHeroInfoNo);
		}
		
		string key = LocalDefine.GetConcatString(form.avaid, "_", form.grade);
		
		DataFormCostume costume_data = null;
		if (costume_info_no > 0)
			costume_data = GameData.Instance.mCostume.Get(costume_info_no);
		
		// Starts false here so that, with no costume, the costume scale below is skipped.
		bool isVisible = false;
		if (costume_data != null)
		{
			isVisible = true;
			tCostumeData my_data = cCostumeManager.Instance.GetMyCostumeByInfoNo(costume_data.costume_info_no);
			if (my_data != null)
				isVisible = my_data.is_visible;
			
			if (isVisible == true)
			{
				key = LocalDefine.GetConcatString(form.avaid, "_cos", costume_data.sort_no);
			}
		}
		
		// LoadActorImmediately derives the same key from the same hero and costume number, so
		// after this call the indexer below finds the entry.
		if (actorLoader.ContainsKey(key) == false)
			LoadActorImmediately(heroData, boss_type, costume_info_no);

		cActor actor = actorLoader[key].InstantiateActor(boss_type, bMakeShadow);
		// A null result means the cached prefab is missing or a cached clip is null. The entry is
		// dropped and loaded once more; a second failure leaves actor null.
		if (actor == null)
		{
			actorLoader.Remove(key);
			LoadActorImmediately(heroData, boss_type, costume_info_no);
			actor = actorLoader[key].InstantiateActor(boss_type, bMakeShadow);
		}

		if (actor != null)
		{
            // Size is a percentage. For example, size 150 gives a uniform scale of 1.5; a size of
            // 0 or less keeps the prefab's scale.
            if (heroData.size > 0)
			    actor.transform.localScale = new Vector3(heroData.size / 100f, heroData.size / 100f, heroData.size / 100f);
			
			// A shown costume's size replaces the hero scale set just above.
			if (costume_data != null && isVisible == true)
				actor.transform.localScale = new Vector3(costume_data.size / 100f, costume_data.size / 100f, costume_data.size / 100f);
			
			actor.BossType = boss_type;
			// Huge bosses drop their shadow. Dragon avatars also get a scrolling UV animation at
			// speed (0, -0.5) on every child named "sub01", and a UVAnim is added where a child
			// has none.
			if (boss_type == cHeroInfo.EBossType.HugeBoss)
			{
				actor.hideShadow();
				if (form.avaid.Contains("dragon"))
				{
					List<Transform> sub = LocalDefine.FindChildsWithName(actor.transform, "sub01");
					for (int i = 0; i < sub.Count; ++i)
					{
						UVAnim uv = sub[i].gameObject.GetComponent<UVAnim>();
						if (uv == null)
							uv = sub[i].gameObject.AddComponent<UVAnim>();
						
						uv.SetSpeed(0, -0.5f);
					}

				}
			}
			
			// Effect data is looked up by the reference hero number, not heroInfoNo. Each listed
			// effect is attached to its named bone, or to FreezeSpine when the actor has no such
			// bone. The stored position, rotation and uniform scale are then applied in local
			// space before cEffectManager adjusts the scale.
			cHeroEffectDataInfo info = GameData.Instance.mHeroEffectData.GetData(heroData.ReferenceHeroInfoNo);
			if (info != null)
			{
				for (int i = 0; i < info.effects.Count; ++i)
				{
					GameObject obj_hero_effect = cEffectManager.InstantiateEffect(info.effects[i].effect_name, true);
					// Effects that fail to instantiate are skipped so the remaining ones still
					// attach.
					if (obj_hero_effect == null)
						continue;
					
					Transform child_bone = actor.GetBone(info.effects[i].bone_name);
					if (child_bone == null)
						obj_hero_effect.transform.parent = actor.FreezeSpine;
					else
						obj_hero_effect.transform.parent = child_bone;
					
					obj_hero_effect.transform.localPosition = new Vector3((float)info.effects[i].px, (float)info.effects[i].py, (float)info.effects[i].pz);
					obj_hero_effect.transform.localEulerAngles = new Vector3((float)info.effects[i].rx, (float)info.effects[i].ry, (float)info.effects[i].rz);
					obj_hero_effect.transform.localScale = new Vector3((float)info.effects[i].scale, (float)info.effects[i].scale, (float)info.effects[i].scale);
					cEffectManager.SetEffectScale(obj_hero_effect);
				}
					
			}
		}
		
		return actor;
	}
	
	/// <summary>
	/// Collects the occupied cells of the player grid, then the enemy grid, then the friend actor.
	/// Summoned actors are not included.
	/// </summary>
	public List<cActor> GetAllActors()
	{
		List<cActor> actors = new List<cActor>();
		
		foreach (cActor actor in userActor)
		{
			if (actor != null)
				actors.Add(actor);
		}
		
		foreach (cActor actor in enemyActor)
		{
			if (actor != null)
				actors.Add(actor);
		}
		
		if (friendActor != null)
		{
			actors.Add(friendActor);
		}
		
		return actors;
	}
	
	/// <summary>
	/// Destroys the player grid's actors and the friend actor without unloading their cached
	/// loaders. The grid cells and friendActor still hold the destroyed references until Init runs.
	/// </summary>
	public void DestroyUserActor()
	{
		foreach (cActor actor in userActor)
		{
			if (actor != null)
			{
				// Pooled children, inactive ones included, get Complete called before the object
				// is destroyed along with them.
				cPoolObject[] pools = actor.GetComponentsInChildren<cPoolObject>(true);
				for (int i = 0; i < pools.Length; ++i)
					pools[i].Complete();
				
				GameObject.Destroy(actor.gameObject);
			}
		}
		
		if (friendActor != null)
		{
			cPoolObject[] pools = friendActor.GetComponentsInChildren<cPoolObject>(true);
			for (int i = 0; i < pools.Length; ++i)
				pools[i].Complete();
			
			GameObject.Destroy(friendActor.gameObject);
		}
	}
	
	/// <summary>
	/// Resets the battle view's focus before destroying enemy actors. Loaders stay cached and the
	/// grid still holds the destroyed references.
	/// </summary>
	public void DestoryEnemyActor()
	{
		cBattleView cv = cBattleView.ViewInstance;
		if (cv != null)
		{
			cv.InitFocusActor();
		}
		
		foreach (cActor actor in enemyActor)
		{
			if (actor != null)
			{
				cPoolObject[] pools = actor.GetComponentsInChildren<cPoolObject>(true);
				for (int i = 0; i < pools.Length; ++i)
					pools[i].Complete();
				
				GameObject.Destroy(actor.gameObject);
			}
		}
	}
	
	/// <summary>
	/// Like DestroyUserActor, but it also unloads the cached loader of each destroyed actor. The
	/// summoned player actor is cleared and its field nulled only when include_summon_actor is
	/// true. The player grid and friendActor are not reset here.
	/// </summary>
	public void ClearUserActor(bool include_summon_actor)
	{
		foreach (cActor actor in userActor)
		{
			if (actor != null)
			{
				cPoolObject[] pools = actor.GetComponentsInChildren<cPoolObject>(true);
				for (int i = 0; i < pools.Length; ++i)
					pools[i].Complete();
				
				{
					// Rebuilds the cache key from the actor's own hero and costume data, following
					// the same rules as MakeActor, so that the loader that built this actor is the
					// one unloaded.
					DataFormHero form = actor.HeroInfo.hero_data;
					DataFormHero reference_form = form;
					if (form.heroInfoNo != form.ReferenceHeroInfoNo)
					{
						reference_form = cDataUtil.GetDataFormHero(form.ReferenceHeroInfoNo);
						if (reference_form == null)
							reference_form = form;
					}

					DataFormCostume costume_data = null;
					if (actor.HeroInfo.CostumeInfo.costume_info_no > 0)
						costume_data = GameData.Instance.mCostume.Get(actor.HeroInfo.CostumeInfo.costume_info_no);
					
					string key = LocalDefine.GetConcatString(reference_form.avaid, "_", reference_form.grade);
					if (costume_data != null)
					{
						bool isVisible = true;
						tCostumeData my_data = cCostumeManager.Instance.GetMyCostumeByInfoNo(costume_data.costume_info_no);
						if (my_data != null)
							isVisible = my_data.is_visible;
						
						if (isVisible == true)
						{
							key = LocalDefine.GetConcatString(reference_form.avaid, "_cos", costume_data.sort_no);
						}
					}
					
					// Actors built elsewhere may have no cache entry, so the lookup is guarded.
					if (actorLoader.ContainsKey(key) == true)
						actorLoader[key].Unload();
				}
				
				GameObject.Destroy(actor.gameObject);
			}
		}
		
		if (friendActor != null)
		{
			cPoolObject[] pools = friendActor.GetComponentsInChildren<cPoolObject>(true);
			for (int i = 0; i < pools.Length; ++i)
				pools[i].Complete();
			
			{
				DataFormHero form = friendActor.HeroInfo.hero_data;
				DataFormHero reference_form = form;
				if (form.heroInfoNo != form.ReferenceHeroInfoNo)
				{
					reference_form = cDataUtil.GetDataFormHero(form.ReferenceHeroInfoNo);
					if (reference_form == null)
						reference_form = form;
				}

				DataFormCostume costume_data = null;
				if (friendActor.HeroInfo.CostumeInfo.costume_info_no > 0)
					costume_data = GameData.Instance.mCostume.Get(friendActor.HeroInfo.CostumeInfo.costume_info_no);
				
				string key = LocalDefine.GetConcatString(reference_form.avaid, "_", reference_form.grade);
				if (costume_data != null)
				{
					bool isVisible = true;
					tCostumeData my_data = cCostumeManager.Instance.GetMyCostumeByInfoNo(costume_data.costume_info_no);
					if (my_data != null)
						isVisible = my_data.is_visible;
					
					if (isVisible == true)
					{
						key = LocalDefine.GetConcatString(reference_form.avaid, "_cos", costume_data.sort_no);
					}
				}
				if (actorLoader.ContainsKey(key))
					actorLoader[key].Unload();
			}
			
			GameObject.Destroy(friendActor.gameObject);
		}
		
		// The summon field is set to null after destruction, unlike the grid and friend
		// references.
		if (include_summon_actor == true && userSummonActor != null)
		{
			cPoolObject[] pools = userSummonActor.GetComponentsInChildren<cPoolObject>(true);
			for (int i = 0; i < pools.Length; ++i)
				pools[i].Complete();
			
			{
				DataFormHero form = userSummonActor.HeroInfo.hero_data;
				DataFormHero reference_form = form;
				if (form.heroInfoNo != form.ReferenceHeroInfoNo)
				{
					reference_form = cDataUtil.GetDataFormHero(form.ReferenceHeroInfoNo);
					if (reference_form == null)
						reference_form = form;
				}

				DataFormCostume costume_data = null;
				if (userSummonActor.HeroInfo.CostumeInfo.costume_info_no > 0)
					costume_data = GameData.Instance.mCostume.Get(userSummonActor.HeroInfo.CostumeInfo.costume_info_no);
				
				string key = LocalDefine.GetConcatString(reference_form.avaid, "_", reference_form.grade);
				if (costume_data != null)
				{
					bool isVisible = true;
					tCostumeData my_data = cCostumeManager.Instance.GetMyCostumeByInfoNo(costume_data.costume_info_no);
					if (my_data != null)
						isVisible = my_data.is_visible;
					
					if (isVisible == true)
					{
						key = LocalDefine.GetConcatString(reference_form.avaid, "_cos", costume_data.sort_no);
					}
				}
				
				if (actorLoader.ContainsKey(key))
					actorLoader[key].Unload();
			}
			
			GameObject.Destroy(userSummonActor.gameObject);
			userSummonActor = null;
		}
	}
	
	/// <summary>
	/// Enemy counterpart of ClearUserActor. It resets the battle view focus, unloads and destroys
	/// every enemy grid actor, and clears the enemy summon when asked.
	/// </summary>
	public void ClearEnemyActor(bool include_summon_actor)
	{
		cBattleView cv = cBattleView.ViewInstance;
		if (cv != null)
		{
			cv.InitFocusActor();
		}
		
		foreach (cActor actor in enemyActor)
		{
			if (actor != null)
			{
				cPoolObject[] pools = actor.GetComponentsInChildren<cPoolObject>(true);
				for (int i = 0; i < pools.Length; ++i)
					pools[i].Complete();
				
				{
					DataFormHero form = actor.HeroInfo.hero_data;
					DataFormHero reference_form = form;
					if (form.heroInfoNo != form.ReferenceHeroInfoNo)
					{
						reference_form = cDataUtil.GetDataFormHero(form.ReferenceHeroInfoNo);
						if (reference_form == null)
							reference_form = form;
					}

					DataFormCostume costume_data = null;
					if (actor.HeroInfo.CostumeInfo.costume_info_no > 0)
						costume_data = GameData.Instance.mCostume.Get(actor.HeroInfo.CostumeInfo.costume_info_no);
					
					string key = LocalDefine.GetConcatString(reference_form.avaid, "_", reference_form.grade);
					if (costume_data != null)
					{
						bool isVisible = true;
						tCostumeData my_data = cCostumeManager.Instance.GetMyCostumeByInfoNo(costume_data.costume_info_no);
						if (my_data != null)
							isVisible = my_data.is_visible;
						
						if (isVisible == true)
						{
							key = LocalDefine.GetConcatString(reference_form.avaid, "_cos", costume_data.sort_no);
						}
					}
					
					if (actorLoader.ContainsKey(key))
						actorLoader[key].Unload();
				}
				
				GameObject.Destroy(actor.gameObject);
			}
		}
		
		if (include_summon_actor == true && enemySummonActor != null)
		{
			cPoolObject[] pools = enemySummonActor.GetComponentsInChildren<cPoolObject>(true);
			for (int i = 0; i < pools.Length; ++i)
				pools[i].Complete();
			
			{
				DataFormHero form = enemySummonActor.HeroInfo.hero_data;
				DataFormHero reference_form = form;
				if (form.heroInfoNo != form.ReferenceHeroInfoNo)
				{
					reference_form = cDataUtil.GetDataFormHero(form.ReferenceHeroInfoNo);
					if (reference_form == null)
						reference_form = form;
				}

				DataFormCostume costume_data = null;
				if (enemySummonActor.HeroInfo.CostumeInfo.costume_info_no > 0)
					costume_data = GameData.Instance.mCostume.Get(enemySummonActor.HeroInfo.CostumeInfo.costume_info_no);
				
				string key = LocalDefine.GetConcatString(reference_form.avaid, "_", reference_form.grade);
				if (costume_data != null)
				{
					bool isVisible = true;
					tCostumeData my_data = cCostumeManager.Instance.GetMyCostumeByInfoNo(costume_data.costume_info_no);
					if (my_data != null)
						isVisible = my_data.is_visible;
					
					if (isVisible == true)
					{
						key = LocalDefine.GetConcatString(reference_form.avaid, "_cos", costume_data.sort_no);
					}
				}
				
				if (actorLoader.ContainsKey(key))
					actorLoader[key].Unload();
			}
			
			GameObject.Destroy(enemySummonActor.gameObject);
			enemySummonActor = null;
		}
	}
	
	/// <summary>
	/// Destroys every enemy actor, but unloads cached loaders only for actors whose heroInfoNo is
	/// not in hero_info_no. The loaders of listed heroes stay cached, so their next MakeActor call
	/// can skip loading. A null list matches nothing, so every loader is unloaded.
	/// </summary>
	public void ClearEnemyActorWithoutHeroInfoNo(bool include_summon_actor, int[] hero_info_no)
	{
		cBattleView cv = cBattleView.ViewInstance;
		if (cv != null)
		{
			cv.InitFocusActor();
		}
		
		foreach (cActor actor in enemyActor)
		{
			if (actor != null)
			{
				if (IsIncludeHero(actor, hero_info_no) == false)
				{
					cPoolObject[] pools = actor.GetComponentsInChildren<cPoolObject>(true);
					for (int i = 0; i < pools.Length; ++i)
						pools[i].Complete();
					
					DataFormHero form = actor.HeroInfo.hero_data;
					DataFormHero reference_form = form;
					if (form.heroInfoNo != form.ReferenceHeroInfoNo)
					{
						reference_form = cDataUtil.GetDataFormHero(form.ReferenceHeroInfoNo);
						if (reference_form == null)
							reference_form = form;
					}
					
					DataFormCostume costume_data = null;
					if (actor.HeroInfo.CostumeInfo.costume_info_no > 0)
						costume_data = GameData.Instance.mCostume.Get(actor.HeroInfo.CostumeInfo.costume_info_no);
					
					string key = LocalDefine.GetConcatString(reference_form.avaid, "_", reference_form.grade);
					if (costume_data != null)
					{
						bool isVisible = true;
						tCostumeData my_data = cCostumeManager.Instance.GetMyCostumeByInfoNo(costume_data.costume_info_no);
						if (my_data != null)
							isVisible = my_data.is_visible;
						
						if (isVisible == true)
						{
							key = LocalDefine.GetConcatString(reference_form.avaid, "_cos", costume_data.sort_no);
						}
					}
					
					// Unlike ClearEnemyActor, this indexer has no ContainsKey guard, so the key
					// must be present in the cache.
					actorLoader[key].Unload();
				}
				
				GameObject.Destroy(actor.gameObject);
			}
		}
		
		if (include_summon_actor == true && enemySummonActor != null)
		{
			if (IsIncludeHero(enemySummonActor, hero_info_no) == false)
			{
				cPoolObject[] pools = enemySummonActor.GetComponentsInChildren<cPoolObject>(true);
				for (int i = 0; i < pools.Length; ++i)
					pools[i].Complete();
				
				DataFormHero form = enemySummonActor.HeroInfo.hero_data;
				DataFormHero reference_form = form;
				if (form.heroInfoNo != form.ReferenceHeroInfoNo)
				{
					reference_form = cDataUtil.GetDataFormHero(form.ReferenceHeroInfoNo);
					if (reference_form == null)
						reference_form = form;
				}
				
				DataFormCostume costume_data = null;
				if (enemySummonActor.HeroInfo.CostumeInfo.costume_info_no > 0)
					costume_data = GameData.Instance.mCostume.Get(enemySummonActor.HeroInfo.CostumeInfo.costume_info_no);

				string key = LocalDefine.GetConcatString(reference_form.avaid, "_", reference_form.grade);
				if (costume_data != null)
				{
					bool isVisible = true;
					tCostumeData my_data = cCostumeManager.Instance.GetMyCostumeByInfoNo(costume_data.costume_info_no);
					if (my_data != null)
						isVisible = my_data.is_visible;
					
					if (isVisible == true)
					{
						key = LocalDefine.GetConcatString(reference_form.avaid, "_cos", costume_data.sort_no);
					}
				}
				
				actorLoader[key].Unload();
			}
			
			// The enemy summon is destroyed and nulled whether or not its hero was in the list;
			// the list only decides whether its loader is unloaded.
			GameObject.Destroy(enemySummonActor.gameObject);
			enemySummonActor = null;
		}
	}
	
	/// <summary>
	/// Compares against the actor's own heroInfoNo, not the reference hero number used for cache
	/// keys. For example, with the list {1001, 1002}, an actor whose heroInfoNo is 1002 returns
	/// true.
	/// </summary>
	private bool IsIncludeHero(cActor actor, int[] hero_info_no)
	{
		if (actor == null || hero_info_no == null)
			return false;
		
		for (int i = 0; i < hero_info_no.Length; ++i)
		{
			if (actor.HeroData.heroInfoNo == hero_info_no[i])
				return true;
		}
		
		return false;
	}

	public void SetFriendActor(cActor actor)
	{
		friendActor = actor;
	}
	
	/// <summary>
	/// Routes by side: enemy summons go to enemySummonActor and all others to userSummonActor.
	/// </summary>
	public void SetSummonActor(cActor actor)
	{
		if (actor.HeroInfo.IsEnemy == true)
		{
			enemySummonActor = actor;
		}
		else
		{
			userSummonActor = actor;
		}
	}
	
	/// <summary>
	/// Checks are made in order, so an enemy actor always goes to the enemy grid even if it is
	/// flagged as friend or summon. SetSummonActor's enemy branch is therefore reached only by
	/// calling it directly.
	/// </summary>
	public void SetActor(cActor actor)
	{
		if (actor.HeroInfo.IsEnemy == true)
			SetEnemyActor(actor.HeroInfo.position.x, actor.HeroInfo.position.y, actor);
		else if (actor.HeroInfo.IsFriend == true)
			SetFriendActor(actor);
		else if (actor.HeroInfo.IsSummonHero == true)
			SetSummonActor(actor);
		else	// If player
			SetUserActor(actor.HeroInfo.position.x, actor.HeroInfo.position.y, actor);
	}
	
	public void SetUserActor(int x, int y, cActor actor)
	{
		this.setActor(ref userActor, x, y, actor);
	}
	
	public void SetEnemyActor(int x, int y, cActor actor)
	{
		this.setActor(ref enemyActor, x, y, actor);
	}
	
	/// <summary>
	/// The grid index must be within LocalDefine.BattlePositionSize, or the array access throws
	/// IndexOutOfRangeException.
	/// </summary>
	private void setActor(ref cActor[,] actors, int x, int y, cActor actor)
	{
		actors[x, y] = actor;
	}
	
	/// <summary>
	/// Checks run in a different order from SetActor: friend first, then summon (by side), then the
	/// grid for the hero's side at its position. An enemy summon stored through SetActor sits in
	/// the enemy grid, but this method looks for it in enemySummonActor.
	/// </summary>
	public cActor GetActor(cHeroInfo hero)
	{
		if (hero.IsFriend == true)
			return friendActor;
		
		if (hero.IsSummonHero == true)
			return hero.IsEnemy == true ? enemySummonActor : userSummonActor;
		
		cActor actor = null;
		
		if (hero.IsEnemy == true)
			actor = GetEnemyActor(hero.position.x, hero.position.y);
		else
			actor = GetUserActor(hero.position.x, hero.position.y);
		
		if (actor == null)
		{
			// Unexpected case
			return null;
		}
		
		return actor;
	}
	
	/// <summary>
	/// Returns the live grid array itself, so writes by the caller change the manager's state.
	/// </summary>
	public cActor[,] GetUserActorList()
	{
		return userActor;
	}
	
	public cActor[,] GetEnemyActorList()
	{
		return enemyActor;
	}
	
	public cActor GetUserActor(int x, int y)
	{
		return userActor[x, y];
	}
	
	public cActor GetEnemyActor(int x, int y)
	{
		return enemyActor[x, y];
	}
	
	/// <summary>
	/// Shader table keyed by the integer value of EHeroShaderType and filled by BuildShader.
	/// </summary>
	private Dictionary<int, Shader> g_Shaders;
	/// <summary>
	/// An id outside the keys loaded by BuildShader throws KeyNotFoundException.
	/// </summary>
	public Shader GetShaderSet(EHeroShaderType id)
	{
		return g_Shaders[(int)id];
	}
	
	public void BuildShader()
	{
		// Replaces the table, so calling this again reloads all entries. Keys run from 0 to 7,
		// each taken from the same index of Types._dHERO_SHADER_NAME. A name that fails to load as
		// a Shader is stored as null.
		g_Shaders = new Dictionary<int, Shader>();
		
		int _COUNT_SHADER = 8;
		for (int i = 0; i < _COUNT_SHADER; ++i)
		{
			g_Shaders.Add(i, Resources.Load(Types._dHERO_SHADER_NAME[i]) as Shader);
		}
	}
	
	public static void LoadMatcapPlainAdditiveTexture()
	{
		// Loads the texture only once; later calls do nothing while the field is set.
		if (mMatcapPlainAdditiveTexture == null)
			mMatcapPlainAdditiveTexture = Resources.Load("Texture/MatCap_GhostContour_violet", typeof(Texture)) as Texture;
	}
	
	public static void UnLoadMatcapPlainAdditiveTexture()
	{
		if (mMatcapPlainAdditiveTexture != null)
		{
			// Releases the asset and clears the field so that a later
			// LoadMatcapPlainAdditiveTexture loads it again.
			Resources.UnloadAsset(mMatcapPlainAdditiveTexture);
			mMatcapPlainAdditiveTexture = null;
		}
	}
	
	/// <summary>
	/// Battle actor storage. The two grids are indexed [x, y] by hero position and replaced by
	/// Init; the summon and friend slots hold at most one actor each.
	/// </summary>
	private cActor userSummonActor;
	private cActor enemySummonActor;
	private cActor[,] userActor;
	private cActor[,] enemyActor;
	private cActor friendActor;
	
	/// <summary>
	/// Loads a hero's animation clips by name without a model prefab, using the same fallback rules
	/// as cActorLoader.
	/// </summary>
	public class cActorAnimateClipForSimulate
	{
		/// <summary>
		/// List order matters: idle and skill1 come before the clips that fall back to them, so the
		/// fallbacks are already loaded when they are needed.
		/// </summary>
		private static string[] animNames = 
		{
			"idle",
			"skill1",
			"critical_atk",
			"dead",
			"evade",
			"hit",
			"idle_special",
			"normal_atk",
			"run",
			"skill2",
			"tired",
			"victory",
			"casting",
		};
		
		private static string[] boss_animNames =
		{
			"idle",
			"skill1",
			"idle_special",
			"stun_hit",
			"stun_idle",
			"stun_end",
			"fear",
			"tired",
			"victory",
			"normal_atk",
			"critical_atk",
			"skill2",
			"dead",
			"appear",
			"reappear",
			"scene_start",
			"casting",
		};
		
		private AssetBundleOperation m_animationABO;
		private Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		
		/// <summary>
		/// Throws KeyNotFoundException for a name that is neither loaded nor filled by a fallback.
		/// </summary>
		public AnimationClip GetClip(string strAnimName)
		{
			return clips[strAnimName];
		}
		
		public void Unload()
		{
		}
		
		public void LoadActorAnimationClipForSimulate(DataFormHero heroData, cHeroInfo.EBossType boss_type, int costume_info_no = 0)
		{
			// The "animations" bundle operation is fetched once and kept for later calls.
			if (m_animationABO == null)
				m_animationABO = AssetBundleManager.Instance.GetAssetBundleOperation("animations");
			
			if (boss_type == cHeroInfo.EBossType.HugeBoss)
			{
				for (int i = 0; i < boss_animNames.Length; ++i)
				{
					// An existing entry is removed first so that reloading replaces the clip
					// instead of failing on a duplicate key in Add.
					if (clips.ContainsKey(boss_animNames[i]) == true)
						clips.Remove(boss_animNames[i]);
					
					AnimationClip clip = m_animationABO.LoadAssetBundle<AnimationClip>(LocalDefine.GetConcatString(heroData.animation_name, "/", boss_animNames[i]), ".anim");
					if (clip != null)
					{
						clips.Add(boss_animNames[i], clip);
					}
					else if (boss_animNames[i] == "skill2")
					{
						if (clips.ContainsKey("skill1") == true)
						{
							clips.Add(boss_animNames[i], clips["skill1"]);
						}
					}
					else if (boss_animNames[i] == "idle_special")
					{
						if (clips.ContainsKey("idle") == true)
						{
							clips.Add(boss_animNames[i], clips["idle"]);
						}
					}
				}
			}
			else
			{
				for (int i = 0; i < animNames.Length; ++i)
				{
					if (clips.ContainsKey(animNames[i]) == true)
						clips.Remove(animNames[i]);
					
					AnimationClip clip = m_animationABO.LoadAssetBundle<AnimationClip>(LocalDefine.GetConcatString(heroData.animation_name, "/", animNames[i]), ".anim");
					if (clip != null)
					{
						clips.Add(animNames[i], clip);
					}
					else if (clips.ContainsKey("skill1") == true && animNames[i] == "skill2")
					{
						clips.Add(animNames[i], clips["skill1"]);
					}
					else if (clips.ContainsKey("idle") == true && animNames[i] == "idle_special")
					{
						clips.Add(animNames[i], clips["idle"]);
					}
					else if (clips.ContainsKey("idle") == true)
					{
						clips.Add(animNames[i], clips["idle"]);
					}
				}
			}
		}
	}

	/// <summary>
	/// One cache entry: the avatar prefab plus its named clips, loaded together by
	/// LoadActorImmediately and cloned by InstantiateActor.
	/// </summary>
	private class cActorLoader
	{
		private static string[] animNames = 
		{
			"idle",
			"skill1",
			"critical_atk",
			"dead",
			"evade",
			"hit",
			"idle_special",
			"normal_atk",
			"run",
			"skill2",
			"tired",
			"victory",
			"casting",
		};
		
		private static string[] boss_animNames =
		{
			"idle",
			"skill1",
			"idle_special",
			"stun_hit",
			"stun_idle",
			"stun_end",
			"fear",
			"tired",
			"victory",
			"normal_atk",
			"critical_atk",
			"skill2",
			"dead",
			"appear",
			"reappear",
			"scene_start",
			"casting",
		};
		
		/// <summary>
		/// Expression clips loaded only for heroes that IsSupport accepts; they have no fallbacks.
		/// </summary>
		private static string[] supporter_animNames = 
		{
			"normal",
			"joy",
			"shy",
			"sneer",
			"sorrow",
			"anger",
			"irritation",
			"sigh",
			"scare",
			"fatigued",
			"sorry",
		};

		/// <summary>
		/// Expression clips loaded only for heroes that IsNoBattleAvatar accepts.
		/// </summary>
		private static string[] no_battle_avatar_animNames = 
		{
			"normal",
			"joy",
			"sneer",
			"sorrow",
			"anger",
			"irritation",
			"scare",
			"fatigued",
		};
		
		private AssetBundleOperation m_avatarABO;
		private AssetBundleOperation m_animationABO;
		
		private GameObject actorPrefab;
		private Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
			
		/// <summary>
		/// Builds the same cache key as the manager, loads the prefab from the "avatar" bundle,
		/// then loads clip sets in order: battle clips (boss or normal), supporter clips, no-battle
		/// clips and custom clips. Later sets remove and replace any clip of the same name loaded
		/// earlier.
		/// </summary>
		public void LoadActorImmediately(DataFormHero heroData, cHeroInfo.EBossType boss_type, DataFormCostume costume_data = null)
		{
			DataFormHero form = heroData;
			if (heroData.heroInfoNo != heroData.ReferenceHeroInfoNo)
			{
				form = cDataUtil.GetDataFormHero(heroData.ReferenceHeroInfoNo);
			}
			
			string key = LocalDefine.GetConcatString(form.avaid, "_", form.grade);
			tCostumeData my_data = null;
			if (costume_data != null)
			{
				bool isVisible = true;
				my_data = cCostumeManager.Instance.GetMyCostumeByInfoNo(costume_data.costume_info_no);
				if (my_data != null)
					isVisible = my_data.is_visible;
				
				if (isVisible == true)
				{
					key = LocalDefine.GetConcatString(form.avaid, "_cos", costume_data.sort_no);
				}
			}
			
			m_avatarABO = AssetBundleManager.Instance.GetAssetBundleOperation("avatar");
			actorPrefab = m_avatarABO.LoadAssetBundle<GameObject>(key, ".prefab");
			// Shadows are switched off on the loaded prefab; InstantiateActor also does this on
			// each clone.
			Util.offShadows(actorPrefab);

			string animation_name = heroData.animation_name;
			
			m_animationABO = AssetBundleManager.Instance.GetAssetBundleOperation("animations");
			
			// A shown costume with use_animation equal to 1 takes its own animation folder.
			// Otherwise the hero's animation_name is used, even when the costume changes the
			// model.
			if (costume_data != null)
			{
				bool isVisible = true;
				if (my_data != null)
					isVisible = my_data.is_visible;

				if (isVisible == true && costume_data.use_animation == 1)
				{
					animation_name = costume_data.animation_name;
				}
			}
			
			if (boss_type == cHeroInfo.EBossType.HugeBoss)
			{
				for (int i = 0; i < boss_animNames.Length; ++i)
				{
					if (clips.ContainsKey(boss_animNames[i]) == true)
						clips.Remove(boss_animNames[i]);
					
					AnimationClip clip = m_animationABO.LoadAssetBundle<AnimationClip>(LocalDefine.GetConcatString(animation_name, "/", boss_animNames[i]), ".anim");
					if (clip != null)
					{
						clips.Add(boss_animNames[i], clip);
					}
					else if (boss_animNames[i] == "skill2")
					{
						if (clips.ContainsKey("skill1") == true)
						{
							clips.Add(boss_animNames[i], clips["skill1"]);
						}
					}
					else if (boss_animNames[i] == "idle_special")
					{
						if (clips.ContainsKey("idle") == true)
						{
							clips.Add(boss_animNames[i], clips["idle"]);
						}
					}
				}
				
				// Huge bosses keep animating when their renderers are culled.
				actorPrefab.GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
			}
			else
			{
				for (int i = 0; i < animNames.Length; ++i)
				{
					if (clips.ContainsKey(animNames[i]) == true)
						clips.Remove(animNames[i]);
					
					AnimationClip clip = m_animationABO.LoadAssetBundle<AnimationClip>(LocalDefine.GetConcatString(animation_name, "/", animNames[i]), ".anim");
					if (clip != null)
					{
						clips.Add(animNames[i], clip);
					}
					else if (clips.ContainsKey("skill1") == true && animNames[i] == "skill2")
					{
						clips.Add(animNames[i], clips["skill1"]);
					}
					else if (clips.ContainsKey("idle") == true && animNames[i] == "idle_special")
					{
						clips.Add(animNames[i], clips["idle"]);
					}
					else if (clips.ContainsKey("idle") == true)
					{
						clips.Add(animNames[i], clips["idle"]);
					}
				}
				
				// Non-boss avatars whose key contains "element" also always animate.
				if (key.Contains("element") == true)
					actorPrefab.GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
			}
			
			if (IsSupport(heroData) == true)
			{
				for (int i = 0; i < supporter_animNames.Length; ++i)
				{
					if (clips.ContainsKey(supporter_animNames[i]) == true)
						clips.Remove(supporter_animNames[i]);
					
					// Supporter, no-battle and custom clips are loaded with an empty extension,
					// unlike the ".anim" used for battle clips, and a missing one is simply
					// skipped.
					AnimationClip clip = m_animationABO.LoadAssetBundle<AnimationClip>(LocalDefine.GetConcatString(animation_name, "/", supporter_animNames[i]), "");
					if (clip != null)
					{
						clips.Add(supporter_animNames[i], clip);
					}
				}
			}

			if (IsNoBattleAvatar(heroData) == true)
			{
				for (int i = 0; i < no_battle_avatar_animNames.Length; ++i)
				{
					if (clips.ContainsKey(no_battle_avatar_animNames[i]) == true)
						clips.Remove(no_battle_avatar_animNames[i]);
					
					AnimationClip clip = m_animationABO.LoadAssetBundle<AnimationClip>(LocalDefine.GetConcatString(animation_name, "/", no_battle_avatar_animNames[i]), "");
					if (clip != null)
					{
						clips.Add(no_battle_avatar_animNames[i], clip);
					}
				}
			}
			
			string[] custom_clips = GetCustomClip(heroData);

			if (custom_clips != null)
			{
				for (int i = 0; i < custom_clips.Length; ++i)
				{
					// "0" entries in the custom clip list are skipped and never loaded.
					if (custom_clips[i] == "0")
						continue;
					
					if (clips.ContainsKey(custom_clips[i]) == true)
						clips.Remove(custom_clips[i]);
					
					AnimationClip clip = m_animationABO.LoadAssetBundle<AnimationClip>(LocalDefine.GetConcatString(animation_name, "/", custom_clips[i]), "");
					if (clip != null)
					{
						clips.Add(custom_clips[i], clip);
					}
				}
			}
		}
			
		/// <summary>
		/// Returns null when the hero has no custom clip record, which skips the custom clip step.
		/// </summary>
		private string[] GetCustomClip(DataFormHero form)
		{
			DataFormCustomClipInfo data = GameData.Instance.mCustomClipInfo.Get(form.animation_info_no);
			if (data == null)
				return null;

			return data.clips;
		}

		/// <summary>
		/// True when any lord record's ippn_hero_info_no equals this hero's own heroInfoNo. It
		/// scans the whole lord list on every call.
		/// </summary>
		public bool IsSupport(DataFormHero form)
		{
			List<DataFormLord> lords = GameData.Instance.mLords.toList();
			for (int i = 0; i < lords.Count; ++i)
			{
				if (lords[i].ippn_hero_info_no == form.heroInfoNo)
					return true;
			}
			
			return false;
		}

		public bool IsNoBattleAvatar(DataFormHero form)
		{
			// Fixed list of hero info numbers that load the no-battle expression clips; it is
			// matched against heroInfoNo.
			int[] no_battle_avatar_list = 
			{
				11160, 
			};
			for (int i = 0; i < no_battle_avatar_list.Length; ++i)
			{
				if (no_battle_avatar_list[i] == form.heroInfoNo)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Drops only the two bundle operation references; the prefab and clips stay held, and the
		/// parameter is not read.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects = true)
		{
			m_animationABO = null;
			m_avatarABO = null;
		}
		
		/// <summary>
		/// Returns null when the prefab is missing or any stored clip is null; MakeActor uses that
		/// result to reload the entry. Otherwise it clones the prefab and adds a cActor with the
		/// shared clip set.
		/// </summary>
		public cActor InstantiateActor(cHeroInfo.EBossType boss_type, bool bMakeShadow)
		{
			if (actorPrefab == null)
				return null;
			
			if (clips.ContainsValue(null) == true)
				return null;
			
			GameObject obj = GameObject.Instantiate(actorPrefab) as GameObject;
			Util.offShadows(obj);
			obj.SetActive(true);
			
			cActor actor = obj.AddComponent<cActor>();
			actor.BossType = boss_type;
			
			// Clips and ActorObject are assigned before Init runs, and the shadow, default shader
			// and event receiver are added after it.
			actor.SetAnimations(clips);
			
			actor.ActorObject = actor.gameObject;
			actor.Init();

			if (bMakeShadow == true)
			{
				actor.MakeShadow();
			}
			
			GlobalData.SetHeroDefaultShader(actor);
			
			// The event receiver is pointed at the actor's own game object.
			var receiver = obj.AddComponent<cActorEventReceiver>();
			receiver.Receiver = actor.gameObject;
			
			return actor;
		}
	}
}
#endregion
