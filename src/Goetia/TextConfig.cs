using System;
using UnityEngine;

namespace Goetia
{
	/// <summary>
	/// Font, colour and size given to a Text, set in the inspector (see JournalController).
	/// </summary>
	[Serializable]
	public class TextConfig
	{
		public Font font;
		public Color color;
		public int fontSize;
	}
}
