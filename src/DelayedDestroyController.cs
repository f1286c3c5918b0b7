/// <summary>
/// Delayed destroy controller.
/// 自殺する前の処理待機専用
/// jマネージャ序盤に一緒？に殺してると気づいたので一人で死ぬ
/// </summary>
using UnityEngine;
using System.Collections;

public class DelayedDestroyController : MonoBehaviour
{
	/// <summary>
	/// Seconds to wait before the object destroys itself; the value is read once when the wait
	/// starts, so later changes don't affect that wait.
	/// </summary>
	public	float	destroyDelay = 2.5f;

    protected  IEnumerator DelayedDestroy()
    {
		yield return new WaitForSeconds(destroyDelay);
		
        // Destroys the whole GameObject, children included, not just this component.
        Destroy(this.gameObject);
    }
	
	private void Start()
    {
		StartCoroutine( DelayedDestroy() );
	}
}
