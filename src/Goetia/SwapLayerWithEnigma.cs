/*
 * Calls the inherited SwapSortingLayer at most twice: once when firstEnigma is solved while
 * secondEnigma isn't, and once when secondEnigma is solved. If secondEnigma is already solved at
 * Start, the component removes itself without swapping.
 */
using UnityEngine;

namespace Goetia{
	public class SwapLayerWithEnigma : ChangeSpriteSortingLayer 
	{
		public string firstEnigma;
		public string secondEnigma;
        private bool firstSwap = false;
        private bool secondSwap = false;

		void Start()
        {
            if (GameSingleton.Instance.GameDataManager.Enigmas.Contains(this.secondEnigma))
            {
                Destroy(this);
            }
        }
		
		void Update()
		{
            if (GameSingleton.Instance.GameDataManager.Enigmas.Contains(this.firstEnigma) && !GameSingleton.Instance.GameDataManager.Enigmas.Contains(this.secondEnigma))
            {
                if (!firstSwap)
                {
                    firstSwap = true;
                    this.SwapSortingLayer();
                }
            }
            else if(GameSingleton.Instance.GameDataManager.Enigmas.Contains(this.secondEnigma))
            {
                if (!secondSwap)
                {
                    secondSwap = true;
                    this.SwapSortingLayer();
                }
            }
		}
	}
}
