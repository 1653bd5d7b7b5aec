/*
 * Ends the light motes and fades the foreground fog once the named enigma appears in the save
 * data's completed enigmas. If it is already there at load, the fog is cleared and the object
 * destroyed at once. Otherwise, Update stops emission on the first frame it sees the enigma and
 * then fades the fog out.
 */
using UnityEngine;

namespace Goetia
{
    /*
     * Script which disturbuted the light emission of the particulars light mote when the 
     * emission enigma has been completed
     */
    public class stopEmissionWhenEnigmaOk : MonoBehaviour
    {
        public ParticleSystem system;
        public string enigma;
        public SpriteRenderer fogForeground;

        private GameDataManager gdm;

        private bool fade;

        // Use this for initialization
        void Start()
        {
            this.gdm = GameSingleton.Instance.GameDataManager;
            if (this.gdm.Enigmas.Contains(this.enigma))
            {
                this.fogForeground.color = Color.clear;
                Destroy(this.gameObject);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Turning loop off makes this block run only once.
            if (this.system.loop == true && this.gdm.Enigmas.Contains(this.enigma))
            {
                this.system.loop = false;
                this.system.emissionRate = 0.0f;

                ParticleSystem.Particle[] particles = new ParticleSystem.Particle[this.system.particleCount];
                this.system.GetParticles(particles);
                for (int i = 0; i < particles.Length; i++)
                {
                    // Dividing by 1.5 shortens each live particle; for example, 3 seconds becomes
                    // 2.
                    particles[i].lifetime = particles[i].lifetime / 1.5f;
                }
                this.system.SetParticles(particles, this.system.particleCount);
                this.fade = true;
            }

            if (this.fade)
            {
                Color c = this.fogForeground.color;
                // The fog fades from full alpha in about one second, and the component disables
                // itself once alpha drops below 0.
                c.a -= Time.deltaTime;
                this.fogForeground.color = c;

                if (c.a < 0)
                {
                    this.enabled = false;
                }
            }
        }
    }
}
