// Row of the AnimationEvent table (DBReaderAnimationEvent).
#region using
using System.Collections;
#endregion

public class DataFormAnimationEvent : IDataForm
{
	public int animation_info_no;
	public string animation_name;
	public float frame;
	public string function;
	// event parameters (name -> value), e.g. "sound" -> clip name
	public Hashtable param = new Hashtable();
}
