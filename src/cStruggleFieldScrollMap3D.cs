/*
 * Adds a castle marker set to the field scroll map, which keeps all scrolling.
 */
using UnityEngine;

public class cStruggleFieldScrollMap3D : cFieldScrollMap3D 
{	
	public cFieldCircles Castles;
}
