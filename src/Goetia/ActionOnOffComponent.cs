/*
 * A switch: doIt sends codeId to the named component the same way ActionGlowComponent does, fires
 * doit_event and plays the sound. It starts no fade; instead it swaps the sprite between spriteOn
 * and spriteOff, and any other sprite becomes spriteOn.
 */
using UnityEngine;

namespace Goetia
{
    public class ActionOnOffComponent : ActionGlowComponent
    {
        public Sprite spriteOn;
        public Sprite spriteOff;

        public override void doIt()
        {
            GameObject.Find(gameObjectToCall).GetComponent(classToCall).SendMessage(functionToCall, codeId);
            doit_event.Invoke();

            playSound();

            if (sprite != null)
            {
                if (sprite.sprite == spriteOn)
                {
                    sprite.sprite = spriteOff;
                }
                else
                {
                    sprite.sprite = spriteOn;
                }
            }
        }
    }
}
