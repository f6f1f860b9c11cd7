// Stand-in for the Unity engine (not rebuilt): the host side of the Animator, doing the controller asset's part
// (behaviours on states, default states, clip lengths, moving the state). Only the start and the tests call it.
namespace UnityEngine
{
	public static partial class EngineStandIn
	{
		/// <summary>Puts a behaviour on a state name: it gets OnStateEnter/Update/Exit while the animator is in that state.
		/// Kept through Instantiate; each animator uses its own copy, as with a controller.</summary>
		public static void AttachStateBehaviour(Animator a, string state, StateMachineBehaviour b)
		{
			a.behaviours.Add(new Animator.StateBehaviour { state = state, behaviour = b, owner = a });
		}

		/// <summary>The state a layer starts in (entered at the first animator tick, and again after re-enabling).
		/// Kept through Instantiate, so it can be set on a prefab.</summary>
		public static void SetDefaultState(Animator a, string state, int layer = 0)
		{
			while (a.defaultStates.Count <= layer) a.defaultStates.Add(null);
			a.defaultStates[layer] = state;
		}

		/// <summary>Moves the layer to a state at once, as a controller transition would: OnStateExit of the old state,
		/// then OnStateEnter of the new one.</summary>
		public static void SetAnimatorState(Animator a, string state, int layer = 0)
		{
			a.ChangeState(layer, state, 0f);
		}

		/// <summary>The name of the layer's current state, or null.</summary>
		public static string AnimatorState(Animator a, int layer = 0)
		{
			return a.CurrentState(layer);
		}

		/// <summary>The length the state's clip reports (1 s when not set). Kept through Instantiate.</summary>
		public static void SetClipLength(Animator a, string state, float seconds)
		{
			a.clipLengths.Add(new Animator.ClipLength { state = state, seconds = seconds });
		}
	}
}
