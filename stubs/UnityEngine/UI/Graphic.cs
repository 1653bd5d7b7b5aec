// Stand-in for Unity's UI graphics (Graphic, MaskableGraphic, Text, Image, LayoutUtility): state and layout sizes, nothing is drawn.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        protected Color m_Color = Color.white;
        CanvasRenderer rendererCache;
        Color fadeFrom, fadeTo;
        float fadeDuration, fadeElapsed;
        bool fading, fadeUnscaled;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (rendererCache == null)
                    rendererCache = GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
                return rendererCache;
            }
        }

        // UI components live on a RectTransform and draw through a CanvasRenderer, as in Unity.
        internal static void EnsureRect(Component c)
        {
            if (!(c.transform is RectTransform)) c.gameObject.AddComponent<RectTransform>();
        }

        void Awake()
        {
            EnsureRect(this);
            rendererCache = canvasRenderer;
        }

        // Tweens the CanvasRenderer's tint (not color) to targetColor over duration seconds.
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            Color from = canvasRenderer.GetColor();
            if (!useRGB) targetColor = new Color(from.r, from.g, from.b, targetColor.a);
            if (!useAlpha) targetColor.a = from.a;
            fadeFrom = from;
            fadeTo = targetColor;
            fadeDuration = duration;
            fadeElapsed = 0f;
            fadeUnscaled = ignoreTimeScale;
            fading = true;
            // An inactive graphic cannot run the fade, so it takes the end colour at once.
            if (duration <= 0f || !isActiveAndEnabled) StepFade(duration);
        }

        void StepFade(float dt)
        {
            fadeElapsed += dt;
            float t = fadeDuration <= 0f ? 1f : Mathf.Clamp01(fadeElapsed / fadeDuration);
            canvasRenderer.SetColor(Color.Lerp(fadeFrom, fadeTo, t));
            if (t >= 1f) fading = false;
        }

        void Update()
        {
            if (fading) StepFade(fadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        // Layout metrics of the stand-in font, in units of the font size.
        const float CharWidth = 0.5f, LineHeight = 1.15f;
        static readonly Regex RichTag = new Regex("<[^>]*>");

        string textValue = "";
        public Font font;
        public int fontSize = 14;
        public float lineSpacing = 1f;
        public bool supportRichText = true;

        public Text() { m_Color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f); }

        public virtual string text { get { return textValue; } set { textValue = value ?? ""; } }

        /// <summary>
        /// Every &lt;...&gt; tag is stripped here; Unity's rich text removes only the tags it
        /// supports and shows any other tag as written.
        /// </summary>
        string[] Lines() { return (supportRichText ? RichTag.Replace(textValue, "") : textValue).Split('\n'); }
        /// <summary>
        /// The width is the character count times half the font size, not Unity's glyph metrics:
        /// "Hello" at size 14 is 5 × 14 × 0.5 = 35.
        /// </summary>
        float Width(string s) { return s.Length * fontSize * CharWidth; }

        // Width of the longest line without wrapping.
        public float preferredWidth
        {
            get { float w = 0f; foreach (string l in Lines()) w = Mathf.Max(w, Width(l)); return w; }
        }

        // Height of the text wrapped word by word to the rect's width.
        public float preferredHeight
        {
            get
            {
                if (textValue.Length == 0) return 0f;
                RectTransform rt = rectTransform;
                float maxW = rt != null ? rt.rect.width : 0f;
                int lines = 0;
                foreach (string l in Lines())
                {
                    lines++;
                    if (maxW <= 0f) continue;
                    float x = 0f, space = Width(" ");
                    foreach (string word in l.Split(' '))
                    {
                        if (x > 0f && x + space + Width(word) > maxW) { lines++; x = 0f; }
                        x += (x > 0f ? space : 0f) + Width(word);
                        while (x > maxW) { lines++; x -= maxW; }
                    }
                }
                return lines * fontSize * LineHeight * lineSpacing;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public bool preserveAspect;

        Sprite Shown { get { return overrideSprite != null ? overrideSprite : sprite; } }
        // The shown sprite's size in pixels (one sprite pixel per canvas unit).
        public float preferredWidth { get { return Shown != null ? Shown.rect.width : 0f; } }
        /// <summary>
        /// The image type is ignored here; in Unity a Sliced or Tiled image prefers just its border
        /// size.
        /// </summary>
        public float preferredHeight { get { return Shown != null ? Shown.rect.height : 0f; } }
    }

    public static class LayoutUtility
    {
        /// <summary>
        /// Only Text and Image components on the rect are considered; Unity also takes
        /// LayoutElement, layout groups and their priorities into account.
        /// </summary>
        public static float GetPreferredHeight(RectTransform rect)
        {
            float h = 0f;
            foreach (Text t in rect.GetComponents<Text>()) h = Mathf.Max(h, t.preferredHeight);
            foreach (Image i in rect.GetComponents<Image>()) h = Mathf.Max(h, i.preferredHeight);
            return h;
        }
    }
}
