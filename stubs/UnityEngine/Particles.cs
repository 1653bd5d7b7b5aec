// Stand-in for Unity's particles: ParticleSystem (Unity 5 properties) and the legacy ParticleEmitter/ParticleRenderer, state only (no simulation).
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float lifetime;
            public float startLifetime;
        }

        // Replaced, never changed in place, so copies made by Instantiate don't share particles.
        Particle[] particles = new Particle[0];

        public float startSpeed = 5f;
        public float startSize = 1f;
        public float startLifetime = 5f;
        public Color startColor = Color.white;
        public float emissionRate = 10f;
        public bool loop = true;
        public int maxParticles = 1000;

        public int particleCount => particles.Length;

        public void Emit(int count)
        {
            int n = Mathf.Min(particles.Length + Mathf.Max(0, count), maxParticles);
            if (n <= particles.Length) return;
            var next = new Particle[n];
            System.Array.Copy(particles, next, particles.Length);
            // Every emitted particle starts at the transform's position and moves along
            // transform.forward at startSpeed, unlike Unity, whose default shape module spreads
            // start positions and directions.
            for (int i = particles.Length; i < n; i++)
                next[i] = new Particle { position = transform.position, velocity = transform.forward * startSpeed, lifetime = startLifetime, startLifetime = startLifetime };
            particles = next;
        }

        public int GetParticles(Particle[] buffer)
        {
            int n = Mathf.Min(buffer.Length, particles.Length);
            System.Array.Copy(particles, buffer, n);
            return n;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            int n = Mathf.Clamp(size, 0, Mathf.Min(buffer.Length, maxParticles));
            var next = new Particle[n];
            System.Array.Copy(buffer, next, n);
            particles = next;
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        internal override string DefaultShader => "Particles/Additive";
    }

    public sealed class ParticleEmitter : Component
    {
        public float minEmission = 10f;
        public float maxEmission = 10f;
    }

    public sealed class ParticleRenderer : Renderer
    {
        internal override string DefaultShader => "Particles/Additive";
    }
}
