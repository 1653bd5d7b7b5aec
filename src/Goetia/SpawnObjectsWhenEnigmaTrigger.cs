/*
 * Spawns a set of prefabs once every enigma in enigmas is recorded in the game data, and records
 * the spawned objects there. Update checks the enigmas every frame. It instantiates each prefab
 * whose name is neither saved as existing nor present in the scene, and can move the player into
 * one of the new objects and possess it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Goetia {
    public class SpawnObjectsWhenEnigmaTrigger : MonoBehaviour {

        public GameObject[] prefabs;
        public Vector3[] positions;

        public int launchPossesObjectAtIndex = -1;
        public string[] enigmas;

        public bool UseGameObjectPositions;

        public bool swapSortingLayer;

        GameSingleton gs;
        // Use this for initialization
        void Start() {
            gs = GameSingleton.Instance;
        }

        // Update is called once per frame
        void Update() {

            // An empty enigmas array counts as all solved.
            bool allEnigmaTrigger = true;
            foreach( string enigma in enigmas ) {
                if (!gs.GameDataManager.Enigmas.Contains(enigma))
                {
                    allEnigmaTrigger = false;
                }
            }

            if (allEnigmaTrigger) {
                int i = 0;
                List<BaseObjectData> objectList = new List<BaseObjectData>();

                foreach(GameObject go in prefabs) {
                    // Matching on the prefab name, which the clone is given below, stops later
                    // frames from spawning the same object again.
                    if (!gs.GameDataManager.ObjectExist(go.name) && GameObject.Find(go.name) == null) {
                        GameObject tempGameObject = Instantiate(go);

                        if(swapSortingLayer){
                            tempGameObject.GetComponent<ChangeSpriteSortingLayer>().SwapSortingLayer();
                        }

                        if (!UseGameObjectPositions) {
                            // i counts every prefab, spawned or skipped, so positions[i] stays
                            // paired with prefabs[i].
                            tempGameObject.transform.position = positions[i];
                        } else {
                            tempGameObject.transform.position = transform.position;
                        }

                        tempGameObject.name = go.name;

                        objectList.Add(gs.GoetiaComponentToData(tempGameObject.GetComponent<GoetiaComponent>()));

                        if (launchPossesObjectAtIndex == i) {
                            GameObject player = GameObject.FindWithTag("Player");
                            PossessorComponent pc = player.GetComponent<PossessorComponent>();

                            player.transform.position = tempGameObject.transform.position;

					        // If something is already possessed, it is released, the new object is
					        // possessed directly and the index is cleared; otherwise the regular
					        // RunPosses path is used.
					        if (pc.Possessed != null) {
						        pc.Possessed.directUnpossess();
                                tempGameObject.GetComponent<PosessibleComponent>().Possessor = pc;
                                tempGameObject.GetComponent<PosessibleComponent>().directPossess();
                                launchPossesObjectAtIndex = -1;
                            } else {
                                tempGameObject.GetComponent<PosessibleComponent>().RunPosses();
                            }
                        }
                    }
                    i++;
                }

                // Called on every frame the enigmas are solved, even with an empty list.
                gs.GameDataManager.UpdateObjects(objectList);
            }
        }
    }
}
