/*
 * Moves particles in reaction to the player each frame. The abstract base copies every live
 * particle of this object's ParticleSystem into a fresh array, lets the subclass edit velocities
 * in UpdateParticles, and writes the array back. The dust and water subclasses apply the same
 * rule, using only x and y: particles near the player take a push from the player's motion, moving
 * ones slow down and drift downward, and resting ones get a small upward start.
 */
using UnityEngine;

namespace Goetia
{
	public abstract class ParticlesMouvementComponent : MonoBehaviour
	{
		protected ParticleSystem ps;
		protected ParticleSystem.Particle[] Particles;
		protected GhostieComponent player;
		public float velocityDamping = 0.995f;
		public float particleGravity = 0.001f;

		protected virtual void Start()
		{
			player = GameObject.FindGameObjectWithTag("Player")
				.GetComponent<GhostieComponent>();
			ps = GetComponent<ParticleSystem>();
		}

		protected virtual void Update()
		{
			// Reallocated every frame at the current particle count, since that count changes as
			// particles spawn and die.
			Particles = new ParticleSystem.Particle[ps.particleCount];
			ps.GetParticles(Particles);
			UpdateParticles();
			ps.SetParticles(Particles, ps.particleCount);
		}

		protected abstract void UpdateParticles();
	}

	public class DustParticlesMovement : ParticlesMouvementComponent
	{
		protected override void Start()
		{
			base.Start();
		}

		protected override void Update()
		{
			base.Update();
		}

		protected override void UpdateParticles()
		{
			var posPlayerV2 = new Vector2(player.transform.position.x, player.transform.position.y);

			for (int i = 0, len = Particles.Length; i < len; i++)
			{
				var p = Particles[i];
				var posPartV2 = new Vector2(p.position.x, p.position.y);

				var dist = (posPartV2 - posPlayerV2).magnitude;

				Vector2 vel = p.velocity;

				if (dist < 0.3f)
				{
					// Within 0.3 units the push grows as the particle gets closer: at distance
					// 0.25 the factor is min(0, 0.5) = 0, giving a multiplier of 1; at 0.1 it is
					// -1, giving 2; at 0 it is -2, giving 3.
					float distFactor = Mathf.Min(0f, (dist - 0.2f) / 0.1f);
					vel = (Vector2)(player.LastMove - player.transform.position) * 0.5f * (1f - distFactor);
				}
				else if (p.velocity != Vector3.zero)
				{
					vel *= velocityDamping;
					vel.y -= particleGravity * Random.value * 2f;
				}
				else
				{
					vel.y = particleGravity;
				}

				p.velocity = vel;
				Particles[i] = p;
			}
		}
	}

	public class WaterParticlesMovement : ParticlesMouvementComponent
	{
		protected override void Start()
		{
			base.Start();
		}

		protected override void Update()
		{
			base.Update();
		}

		protected override void UpdateParticles()
		{
			var posPlayerV2 = new Vector2(player.transform.position.x, player.transform.position.y);

			for (int i = 0, len = Particles.Length; i < len; i++)
			{
				var p = Particles[i];
				var posPartV2 = new Vector2(p.position.x, p.position.y);

				var dist = (posPartV2 - posPlayerV2).magnitude;

				Vector2 vel = p.velocity;

				if (dist < 0.3f)
				{
					float distFactor = Mathf.Min(0f, (dist - 0.2f) / 0.1f);
					vel = (Vector2)(player.LastMove - player.transform.position) * 0.5f * (1f - distFactor);
				}
				else if (p.velocity != Vector3.zero)
				{
					vel *= velocityDamping;
					vel.y -= particleGravity * Random.value * 2f;
				}
				else
				{
					vel.y = particleGravity;
				}

				p.velocity = vel;
				Particles[i] = p;
			}
		}
	}
}
