// Stand-in for the skeletal-animation plug-in's animation state (Spine.AnimationState, TrackEntry, Animation).
// Animations are not played: SetAnimation records the current animation of a track, and its Complete
// callback fires on the first Update after the animation's duration has passed. Without skeleton data
// every animation lasts 0 s, so Complete fires on the next frame (once; a looping entry stays current).
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		public string Name { get; private set; }

		public float Duration { get; private set; }

		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}
	}

	public class TrackEntry
	{
		internal bool _completed;

		public int TrackIndex { get; internal set; }

		public Animation Animation { get; internal set; }

		public bool Loop { get; set; }

		public float TrackTime { get; set; }

		public event AnimationState.TrackEntryDelegate Complete;

		internal void OnComplete()
		{
			_completed = true;
			Complete?.Invoke(this);
		}
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);

		private readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName, 0f), Loop = loop };
			_tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry entry;
			return _tracks.TryGetValue(trackIndex, out entry) ? entry : null;
		}

		public void Update(float delta)
		{
			foreach (TrackEntry entry in new List<TrackEntry>(_tracks.Values))
			{
				entry.TrackTime += delta;
				if (!entry._completed && entry.TrackTime >= entry.Animation.Duration)
				{
					entry.OnComplete();
				}
			}
		}
	}
}
