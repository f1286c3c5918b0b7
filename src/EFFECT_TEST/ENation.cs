// Language/nation of an exported effect-test file (kr, ch, jp, en).
namespace EFFECT_TEST
{
	public enum ENation
	{
		Korea,
		China,
		Japan,
		English,
	}
}
