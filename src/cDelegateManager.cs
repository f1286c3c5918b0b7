// Named callbacks that one part of the game registers and another part runs later by name.
using System.Collections.Generic;

public class cDelegateManager
{
	public delegate void DelegateFunc(params object[] param);

	private static cDelegateManager gInstance;

	private Dictionary<string, DelegateFunc> mDelegates = new Dictionary<string, DelegateFunc>();

	public static cDelegateManager Instance
	{
		get
		{
			if (gInstance == null)
			{
				gInstance = new cDelegateManager();
			}
			return gInstance;
		}
	}

	/// <summary>
	/// A name holds one callback; registering it again replaces the old one.
	/// </summary>
	public void AddDelegate(string key, DelegateFunc func)
	{
		mDelegates[key] = func;
	}

	public bool IsContainDelegate(string key)
	{
		return mDelegates.ContainsKey(key);
	}

	public void ClearDelegate(string key)
	{
		mDelegates.Remove(key);
	}

	/// <summary>
	/// is_remove drops the callback before it runs, so it fires once and may register a new one.
	/// </summary>
	public void RunDelegate(string key, bool is_remove = true, params object[] param)
	{
		DelegateFunc func;
		if (!mDelegates.TryGetValue(key, out func))
		{
			return;
		}

		if (is_remove)
		{
			mDelegates.Remove(key);
		}

		if (func != null)
		{
			func(param);
		}
	}
}
