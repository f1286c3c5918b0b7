/*
 * Draws an immediate-mode test panel on every OnGUI pass. It has Init and Sync buttons, plus two
 * editable product-ID text areas. Each text area is paired with a button that passes its current
 * text to Buy or Consume.
 */
using UnityEngine;


public class SampleCode : MonoBehaviour {

	private string mConsumeProductID = "your product id";
	private string mBuyProductID = "your product id";
	
	void OnGUI() {
	    if (GUI.Button(new Rect(210,100,100,50), "Init")) {
			Init();
		}
		
		if (GUI.Button(new Rect(210,160,100,50), "Sync")) {
			Sync();
		}
		
		// GUI.TextArea returns the possibly edited text on each call. Storing it back keeps the
		// edit across frames, since OnGUI redraws from the field on every pass.
		string tmp = GUI.TextArea(new Rect(100,220,100,50), mBuyProductID);
		if( !tmp.Equals(mBuyProductID) ){
			mBuyProductID = tmp;
		}
		if (GUI.Button(new Rect(210,220,100,50), "Buy")) {
			Buy(mBuyProductID);
		}
		
		tmp = GUI.TextArea(new Rect(100,280,100,50), mConsumeProductID);
		if( !tmp.Equals(mConsumeProductID) ){
			mConsumeProductID = tmp;
		}
		if (GUI.Button(new Rect(210,280,100,50), "Consume")) {
			Consume(mConsumeProductID);
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void Init() {
	}
	
	void Sync() {
	}
	
	void Consume(string productID) {
	}
	
	void Buy(string productID) {
	}
}
