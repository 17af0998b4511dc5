/*
 * Holds one hint container per document; it is null until attached, and a second attach throws,
 * even with the same container.
 */
using System;
using JetBrains.Annotations;

namespace JetBrains.Standalone.TextControl.TextControl.Services.QuickInfo
{
	internal class SyntaxEditorHintProvider
	{
		public void AttachContainer(ISyntaxEditorHintContainer hintContainer)
		{
			if (SyntaxEditorHintContainer != null)
			{
				throw new ApplicationException("Another hint container is already attached");
			}
			SyntaxEditorHintContainer = hintContainer;
		}

		[CanBeNull]
		public ISyntaxEditorHintContainer SyntaxEditorHintContainer { get; private set; }
	}
}
