// Base of every notification handed by a cSubject to its observers (IObserver.UpdateSubject).
public class cSubjectParam
{
}
