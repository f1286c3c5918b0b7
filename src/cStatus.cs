/// <summary>
/// Holds one set of hero stats as plain fields with get/set properties, plus an AGGRO grid and a
/// provoke value. The constructor and Init assign the same defaults: zeros and a newly allocated
/// grid sized by LocalDefine.BattlePositionSize. A change to either one must therefore be mirrored
/// in the other. Only ProvokeValue constrains its input.
/// </summary>
public class cStatus
{
	// 変更するステータス項目
	private int hp;      //ＨＰ
	private float hp_rate;  // HP割合
	private int sp;      //ＳＰ
	private int str;     //ちから
	private int def;     //みのまもり
	private int intel;   //かしこさ
	private int dex;     //きようさ
	private int spd;     //すばやさ
	private int counter;  // 反撃 Nodeにて仕様変更して使用していない項目 引き続きステータスを変化させる場合は使用できます
	
	public bool isCounter;	// 反撃発生済み Nodeにて仕様変更して使用していない項目 引き続きステータスを変化させる場合は使用できます
	
	private float double_atk_rate;  // 2回攻撃発生率
	private float sp_rate;  // SP割合

	public int[,] AGGRO;	// 敵味方ごとに対するアグロ
	private int mProvokeValue;		//Provoke(挑発)の値
	
	public cStatus() {
		hp = 0;
		hp_rate = 0.0f;
		sp = 0;
		str = 0;
		def = 0;
		intel = 0;
		dex = 0;
		spd = 0;
		counter = 0;
		double_atk_rate = 0;
		sp_rate = 0;

		// The grid is sized by the battle position dimensions and indexed [x, y]. Init allocates a
		// new array instead of clearing this one, so any reference kept to the old grid stops
		// seeing updates.
		AGGRO = new int[LocalDefine.BattlePositionSize.x, LocalDefine.BattlePositionSize.y];
		// Assigned through the property, so the clamp applies here as well.
		ProvokeValue = 0;
	}
	
	// StatusClearActionからしか呼ばれていないので気をつけて使うこと
	// インスタンスを生成せずvirtualを呼べないので子クラスのInitも呼んで欲しい
	public virtual void Init() {
		hp = 0;
		hp_rate = 0.0f;
		sp = 0;
		str = 0;
		def = 0;
		intel = 0;
		dex = 0;
		spd = 0;
		counter = 0;
		double_atk_rate = 0;
		sp_rate = 0;

		AGGRO = new int[LocalDefine.BattlePositionSize.x, LocalDefine.BattlePositionSize.y];
		ProvokeValue = 0;
	}
	
	// HP最大値 
	public int HP {
		get {
			return hp;
		}
		set {
			hp = value;
		}
	}
	
	public float HP_RATE {
		get {
			return hp_rate;
		}
		set {
			hp_rate = value;
		}
	}
	
	public int SP {
		get {
			return sp;
		}
		set {
			sp = value;
		}
	}
	
	public int STR {
		get {
			return str;
		}
		set {
			str = value;
		}
	}
	
	public int DEF {
		get {
			return def;
		}
		set {
			def = value;
		}
	}
	
	public int INT {
		get {
			return intel;
		}
		set {
			intel = value;
		}
	}
	
	public int DEX {
		get {
			return dex;
		}
		set {
			dex = value;
		}
	}
	
	public int SPD {
		get {
			return spd;
		}
		set {
			spd = value;
		}
	}
	
	public int COUNTER {
		get {
			return counter;
		}
		set {
			counter = value;
		}
	}
	
	public float DOUBLE_ATK_RATE {
		get {
			return double_atk_rate;
		}
		set {
			double_atk_rate = value;
		}
	}
	
	public float SP_RATE {
		get {
			return sp_rate;
		}
		set {
			sp_rate = value;
		}
	}
	
	/// <summary>
	/// 挑発値。
	/// </summary>
	public int ProvokeValue
	{
		get { return mProvokeValue; }
		// Clamped to the range 0 to 100 on every write: setting 150 stores 100, and setting -5
		// stores 0.
		set { mProvokeValue = UnityEngine.Mathf.Clamp(value, 0, 100); }
	}
}
