using UnityEngine;

/// <summary>
/// When one of the eight listed additives is added to the receiver, shortens its Turn by Value
/// percent. The list includes the tick-damage additives 305 to 308.
/// </summary>
public class cAdditive314 : cAdditiveAdditiveAdd {

	public cAdditive314() {

	}

	protected override bool run(cHeroInfo hero, cAdditiveBase additive) {
		if(AdditiveReceiver != hero) {
			return false;
		}

		int[] aAdditive = new int[] {
			80, 73, 83, 74,
			305, 306, 307, 308
		};

		for(int i = 0; i < aAdditive.Length; i++) {
			if(additive.AdditiveNo == aAdditive[i]) {
				// For example, Turn 4 with Value 25 gives 3. The minimum is 1.
				additive.Turn = Mathf.Max(1, Mathf.FloorToInt(additive.Turn - (additive.Turn * (this.Value * 0.01f))));
				return true;
			}
		}

		return false;
	}
}
