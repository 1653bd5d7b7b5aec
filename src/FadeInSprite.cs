/*
 * Fades the assigned sprite from transparent to white over one second, then disables itself so
 * Update stops.
 */
using UnityEngine;

public class FadeInSprite : MonoBehaviour
{
    public SpriteRenderer sprite;

    public float timer;

    void Start()
    {
        timer = 0;
    }

    void Update()
    {
        sprite.color = Color.Lerp(Color.clear, Color.white, timer);

        timer += Time.deltaTime;

        if (timer > 1.0f) {
            enabled = false;
        }
    }
}
