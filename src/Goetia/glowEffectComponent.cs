/*
 * Fades in a glow sprite as the player comes within 2 units, while the parent object is
 * possessible and its possession is not disabled; otherwise the glow alpha is set to 0. The parent
 * must carry both GoetiaComponent and PosessibleComponent.
 */
using UnityEngine;

namespace Goetia
{
    /*
     * Add a glow effect on a gameObject when the player is near from him
     * */
    public class glowEffectComponent : MonoBehaviour
    {
        private GameObject player;
        private SpriteRenderer sprite;
        private GoetiaComponent goetia;
        private PosessibleComponent posessible;

        // Use this for initialization
        void Start() 
        {
            this.player = GameObject.FindGameObjectWithTag("Player");
            this.sprite = gameObject.GetComponent<SpriteRenderer>();
            this.goetia = gameObject.transform.parent.gameObject.GetComponent<GoetiaComponent>();
            this.posessible = gameObject.transform.parent.gameObject.GetComponent<PosessibleComponent>();
        }

        // Update is called once per frame
        void Update() 
        {
            // Distance uses x and y only, so a difference in depth does not weaken the glow.
            float distance = Mathf.Sqrt(Mathf.Pow(this.player.transform.position.x - transform.position.x, 2.0f)
                + Mathf.Pow(this.player.transform.position.y - transform.position.y, 2.0f));
            Color color = sprite.color;
            if (this.goetia.isPossessible && !this.posessible.possesDisabled)
            {
                if (distance < 2.0f)
                {
                    // The glow is not updated while the current alpha is 1 or more.
                    if (color.a < 1.0f)
                    {
                        // Alpha falls linearly from 0.6 at distance 0 to 0 at distance 2; at 0.5
                        // units it is (1 - 0.25) * 0.6 = 0.45.
                        float glow = 1.0f - distance / 2.0f;
                        sprite.color = new Color(color.r, color.g, color.b, glow * 0.6f);
                    }
                }
                else
                {
                    if (color.a > 0.0f)
                    {
                        sprite.color = new Color(color.r, color.g, color.b, 0);
                    }
                }
            }
            else
            {
                if (color.a > 0.0f)
                {
                    sprite.color = new Color(color.r, color.g, color.b, 0);
                }
            }

        } 
    }
}
