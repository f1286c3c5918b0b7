/*
 * Lists the attached Animation's state names at start, and Play (also a context-menu item) plays
 * the clip named PlayAnimationName, looping or once according to Loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class cActorAnimationPlayer : MonoBehaviour {

	public string PlayAnimationName;
	public bool Loop;

	public List<string> AnimationNames;

	// Use this for initialization
	void Start () {
		if (AnimationNames == null)
			AnimationNames = new List<string>();

		AnimationNames.Clear();

		foreach(AnimationState state in GetComponent<Animation>())
		{
			AnimationNames.Add(state.name);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	[ContextMenu("Play")]
	public void Play()
	{
		// An unknown clip name does nothing, and the wrap mode is set before Play so that it
		// applies to this play.
		if (GetComponent<Animation>().GetClip(PlayAnimationName) != null)
		{
			GetComponent<Animation>().wrapMode = (Loop) ? WrapMode.Loop : WrapMode.Once;
			GetComponent<Animation>().Play(PlayAnimationName);
		}

	}
}
