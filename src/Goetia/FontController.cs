/*
 * Sets the message font size with a scrollbar that covers sizes 10 to 20 in steps of 0.1. Each
 * change is previewed with a sample message through MessageBoxMenu. Apply saves the size under
 * "FontSize", the key DisplayTutoBox reads.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Goetia
{

    public class FontController : MonoBehaviour
    {

        public static int MIN_FONT_SIZE = 10;
        public static int MAX_FONT_SIZE = 20;
        public static int DEFAULT_FONT_SIZE = 14;

        public Scrollbar barFont;
        public MessageBoxMenu mbm;
        private float step;
        int currentFontSize;

        void Start()
        {
            // UpdateFont relies on this step, so Start must run first.
            step = 1f / (MAX_FONT_SIZE - MIN_FONT_SIZE);


            currentFontSize =PlayerPrefs.GetInt("FontSize", -1);
            if (currentFontSize == -1)
                currentFontSize = DEFAULT_FONT_SIZE;

            // Example: size 14 puts the bar at (14 - 10) × 0.1 = 0.4.
            barFont.value = (currentFontSize - MIN_FONT_SIZE) * step;


            mbm.Display("toto", "01_05_cage-escalier_IntroMalphas23", new Vector3(1.383f, -0.524f, 0), currentFontSize);
        }

        public void UpdateFont()
        {
            // The bar value is mapped back to a size and floored. Example: 0.45 becomes 4.5 + 10 =
            // 14.5, so size 14.
            currentFontSize = Mathf.FloorToInt((barFont.value / step) + MIN_FONT_SIZE);

            mbm.Display("toto", "01_05_cage-escalier_IntroMalphas23", new Vector3(1.383f, -0.524f, 0), currentFontSize);
        }

        void Update()
        {

        }

        public void Apply()
        {

            PlayerPrefs.SetInt("FontSize", currentFontSize);
        }
    }

}
