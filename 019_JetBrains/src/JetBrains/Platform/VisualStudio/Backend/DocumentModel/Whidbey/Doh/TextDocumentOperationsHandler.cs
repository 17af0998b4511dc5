/*
 * Keeps a document's text as an in-memory string instead of a file. Each applied change is spliced
 * into that string before the document is notified, so later GetText calls return the edited text.
 * The reported encoding is always null.
 */
using System;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Infra;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.Impl;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh
{
	public class TextDocumentOperationsHandler : IDocumentOperationsHandler
	{
		private string myText;
		private readonly IShellLocks myLocks;

		public TextDocumentOperationsHandler([NotNull] string text, IShellLocks locks)
		{
			myText = text ?? throw new ArgumentNullException(nameof(text));
			myLocks = locks;
		}

		public string Moniker => ToString();

		public bool ContainsReadOnlyRegions() => false;

		public string GetText(out Encoding encoding)
		{
			encoding = null;
			return myText;
		}

		public void ApplyChange([NotNull] DocumentChange change)
		{
			// Removal happens before insertion at the same offset, e.g. "abcdef" with start 2, old
			// length 3 and new text "X" gives "ab" + "X" + "f" = "abXf".
			myText = myText.Remove(change.StartOffset, change.OldLength).Insert(change.StartOffset, change.NewText);
			if (change.Document is DocumentBase document)
			{
				using (myLocks.UsingWriteLock())
				{
					document.HandleExternalChange(change, TimeStamp.NextValue);
				}
			}
		}

		/// <summary>
		/// The text is passed through DropMiddleIfLong with a limit of 256, which keeps the moniker
		/// short for large texts.
		/// </summary>
		public override string ToString() => $"Text: \"{myText.DropMiddleIfLong(256)}\"";
	}
}
