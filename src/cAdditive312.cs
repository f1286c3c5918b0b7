using UnityEngine;

/// <summary>
/// When additive 81, 82 or 75 is added to the receiver, shortens its Turn by Value percent,
/// rounding down.
/// </summary>
public class cAdditive312 : cAdditiveAdditiveAdd {

	public cAdditive312() {

	}

	protected override bool run(cHeroInfo hero, cAdditiveBase additive) {
		if(AdditiveReceiver != hero) {
			return false;
		}

		int[] aAdditive = new int[] {
			81, 82, 75
		};

		for(int i = 0; i < aAdditive.Length; i++) {
			if(additive.AdditiveNo == aAdditive[i]) {
				// For example, Turn 5 with Value 30 gives 3.5, floored to 3. The result never
				// drops below 1.
				additive.Turn = Mathf.Max(1, Mathf.FloorToInt(additive.Turn - (additive.Turn * (this.Value * 0.01f))));
				return true;
			}
		}

		return false;
	}
}
