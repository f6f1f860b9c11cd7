// Stand-in for the Spine runtime (not rebuilt): a skeleton's animation tracks, held as names; nothing is posed or drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	/// <summary>Raised when an entry starts or ends on a track.</summary>
	public delegate void StartEndDelegate(AnimationState state, int trackIndex);

	/// <summary>Raised when a non-looping entry has played once.</summary>
	public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

	/// <summary>An animation of the skeleton, known here by its name only.</summary>
	public class Animation
	{
		public string Name { get; }

		public Animation(string name)
		{
			Name = name;
		}
	}

	/// <summary>One animation placed on a track by SetAnimation.</summary>
	public class TrackEntry
	{
		public Animation Animation { get; }
		public bool Loop { get; }
		public event CompleteDelegate Complete;

		internal readonly int setFrame;
		internal bool done;

		internal TrackEntry(string animationName, bool loop)
		{
			Animation = new Animation(animationName);
			Loop = loop;
			setFrame = Time.frameCount;
		}

		internal void RaiseComplete(AnimationState state, int trackIndex)
		{
			Complete?.Invoke(state, trackIndex, 1);
		}
	}

	/// <summary>
	/// The tracks of one skeleton. SetAnimation ends the track's previous entry and starts the new one
	/// at once; a non-looping entry completes on a later frame (see Update), a looping one never does.
	/// </summary>
	public class AnimationState
	{
		public event StartEndDelegate Start;
		public event StartEndDelegate End;

		private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			if (tracks.TryGetValue(trackIndex, out TrackEntry old) && !old.done)
			{
				old.done = true;
				End?.Invoke(this, trackIndex);
			}
			TrackEntry entry = new TrackEntry(animationName, loop);
			tracks[trackIndex] = entry;
			Start?.Invoke(this, trackIndex);
			return entry;
		}

		internal TrackEntry Current(int trackIndex)
		{
			tracks.TryGetValue(trackIndex, out TrackEntry entry);
			return entry;
		}

		/// <summary>
		/// Called by SkeletonAnimation once a frame while it advances: every non-looping entry set on an
		/// earlier frame completes, raising its Complete and then End. It stays on its track (the last
		/// pose is held) until replaced.
		/// </summary>
		internal void Update()
		{
			foreach (KeyValuePair<int, TrackEntry> track in new List<KeyValuePair<int, TrackEntry>>(tracks))
			{
				TrackEntry entry = track.Value;
				if (entry.Loop || entry.done || entry.setFrame >= Time.frameCount)
				{
					continue;
				}
				entry.done = true;
				entry.RaiseComplete(this, track.Key);
				End?.Invoke(this, track.Key);
			}
		}
	}

	/// <summary>The skeleton's pose settings that the game sets.</summary>
	public class Skeleton
	{
		public bool FlipX;
	}
}
