/*
 * Holds a single public skinned mesh renderer field and has no behaviour.
 */
using UnityEngine;

public class cLobbyFlag : MonoBehaviour {
    
	public SkinnedMeshRenderer mSymbolRenderer;

}
