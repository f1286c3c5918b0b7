// Shared client defines and helpers: popup/resource loading, frame-drop waits, battle grid positions, hero/equip JSON, level tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using LitJson;

/// <summary>
/// Gathers static helpers the client shares across screens. Prefabs loaded through ResourceLoad are
/// cached by path until ClearAllAsset, and popups come from the UI/ folder. Coroutine helpers wait
/// for frame time to settle and run on SceneChanger.Instance, optionally holding ScreenLock until a
/// popup's tweens and enter animation finish. Battle placement maps five slot numbers onto a 3x3
/// grid through PositionIndex. Hero and equipment JSON are read by AddDetailHero, SyncHero and
/// GetEquipInfoWithJson and written back in the same key layout by GetHeroJsonData. Level math
/// scales the level-up exp table by a percentage rate.
/// </summary>
public static class LocalDefine
{
	/// <summary>
	/// This is the callback type ieWaitFrameDropWithTween calls with the listener once its enter
	/// animation has finished.
	/// </summary>
	public delegate void ICreateListenerDelegate(ICreateListener listener);

	public const int PARTY_HERO_COUNT = 5;
	/// <summary>
	/// SyncHero and GetHeroJsonData loop over this many slots, producing the keys skill_1_* through
	/// skill_4_*. Each hero's mSkillLevel and mSkillExp must have at least this many entries.
	/// </summary>
	public const int HERO_SKILL_SLOT_MAX = 4;

	public const int DAILY_FIELD_INFO_NO = 201;				// 가차(데일리) 지역
	public const int SIMULATION_BATTLE_1_FIELD_INFO_NO = 601;	// 601 ~ 604 전투시뮬
	public const int SIMULATION_BATTLE_2_FIELD_INFO_NO = 602;
	public const int SIMULATION_BATTLE_3_FIELD_INFO_NO = 603;
	public const int SIMULATION_BATTLE_4_FIELD_INFO_NO = 604;

	// 전투 배치 격자 (가로 3 x 세로 3), 셀 번호 = y * 3 + x
	public static readonly Point2D BattlePositionSize = new Point2D(3, 3);
	// 슬롯(0~4) -> 셀 번호. 2번 슬롯이 가운데(4)
	public static readonly int[] PositionIndex = new int[] { 1, 3, 4, 5, 7 };
	/// <summary>
	/// This is computed once from PositionIndex when the class is initialised, so it is 5.
	/// </summary>
	public static readonly int PositionLength = PositionIndex.Length;

	public enum HeroPosition { Main = 0, Season = 4, EmemyMain = 100, EmemySeason = 104 }
	public enum TargetObjectGroup { PlayerTeamLeader = 6, PlayerTeamFirstSpawn = 7 }
	[Flags] public enum ECommandTextEffectType { Hero = 2 }
	public enum eContents { GACHA = 4 }
	/// <summary>
	/// The order matters because GetSize uses the numeric value as the power of 1024: Byte 0, KByte
	/// 1, MByte 2, GByte 3.
	/// </summary>
	public enum ESizeType { Byte, KByte, MByte, GByte }

	public static JsonData BattleStartData;
	public static Font TRUE_TYPE_FONT;
	/// <summary>
	/// ChangeSprite searches these atlases in dictionary order and skips null entries.
	/// </summary>
	public static Dictionary<string, UIAtlas> gGlobalAtlas = new Dictionary<string, UIAtlas>();
	public static bool BattleCameraMode = true;

	// 체력 비율이 이 값 이하이면 지친 상태 (상수 테이블, 백분율)
	public static float TiredValue { get { return cDataUtil.GetConstant("tired_hp_percent") * 0.01f; } }

	/// <summary>
	/// The cache is keyed by the Resources path. Only successful loads are stored, and
	/// ClearAllAsset empties it.
	/// </summary>
	static Dictionary<string, GameObject> gResourceCache = new Dictionary<string, GameObject>();
	/// <summary>
	/// GetLoadingFullScreensPrefab sets this and RestoreLoadingFullScreenPrefab clears it.
	/// ClearAllAsset leaves it untouched.
	/// </summary>
	static GameObject gLoadingFullScreenPrefab;

	#region Resource
	public static GameObject ResourceLoad(string path)
	{
		GameObject prefab;
		// The check uses Unity's overloaded null test, so a cached prefab that has since been
		// destroyed counts as missing and is loaded again.
		if (gResourceCache.TryGetValue(path, out prefab) && prefab != null)
			return prefab;

		prefab = Resources.Load(path) as GameObject;
		if (prefab != null)
			gResourceCache[path] = prefab;
		return prefab;
	}

	public static GameObject GetPopupPrefab(string popup_name)
	{
		// For example, "Popup_Charge" becomes the path "UI/Popup_Charge".
		return ResourceLoad(GetConcatString("UI/", popup_name));
	}

	public static void ClearAllAsset()
	{
		gResourceCache.Clear();
	}

	public static GameObject GetLoadingFullScreensPrefab(string name)
	{
		gLoadingFullScreenPrefab = GetPopupPrefab(name);
		return gLoadingFullScreenPrefab;
	}

	public static bool isLoadingFullScreenPrefab()
	{
		return gLoadingFullScreenPrefab != null;
	}

	public static void RestoreLoadingFullScreenPrefab()
	{
		gLoadingFullScreenPrefab = null;
	}

	public static void MakeShaders()
	{
		// Each name is looked up with Shader.Find, and the returned Shader is not kept.
		for (int i = 0; i < Types._dHERO_SHADER_NAME.Length; i++)
			Shader.Find(Types._dHERO_SHADER_NAME[i]);
	}

	public static void ChangeSprite(UISprite sprite, string sprite_name)
	{
		// The sprite's current atlas is kept when it already has the sprite. Otherwise the first
		// global atlas holding it is used. If none has it, the atlas is left as it was and the
		// name is still set.
		if (sprite.atlas == null || sprite.atlas.GetSprite(sprite_name) == null)
		{
			foreach (KeyValuePair<string, UIAtlas> pair in gGlobalAtlas)
			{
				if (pair.Value != null && pair.Value.GetSprite(sprite_name) != null)
				{
					sprite.atlas = pair.Value;
					break;
				}
			}
		}
		sprite.spriteName = sprite_name;
	}
	#endregion

	#region Frame / Popup
	public static IEnumerator ieWaitFrameDrop()
	{
		// 프레임이 안정될 때까지(연속 3프레임이 0.1초 미만) 대기
		int stable = 0;
		// The wait lasts at least three frames, and any frame of 0.1 s or more resets the count.
		// For example, frame times 0.05, 0.2, 0.05, 0.05, 0.05 take five frames. Unscaled time
		// keeps this working when timeScale is 0.
		while (stable < 3)
		{
			yield return null;
			stable = (Time.unscaledDeltaTime < 0.1f) ? stable + 1 : 0;
		}
	}

	public static void WaitFrameDrop(Action callback)
	{
		// The coroutine lives on SceneChanger.Instance. If that object is disabled or destroyed,
		// Unity stops the coroutine and callback never runs.
		SceneChanger.Instance.StartCoroutine(ieWaitFrameDropCallback(callback));
	}

	static IEnumerator ieWaitFrameDropCallback(Action callback)
	{
		yield return ieWaitFrameDrop();
		if (callback != null)
			callback();
	}

	/// <summary>
	/// 입력을 막고 프레임 안정 + 팝업 트윈이 끝난 뒤 등장 연출을 재생하고, 연출이 끝나면 입력을 푼다.
	/// </summary>
	public static void WaitFrameDropWithTweenAutoTouchLock<T>(GameObject obj, T listener, bool is_wait_network = false, ICreateListenerDelegate callback = null) where T : ICreateListener
	{
		// Every path of the coroutine unlocks again: at once if obj has been destroyed, otherwise
		// only when the listener invokes the delegate passed to PlayEnterAnimation.
		ScreenLock.Instance.LockWithoutImg();
		SceneChanger.Instance.StartCoroutine(ieWaitFrameDropWithTween(obj, listener, is_wait_network, callback));
	}

	static IEnumerator ieWaitFrameDropWithTween(GameObject obj, ICreateListener listener, bool is_wait_network, ICreateListenerDelegate callback)
	{
		yield return ieWaitFrameDrop();

		// The network wait runs only when is_wait_network is true and polls the listener once per
		// frame.
		while (is_wait_network && listener.IsNetworkFinished() == false)
			yield return null;

		// The destroyed-object test is repeated each frame, so if obj goes away mid-tween the loop
		// ends and the branch below unlocks.
		while (obj != null && IsTweening(obj))
			yield return null;

		if (obj == null)
		{
			ScreenLock.Instance.UnLock();
			yield break;
		}

		listener.PlayEnterAnimation(delegate(ICreateListener l)
		{
			ScreenLock.Instance.UnLock();
			if (callback != null)
				callback(l);
		});
	}

	static bool IsTweening(GameObject obj)
	{
		// Without includeInactive, only tweeners on active objects are found. Any enabled one
		// counts as still running.
		UITweener[] tweens = obj.GetComponentsInChildren<UITweener>();
		for (int i = 0; i < tweens.Length; i++)
		{
			if (tweens[i].enabled)
				return true;
		}
		return false;
	}

	/// <summary>
	/// The caller must start this as a coroutine. It waits one frame, then invokes callback if it
	/// is non-null.
	/// </summary>
	public static IEnumerator NextFrameRun(Action callback)
	{
		yield return null;
		if (callback != null)
			callback();
	}

	public static cPopupCharge ShowPopupShopCharge(cPopupCharge.CHARGE_TYPE type, bool is_already_exist_shop = false)
	{
		// The popup is parented under UICamera.popupEventHandler's GameObject.
		GameObject obj = NGUITools.AddChild(UICamera.popupEventHandler.gameObject, GetPopupPrefab("Popup_Charge"));
		cPopupCharge popup = obj.GetComponent<cPopupCharge>();
		popup.SetData(type, is_already_exist_shop);
		return popup;
	}

	public static void ShowUseJewel(int origin_cost, int cost, string desc, PopupBase.ResultHandler callback)
	{
		// Passing dc 0 means the percentage part is never shown.
		ShowUseJewel(origin_cost, cost, 0, desc, callback);
	}

	/// <summary>
	/// 보석 사용 확인. 확인을 누르면 callback. 값이 원가와 다르면 원가, 값, dc(%)를 desc 아래에 보인다.
	/// </summary>
	public static void ShowUseJewel(int origin_cost, int cost, int dc, string desc, PopupBase.ResultHandler callback)
	{
		// For example, origin 100, cost 80 and dc 20 turn desc into "desc\n100 → 80 (20%)". Equal
		// costs leave desc unchanged. Only clickOk is wired, so callback runs on confirm alone.
		if (origin_cost != cost)
			desc = string.Format("{0}\n{1} → {2}", desc, origin_cost, cost) + (dc > 0 ? string.Format(" ({0}%)", dc) : "");
		Popup popup = Popup.Show(DataString.Get("UI_TITLE_NOTICE"), desc, Popup.Type.YESNO);
		popup.clickOk = callback;
	}

	public static void ShowLastAttackRewardPopup()
	{
		cLastAttackRewardInfo info = GlobalData.Instance.RaidInfo.LastAttackRewardInfo;
		if (info == null || !info.IsRewardExist)
			return;

		// The resulting JSON is {"reward_list":{"reward_type":…,"info_no":…,"cnt":…}}, a single
		// object rather than an array.
		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("reward_list");
		writer.WriteObjectStart();
		writer.WritePropertyName("reward_type"); writer.Write(info.mRewardType);
		writer.WritePropertyName("info_no"); writer.Write(info.mRewardInfoNo);
		writer.WritePropertyName("cnt"); writer.Write(info.mRewardCnt);
		writer.WriteObjectEnd();
		writer.WriteObjectEnd();
		JsonData data = JsonMapper.ToObject(writer.ToString());

		string reward_desc = DataString.Get("UI_LABEL_SINGLE_SIMPLE_REWARD_DESC", "<>REWARD_NAME<>", GetRewardName(info.mRewardType, info.mRewardInfoNo));
		GlobalData.Instance.rewardSimple(DataString.Get("UI_LABEL_LAST_ATTACK_REWARD_TITLE"), reward_desc, data, null);

		// The reward info is cleared after showing, so a second call returns at the early check.
		GlobalData.Instance.RaidInfo.LastAttackRewardInfo = null;
	}

	static string GetRewardName(int reward_type, int info_no)
	{
		// Types other than equip and hero are looked up as items. Any missing row gives an empty
		// name.
		if (reward_type == Types.REWARD_TYPE_EQUIP)
		{
			DataFormEquip equip = GameData.Instance.mEquip.Get(info_no);
			return equip != null ? equip.mName : string.Empty;
		}
		if (reward_type == Types.REWARD_TYPE_HERO)
		{
			DataFormHero hero = cDataUtil.GetDataFormHero(info_no);
			return hero != null ? hero.name : string.Empty;
		}
		DataFormItem item = GameData.Instance.mItems.Get(info_no);
		return item != null ? item.name : string.Empty;
	}

	public static Vector3 GetScreenInsideDelta(GameObject obj)
	{
		// UIRoot 기준 화면 1280 x 720 (중심 0,0) 안으로 넣기 위한 이동량
		UIWidget widget = obj.GetComponent<UIWidget>();
		// The method falls back to the first UIWidget among the children. With no widget at all,
		// it returns no movement.
		if (widget == null)
			widget = obj.GetComponentInChildren<UIWidget>();
		if (widget == null)
			return Vector3.zero;

		Vector3 pos = obj.transform.localPosition;
		// NGUI pivots run TopLeft 0 to BottomRight 8 row by row, so pv % 3 is the column and pv /
		// 3 is the row. For example, Center (4), position (600, 0), size 200×100 gives left 500,
		// right 700, top 50, bottom −50, so delta.x = −60.
		int pv = (int)widget.pivot;
		float left = pos.x - widget.width * ((pv % 3) * 0.5f);
		float top = pos.y + widget.height * ((pv / 3) * 0.5f);
		float right = left + widget.width;
		float bottom = top - widget.height;

		Vector3 delta = Vector3.zero;
		// Left and top take priority. A widget wider than 1280 is aligned by its left edge, and
		// one taller than 720 by its top edge.
		if (left < -640f) delta.x = -640f - left;
		else if (right > 640f) delta.x = 640f - right;
		if (top > 360f) delta.y = 360f - top;
		else if (bottom < -360f) delta.y = -360f - bottom;
		return delta;
	}

	public static void UpdateAspect(Camera cam)
	{
		// The aspect is forced to 16:9 whatever the real screen is.
		cam.aspect = 1280f / 720f;
	}

	public static ESizeType GetSizeType(long size)
	{
		// The thresholds are inclusive: 1024 is KByte, and 1536 is KByte as well.
		if (size >= 1024L * 1024L * 1024L) return ESizeType.GByte;
		if (size >= 1024L * 1024L) return ESizeType.MByte;
		if (size >= 1024L) return ESizeType.KByte;
		return ESizeType.Byte;
	}

	public static string GetSize(long size, ESizeType type)
	{
		// For example, 1536 with KByte gives 1.5, which is printed as "1.5". "0.##" keeps at most
		// two decimals.
		double value = size / Math.Pow(1024.0, (int)type);
		return value.ToString("0.##");
	}
	#endregion

	#region String / Util
	public static string GetConcatString(params object[] args)
	{
		// string.Concat turns null arguments into empty text.
		return string.Concat(args);
	}

	public static long LongMax(long a, long b) { return a > b ? a : b; }

	public static long LongClamp(long value, long min, long max)
	{
		if (value < min) return min;
		if (value > max) return max;
		return value;
	}

	/// <summary>
	/// The list follows the dictionary's enumeration order and holds its own copy of the values.
	/// </summary>
	public static List<V> ToList<K, V>(Dictionary<K, V> dic)
	{
		return new List<V>(dic.Values);
	}

	public static T[] GetShuffleArray<T>(T[] array)
	{
		// This is a Fisher–Yates shuffle on a clone, so the input array is left unchanged.
		// Random.Range's int upper bound is exclusive, which makes i + 1 include i itself.
		T[] result = (T[])array.Clone();
		for (int i = result.Length - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = result[i];
			result[i] = result[j];
			result[j] = temp;
		}
		return result;
	}

	public static string DeCompressString(string compressed)
	{
		// The input is Base64 text. The decoded bytes are decompressed by NetUtil and then read as
		// UTF-8.
		byte[] bytes = Convert.FromBase64String(compressed);
		return Encoding.UTF8.GetString(NetUtil.DecompressSharpZipLib(bytes));
	}

	// 0 : 기본 흰색, 1 : 노란색
	public static Color GetDefineColor(int color_type)
	{
		// Any value other than 1, including negative ones, gives white.
		return color_type == 1 ? new Color(1f, 0.92f, 0.016f, 1f) : Color.white;
	}

	public static string GetAppendJongsungCheckWord(string word, EHangulJongsungChecker type, string format)
	{
		// format receives the word as {0} and the particle HangulJongsungChecker picks as {1}.
		return string.Format(format, word, HangulJongsungChecker.Get(word, type));
	}

	/// <summary>
	/// 숫자를 한자어 읽기로 (예: 25 -> 이십오). 조사 선택용.
	/// </summary>
	public static string GetHanguelNumberWord(int number)
	{
		string[] digits = { "", "일", "이", "삼", "사", "오", "육", "칠", "팔", "구" };
		string[] units = { "", "십", "백", "천" };
		// Zero needs its own word because the digit loop skips zeros.
		if (number == 0) return "영";

		StringBuilder sb = new StringBuilder();
		string text = number.ToString();
		for (int i = 0; i < text.Length; i++)
		{
			int d = text[i] - '0';
			int unit = text.Length - 1 - i;
			if (d == 0) continue;
			// A 1 before 십, 백 or 천 is not spoken. For example, 1203 gives 천 + 이백 + 삼 = "천이백삼", and
			// 110 gives "백십". Units are spelled up to 천, so full readings cover 1–9999.
			if (d != 1 || unit == 0 || unit > 3) sb.Append(digits[d]);
			if (unit < 4) sb.Append(units[unit]);
		}
		return sb.ToString();
	}

	public static string GetEquipSpecialTypeString(int special)
	{
		// For example, special 3 reads the string key "UI_LABEL_EQUIP_SPECIAL_3".
		return DataString.Get(GetConcatString("UI_LABEL_EQUIP_SPECIAL_", special));
	}

	public static string GetTypeStatusTitleByRaidWeapon(bool is_atk, int battle_type)
	{
		string type_name = DataString.Get(is_atk ? "UI_LABEL_WEAPON_INFO_ATK" : "UI_LABEL_WEAPON_INFO_DEF");
		// The result is "<battle type> <ATK/DEF label>". Any other battle_type gives null.
		switch (battle_type)
		{
		case (int)cBattleType.EBattleType.Water:	return GetConcatString(DataString.Get("UI_LABEL_BATTLE_TYPE_WATER"), " ", type_name);
		case (int)cBattleType.EBattleType.Wood:		return GetConcatString(DataString.Get("UI_LABEL_BATTLE_TYPE_WOOD"), " ", type_name);
		case (int)cBattleType.EBattleType.Fire:		return GetConcatString(DataString.Get("UI_LABEL_BATTLE_TYPE_FIRE"), " ", type_name);
		case (int)cBattleType.EBattleType.Special:	return GetConcatString(DataString.Get("UI_LABEL_BATTLE_TYPE_SPECIAL"), " ", type_name);
		}
		return null;
	}
	#endregion

	#region Transform
	public static Transform FindChildWithName(Transform parent, string name)
	{
		// The search is depth-first in child order: a child's whole subtree is searched before its
		// next sibling, and parent itself is never compared.
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
				return child;
			Transform found = FindChildWithName(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	public static List<Transform> FindChildsWithName(Transform parent, string name)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name)
				list.Add(child);
			// The search keeps going below a match, so nested objects with the same name are all
			// returned.
			list.AddRange(FindChildsWithName(child, name));
		}
		return list;
	}

	// 좌우 반전은 x 스케일의 부호
	public static bool IsMirror(Transform t)
	{
		return t.localScale.x < 0f;
	}

	public static void SetMirror(Transform t, bool is_mirror)
	{
		Vector3 scale = t.localScale;
		// Only the sign changes, so the x size is kept.
		scale.x = is_mirror ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		t.localScale = scale;
	}

	public static Vector3 GetLossyScale(Transform t)
	{
		return t.lossyScale;
	}

	/// <summary>
	/// 부모에 붙기 전에 부르므로, 붙은 뒤 로컬 크기가 size% 가 되도록 부모 스케일을 곱해 둔다.
	/// </summary>
	public static void SetActorScale(cActor actor, DataFormHero data, GameObject parent)
	{
		// For example, a parent lossy scale of (2, 2, 2) with size 150 gives a local scale of (3,
		// 3, 3).
		actor.transform.localScale = parent.transform.lossyScale * (data.size / 100f);
	}

	/// <summary>
	/// timeScale 과 무관하게 실제 시간으로 애니메이션을 끝까지 재생한다.
	/// </summary>
	public static IEnumerator PlayAnimationWithoutTimescale(GameObject obj, string anim_name, bool destroy_on_end = false, Action callback = null)
	{
		Animation anim = obj.GetComponent<Animation>();
		if (anim != null && anim.GetClip(anim_name) != null)
		{
			AnimationState state = anim[anim_name];
			anim.Play(anim_name);
			// Speed 0 stops the clip from advancing by itself. Its time is stepped by hand from
			// unscaled time so that timeScale has no effect.
			state.speed = 0f;

			float time = 0f;
			while (time < state.length)
			{
				state.time = time;
				yield return null;
				time += Time.unscaledDeltaTime;
			}
			// The clip is snapped to its last frame, so the final pose is reached even when the
			// last frame step overshoots.
			state.time = state.length;
		}

		// A missing Animation or clip skips playback, but callback and destruction still happen at
		// once, with callback first.
		if (callback != null)
			callback();
		if (destroy_on_end)
			UnityEngine.Object.Destroy(obj);
	}
	#endregion

	#region Battle position
	public static int GetHeroPositionIndex(int x, int y)
	{
		// For example, (1, 2) on the 3-wide grid is cell 7.
		return y * BattlePositionSize.x + x;
	}

	public static Point2D GetHeroPositionByIndex(int index)
	{
		// For example, cell 7 gives (1, 2), and cell 4 gives (1, 1).
		return new Point2D(index % BattlePositionSize.x, index / BattlePositionSize.x);
	}

	public static Point2D GetHeroPositionBySequence(int sequence)
	{
		// sequence must be 0–4. For example, 2 gives cell 4, which is (1, 1).
		return GetHeroPositionByIndex(PositionIndex[sequence]);
	}

	public static Point2D GetHeroPositionBySequence(HeroPosition position)
	{
		// Main (0) gives cell 1 at (1, 0), and Season (4) gives cell 7 at (1, 2).
		return GetHeroPositionBySequence((int)position);
	}

	// 격자 좌표 -> 슬롯 순번. 슬롯이 아닌 셀이면 -1
	public static int GetHeroPositionBySequence(int x, int y)
	{
		// For example, (0, 1) is cell 3, which is slot 1, while (0, 0) is cell 0 and gives −1.
		return Array.IndexOf(PositionIndex, GetHeroPositionIndex(x, y));
	}
	#endregion

	#region Battle
	public static bool IsDamageMeterBattle()
	{
		// The core types listed return true, and every other core type returns false.
		switch (GlobalData.Instance.CoreType)
		{
		case ECoreType.Colosseum:
		case ECoreType.FriendMatch:
		case ECoreType.NewLand:
		case ECoreType.EventPVP:
		case ECoreType.Replay:
		case ECoreType.GuildStruggle:
		case ECoreType.GuildStruggleReplay:
			return true;
		}
		return false;
	}

	public static bool IsRecommendHeroBuffBattle()
	{
		return GlobalData.Instance.CoreType == ECoreType.Normal;
	}

	public static EDamageType GetDamageType(cHeroInfo hero)
	{
		// Only Magic and Healer tribes deal magic damage. Every other tribe is physical.
		if (hero.TribeType == cBattleType.ETribeType.Magic || hero.TribeType == cBattleType.ETribeType.Healer)
			return EDamageType.Magic;
		return EDamageType.Physics;
	}

	public static void RemoveAdditive<T>(cHeroInfo hero) where T : cAdditiveBase
	{
		// Every additive of type T the manager reports for the hero is removed.
		List<T> list = hero.HeroAdditiveManager.GetAdditives<T>();
		for (int i = 0; i < list.Count; i++)
			hero.HeroAdditiveManager.Remove(list[i]);
	}

	public static bool IsContainHeroThisTeam(int sort_no)
	{
		cPlacementGroupManager.cGroupInfo group = cPlacementGroupManager.Instance.getGroupInfo(sort_no);
		// A missing group counts the same as an empty one and gives false.
		return group != null && !group.isEmpty();
	}
	#endregion

	#region Stage
	public static bool IsBossStage(int stage_type)
	{
		switch (stage_type)
		{
		case Types._dSTAGE_TYPE_BOSS:
		case Types._dSTAGE_TYPE_BOSS_SMALL:
		case Types._dSTAGE_TYPE_HELL_BOSS_SMALL:
		case Types._dSTAGE_TYPE_HELL_BOSS:
		case Types._dSTAGE_TYPE_EVENT_BOSS_SMALL:
		case Types._dSTAGE_TYPE_EVENT_BOSS:
		case Types._dSTAGE_TYPE_ELITE_BOSS_SMALL:
		case Types._dSTAGE_TYPE_ELITE_BOSS:
			return true;
		}
		return false;
	}

	public static bool IsSecretStage(int stage_type)
	{
		return stage_type == Types._dSTAGE_TYPE_SECRET || stage_type == Types._dSTAGE_TYPE_HELL_SECRET
			|| stage_type == Types._dSTAGE_TYPE_EVENT_SECRET || stage_type == Types._dSTAGE_TYPE_ELITE_SECRET;
	}

	public static bool IsEliteStage(int stage_type)
	{
		// The range is inclusive, so any stage type whose constant lies between ELITE_NORMAL and
		// ELITE_SECRET counts as elite.
		return stage_type >= Types._dSTAGE_TYPE_ELITE_NORMAL && stage_type <= Types._dSTAGE_TYPE_ELITE_SECRET;
	}

	public static bool IsEliteDungeon()
	{
		DataFormStage stage = GlobalStageSetting.Instance().GetStage();
		// With no current stage, the method returns false.
		return stage != null && IsEliteStage(stage.type);
	}

	public static bool IsHellDungeon()
	{
		DataFormStage stage = GlobalStageSetting.Instance().GetStage();
		if (stage == null)
			return false;
		// The stage leads to its field, and the field type is compared with the two hell types.
		int field_type = GameData.Instance.mField.getFieldType(stage.field_info_no);
		return field_type == Types.FIELD_TYPE_HELL_1 || field_type == Types.FIELD_TYPE_HELL_2;
	}

	public static int GetWorldNoWithStageInfoNo(int stage_info_no)
	{
		// The lookup chains stage → field_info_no → world number.
		return GameData.Instance.mField.getWorldNoFromFieldInfoNo(GameData.Instance.mStages.GetStage(stage_info_no).field_info_no);
	}

	// 가짜 친구 리더의 레벨 = 해당 지역의 레벨
	public static int GetFakeFriendLeaderHeroLevel(int field_info_no)
	{
		return GameData.Instance.mField.Get(field_info_no).lv;
	}
	#endregion

	#region Shop
	// 핫타임 상품은 판매 기간(시작 ~ 종료) 안에서만 살 수 있다
	public static bool IsProgressHotTimeShop(MetaData.tShopListData data)
	{
		// For example, a start of −5 and an end of 100 is on sale. A start of 0 is already open,
		// while an end of 0 is closed.
		return data.remain_start_shop_seconds <= 0 && data.remain_end_shop_seconds > 0;
	}

	public static bool IsGachaShop(MetaData.tShopListData data)
	{
		// client_buy_type 1 ~ 7 은 영웅/무기 뽑기
		return data.client_buy_type >= 1 && data.client_buy_type <= 7;
	}
	#endregion

	#region Level / Exp
	// 해당 레벨 시작 누적 경험치 (테이블 값 * 비율%)
	public static int GetHeroExpWithRate(int level, int rate)
	{
		// The table is read at level − 1, so level 2 uses entry 1. For example, an entry of 200 at
		// rate 150 gives 300. Level 1 and below always start at 0.
		if (level <= 1)
			return 0;
		return Mathf.FloorToInt(GameData.Instance.mLevelUpExp.Get(level - 1) * (rate * 0.01f));
	}

	public static int GetHeroLevel(int exp, int rate)
	{
		int level = 1;
		int curr = GetHeroExpWithRate(level, rate);
		while (true)
		{
			int next = GetHeroExpWithRate(level + 1, rate);
			// The climb continues while the next threshold rises and exp has reached it. For
			// example, thresholds 100 (Lv2) and 250 (Lv3) with exp 180 give level 2. A threshold
			// that stops rising ends the climb.
			if (next <= curr || exp < next)
				break;
			curr = next;
			level++;
		}
		return level;
	}

	public static int GetHeroMaxLevel(cHeroInfo hero)
	{
		return hero.hero_data.maxLv;
	}

	public static int GetHeroMaxLevelGraph(int grade)
	{
		// The result is the highest maxLv among heroes of exactly this grade, or 0 if there are
		// none.
		int max = 0;
		List<DataFormHero> list = GameData.Instance.mHeros.GetHeroWithGrade(grade, grade);
		for (int i = 0; i < list.Count; i++)
			max = Mathf.Max(max, list[i].maxLv);
		return max;
	}

	static int LordExpRate
	{
		get
		{
			cLordInfo lord = GlobalData.Instance.LordInfo;
			// When there is no lord data, the rate is 100, so table values are used unscaled.
			return (lord != null && lord.Form != null) ? lord.Form.levelUpExpRate : 100;
		}
	}

	public static int GetLordExp(int level)
	{
		return GetHeroExpWithRate(level, LordExpRate);
	}

	public static int GetLordLevel(int exp)
	{
		int level = GetHeroLevel(exp, LordExpRate);
		cLordInfo lord = GlobalData.Instance.LordInfo;
		// The level is capped by max_level only when max_level is positive.
		if (lord != null && lord.Form != null && lord.Form.max_level > 0 && level > lord.Form.max_level)
			level = lord.Form.max_level;
		return level;
	}

	// 등급별 비용 계수 (상수 테이블)
	public static float GetHeroGradeUpgradeConst(int grade)
	{
		// For example, grade 3 reads the constant "hero_upgrade_const_grade3".
		return cDataUtil.GetConstant(GetConcatString("hero_upgrade_const_grade", grade));
	}

	public static int GetHeroGradeMergeCost(int grade)
	{
		return cDataUtil.GetConstant(GetConcatString("hero_merge_cost_grade", grade));
	}

	public static int GetHeroLimitConst()
	{
		return cDataUtil.GetConstant("hero_limit_break_const");
	}
	#endregion

	#region Raid
	public static cRaidItemLimit.tLimitReward GetRaidLimitReward(int boss_info_no, int boss_level)
	{
		// An unknown boss gives null.
		DataFormBossBattleInfo info = GameData.Instance.mBossBattleInfo.GetWithBossInfoNo(boss_info_no);
		if (info == null)
			return null;

		int limit_info_no = 0;
		for (int i = 0; i < info.ranking_reward_boss_level.Length; i++)
		{
			// The last threshold reached wins. With levels [1, 10, 20] and boss_level 15, entry 1
			// is chosen. If none is reached, id 0 is searched for.
			if (boss_level >= info.ranking_reward_boss_level[i])
				limit_info_no = info.ranking_reward_limit_reward_info_no[i];
		}

		List<cRaidItemLimit.tLimitReward> list = GlobalData.Instance.RaidItemLimit.limit_reward_list;
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].reward_limit_info_no == limit_info_no)
				return list[i];
		}
		return null;
	}

	// 길드 보스 난이도: 같은 보스의 보스전 정보 중 레벨이 가장 낮은 것이 쉬움
	public static bool IsEasyGuildBoss(int boss_info_no)
	{
		DataFormBossBattleInfo info = GameData.Instance.mBossBattleInfo.GetWithBossInfoNo(boss_info_no);
		if (info == null)
			return true;

		// An unknown boss counts as easy. Only guild-zone rows at the same position_name are
		// compared, and any lower boss_level there makes this one hard.
		List<DataFormBossBattleInfo> list = GameData.Instance.mBossBattleInfo.GetList();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].boss_appear_zone == (int)EBossAppearZone.Guild && list[i].position_name == info.position_name
				&& list[i].boss_level < info.boss_level)
				return false;
		}
		return true;
	}

	public static string GetEasyOrHardGuildBossString(int boss_info_no)
	{
		return DataString.Get(IsEasyGuildBoss(boss_info_no) ? "UI_LABEL_GUILD_BOSS_EASY" : "UI_LABEL_GUILD_BOSS_HARD");
	}
	#endregion

	#region Infinite ordeal
	/// <summary>
	/// 지정 클래스 / 속성 제약: 시련 팀에 이미 있는 영웅과 같은 클래스(속성)여야 한다.
	/// 그 밖의 제약은 영웅 하나로 판단할 정보가 없어 통과.
	/// </summary>
	public static bool IsInfiniteOrdealRestrictionWithSingleHero(cHeroInfo hero, int restriction, int restriction_count)
	{
		// Any nonzero restriction_count passes at once.
		if (restriction_count != 0)
			return true;

		List<cHeroInfo> team = cPlacementGroupManager.Instance.getGroupHeroInfoList(cPlacementGroupManager.INFINITE_ORDEAL_1);
		for (int i = 0; i < team.Count; i++)
		{
			// Empty slots and the hero itself, matched by hero_no, are skipped.
			if (team[i] == null || team[i].hero_no == hero.hero_no)
				continue;
			if (!IsSameRestrictionKind(hero, team[i], restriction))
				return false;
		}
		return true;
	}

	public static bool IsInfiniteOrdealRestrictWithTeam(int restriction, int restriction_count)
	{
		List<cHeroInfo> team = cPlacementGroupManager.Instance.getGroupHeroInfoList(cPlacementGroupManager.INFINITE_ORDEAL_1);
		for (int i = 0; i < team.Count; i++)
		{
			// Each member is checked against all the others, so one mismatched pair fails the
			// whole team.
			if (team[i] != null && !IsInfiniteOrdealRestrictionWithSingleHero(team[i], restriction, restriction_count))
				return false;
		}
		return true;
	}

	static bool IsSameRestrictionKind(cHeroInfo a, cHeroInfo b, int restriction)
	{
		switch (restriction)
		{
		case DataFormInfiniteOrdeal.eRestriction.FIXED_CLASS:	return a.TribeType == b.TribeType;
		case DataFormInfiniteOrdeal.eRestriction.FIXED_TYPE:	return a.BattleType == b.BattleType;
		}
		// Restriction kinds other than class and type never block.
		return true;
	}

	public static string GetRestrictionTypeText(int restriction, int restriction_count)
	{
		string key = GetConcatString("UI_TEXT_INFINITE_RESTRICT_", restriction);
		// For example, a stat restriction with count −3 uses the key ending in "_UNDER" and shows
		// COUNT 3. A count of 0 adds no suffix.
		if (restriction >= DataFormInfiniteOrdeal.eRestriction.MAX_STAT_POINT)
		{
			if (restriction_count < 0) key = GetConcatString(key, "_UNDER");
			else if (restriction_count > 0) key = GetConcatString(key, "_OVER");
		}
		return DataString.Get(key, "<>COUNT<>", Math.Abs(restriction_count));
	}
	#endregion

	#region Hero / Equip JSON
	public static JsonData getSimpleHeroListWithJsonData(JsonData canvasData)
	{
		// The keys are tried in this order, and the first one present wins.
		if (canvasData == null) return null;
		if (canvasData.ContainKey("mercenary_list")) return canvasData["mercenary_list"];
		if (canvasData.ContainKey("posting_mercenary_list")) return canvasData["posting_mercenary_list"];
		if (canvasData.ContainKey("enemy")) return canvasData["enemy"];
		if (canvasData.ContainKey("list")) return canvasData["list"];
		return null;
	}

	public static int GetJsonDataToIsLeader(JsonData data)
	{
		// A missing is_leader key reads as 0.
		return data.ContainKey("is_leader") ? (int)data["is_leader"] : 0;
	}

	public static cNetResSimpleHeroWithJson GetNetResSimpleHeroWithJson(JsonData data)
	{
		// Both mercenary_no and mercenary_info_no must be present.
		return new cNetResSimpleHeroWithJson((int)data["mercenary_no"], (int)data["mercenary_info_no"]);
	}

	/// <summary>
	/// 영웅 상세 json 으로 영웅을 만든다. 영웅이 없거나 모르는 영웅 번호면 null.
	/// is_user_side 가 false 면 적 영웅. A hero with no number (one the client made, as a tutorial's defenders) is -1.
	/// </summary>
	public static cHeroInfo AddDetailHero(JsonData data, bool is_user_side = true)
	{
		if (!data.ContainKey("mercenary_info_no"))
			return null;
		DataFormHero form = cDataUtil.GetDataFormHero((int)data["mercenary_info_no"]);
		if (form == null)
			return null;

		cHeroInfo hero = new cHeroInfo(data.ContainKey("mercenary_no") ? (int)data["mercenary_no"] : -1, form);
		SyncHero(hero, data, is_user_side);
		return hero;
	}

	public static void SyncHero(cHeroInfo hero, JsonData data, bool is_user_side)
	{
		hero.IsEnemy = !is_user_side;

		// exp takes priority. level is used only when exp is absent.
		if (data.ContainKey("exp")) hero.LevelInfo.Exp = (int)data["exp"];
		else if (data.ContainKey("level")) hero.LevelInfo.Level = (int)data["level"];
		if (data.ContainKey("limit_break_cnt")) hero.LevelInfo.LimitBreakCount = (int)data["limit_break_cnt"];

		int strengthen = data.ContainKey("strengthen") ? (int)data["strengthen"] : 0;
		int rate = hero.hero_data.strengthen_exp_rate;
		int grade = hero.hero_data.grade;
		hero.UpgradeLevelInfo.mCurrStrengthenLevel = strengthen;
		// The previous level's threshold becomes the start of the strengthen bar and the current
		// level's threshold its end. At strengthen 0 the start is 0, and a missing strengthen_exp
		// puts the hero at the start.
		hero.UpgradeLevelInfo.mPreStrengthenExp = strengthen <= 0 ? 0 : GameData.Instance.mLevelUpExp.GetStrenthenExp(strengthen - 1, rate, grade);
		hero.UpgradeLevelInfo.mNextStrengthenExp = GameData.Instance.mLevelUpExp.GetStrenthenExp(strengthen, rate, grade);
		hero.UpgradeLevelInfo.mCurrStrengthenExp = data.ContainKey("strengthen_exp") ? (int)data["strengthen_exp"] : hero.UpgradeLevelInfo.mPreStrengthenExp;

		for (int i = 0; i < HERO_SKILL_SLOT_MAX; i++)
		{
			string level_key = GetConcatString("skill_", i + 1, "_level");
			string exp_key = GetConcatString("skill_", i + 1, "_exp");
			// A skill level below 1 is raised to 1, and a missing exp is 0.
			hero.mSkillLevel[i] = data.ContainKey(level_key) ? Mathf.Max(1, (int)data[level_key]) : 1;
			hero.mSkillExp[i] = data.ContainKey(exp_key) ? (int)data[exp_key] : 0;
		}

		if (data.ContainKey("status"))
			hero.hero_status = cHeroInfo.ParseHeroStatus((string)data["status"]);

		// Init runs after the level, strengthen, skill and status fields are set, and before
		// skills, equipment and costume are attached.
		hero.Init();
		hero.skillManager.SetSkill(GameData.Instance.mHeroSkills.Gets(hero.hero_info_no));

		if (data.ContainKey("equips"))
		{
			JsonData equips = data["equips"];
			for (int i = 0; i < equips.Count; i++)
				hero.addEquip(GetEquipInfoWithJson(equips[i]));
		}

		// A costume_info_no of 0 or below leaves the costume alone.
		if (data.ContainKey("costume_info_no") && (int)data["costume_info_no"] > 0)
		{
			int enchant = data.ContainKey("costume_enchant_cnt") ? (int)data["costume_enchant_cnt"] : 0;
			hero.SetCostumeWithStatus((int)data["costume_info_no"], enchant);
		}
	}

	static int[] GetIntArray(JsonData data, string key, int[] default_value)
	{
		// When the key is absent, the given default array itself is returned, not a copy.
		if (!data.ContainKey(key))
			return default_value;
		JsonData list = data[key];
		int[] result = new int[list.Count];
		for (int i = 0; i < result.Length; i++)
			result[i] = (int)list[i];
		return result;
	}

	static int GetInt(JsonData data, string key)
	{
		// A missing key reads as 0.
		return data.ContainKey(key) ? (int)data[key] : 0;
	}

	public static cEquipInfo GetEquipInfoWithJson(JsonData data)
	{
		// equip_info_no and equip_no are required. An unknown equip_info_no gives null.
		DataFormEquip form = GameData.Instance.mEquip.Get((int)data["equip_info_no"]);
		if (form == null)
			return null;

		return new cEquipInfo((int)data["equip_no"], form,
			GetInt(data, "equip_enchant_cnt"), GetInt(data, "equip_bonus_point"),
			GetInt(data, "socket_add_cnt"), GetInt(data, "socket_cnt"),
			GetIntArray(data, "socket_item_info_no", cEquipInfo.INIT_SOCKET_ITEMS),
			GetInt(data, "emperor_socket_add_cnt"), GetInt(data, "emperor_socket_cnt"),
			GetIntArray(data, "emperor_socket_item_info_no", cEquipInfo.INIT_EMPEROR_SOCKET_ITEMS),
			GetIntArray(data, "extra_additive_info_no", cEquipInfo.INIT_EXTRA_ADDITIVE), true);
	}

	/// <summary>
	/// 시뮬레이션 공격측 정보: AddDetailHero / SetSimulateAttackerInfo 가 읽는 모양 그대로.
	/// </summary>
	public static string GetHeroJsonData(List<cHeroInfo> heroes, List<cTalent> talents)
	{
		// The output is {"mercenary_list":[…], "talent_list":[{talent_info_no, count}]}. Each hero
		// uses the keys SyncHero and GetEquipInfoWithJson read.
		JsonWriter w = new JsonWriter();
		w.WriteObjectStart();
		w.WritePropertyName("mercenary_list");
		w.WriteArrayStart();
		for (int i = 0; i < heroes.Count; i++)
		{
			cHeroInfo hero = heroes[i];
			w.WriteObjectStart();
			w.WritePropertyName("mercenary_no"); w.Write(hero.hero_no);
			w.WritePropertyName("mercenary_info_no"); w.Write(hero.hero_info_no);
			w.WritePropertyName("exp"); w.Write(hero.LevelInfo.Exp);
			w.WritePropertyName("limit_break_cnt"); w.Write(hero.LevelInfo.LimitBreakCount);
			w.WritePropertyName("strengthen"); w.Write(hero.UpgradeLevelInfo.mCurrStrengthenLevel);
			w.WritePropertyName("strengthen_exp"); w.Write(hero.UpgradeLevelInfo.mCurrStrengthenExp);
			for (int s = 0; s < HERO_SKILL_SLOT_MAX; s++)
			{
				w.WritePropertyName(GetConcatString("skill_", s + 1, "_level")); w.Write(hero.mSkillLevel[s]);
				w.WritePropertyName(GetConcatString("skill_", s + 1, "_exp")); w.Write(hero.mSkillExp[s]);
			}
			w.WritePropertyName("costume_info_no"); w.Write(hero.CostumeInfo.costume_info_no);
			w.WritePropertyName("costume_enchant_cnt"); w.Write(hero.CostumeInfo.enchant_cnt);
			// slot_no is the 0–4 slot from the hero's grid position, or −1 for a cell that is not
			// a slot.
			w.WritePropertyName("slot_no"); w.Write(GetHeroPositionBySequence(hero.position.x, hero.position.y));
			w.WritePropertyName("is_leader"); w.Write(hero.IsLeader ? 1 : 0);
			w.WritePropertyName("equips");
			w.WriteArrayStart();
			// Equipment is written as weapon, armour, accessory. Null pieces are left out, so the
			// array can hold fewer than three.
			WriteEquip(w, hero.getWeapon());
			WriteEquip(w, hero.getArmor());
			WriteEquip(w, hero.GetAccessory());
			w.WriteArrayEnd();
			w.WriteObjectEnd();
		}
		w.WriteArrayEnd();

		w.WritePropertyName("talent_list");
		w.WriteArrayStart();
		for (int i = 0; i < talents.Count; i++)
		{
			w.WriteObjectStart();
			w.WritePropertyName("talent_info_no"); w.Write(talents[i].TalentInfoNo);
			w.WritePropertyName("count"); w.Write(talents[i].CurrentPoint);
			w.WriteObjectEnd();
		}
		w.WriteArrayEnd();
		w.WriteObjectEnd();
		return w.ToString();
	}

	static void WriteEquip(JsonWriter w, cEquipInfo equip)
	{
		if (equip == null)
			return;
		w.WriteObjectStart();
		w.WritePropertyName("equip_no"); w.Write(equip.mEquipNo);
		w.WritePropertyName("equip_info_no"); w.Write(equip.form.mEquipInfoNo);
		w.WritePropertyName("equip_enchant_cnt"); w.Write(equip.mEnchant);
		w.WritePropertyName("equip_bonus_point"); w.Write(equip.mBonusEnchantPoint);
		w.WritePropertyName("socket_add_cnt"); w.Write(equip.mSocketAddedCount);
		w.WritePropertyName("socket_cnt"); w.Write(equip.mSocketItemCnt);
		WriteIntArray(w, "socket_item_info_no", equip.mSocketItemInfoNo);
		w.WritePropertyName("emperor_socket_add_cnt"); w.Write(equip.nEmperorSocketAddeddCount);
		w.WritePropertyName("emperor_socket_cnt"); w.Write(equip.nEmperorSocketCnt);
		WriteIntArray(w, "emperor_socket_item_info_no", equip.nEmperorSocketItemInfoNo);
		WriteIntArray(w, "extra_additive_info_no", equip.ExtraAddtiveInfoNo);
		w.WriteObjectEnd();
	}

	static void WriteIntArray(JsonWriter w, string key, int[] values)
	{
		// A null array omits the key entirely, so GetIntArray falls back to its default on read.
		if (values == null)
			return;
		w.WritePropertyName(key);
		w.WriteArrayStart();
		for (int i = 0; i < values.Length; i++)
			w.Write(values[i]);
		w.WriteArrayEnd();
	}

	// 최대 레벨에 도달한 영웅 번호 목록
	public static void SetMaxLevelHeroInfoNoList(JsonData data)
	{
		if (data == null || !data.ContainKey("max_level_mercenary_info_no_list"))
			return;
		JsonData list = data["max_level_mercenary_info_no_list"];
		for (int i = 0; i < list.Count; i++)
			GlobalData.Instance.UserInfo.AddMaxHeroInfoNo((int)list[i]);
	}

	// MetaData.mHeroMaxLevelRewardInfo 를 채운다 (보여준 쪽에서 비움)
	public static void SetHeroMaxLevelRewardInfoList(JsonData data)
	{
		if (data == null || !data.ContainKey("max_level_reward_list"))
			return;
		JsonData list = data["max_level_reward_list"];
		for (int i = 0; i < list.Count; i++)
		{
			// Each entry is appended rather than replacing the list, and its hero_info_no is also
			// recorded as a max-level hero.
			MetaData.HeroMaxLevelRewardInfo info = new MetaData.HeroMaxLevelRewardInfo();
			info.Build(list[i]);
			MetaData.mHeroMaxLevelRewardInfo.Add(info);
			GlobalData.Instance.UserInfo.AddMaxHeroInfoNo(info.hero_info_no);
		}
	}
	#endregion
}
