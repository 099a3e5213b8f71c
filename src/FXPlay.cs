/*
 * Each of six methods emits one random-size burst from the emitter at a fixed index, FxPlay1 using
 * index 0 through FxPlay6 using index 5.
 */
using UnityEngine;

public class FXPlay : MonoBehaviour 
{
	public ParticleEmitter [] _ParticleEmitter;
	 
	void FxPlay1()
	{
		// Skips an index the array doesn't reach or an unassigned emitter. The count is a random
		// float between the emitter's min and max emission, truncated, so min 2 and max 5 can give
		// 4.9, which emits 4.
		if(_ParticleEmitter.Length > 0 && _ParticleEmitter[0])
			_ParticleEmitter[0].Emit((int)Random.Range(_ParticleEmitter[0].minEmission, _ParticleEmitter[0].maxEmission));
	}
	void FxPlay2()
	{
		if(_ParticleEmitter.Length > 1 && _ParticleEmitter[1])
			_ParticleEmitter[1].Emit((int)Random.Range(_ParticleEmitter[1].minEmission, _ParticleEmitter[1].maxEmission));
	}
	void FxPlay3()
	{
		if(_ParticleEmitter.Length > 2 && _ParticleEmitter[2])
			_ParticleEmitter[2].Emit((int)Random.Range(_ParticleEmitter[2].minEmission, _ParticleEmitter[2].maxEmission));
	}
	void FxPlay4()
	{
		if(_ParticleEmitter.Length > 3 && _ParticleEmitter[3])
			_ParticleEmitter[3].Emit((int)Random.Range(_ParticleEmitter[3].minEmission, _ParticleEmitter[3].maxEmission));
	}
	void FxPlay5()
	{
		if(_ParticleEmitter.Length > 4 && _ParticleEmitter[4])
			_ParticleEmitter[4].Emit((int)Random.Range(_ParticleEmitter[4].minEmission, _ParticleEmitter[4].maxEmission));
	}
	void FxPlay6()
	{
		if(_ParticleEmitter.Length > 5 && _ParticleEmitter[5])
			_ParticleEmitter[5].Emit((int)Random.Range(_ParticleEmitter[5].minEmission, _ParticleEmitter[5].maxEmission));
	}
}
