/*
 * On wake, switches on the plunder lobby and open-eye objects, skipping any left unassigned.
 */
using UnityEngine;

public class cNewLandLobbyTutoCheck : MonoBehaviour
{
	public GameObject PlunderLobbyObject;

	public GameObject OpenEyeObject;

	void Awake()
	{
		if(PlunderLobbyObject != null)
			PlunderLobbyObject.SetActive(true);

		if(OpenEyeObject != null)
			OpenEyeObject.SetActive(true);
    }
}
