/*
 * Shows quick-info tooltips for hints that a document's hint container reports at a text position.
 * GetContext, for a pointer over a character or for an offset, captures the position and the
 * container held by the document's SyntaxEditorHintProvider. RequestSession then asks that
 * container for a hint and opens a plain-text session over the hint's range. Failures while
 * opening are rethrown with the hint text in the message.
 */
using System;
using System.Collections.Generic;
using ActiproSoftware.Text;
using ActiproSoftware.Text.Utility;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ActiproSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using JetBrains.Standalone.TextControl.TextControl.Services.Syntax;

namespace JetBrains.Standalone.TextControl.TextControl.Services.QuickInfo
{
	public class ActiproQuickInfoProvider : QuickInfoProviderBase
	{
		private class HighlighterQuickInfoContext
		{
			public HighlighterQuickInfoContext(TextPosition offset, ISyntaxEditorHintContainer container)
			{
				Offset = offset;
				HintContainer = container;
			}

			public ISyntaxEditorHintContainer HintContainer { get; private set; }
			public TextPosition Offset { get; private set; }
		}

		/// <summary>
		/// Only contexts of this private type are accepted by this provider.
		/// </summary>
		protected override IEnumerable<Type> ContextTypes => new []{typeof(HighlighterQuickInfoContext)};

		public ActiproQuickInfoProvider() : base(typeof(ActiproQuickInfoProvider).Name)
		{
		}

		public override object GetContext(IHitTestResult hitTestResult)
		{
			if (hitTestResult.Type == HitTestResultType.ViewTextAreaOverCharacter)
				return GetContext(hitTestResult.View, hitTestResult.Offset);
			return null;
		}

		public override object GetContext(IEditorView view, int offset)
		{
			SyntaxEditorHintProvider provider;
			// A document without a SyntaxEditorHintProvider throws here, while a provider with no
			// container yet still yields a context that RequestSession later rejects.
			if(!view.SyntaxEditor.Document.Properties.TryGetValue(typeof(SyntaxEditorHintProvider), out provider))
				throw new ApplicationException("HintProvider");
			return new HighlighterQuickInfoContext(view.OffsetToPosition(offset), provider.SyntaxEditorHintContainer);
		}

		protected override bool RequestSession(IEditorView view, object context)
		{
			var actualContext = context as HighlighterQuickInfoContext;
			if (actualContext == null)
				return false;

			var hintContainer = actualContext.HintContainer;
			if (hintContainer == null)
				return false;

			var hint = hintContainer.GetHint(actualContext.Offset, view.CurrentSnapshot);
			// False means no session opens at this position.
			if (hint == null) return false;

			try
			{
				var session = new QuickInfoSession
				{
					Context = context,
					Content = new PlainTextContentProvider(hint.StringContent).GetContent()
				};
				session.Open(view, hint.Range);
			}
			catch (Exception e)
			{
				throw new ApplicationException(string.Format("Cannot display hint: {0}",hint.StringContent), e);
			}
			return true;
		}
	}
}
