/*
 * Switches a field marker between its arrived and not-arrived visuals and shows or hides its
 * number label, skipping any object left unassigned.
 */
using UnityEngine;

public class cField2DCircles : MonoBehaviour 
{
	public GameObject ArrivalObject;
	public GameObject NoArrivalObject;

	public GameObject NumberLabel;
	
	/// <summary>
	/// When both objects are assigned, exactly one of them ends up active.
	/// </summary>
	public void SetArrival(bool bArrival)
	{
		if (bArrival)
		{
			if (ArrivalObject != null)
				ArrivalObject.SetActive(true);
			
			if (NoArrivalObject != null)
				NoArrivalObject.SetActive(false);
		}
		else
		{
			if (ArrivalObject != null)
				ArrivalObject.SetActive(false);
			
			if (NoArrivalObject != null)
				NoArrivalObject.SetActive(true);
		}	
	}

	public void SetActiveNumberLabel(bool is_active)
	{
		if (NumberLabel != null)
			NumberLabel.SetActive(is_active);
	}
}
