/*
 * A fuse mini-game where each slot in positions pairs with a trigger enigma and an off enigma at
 * the same index. Start places fuses on the slots whose trigger enigma is already solved. Then,
 * every frame, Update turns on the trigger enigma of each slot that a fuse sits on and turns the
 * off enigma on for the rest, deleting whichever of the pair is inactive from saved data.
 */
using System;
using UnityEngine;
using System.Linq;

namespace Goetia
{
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
            // fuseIndex advances only when a fuse is placed, while slotIndex follows triggers.
            // Example: with triggers A, B and C and only B and C solved, fuse 0 goes to slot 1 and
            // fuse 1 to slot 2.
            int fuseIndex = 0,slotIndex =0;
            foreach (string str in triggers)
            {      
                if(gdm.Enigmas.Contains(str) && fuseIndex<fusibles.Length)
                {
                    fusibles[fuseIndex].transform.position = new Vector3(positions[slotIndex].transform.position.x, positions[slotIndex].transform.position.y,fusibles[fuseIndex].transform.position.z);
                    fuseIndex++;
                }
                slotIndex++;
            }
        }

        public override void Update()
        {
            base.Update();
            // triggers and triggersOff are indexed by slot, so each needs at least
            // positions.Length entries whose objects are active in the scene for GameObject.Find.
            for (int slotIndex = 0; slotIndex < positions.Length; slotIndex++)
            {
                bool isTriggerOk = false;
                for(int fuseIndex = 0; fuseIndex < fusibles.Length;fuseIndex++)
                {
                    // Only a fuse at exactly the slot's x and y counts; z is ignored.
                    if(fusibles[fuseIndex].transform.position.x==positions[slotIndex].transform.position.x && fusibles[fuseIndex].transform.position.y == positions[slotIndex].transform.position.y)
                    {
                        isTriggerOk = true;
                    }
                }
                if(isTriggerOk == true)
                {
                    GameObject.Find(triggers[slotIndex]).GetComponent<EnigmaComponent>().activTrigg();
                    EnigmaComponent ec = GameObject.Find(triggersOff[slotIndex]).GetComponent<EnigmaComponent>();
                    ec.trigger = false;
                    ec.firstActivation = false;
                    gdm.DeleteEnigma(triggersOff[slotIndex]);
                }
                else
                {
                    EnigmaComponent ec = GameObject.Find(triggers[slotIndex]).GetComponent<EnigmaComponent>();
                    ec.trigger = false;
                    ec.firstActivation = false;
                    gdm.DeleteEnigma(triggers[slotIndex]);
                    GameObject.Find(triggersOff[slotIndex]).GetComponent<EnigmaComponent>().activTrigg();
                    
                }
            }
        }
    }
}
