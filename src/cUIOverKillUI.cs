// "Over kill" label shown when a hit goes past the target's HP; stays a moment, then goes back to its pool.
using UnityEngine;
using System.Collections;

public class cUIOverKillUI : MonoBehaviour
{
	const float SHOW_TIME = 1.2f;

	public UILabel Overkill;

	public void SetData(int overkill_damage)
	{
		Overkill.text = string.Format("(+{0} over!!!)", overkill_damage);

		StopAllCoroutines();
		if (gameObject.activeInHierarchy)
			StartCoroutine(ReturnToPool());
		else
			GetComponent<cPoolObject>().Complete();
	}

	private IEnumerator ReturnToPool()
	{
		yield return new WaitForSeconds(SHOW_TIME);
		GetComponent<cPoolObject>().Complete();
	}
}
