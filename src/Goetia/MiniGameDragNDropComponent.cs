/*
 * Runs a drag-and-drop puzzle. Every frame it recomputes isOk from the isOk flags on the pieces,
 * read from DragNDropComponent or SacristieBookComponent. Once the puzzle is solved it marks
 * ActionStartMiniGame.miniGameOk and quits if quitWhenOk is set. If the enigma was already
 * triggered when Start runs, the pieces are snapped into place.
 */
using UnityEngine;

namespace Goetia
{
    public class MiniGameDragNDropComponent : MiniGameComponent
    {

        public bool quitWhenOk = false;
        public bool isSacristie = false; //seulement pour le minigame de la sacristie
        public bool isCabinet = false; //Seulement pour le minigame du cabinet

        // Use this for initialization
        public override void Start()
        {
            base.Start();
            // An enigma that was solved before puts the pieces straight into their correct spots.
            if (enigma.GetComponent<EnigmaComponent>().trigger)
            {
                SetToCorrectPosition();
            }
        }

        // Update is called once per frame
        public override void Update()
        {
            base.Update();
            // After isOk turns true SetOk is no longer called, so the solved state is kept even if
            // a piece moves later.
            if (!isOk)
                SetOk();
            else
            {
                enigma.GetComponent<ActionStartMiniGame>().miniGameOk = true;
                if (quitWhenOk)
                    quit();
            }
        }

        private void SetOk()
        {
            // Starts by assuming the puzzle is solved; the first piece that fails the check clears
            // isOk and ends the loop.
            isOk = true;
            // The loop stops at Length - 1, so the last entry in elements is never checked.
            for (int i = 0; i < elements.Length - 1; i++)
            {
                // Gestion Livres Minigame Sacristie
                if (isSacristie)
                {
                    SacristieBookComponent sacristieBookComponent = elements[i].GetComponent<SacristieBookComponent>();
                    if (sacristieBookComponent != null)
                    {
                        if (!sacristieBookComponent.isOk)
                        {
                            isOk = false;
                            break;
                        }
                    }
                }
                // This if/else is separate from the isSacristie block above: with isSacristie set
                // and isCabinet clear, the else branch also checks any DragNDropComponent on the
                // same element.
                if (isCabinet)
                {
                    // Get the script !
                    DragNDropComponent dragNDropComponent = elements[i].GetComponent<DragNDropComponent>();
                    if (dragNDropComponent != null)
                    {
                        // If the back is not correct
                        if (!dragNDropComponent.isOk && i <= 2 || dragNDropComponent.isOk && i > 2)
                        {
                            isOk = false;
                            break;
                        }
                    }
                }
                else
                {
                    DragNDropComponent dragNDropComponent = elements[i].GetComponent<DragNDropComponent>();
                    if (dragNDropComponent != null)
                    {
                        if (!dragNDropComponent.isOk)
                        {
                            isOk = false;
                            break;
                        }
                    }
                }
            }
        }

        private void SetToCorrectPosition()
        {
            // Setting isOk here means Update skips SetOk and reports success on the next frame.
            isOk = true;
            // Like SetOk, this loop skips the last element, and it moves only pieces that are not
            // already in place.
            for (int i = 0; i < elements.Length - 1; i++)
            {
                // Gestion Livres Minigame Sacristie
                if (isSacristie)
                {
                    SacristieBookComponent sacristieBookComponent = elements[i].GetComponent<SacristieBookComponent>();
                    if (sacristieBookComponent != null)
                    {
                        if (!sacristieBookComponent.isOk)
                        {
                            sacristieBookComponent.setToCorrectPosition();
                        }
                    }
                }
                else
                {
                    DragNDropComponent dragNDropComponent = elements[i].GetComponent<DragNDropComponent>();
                    if (dragNDropComponent != null)
                    {
                        if (!dragNDropComponent.isOk)
                        {
                            dragNDropComponent.setToCorrectPosition();
                        }
                    }
                }
            }
        }
    }
}
