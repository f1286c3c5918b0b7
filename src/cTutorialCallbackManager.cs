/*
 * Maps a tutorial number to the array of step callbacks used by the tutorial UI. GetCallbacks asks
 * the private switch for a handler object matching the number, then returns that handler's
 * delegate array. Numbers with no handler produce null rather than an empty array.
 * RestoreCallbackList is a static list shared by the whole program; this file only creates it.
 */
using System.Collections.Generic;

public class cTutorialCallbackManager
{
	/// <summary>
	/// Static, so one list lives for the whole run and is shared by every caller.
	/// </summary>
	public static List<cUITutorial.TutorialRestoreCallbackDelegate> RestoreCallbackList = new List<cUITutorial.TutorialRestoreCallbackDelegate>();

	/// <summary>
	/// Callers must check for null, since an unlisted tutorial number yields null here, not an
	/// empty array.
	/// </summary>
	public static cUITutorial.TutorialCallbackDelegate[] GetCallbacks(int tutorial_no)
	{
		TutoCallbackBase tutoCallback = GetCallback(tutorial_no);

		if (tutoCallback == null)
			return null;

		return tutoCallback.GetCallback();
	}

	/// <summary>
	/// Every call builds a new handler, so nothing is reused from an earlier lookup. For example,
	/// 11602 gives a TutoCallback11602, whose array holds only LobbyZoomOut, while 11404 gives two
	/// battlefield callbacks. Any number without a case, including zero or negatives, falls through
	/// to null.
	/// </summary>
	static TutoCallbackBase GetCallback(int tutorial_no)
	{
		// The switch matches by value, so case order has no effect, and 10504 is found even though
		// it sits after 10605.
		switch (tutorial_no)
		{
			case   101: return new TutoCallback101();
			case  1031: return new TutoCallback1031();
			case 10101: return new TutoCallback10101();
			case 10103: return new TutoCallback10103();
			case 10202: return new TutoCallback10202();
			case 10205: return new TutoCallback10205();
			case 10213: return new TutoCallback10213();
			case 10215: return new TutoCallback10215();
			case 10216: return new TutoCallback10216();
			case 10223: return new TutoCallback10223();
			case 10301: return new TutoCallback10301();
			case 10305: return new TutoCallback10305();
			case 10307: return new TutoCallback10307();
			case 10309: return new TutoCallback10309();
			case 10402: return new TutoCallback10402();
			case 10404: return new TutoCallback10404();
			case 10411: return new TutoCallback10411();
			case 10413: return new TutoCallback10413();
			case 10416: return new TutoCallback10416();
			case 10417: return new TutoCallback10417();
			case 10603: return new TutoCallback10603();
			case 10605: return new TutoCallback10605();
			case 10504: return new TutoCallback10504();
			case 10612: return new TutoCallback10612();
			case 10615: return new TutoCallback10615();
			case 10623: return new TutoCallback10623();
			case 10626: return new TutoCallback10626();
			case 10628: return new TutoCallback10628();
			case 10629: return new TutoCallback10629();
			case 10633: return new TutoCallback10633();
			case 10704: return new TutoCallback10704();
			case 10801: return new TutoCallback10801();
			case 10804: return new TutoCallback10804();
			case 10806: return new TutoCallback10806();
			case 10807: return new TutoCallback10807();
			case 10809: return new TutoCallback10809();
			case 10812: return new TutoCallback10812();
			case 10823: return new TutoCallback10823();
			case 10904: return new TutoCallback10904();
			case 11004: return new TutoCallback11004();
			case 11102: return new TutoCallback11102();
			case 11111: return new TutoCallback11111();
			case 11123: return new TutoCallback11123();
			case 11204: return new TutoCallback11204();
			case 11303: return new TutoCallback11303();
			case 11404: return new TutoCallback11404();
			case 11513: return new TutoCallback11513();
			case 11602: return new TutoCallback11602();
			case 11613: return new TutoCallback11613();
		}

		return null;
	}
}
