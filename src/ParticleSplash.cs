/*
 * Turns falling drop particles into splashes at a fixed height. Each frame it copies the drop
 * particles, ends every one at or below _SplashPositionY, emits one splash at that drop's x and z
 * on the splash height, then writes the particles back.
 */
using UnityEngine;

public class ParticleSplash : MonoBehaviour {
	
    public ParticleSystem _Drops;
    public ParticleSystem _Splashes;
    public float _SplashPositionY;
   
	
	private ParticleSystem.Particle[] m_Particles;
    private string blabla;
	
	
	// Update is called once per frame
	void Update () {
		
		// The array is rebuilt every frame to match the current particle count.
		m_Particles = new ParticleSystem.Particle[_Drops.particleCount];
		_Drops.GetParticles(m_Particles);
        for(int i = 0; i<m_Particles.Length; i++)
        {
			if(m_Particles[i].position.y <= _SplashPositionY)
			{
				// A remaining lifetime of zero makes SetParticles drop the particle, so each drop
				// splashes only once.
				m_Particles[i].lifetime = 0;
				// The splash system is moved before each Emit(1), so every splash appears under
				// its own drop.
				_Splashes.transform.position = new Vector3(m_Particles[i].position.x, _SplashPositionY, m_Particles[i].position.z);
				_Splashes.Emit(1);
			}
        }
        _Drops.SetParticles(m_Particles, m_Particles.Length);
	}
}
