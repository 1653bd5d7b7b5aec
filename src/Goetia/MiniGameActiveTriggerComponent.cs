using System;
using UnityEngine;
using System.Linq;

namespace Goetia
{
    /// <summary>
    /// Every frame, each slot in positions turns on triggers[i] when a fuse sits on it, and
    /// triggersOff[i] when none does. triggers and triggersOff need at least positions.Length
    /// entries, and all named objects must be in the scene.
    /// </summary>
    public class MiniGameActiveTriggerComponent : MiniGameComponent
    {
        public string enigmaActive;

        public GameObject[] fusibles;
        public GameObject[] positions;

        public string[] triggers;
        public string[] triggersOff;

        private GameDataManager gdm;

        public override void Start()
        {
            base.Start();
            gdm = GameSingleton.Instance.GameDataManager;
            int cpt = 0,cpt2 =0;
            // Restores the fuses: the k-th solved trigger gets the k-th fuse. If triggers 0 and 2
            // are solved, fuse 0 goes to slot 0 and fuse 1 to slot 2.
            foreach (string str in triggers)
            {      
                if(gdm.Enigmas.Contains(str) && cpt<fusibles.Length)
                {
                    fusibles[cpt].transform.position = new Vector3(positions[cpt2].transform.position.x, positions[cpt2].transform.position.y,fusibles[cpt].transform.position.z);
                    cpt++;
                }
                cpt2++;
            }
        }

        public override void Update()
        {
            base.Update();
            for (int cpt = 0; cpt < positions.Length; cpt++)
            {
                bool isTriggerOk = false;
                for(int cpt2 = 0; cpt2 < fusibles.Length;cpt2++)
                {
                    // Only exact x/y equality counts, so a fuse must have been set to the slot's
                    // coordinates.
                    if(fusibles[cpt2].transform.position.x==positions[cpt].transform.position.x && fusibles[cpt2].transform.position.y == positions[cpt].transform.position.y)
                    {
                        isTriggerOk = true;
                    }
                }
                if(isTriggerOk == true)
                {
                    // Runs every frame, so the on and off enigmas and the saved data are written
                    // again each frame.
                    GameObject.Find(triggers[cpt]).GetComponent<EnigmaComponent>().activTrigg();
                    EnigmaComponent ec = GameObject.Find(triggersOff[cpt]).GetComponent<EnigmaComponent>();
                    ec.trigger = false;
                    ec.firstActivation = false;
                    gdm.DeleteEnigma(triggersOff[cpt]);
                }
                else
                {
                    EnigmaComponent ec = GameObject.Find(triggers[cpt]).GetComponent<EnigmaComponent>();
                    ec.trigger = false;
                    ec.firstActivation = false;
                    gdm.DeleteEnigma(triggers[cpt]);
                    GameObject.Find(triggersOff[cpt]).GetComponent<EnigmaComponent>().activTrigg();
                    
                }
            }
        }
    }
}
