// Controller of the effect-performance dev scene: the battle view its preview attacks (cBattleCommandEffectPerformance) play on.
using UnityEngine;

public class cEffectPerformanceController : MonoBehaviour
{
	public cBattleView View;
}
