// Notice that a stage event effect (by ID) was destroyed.
public class cStageEventEffectDestroy : cSubjectParam
{
	public int EffectID;

	public cStageEventEffectDestroy(int effect_i_d)
	{
		EffectID = effect_i_d;
	}
}
