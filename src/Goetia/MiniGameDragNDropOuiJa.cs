/*
 * Handles the planchette drag in the Ouija game. Letters reported through updateCurrentWord are
 * kept in a sliding window. Spelling WORD or the localized father word makes the controller write
 * "yes" and sets okWord; once the writing finishes, Update validates the enigma on the parent
 * miniGameOuiJa. Spelling WORD_EASTER leads to validateEaster instead.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Goetia
{
    public class MiniGameDragNDropOuiJa : DragNDropComponent
    {
        public static string WORD = "ABRAHAM";
        public static string WORD_EASTER = "LETHIS";
        public static string ID_WORD = "oui_ja_father";

        public string cutSceneDisableDragNDrop;
        public string currentWord;
        public string wordFather;
        private bool okWord = false;
        private bool okWordEaster = false;
        private int maxLength;

        private void Update()
        {
            char c;
            // The localized word is read again every frame. maxLength is the longer of WORD and
            // that word: 7 letters against 5 gives 7.
            TextUtils.GetLocalizationData(ID_WORD, out wordFather, out c);
            wordFather = wordFather.Trim();
            this.maxLength = (WORD.Length >= wordFather.Length) ? WORD.Length : wordFather.Length; 
            if (okWord && !GetComponent<ouijaController>().isWriting)
                transform.parent.GetComponent<miniGameOuiJa>().validateEnigma();
            else if(okWordEaster && !GetComponent<ouijaController>().isWriting)
            {
                transform.parent.GetComponent<miniGameOuiJa>().validateEaster();
            }
        }

        public override void OnMouseDrag()
        {
            // Dragging works only after the cutscene named in cutSceneDisableDragNDrop has been
            // recorded, and only while the controller is not writing.
            if (GameSingleton.Instance.GameDataManager.CutScenes.Contains(this.cutSceneDisableDragNDrop) &&
                !GetComponent<ouijaController>().isWriting)
                base.OnMouseDrag();
        }

        public void updateCurrentWord(string letter)
        {
            // Drops the oldest letter when the window is full. With maxLength 7, "XABRAHA" plus
            // "M" becomes "ABRAHAM".
            if (currentWord.Length >= this.maxLength)
                currentWord = currentWord.Remove(0, 1);
            currentWord += letter;

            // Contains matches the word anywhere in the window, so letters before it don't stop
            // the match.
            if (currentWord.Contains(WORD) || currentWord.Contains(wordFather))
            {
                GetComponent<ouijaController>().writeWord("yes");
                okWord = true;
            }
            else if(currentWord.Contains(WORD_EASTER))
            {
                okWordEaster = true;
            }
        }
    }
}
