/*
 * Immutable pair of a text range and the plain text to show as a quick-info hint over that range.
 */
using ActiproSoftware.Text;

namespace JetBrains.Standalone.TextControl.TextControl.Services.QuickInfo
{
	public class SyntaxEditorHint
	{
		public SyntaxEditorHint(TextRange range, string stringContent)
		{
			myRange = range;
			myStringContent = stringContent;
		}

		public string StringContent => myStringContent;

		public TextRange Range => myRange;

		private readonly TextRange myRange;
		private readonly string myStringContent;
	}
}
