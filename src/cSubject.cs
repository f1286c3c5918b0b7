// Observer subject: keeps the attached observers and hands each notification to all of them.
using System.Collections.Generic;

public class cSubject
{
	private List<IObserver> mObserverList = new List<IObserver>();

	public void Attach(IObserver observer)
	{
		if (mObserverList.Contains(observer) == false)
			mObserverList.Add(observer);
	}

	public void Deatch(IObserver observer)
	{
		mObserverList.Remove(observer);
	}

	public void Clear()
	{
		mObserverList.Clear();
	}

	public void Notify(cSubjectParam param)
	{
		// 통지 중에 Attach/Deatch 되어도 되도록 복사본을 돈다.
		IObserver[] observers = mObserverList.ToArray();
		for (int i = 0; i < observers.Length; i++)
			observers[i].UpdateSubject(param);
	}
}
