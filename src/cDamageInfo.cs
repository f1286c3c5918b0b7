// Kinds of damage outcome: how a hit was treated (Common = plain damage, Fake = counts as 0) and the battle texts shown for it.
public class cDamageInfo
{
	public enum EType
	{
		Common = 0,
		Fake,
		Immune,
		Resist,
		Invalidate,
		Defence,
		Decrease,
		Increase,
		IgnoreHeal,
		Absorbe,
		Spirit,
		DoubleAttack,
		DefencePosition,
		AttackPosition,
		Revive,
		LevelUp,
		Death,
	}
}
