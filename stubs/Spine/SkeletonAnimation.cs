// Stand-in for the Spine runtime (not rebuilt): the SkeletonAnimation component, in the global namespace so that it resolves with and without `using Spine.Unity;`.
using UnityEngine;

/// <summary>
/// A Spine skeleton on a GameObject. It holds its animation state and advances it in its own Update
/// (so only while enabled and active, and not while timeScale or Time.timeScale is 0).
/// </summary>
public class SkeletonAnimation : MonoBehaviour
{
	public float timeScale = 1;

	/// <summary>Whether an animation set through AnimationName loops.</summary>
	public bool loop;

	public Spine.AnimationState state { get; private set; } = new Spine.AnimationState();
	public Spine.Skeleton skeleton { get; private set; } = new Spine.Skeleton();

	/// <summary>The animation on track 0; setting it plays that animation with <see cref="loop"/>.</summary>
	public string AnimationName
	{
		get
		{
			Spine.TrackEntry entry = state.Current(0);
			return entry == null ? null : entry.Animation.Name;
		}
		set
		{
			state.SetAnimation(0, value, loop);
		}
	}

	/// <summary>Rebuilds the skeleton and its state: tracks and handlers on the old state are dropped.</summary>
	public void Reset()
	{
		state = new Spine.AnimationState();
		skeleton = new Spine.Skeleton();
	}

	private void Update()
	{
		if (Time.deltaTime * timeScale > 0)
		{
			state.Update();
		}
	}
}

namespace Spine.Unity
{
	// `using Spine.Unity;` in the callers needs the namespace to exist; nothing in it is called.
	internal static class SpineUnityNamespace
	{
	}
}
