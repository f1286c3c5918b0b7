/*
 * Abstract base for a centred battle text. Show activates the object, calls the subclass's Init,
 * and starts a coroutine. The coroutine locks cBattleTimer's speed, forces Time.timeScale to 1,
 * runs AnimationStart and waits. It then hides the object, unlocks and reapplies
 * cBattleTimer.Speed, and calls the optional callback.
 */
using System.Collections;
using UnityEngine;

public abstract class cUICenterText : MonoBehaviour
{
	public delegate void AnimationFinishDelegate();
	public abstract void Init();
	public abstract IEnumerator AnimationStart();

	void Start()
	{
	}
	
	void Update()
	{
	}

	public void Show(float wait_time, AnimationFinishDelegate finish_callback = null)
	{
		this.gameObject.SetActive (true);
		this.Init();
		StartCoroutine(this.startAnim(wait_time, finish_callback));
	}
	
	private IEnumerator startAnim(float wait_time, AnimationFinishDelegate finish_callback)
	{
		int prev_speed_index = cBattleTimer.Speed;

		cBattleTimer.LockSpeed = true;
		Time.timeScale = 1f;

		yield return StartCoroutine(this.AnimationStart());

		yield return new WaitForSeconds(wait_time);

		this.gameObject.SetActive(false);

		cBattleTimer.LockSpeed = false;
		cBattleTimer.SetSpeedOnly(cBattleTimer.Speed);

		if(finish_callback != null)
			finish_callback();
	}

	protected void TweenerDisable(GameObject obj)
	{
		UITweener[] tween_groups = obj.GetComponents<UITweener>();
		
		for (int i = 0; i < tween_groups.Length; i++)
		{
			// Only the tweeners on obj itself are destroyed, not those on its children.
			DestroyImmediate(tween_groups[i]);
		}
	}
}
