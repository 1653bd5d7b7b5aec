/*
 * Checks the writer puzzle each frame. Every goodSymbols entry except the last is matched by
 * sprite name and z rotation (goodRotation); the last entry is matched by sprite name and scale
 * (goodScaleZodiac). listSymbol lets each goal index count at most once. When the count equals
 * goodSymbols.Length and every prerequisite enigma is recorded, the enigma is triggered and the
 * game quits.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Goetia
{
    public class MinigameWriterComponent : MiniGameComponent
    {
        public string[] goodSymbols;
        public int[] goodRotation;
        public Vector3 goodScaleZodiac;
        public string[] enigmasPrerec;
        public SymbolController sc;
        // Use this for initialization
        public override void Start()
        {
            base.Start();
        }

        // Update is called once per frame
        public override void Update()
        {
            base.Update();
            checkCode();
        }

        public void checkCode()
        {
            int symbol_ok = 0;
            List<int> listSymbol = new List<int>();
            foreach (SpriteRenderer s in this.sc.symbols)
            {
                // Stops before the last index, which is checked separately against scale instead
                // of rotation.
                for (int i = 0; i < goodSymbols.Length - 1; i++)
                {
                    if (s.sprite != null && !listSymbol.Contains(i))
                    {
                        // Only symbols at full opacity count. WriterButtonComponent places
                        // committed symbols at 1.0 and hover previews at 0.5.
                        if (s.color.a == 1.0f && s.sprite.name == goodSymbols[i])
                        {
                            // eulerAngles.z lies in [0, 360), so goodRotation must too: a -90
                            // rotation reads as 270. An angle just below 360 rounds to 0.
                            if (Mathf.RoundToInt(s.transform.rotation.eulerAngles.z) % 360 == goodRotation[i])
                            {
                                listSymbol.Add(i);
                                symbol_ok++;
                                // Stops at the first goal matched, so a placed symbol fills at
                                // most one of these goals.
                                break;
                            }
                        }
                    }
                }
                if (!listSymbol.Contains(goodSymbols.Length - 1))
                {
                    // Vector3 == in Unity compares approximately. SymbolController sets scale to
                    // 0.75 times its Vector2, so (-1, 1) gives (-0.75, 0.75, 1).
                    if (s.color.a == 1.0f && s.sprite != null && s.sprite.name == goodSymbols[goodSymbols.Length - 1]
                        && s.transform.localScale == goodScaleZodiac)
                    {
                        listSymbol.Add(goodSymbols.Length - 1);
                        symbol_ok++;
                    }
                }
            }
            if (symbol_ok == goodSymbols.Length)
            {
                // Test Enigmas Prerec
                bool testEnigma = true;
                if (enigmasPrerec != null)
                {
                    GameDataManager gm = GameSingleton.Instance.GameDataManager;
                    foreach (string enigmaPrerec in enigmasPrerec)
                    {
                        if (!gm.Enigmas.Contains(enigmaPrerec))
                            testEnigma = false;
                    }
                }

                // If every enigmas are ok, then we pass to the next minigame
                if (testEnigma)
                {
                    enigma.GetComponent<EnigmaComponent>().activTrigg();
                    quit();
                }
            }
        }
    }
}
