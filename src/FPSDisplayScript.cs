/*
 * A singleton MonoBehaviour that lives on a GameObject named "FPSDisplay" and holds frame-rate,
 * version and memory values for display. Instance finds that object, or creates it with the
 * component attached. Awake keeps the object alive across scene loads, and OnApplicationQuit
 * destroys the component and clears the cached reference. Start fills in the version label, the
 * interval timer, the pixel draw rectangle and the device memory total.
 */
using UnityEngine;


public class FPSDisplayScript : MonoBehaviour {
    
	public float UpdateInterval = 0.5f;	
	public string mVersion;
	
	float accum=0; // FPS accumulated over the interval
	int frames=0; // Frames drawn over the interval
	float timeLeft;
	Rect mDrawRect;
	public float fps=0.0f;
	public Rect mRect = new Rect( 0, 0.95f, 20, 20);	
	public bool m_bGreenColor = true;
	
	bool mIsSetStyle=false;
	
	public long compareMemory;
	public long availMemory;
	public long currentMemory;
	public long deviceMaxMemory;

	public GUIStyle textStyle;
	
	private static FPSDisplayScript _instance;
	
	public static FPSDisplayScript Instance
	{
		get
		{
			// If an "FPSDisplay" object already exists without this component, GetComponent
			// returns null, so the lookup runs again on the next access.
			if(_instance == null)
			{
				GameObject go = GameObject.Find("FPSDisplay");
				
				if(go == null)
				{
					go = new GameObject("FPSDisplay");
					
					_instance = go.AddComponent<FPSDisplayScript>();				
				}
				else{
					_instance = go.GetComponent<FPSDisplayScript>();
				}
			}
			
			return _instance;
		}		
	}
	
	void OnApplicationQuit()
	{
		if(_instance != null)
		{
			Destroy(_instance);
		}
		
		_instance=null;
				
		GameObject go = GameObject.Find("FPSDisplay");
		if(go!=null)
		{
			FPSDisplayScript script = go.GetComponent<FPSDisplayScript>();
			if(script!=null)
			{
				Destroy(script);
			}
		}
	}

	// Use this for initialization
	void Awake () 
	{
        DontDestroyOnLoad(this);		
	}
	
	void Start()
	{
		mVersion =  string.Format( "{0} build{1}", 
									GlobalData.Version, 
									GlobalData.Build );				
		timeLeft = UpdateInterval;	
		
		
		// Only x and y are screen fractions, while width and height stay in pixels; for example, y
		// = 0.95 on a 1080-pixel-high screen gives 1026.
		mDrawRect = new Rect( mRect.x * Screen.width, mRect.y * Screen.height, mRect.width, mRect.height);
					
		// Integer division by 1048576 drops the remainder, so 3,000,000 becomes 2.
		deviceMaxMemory= Native.GetTotalMemory()/1048576;

	}
	

}
