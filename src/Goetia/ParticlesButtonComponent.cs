/*
 * Shows or hides the particles of the given object by setting its legacy ParticleEmitter's minimum
 * and maximum emission to 5 or to 0.
 */
using UnityEngine;

namespace Goetia
{
	public class ParticlesButtonComponent : MonoBehaviour
	{
		public GameObject particles;
		public void revealParticles()
		{
			ParticleEmitter emitter = particles.GetComponent<ParticleEmitter>();
			emitter.maxEmission = 5;
			emitter.minEmission = 5;
		}

		public void hideParticles()
		{
			ParticleEmitter emitter = particles.GetComponent<ParticleEmitter>();
			emitter.maxEmission = 0;
			emitter.minEmission = 0;
		}
	}
}
