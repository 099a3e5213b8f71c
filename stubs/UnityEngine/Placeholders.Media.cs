// Placeholder until the audio/animation/particles stand-in lands (owner: media helper deletes this file).
namespace UnityEngine
{
	public class AudioSource : Behaviour { }
	public class Animation : Behaviour { }
	public class ParticleSystem : Component { }
	public class ParticleEmitter : Component { }
}
