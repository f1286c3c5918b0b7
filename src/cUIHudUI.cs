/*
 * Shows a floating combat number, or a single text sprite for critical, evade or counter, and
 * keeps it over a world point as seen by the HUD camera. A caller sets the anchor with SetPosition
 * and fills the object with SetData or one of the SetDataFor* methods. Each of these hides all
 * parts, resets HudParent and records the mode in mType. Run then stops any running tweens,
 * restores alpha and starts the animation for that mode. iTween calls back into the string-named
 * update methods to move, fade, count and scale HudParent, and DestroyAtTime finally calls
 * Complete on the attached cPoolObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class cUIHudUI : MonoBehaviour
{
	/// <summary>
	/// Chooses the animation in Run: Text is the damage or heal number path, and the other three
	/// scale in a text sprite.
	/// </summary>
	public enum EType
	{
		Text,
		Critical,
		Evade,
		Counter,
	}

	public Transform HudParent;
		
	public GameObject NumberParent;
	public tk2dImageFont Number;
	
	public GameObject TextParent;
	public tk2dBaseSprite Text;

	public GameObject OverkillParent;
	public UILabel Overkill;
	
	private cHeroInfo	mAttacker;
	private cHeroInfo	mTarget;
	/// <summary>
	/// Signed amount: values above zero are shown as heals, and zero or below as hits. mAbsDamage
	/// holds the magnitude.
	/// </summary>
	private int			mDamage;
	private bool		mIsCritical;
	private int			mAbsDamage;
	private int			mOverkillDamage;
	
	private bool					mIsBattleTypeAnimation;
	private cBattleType.ERelation	mRelation;
	/// <summary>
	/// The first number shown while a relation animation plays. The Text animation then counts it
	/// toward mAbsDamage.
	/// </summary>
	private int						mRelationDamage;
	
	/// <summary>
	/// World-space anchor that Billboard projects every frame. Until SetPosition is called it stays
	/// at the world origin.
	/// </summary>
	private Vector3 mPosition;
	private EType mType;
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	private void LateUpdate()
	{
		// Re-anchoring every frame keeps the number pinned to its world point while the battle
		// camera moves.
		Billboard();
	}
	
	/// <summary>
	/// Can be run from the inspector context menu. It turns HudParent to face the way the world
	/// camera faces, and does nothing when there is no camera.
	/// </summary>
	[ContextMenu("Execute")]
	private void Look()
	{
		if ( cBattleView.CurrentCamera == null )
		{
			return;
		}

		HudParent.transform.rotation = cBattleView.CurrentCamera.transform.rotation;
	}
	
	public void SetPosition(Vector3 pos)
	{
		this.mPosition = pos;
	}

	private void SetScale(float scale)
	{
		// Scales both containers together. HudParent has its own scale, reset in the SetData
		// methods and animated by ScaleUpdate.
		this.NumberParent.transform.localScale = new Vector3(scale, scale, scale);	
		this.TextParent.transform.localScale = new Vector3(scale, scale, scale);	
	}

	/// <summary>
	/// SetBattleTypeAnimation must run before SetHud, because SetHud prints mRelationDamage, which
	/// is computed there.
	/// </summary>
	public void SetData(cHeroInfo attacker, cHeroInfo target, int damage, bool isCri, int overkill_damage)
	{
		// reset
		this.HudParent.localPosition = Vector3.zero;
		this.HudParent.transform.localScale = Vector3.one;

		this.NumberParent.SetActive(false);
		this.TextParent.SetActive(false);
		this.OverkillParent.SetActive(false);

		this.mType = EType.Text;	
		
		// set value
		this.mAttacker		= attacker;
		this.mTarget		= target;
		this.mDamage 		= damage;	
		// The critical flag is dropped for heals: damage 120 with isCri true stores false, while
		// damage -120 keeps true.
		this.mIsCritical	= mDamage > 0 ? false : isCri;
		this.mAbsDamage		= Mathf.Abs(mDamage);
		this.mOverkillDamage= overkill_damage;
		
		this.SetBattleTypeAnimation();
		
		this.SetHud();
		
		// set animation //
		// 공격 받았을때 스케일을 키울 것.
		this.SetScale(1.5f);
		

	}
	
	public void SetDataForCritical()
	{
		// reset
		this.HudParent.localPosition = Vector3.zero;
		this.HudParent.transform.localScale = Vector3.one;

		this.NumberParent.SetActive(false);
		this.TextParent.SetActive(false);
		this.OverkillParent.SetActive(false);

		this.mType = EType.Critical;		
		
		this.MakeCriticalHud();
		this.SetScale(1.7f);
	}
	
	public void SetDataForEvade()
	{
		// reset
		this.HudParent.localPosition = Vector3.zero;
		this.HudParent.transform.localScale = Vector3.one;

		this.NumberParent.SetActive(false);
		this.TextParent.SetActive(false);
		this.OverkillParent.SetActive(false);

		this.mType = EType.Evade;		
		
		this.MakeEvadeHud();
		this.SetScale(1.5f);
	}
	
	public void SetDataForCounter()
	{
		// reset
		this.HudParent.localPosition = Vector3.zero;
		this.HudParent.transform.localScale = Vector3.one;

		this.NumberParent.SetActive(false);
		this.TextParent.SetActive(false);
		this.OverkillParent.SetActive(false);

		this.mType = EType.Counter;		
		
		this.MakeCounterHud();
		this.SetScale(1.5f);
	}
	
	/// <summary>
	/// The relation animation runs only when there is an attacker and the amount is negative.
	/// Example: abs 151 against Weak starts at 302, and against Strong starts at (int)75.5 = 75.
	/// Heals and hits with no attacker show the plain magnitude.
	/// </summary>
	private void SetBattleTypeAnimation()
	{
		mIsBattleTypeAnimation = false;
		
		if ( this.mAttacker != null && mDamage < 0 )
		{
			this.mIsBattleTypeAnimation = true;
			this.mRelation = cBattleType.GetType(this.mAttacker, this.mTarget);
			
			if ( this.mRelation == cBattleType.ERelation.Weak )
		 	{
				this.mRelationDamage = (int)(this.mAbsDamage * 2.0f);
			}
			else if ( this.mRelation == cBattleType.ERelation.Strong )
			{
				this.mRelationDamage = (int)(this.mAbsDamage * 0.5f);
			}
			else
			{
				this.mRelationDamage = this.mAbsDamage;
			}
		}
		else
		{
			this.mRelationDamage = this.mAbsDamage;
		}
	}
	
	/// <summary>
	/// Shrinks numbers longer than four characters and never enlarges short ones. Length 4 gives
	/// 1.0, 5 gives 0.8, and 8 gives 0.5.
	/// </summary>
	private float GetScaleRatio(int length)
	{
		int MAX_LENGTH = 4;
		return Mathf.Min(1.0f, (float)MAX_LENGTH / (float)length);
	}
	
	/// <summary>
	/// Heals use the green font at 0.7 size, hits without an attacker use the fire font at 0.7, and
	/// other hits use full size. Example: "12345" at full size gives 112 * 0.8 = 89.6.
	/// </summary>
	public void SetHud()
	{
		float scale = 112.0f;
		
		bool isHeal = this.mDamage > 0;
		bool isTrial = this.mAttacker == null;
		if ( isHeal )
		{
			this.NumberParent.SetActive(true);
			this.Number.SpriteSetName = "cs_ingame_number_green_";
			this.Number.Number = this.mRelationDamage.ToString();
			float ratio = this.GetScaleRatio(this.Number.Number.Length);
			this.Number.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f) * scale * ratio;
			this.Number.SpaceX = 0f;
		}
		else if ( isTrial )
		{
			this.NumberParent.SetActive(true);
			this.Number.SpriteSetName = "cs_ingame_number_fire_";
			this.Number.Number = this.mRelationDamage.ToString();
			float ratio = this.GetScaleRatio(this.Number.Number.Length);
			this.Number.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f) * scale * ratio;
			this.Number.SpaceX = 0f;
		}
		else
		{
			this.NumberParent.SetActive(true);
			this.Number.SpriteSetName = "cs_ingame_number_fire_";
			this.Number.Number = this.mRelationDamage.ToString();
			float ratio = this.GetScaleRatio(this.Number.Number.Length);
			this.Number.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f) * scale * ratio;
			this.Number.SpaceX = 0f;
			
			// The overkill label appears only on the attacker branch and only for a positive
			// overkill.
			if ( this.mOverkillDamage > 0 )
			{
				this.OverkillParent.SetActive(true);
				this.Overkill.text = string.Format("(+{0} over!!!)", this.mOverkillDamage);
			}
		}
	}
	
	private void MakeCriticalHud()
	{
		this.TextParent.SetActive(true);
		this.Text.SetSprite("cs_ingame_font_criti");
	}
	
	private void MakeEvadeHud()
	{
		this.TextParent.SetActive(true);
		this.Text.SetSprite("cs_ingame_font_evasion");
	}
	
	private void MakeCounterHud()
	{
		this.TextParent.SetActive(true);
		this.Text.SetSprite("cs_ingame_font_counterattack");
	}
	
	public void Run()
	{
		float scale = 0.8f;
		// The root is reset to 0.8 on every run, so a reused object does not keep an earlier
		// scale.
		this.transform.localScale = new Vector3(scale, scale, scale);
		
		// Coroutines cannot start on an inactive object, so the object is completed at once
		// instead of being animated.
		if ( this.gameObject.activeInHierarchy == false )
		{
			this.GetComponent<cPoolObject>().Complete();
			return;
		}
		
		this.Billboard();
		
		// Stops tweens left from an earlier use, so they do not stack on the new ones.
		iTween.Stop(this.gameObject);
		iTween.Stop(this.Text.gameObject);
		iTween.Stop(this.Number.gameObject);
		
		
		this.AlphaUpdate(1.0f);
		
		switch ( this.mType )
		{
		case EType.Text:
			this.TextAnimation();
			break;
			
		case EType.Critical:
			this.CriticalAnimation();
			break;
			
		case EType.Evade:
			this.EvadeAnimation();
			break;

		case EType.Counter:
			this.CounterAnimation();
			break;
		}
	}
	
	/// <summary>
	/// Rise height is 100 times the container's y scale; with 1.5 from SetData that is 150. In the
	/// plain case the object rises over 0.8s, the fade starts at 0.2 + 0.4 = 0.6s and lasts 0.8s,
	/// and Complete is called at 1.4s.
	/// </summary>
	private void TextAnimation()
	{
		float onceTotal	= 0.8f;
		float onceDelay = 0.2f;
		
		float position_y_value =  100.0f * this.NumberParent.transform.localScale.y;
		
		if ( this.mIsBattleTypeAnimation == false )
		{
			// position update
			iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", position_y_value, "time", onceTotal, "onupdate", "MoveCompletePositionYUpdate", "ignoretimescale", false));
			
			// alpha update
			iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "delay", onceDelay + onceTotal * 0.5f, "time", onceTotal, "onupdate", "AlphaUpdate", "ignoretimescale", false));
			
			// destroy at time.
			this.DestroyAtTime(onceTotal + onceDelay + onceTotal * 0.5f);

		}
		else
		{
			// damage update
			if ( this.mRelation == cBattleType.ERelation.Weak )
			{
				// Counts down from the doubled value to the real one over 0.4s after a 0.2s delay.
				// It sinks instead of rising and shrinks HudParent to 0.75. The fade starts at
				// 1.0s.
				iTween.ValueTo(gameObject, iTween.Hash("from", this.mRelationDamage, "to", this.mAbsDamage, "delay", onceDelay, "time", onceTotal * 0.5f, "onupdate", "DamageUpdate", "ignoretimescale", false));
				
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", -position_y_value, "time", onceTotal, "onupdate", "MoveCompletePositionYUpdate", "ignoretimescale", false));
				iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0.75f, "delay", onceDelay, "time", onceTotal*0.5f, "onupdate", "ScaleUpdate", "ignoretimescale", false));
				iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0.0f, "delay", onceDelay + onceTotal, "time", onceTotal, "onupdate", "AlphaUpdate", "ignoretimescale", false));
				this.DestroyAtTime(onceTotal + onceDelay + onceTotal * 0.5f);
			}
			else if ( this.mRelation == cBattleType.ERelation.Strong )
			{
				// The mirror of the Weak case: it counts up from the halved value, rises, and
				// grows HudParent to 1.75.
				iTween.ValueTo(gameObject, iTween.Hash("from", this.mRelationDamage, "to", this.mAbsDamage, "delay", onceDelay, "time", onceTotal * 0.5f, "onupdate", "DamageUpdate", "ignoretimescale", false));
				
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", position_y_value, "time", onceTotal, "onupdate", "MoveCompletePositionYUpdate", "ignoretimescale", false));
				iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 1.75f, "delay", onceDelay, "time", onceTotal*0.5f, "onupdate", "ScaleUpdate", "ignoretimescale", false));
				iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0.0f, "delay", onceDelay + onceTotal, "time", onceTotal, "onupdate", "AlphaUpdate", "ignoretimescale", false));
				this.DestroyAtTime(onceTotal + onceDelay + onceTotal * 0.5f);
			}
			else
			{
				// position update
				iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", position_y_value, "time", onceTotal, "onupdate", "MoveCompletePositionYUpdate", "ignoretimescale", false));
			
				// alpha update
				iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "delay", onceDelay + onceTotal * 0.5f, "time", onceTotal, "onupdate", "AlphaUpdate", "ignoretimescale", false));
			
				// destroy at time.
				this.DestroyAtTime(onceTotal + onceDelay + onceTotal * 0.5f);
			}
		}
	}

	private void DamagePositionXUpdate(float v)
	{
		Vector3 position = this.HudParent.transform.localPosition;
		position.x = v;
		this.HudParent.transform.localPosition = position;
	}
	
	/// <summary>
	/// Maps v from 0 to 1 onto an arc: 0 at both ends and a peak of 50 at v = 0.5.
	/// </summary>
	private void DamagePositionYUpdate(float v)
	{
		Vector3 position = this.HudParent.transform.localPosition;
		position.y = 50.0f * Mathf.Sin(Mathf.PI * v);
		this.HudParent.transform.localPosition = position;
	}
	
	private void DamageUpdate(float v)
	{
		// The tweened float is truncated, so 74.9 shows as 74.
		this.Number.Number = ((int)v).ToString();
	}
	
	private void ScaleUpdate(float v)
	{
		this.HudParent.transform.localScale = new Vector3(v, v, v);
	}
		
	/// <summary>
	/// Only the number font fades; the text sprite and the overkill label keep their alpha.
	/// </summary>
	private void AlphaUpdate(float v)
	{
		this.Number.alpha = v;
	}
	
	private void MoveCompletePositionYUpdate(float v)
	{
		Vector3 position = this.HudParent.transform.localPosition;
		position.y = v;
		this.HudParent.transform.localPosition = position;
	}
	
	/// <summary>
	/// iTween calls this on this object after the text sprite has scaled in. The text stays visible
	/// for another 0.5s before Complete is called.
	/// </summary>
	private void BattleTypeAnimationComplete()
	{
		this.DestroyAtTime(0.5f);
	}

	public void DestroyAtTime(float time)
	{
		// The same inactive guard as Run, because StartCoroutine would fail on an inactive object.
		if ( this.gameObject.activeInHierarchy == false )
		{
			this.GetComponent<cPoolObject>().Complete();
			return;
		}
		
		StartCoroutine(_DestroyAtTime(time));
	}

	private IEnumerator _DestroyAtTime(float time)
	{
		yield return new WaitForSeconds(time);
		this.GetComponent<cPoolObject>().Complete();
	}
	
	private void CriticalAnimation()
	{
		// The tween runs on the Text object, so oncompletetarget sends the completion callback
		// back to this component. easeOutBack overshoots the target scale of 100 before settling.
		iTween.ScaleTo(this.Text.gameObject, iTween.Hash("scale", new Vector3(100, 100, 100), "time", 0.3f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "BattleTypeAnimationComplete", "oncompletetarget", this.gameObject));
	}
	
	private void EvadeAnimation()
	{
		iTween.ScaleTo(this.Text.gameObject, iTween.Hash("scale", new Vector3(100, 100, 100), "time", 0.3f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "BattleTypeAnimationComplete", "oncompletetarget", this.gameObject));
	}
	
	private void CounterAnimation()
	{
		iTween.ScaleTo(this.Text.gameObject, iTween.Hash("scale", new Vector3(100, 100, 100), "time", 0.3f, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "BattleTypeAnimationComplete", "oncompletetarget", this.gameObject));
	}

	/// <summary>
	/// Maps the world anchor to the battle camera's viewport, then to a world point of the HUD
	/// camera. The viewport z, which is the distance from the battle camera, is reused as the
	/// distance from the HUD camera. Copying the HUD camera's rotation keeps the number facing it.
	/// </summary>
	private void Billboard()
	{
		cBattleView instance = cBattleView.ViewInstance;
		if ( instance == null )
		{
			return;
		}
		
		Camera	worldCam = cBattleView.CurrentCamera;
		Camera	uiCam = instance.BattleUI.HudUICamera;
		
		Vector3 pos = this.mPosition;
		pos = worldCam.WorldToViewportPoint(pos);
		pos = uiCam.ViewportToWorldPoint(pos);
		transform.position = pos;
		
		transform.rotation = uiCam.transform.rotation;
	}
}
