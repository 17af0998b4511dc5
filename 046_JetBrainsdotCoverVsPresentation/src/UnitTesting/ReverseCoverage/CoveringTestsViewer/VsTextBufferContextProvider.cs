/*
 * Attaches a covered-statement context to the text buffer of every visible text control that maps
 * to a WPF text view. Several controls can show one buffer, so the context is reference-counted in
 * the buffer's property bag under a private key. The first control creates the context with its
 * document, and later controls only raise the count. When a control's lifetime ends the count
 * drops, and the context is cleared once the count reaches zero.
 */
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl.VsTextControlCreatorDevTen;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ReverseCoverage.CoveringTestsViewer
{
  [SolutionComponent]
  internal sealed class VsTextBufferContextProvider
  {
    public VsTextBufferContextProvider(Lifetime lifetime, ITextControlManager textControlManager,
      ICoveredStatementHighlighter coveredStatementHighlighter, TmpTextControlBackendFrontendMapping tmpTextControlBackendFrontendMapping)
    {
      textControlManager.VisibleTextControls.ForEachItem(lifetime, (textControlLifetime, textControl) =>
      {
        // A control whose mapped view is missing or is not an IWpfTextView yields null and is
        // skipped.
        var textBuffer = (tmpTextControlBackendFrontendMapping.TmpTryTransitionBackToFront(textControl) as IWpfTextView)?.TextBuffer;
        if (textBuffer == null)
          return;

        // The setup delegate runs now and the teardown when textControlLifetime ends, so each
        // control adds one to the count and later removes one.
        textControlLifetime.Bracket(
          () =>
          {
            var contextProperty = textBuffer.GetOrCreateLiveProperty<IVsTextBufferContext>();
            if (contextProperty.Value != null)
            {
              IncContextCounter(textBuffer);
              return;
            }
            // For example, with two controls on one buffer the count goes 1, then 2. Closing one
            // leaves 1 and keeps the context; closing both reaches 0 and sets it to null.
            textBuffer.Properties[ourContextCounterKey] = 1;
            contextProperty.Value = new ContextImpl(textControl.Document, coveredStatementHighlighter);
          },
          () =>
          {
            var counter = DecContextCounter(textBuffer);
            if (counter == 0)
              textBuffer.GetOrCreateLiveProperty<IVsTextBufferContext>().Value = null;
          });
      });
    }

    private static void IncContextCounter(IPropertyOwner textBuffer)
    {
      var counter = textBuffer.Properties.GetProperty<int>(ourContextCounterKey) + 1;
      textBuffer.Properties[ourContextCounterKey] = counter;
    }

    /// <summary>
    /// Returns the decremented count so that the caller clears the context only when the last
    /// control on the buffer is gone.
    /// </summary>
    private static int DecContextCounter(IPropertyOwner textBuffer)
    {
      var counter = textBuffer.Properties.GetProperty<int>(ourContextCounterKey) - 1;
      textBuffer.Properties[ourContextCounterKey] = counter;
      return counter;
    }

    /// <summary>
    /// A fresh object is used as the key, so the count cannot collide with other keys in the
    /// buffer's properties.
    /// </summary>
    private static readonly object ourContextCounterKey = new object();

    private class ContextImpl : IVsTextBufferContext
    {
      public IDocument Document { get; }

      public ICoveredStatementHighlighter CoveredStatementHighlighter { get; }

      public ContextImpl(IDocument document, ICoveredStatementHighlighter coveredStatementHighlighter)
      {
        Document = document;
        CoveredStatementHighlighter = coveredStatementHighlighter;
      }
    }
  }
}
