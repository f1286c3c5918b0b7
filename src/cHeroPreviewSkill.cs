/*
 * Holds which of the four preview attacks a playback should show.
 */
using System;

public class cHeroPreviewSkill
{
	public enum EType {
		Normal,
		Critical,
		Skill1,
		Skill2
	}
	
	public EType Type;

	public cHeroPreviewSkill(EType type) {
		Type = type;
	}
}
