/*
 * Fills a row of symbol slots in order, tracked by curIdx. Each changeCurrentSymbols call sets the
 * sprite, resets rotation and sets scale to 0.75. It then applies either an angle or Vector2 scale
 * factors, and sets alpha. print = true places the symbol by advancing curIdx; otherwise the next
 * call overwrites the same slot, as a preview. Once every slot is used, calls do nothing until
 * clear().
 */
using UnityEngine;

public class SymbolController : MonoBehaviour
{
    // SpriteReferences
    public SpriteRenderer[] symbols;
    private int curIdx = 0;

    public void changeCurrentSymbols(Sprite s, float opacity, float rotation, bool print)
    {
        if (this.curIdx < this.symbols.Length)
        {
            symbols[this.curIdx].sprite = s;
            symbols[this.curIdx].transform.rotation = Quaternion.identity;
            symbols[this.curIdx].transform.localScale = new Vector3(0.75f, 0.75f, 1f);
            // Rotates about the local z axis by the given number of degrees.
            symbols[this.curIdx].transform.Rotate(0f, 0f, rotation, Space.Self);
            Color c = symbols[this.curIdx].color;
            c.a = opacity;
            symbols[this.curIdx].color = c;
            if (print)
                this.curIdx++;
        }
    }

    public void changeCurrentSymbols(Sprite s, float opacity, Vector2 rotation, bool print)
    {
        if (this.curIdx < this.symbols.Length)
        {
            symbols[this.curIdx].sprite = s;
            symbols[this.curIdx].transform.rotation = Quaternion.identity;
            symbols[this.curIdx].transform.localScale = new Vector3(0.75f, 0.75f, 1f);
            // Multiplies the 0.75 base scale by the factors: (-1, 1) gives (-0.75, 0.75, 1), a
            // horizontal flip.
            symbols[this.curIdx].transform.localScale = new Vector3(symbols[this.curIdx].transform.localScale.x*rotation.x, symbols[this.curIdx].transform.localScale.y * rotation.y, symbols[this.curIdx].transform.localScale.z);
            Color c = symbols[this.curIdx].color;
            c.a = opacity;
            symbols[this.curIdx].color = c;
            if (print)
                this.curIdx++;
        }
    }

    public void clear()
    {
        // Only slots below curIdx lose their sprite; their alpha, rotation and scale stay until
        // the next write.
        for (int i = this.curIdx - 1; i >= 0; i--)
        {
            symbols[i].sprite = null;
        }
        this.curIdx = 0;
    }
}
