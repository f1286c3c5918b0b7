// Floating battle number or label (damage, critical, evade, counter) over a hero: rises and fades, then goes back to its pool.
using UnityEngine;
using System.Collections;

public class cUINewHudUI : MonoBehaviour
{
	public enum EHudType
	{
		Normal,			// 데미지 숫자
		Critical,		// 크리티컬 데미지 숫자
		Text_Evade,		// "회피"
		Text_Counter,	// "반격"
		Text_Critical,	// "크리티컬"
	}

	const float SHOW_TIME	= 1.0f;		// 떠오르며 사라지는 시간
	const float RISE		= 100.0f;
	const float STACK_GAP	= 50.0f;	// 같은 순간 여러 개가 겹치지 않도록 dead_index 마다 올린다

	public Transform	HudParent;
	public UILabel		Number;
	public GameObject	TextParent;
	public UISprite		Text;

	private Vector3		mPosition;
	private float		mBaseY;

	public void SetPosition(Vector3 pos)
	{
		mPosition = pos;
	}

	public void SetData(cHeroInfo attacker, cHeroInfo target, EHudType type, long value, int dead_index)
	{
		bool is_number = type == EHudType.Normal || type == EHudType.Critical;
		Number.gameObject.SetActive(is_number);
		TextParent.SetActive(!is_number);

		if (is_number)
		{
			Number.text = System.Math.Abs(value).ToString();
			// 회복은 초록, 크리티컬은 노랑
			Number.color = value > 0 ? new Color(0f, 1f, 0f) : (type == EHudType.Critical ? new Color(1f, 0.92f, 0.016f) : Color.white);
		}
		else
		{
			switch (type)
			{
				case EHudType.Text_Evade:		Text.spriteName = "cs_ingame_font_evasion";			break;
				case EHudType.Text_Counter:		Text.spriteName = "cs_ingame_font_counterattack";	break;
				case EHudType.Text_Critical:	Text.spriteName = "cs_ingame_font_criti";			break;
			}
		}

		mBaseY = dead_index * STACK_GAP;
		HudParent.localPosition = new Vector3(0f, mBaseY, 0f);
		HudParent.localScale = type == EHudType.Critical ? Vector3.one * 1.7f : Vector3.one * 1.5f;

		StopAllCoroutines();
		if (gameObject.activeInHierarchy)
			StartCoroutine(Play());
		else
			GetComponent<cPoolObject>().Complete();
	}

	private IEnumerator Play()
	{
		float elapsed = 0f;
		while (elapsed < SHOW_TIME)
		{
			float t = elapsed / SHOW_TIME;
			HudParent.localPosition = new Vector3(0f, mBaseY + RISE * t, 0f);
			// 절반이 지나면 흐려진다
			float alpha = Mathf.Clamp01(2f - 2f * t);
			Number.alpha = alpha;
			Text.alpha = alpha;
			yield return null;
			elapsed += Time.deltaTime;
		}
		GetComponent<cPoolObject>().Complete();
	}

	private void LateUpdate()
	{
		transform.position = mPosition;
		if (cBattleView.CurrentCamera != null)
			HudParent.rotation = cBattleView.CurrentCamera.transform.rotation;
	}
}
