/*
 * Marks an unread book with a particle effect placed at offset, and lets the effect die out once
 * the book's first image code is in the codex. The book must carry an ActionShowImageComponent;
 * otherwise this component logs an error and removes itself. Update starts Fading once, which
 * stops the particle loop and destroys the effect after 5 seconds.
 */
using UnityEngine;
using System.Collections;

namespace Goetia {
    public class BookParticles : MonoBehaviour {

        public GameObject particlesPrefab;
        public Vector3 offset = new Vector3(0, 0.095f, 0);
        private ActionShowImageComponent asic;
        private GameObject particles;
        private bool fading;

        public bool BookRead{
            get{
                // Without the image component the book counts as read, so no particles are
                // created.
                if(asic == null) return true;
                string code = asic.imgName[0];
                return GameSingleton.Instance.GameDataManager.Codex.Contains(code);
            }
        }


        void Start()
        {
            fading = false;
            asic = GetComponent<ActionShowImageComponent>();
            if(asic == null){
                Debug.LogError("No ActionShowImageComponent found on this book: "+gameObject.name);
                Destroy(this);
                return;
            }
            if(!BookRead) CreateParticles();
        }

        void CreateParticles()
        {
            particles = Instantiate(particlesPrefab);
            particles.transform.SetParent(gameObject.transform);
            particles.transform.localPosition = offset;
        }

        void Update()
        {
            if(particles != null && BookRead && !fading)
            {
                StartCoroutine(Fading());
            }
        }

        IEnumerator Fading()
        {
            // Set before the wait, so Update does not start a second fade during the 5 seconds.
            fading = true;
            particles.GetComponent<ParticleSystem>().loop = false;
            yield return new WaitForSeconds(5);
            Destroy(particles);
        }
    }
}
