using UnityEngine;

public class cUISkillName : MonoBehaviour {

	public UILabel SkillName;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Show( string skillName )
	{
		SkillName.text = skillName;
	}
}
