/*
 * Acts as a symbol button in the writer puzzle. Hovering previews Symbole at 0.5 opacity in the
 * paper's current slot, and clicking places it at full opacity and moves to the next slot. The
 * rotation or scale comes from RotationButtonComponent's current index. The pressed sprite changes
 * back after 0.2 s.
 */
using UnityEngine;

namespace Goetia
{
    public class WriterButtonComponent : ButtonComponent
    {
        public Sprite Symbole;
        public SymbolController paper;
        public RotationButtonComponent button;

        protected float timerPress;

        public virtual void Update()
        {
            // Checked before the timer advances, so the pressed sprite changes back on the first
            // frame after timerPress reaches 0.2 s.
            if (timerPress >= 0.2F)
                unCheck();
            if (isOn)
                timerPress += Time.deltaTime;
        }

        void OnMouseDown()
        {
            this.buttonPress();
        }

        void OnMouseOver()
        {
            // rotateWithScale selects the Vector2 overload, which scales the symbol, instead of
            // the angle overload.
            if (button.rotateWithScale == true)
                paper.changeCurrentSymbols(Symbole, 0.5f, button.rotationsScale[button.idxRotation], false);
            else
                paper.changeCurrentSymbols(Symbole, 0.5f, button.rotations[button.idxRotation], false);

        }
        void OnMouseExit()
        {
            // Clears the preview by writing a null sprite at alpha 0 into the current slot. After
            // a click the slot has already moved on, so the placed symbol stays.
            paper.changeCurrentSymbols(null, 0.0f, 0.0f, false);
        }

        public void buttonPress()
        {
            // A click while the button is still shown as pressed places nothing, but the sound
            // still plays.
            if (!isOn)
            {
                if (spriteOn != null)
                    this.GetComponent<SpriteRenderer>().sprite = spriteOn;
                if (button.rotateWithScale == true)
                    paper.changeCurrentSymbols(Symbole, 1.0f, button.rotationsScale[button.idxRotation], true);
                else
                    paper.changeCurrentSymbols(Symbole, 1.0f, button.rotations[button.idxRotation], true);

                
                isOn = true;
                this.timerPress = 0.0f;
            }
            if (audioSource != null)
            {
                audioSource.Play();
            }
        }

        public void unCheck()
        {
            if (spriteOff != null)
                this.GetComponent<SpriteRenderer>().sprite = spriteOff;
            isOn = false;
        }
    }
}
