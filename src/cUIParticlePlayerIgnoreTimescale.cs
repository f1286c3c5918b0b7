/*
 * Advances child particle systems by unscaled frame time in each Update, so they keep playing when
 * the time scale is zero. Nothing runs until SetData has gathered the systems.
 */
using UnityEngine;

public class cUIParticlePlayerIgnoreTimescale : MonoBehaviour {
	
	private ParticleSystem[] mParticles;

	public void SetData(GameObject obj)
	{
		// Inactive children are gathered as well; UpdateParticles only steps those active in the
		// hierarchy.
		mParticles = gameObject.GetComponentsInChildren<ParticleSystem>(true);
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateParticles();
	}
	
	private void UpdateParticles()
	{
		if (mParticles == null)
			return;
		for (int i = 0; i < mParticles.Length; ++i)
		{
			if (mParticles[i].gameObject.activeInHierarchy)
				mParticles[i].Simulate(Time.unscaledDeltaTime, false, false);
		}
	}
}
