// Stand-in for the Spine runtime's data and state types: keeps values; reads no skeleton files and plays nothing.
using System.Collections.Generic;

namespace Spine
{
	public class AnimationState
	{
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		public event EventDelegate Event;
		public event CompleteDelegate Complete;
	}

	public class Event
	{
		public EventData Data;
	}

	public class EventData
	{
		public string name;
	}

	public class SkeletonData
	{
		public ExposedList<Animation> animations = new ExposedList<Animation>();
	}

	public class Animation
	{
		public float duration;
	}

	public class ExposedList<T>
	{
		public T[] Items = new T[0];
	}
}

namespace Spine.Unity
{
	public class SkeletonDataAsset
	{
		public SkeletonData skeletonData;

		public SkeletonData GetSkeletonData(bool quiet)
		{
			return skeletonData;
		}
	}
}
