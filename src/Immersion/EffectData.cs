/*
 * Abstract base for effect payloads; defaultAffect holds a callback.
 */
namespace Immersion
{
	public abstract class EffectData
	{ 
		public VoidFunc defaultAffect;
	}
}
