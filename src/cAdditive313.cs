using UnityEngine;

/// <summary>
/// When additive 77 or 76 is added to the receiver, shortens that additive's Turn by Value percent,
/// rounding down.
/// </summary>
public class cAdditive313 : cAdditiveAdditiveAdd {

	public cAdditive313() {

	}

	protected override bool run(cHeroInfo hero, cAdditiveBase additive) {
		if(AdditiveReceiver != hero) {
			return false;
		}

		int[] aAdditive = new int[] {
			77, 76
		};

		for(int i = 0; i < aAdditive.Length; i++) {
			if(additive.AdditiveNo == aAdditive[i]) {
				// For example, Turn 3 with Value 50 gives 1.5, floored to 1. Value 100 would give
				// 0, which is clamped to 1.
				additive.Turn = Mathf.Max(1, Mathf.FloorToInt(additive.Turn - (additive.Turn * (this.Value * 0.01f))));
				return true;
			}
		}

		return false;
	}
}
