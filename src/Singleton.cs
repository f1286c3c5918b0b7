/*
 * Lazily creates one instance of T per closed generic type, using double-checked locking on a
 * shared lock object so that concurrent first reads build it only once.
 */
using System;
using System.Reflection;

public class Singleton<T> where T : class
{
	private static object _syncobj = new object();
	private static volatile T _instance = null;
	
	//코드를 공유해서 쓰려다보니 이런 구조가 됬습니다.
	public static T Instance
	{
		get
		{
			if( _instance == null )
				CreateInstance();
			
			return _instance;
		}
	}
	
	
	private static void CreateInstance() {
		lock( _syncobj ) {
			if( _instance == null ) {
				Type t = typeof(T);
				ConstructorInfo[] ctors = t.GetConstructors();
				if (ctors.Length > 0) {
					throw new InvalidOperationException(string.Format("{0} has at least one accesible ctor making it impossible to enforce singleton behaviour",t.Name));
				}
				// GetConstructors above lists only public constructors, so T must hide all of
				// them; passing true lets Activator call a non-public parameterless one.
				_instance = (T)Activator.CreateInstance(t,true);
			}
		}
	}
}
