/*
 * Once the enigma is recorded, swaps the images of the linked ActionShowImageComponent for
 * imgToChange, keeps the old list and stops that component adding the new images to the codex.
 * Start handles an enigma already solved on load, and Update catches one solved later.
 * AddPreviousPageToCodex then adds the old images to the codex.
 */
using UnityEngine;

namespace Goetia {
    public class ChangeSpriteToDisplayActionComponent : MonoBehaviour {
        public string enigma;
        public string[] imgToChange;

        private string[] previousImages;

        /// <summary>
        /// Guards the swap so it happens once and previousImages keeps the original list rather
        /// than imgToChange.
        /// </summary>
        private bool imagesHasChanged;

        public ActionShowImageComponent asic;

        private void Start() {
            if (GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigma)) {
                previousImages = asic.imgName;
                asic.imgName = imgToChange;
                asic.dontAddThisToTheCodex = true;
                imagesHasChanged = true;
            }
        }


        private void Update() {
            if(!imagesHasChanged && GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigma)) {
                previousImages = asic.imgName;
                asic.imgName = imgToChange;
                asic.dontAddThisToTheCodex = true;
                imagesHasChanged = true;
            }   
        }

        public void AddPreviousPageToCodex() {
            if (GameSingleton.Instance.GameDataManager.Enigmas.Contains(enigma)) {
                GameSingleton.Instance.GameDataManager.UpdateCodex(previousImages);
            }
        }
    }
}
