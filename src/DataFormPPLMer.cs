/*
 * Record keyed by merInfoNo with a nick string plus hunt, gacha and evo ints.
 */
using UnityEngine;

public class DataFormPPLMer : IDataForm
{
	public int merInfoNo;
	public string nick;
	public int hunt;
	public int gacha;
	public int evo;
}
