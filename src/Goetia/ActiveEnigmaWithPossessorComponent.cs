using UnityEngine;

namespace Goetia
{

    /// <summary>
    /// Triggers an enigma once a named object is possessed. It first forces the possessor out
    /// unless dontUnpossess is set.
    /// </summary>
    public class ActiveEnigmaWithPossessorComponent : MonoBehaviour
    {

        public string enigmaName;

        public string objectToPossess;
        private bool unpossess;

        public bool dontUnpossess;

        void Update()
        {

            GameObject objPossess = GameObject.Find(objectToPossess);
            if (objPossess != null)
            {
                PosessibleComponent objPosessible = objPossess.GetComponent<PosessibleComponent>();

                if (objPosessible != null && objPosessible.Possessor != null && !dontUnpossess)
                {
                    // RemovePossessor is ignored while the possess animation plays: wait for its end.
                    if (!unpossess && !objPosessible.animPossess)
                    {
                        // The enigma fires on a later frame, once the possessor is gone.
                        objPosessible.RemovePossessor();
                        unpossess = true;
                    }
                }
                else
                {
                    // With dontUnpossess this calls activTrigg every frame while the object is
                    // possessed; activTrigg ignores repeats once trigger is set.
                    if (unpossess || (dontUnpossess && objPosessible != null && objPosessible.Possessor != null))
                    {
                        GameObject.Find(enigmaName).GetComponent<EnigmaComponent>().activTrigg();
                        unpossess = false;
                    }
                }
            }

        }
    }

}
