/*
 * Attaches coverage-highlighting context objects to Visual Studio text views and their buffers for
 * each visible text control. A control that maps to a front-end text view gets a per-view context
 * that bundles the highlighting services, stored as a live property and tied to that control's
 * lifetime. Several views can share one text buffer, so the per-buffer context is
 * reference-counted in the buffer's property bag under a private key. The first view creates the
 * context, later views only raise the count, and the last view to go away clears it.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.Highlighting.TextAdornments;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Extension;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl.VsTextControlCreatorDevTen;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Utilities;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting
{
  [SolutionComponent]
  internal class VsComponentsContextProvider
  {
    public VsComponentsContextProvider(Lifetime lifetime, ITextControlManager textControlManager, 
      IThreading threading, ISettingsStore settingsStore, IMainWindow mainWindow, IMainWindowPopupWindowContext mainWindowPopupWindowContext,
      IGlobalHighlightingState globalHighlightingState, IDocumentCoverageMarkupProvider documentCoverageMarkupProvider, 
      IEnumerable<IVsDocumentCoverageMarkerPresentationFactory> documentCoverageMarkerPresentationFactories, 
      IEnumerable<IVsDocumentCoverageAdornmentPresentationFactory> documentCoverageAdornmentPresentationFactories,
      TmpTextControlBackendFrontendMapping tmpTextControlBackendFrontendMapping)
    {
      // The callback runs once per visible text control. textControlLifetime ends when that
      // control leaves the visible set, and that end drives the cleanup delegate of the bracket
      // below.
      textControlManager.VisibleTextControls.ForEachItem(lifetime, (textControlLifetime, textControl) =>
      {
        var textView = tmpTextControlBackendFrontendMapping.TmpTryTransitionBackToFront(textControl);
        // A control with no matching front-end text view gets neither a view context nor a buffer
        // context.
        if (textView == null)
          return;

        var textViewContext = new TextViewContextImpl(textControl, globalHighlightingState,
          documentCoverageMarkerPresentationFactories, documentCoverageAdornmentPresentationFactories,
          mainWindow, mainWindowPopupWindowContext, settingsStore, threading, documentCoverageMarkupProvider);
        // Passing textControlLifetime ties the stored view context to this control rather than to
        // the component.
        textView.GetOrCreateLiveProperty<IVsTextViewContext>().SetValue(textControlLifetime, textViewContext);

        // The first delegate runs now and the second when textControlLifetime ends. Each control
        // therefore adds exactly one to the buffer count and later removes exactly one.
        textControlLifetime.Bracket(
          () =>
          {
            var contextProperty = textView.TextBuffer.GetOrCreateLiveProperty<IVsTextBufferContext>();
            // Another view on the same buffer already created the context, so this view reuses it
            // and only adds to the count.
            if (contextProperty.Value != null)
            {
              IncTextBufferContextCounter(textView.TextBuffer);
              return;
            }
            // The count starts at 1 for the creating view. For example, with two views open the
            // count is 2; when one closes it drops to 1 and the context stays; when the other
            // closes it reaches 0 and the context is cleared.
            textView.TextBuffer.Properties[ourTextBufferContextCounterKey] = 1;
            contextProperty.Value = new TextBufferContextImpl(textControl.Document, documentCoverageMarkupProvider, threading);
          },
          () =>
          {
            // Only the view that takes the count to zero clears the shared buffer context, so
            // views still open on the buffer keep it.
            var counter = DecTextBufferContextsCounter(textView.TextBuffer);
            if (counter == 0)
              textView.TextBuffer.GetOrCreateLiveProperty<IVsTextBufferContext>().Value = null;
          });
      });
    }

    /// <summary>
    /// Reads the stored count and writes back one more. It is called only after the context was
    /// found, which means the creating view already set the key.
    /// </summary>
    private static void IncTextBufferContextCounter(IPropertyOwner textBuffer)
    {
      var counter = textBuffer.Properties.GetProperty<int>(ourTextBufferContextCounterKey) + 1;
      textBuffer.Properties[ourTextBufferContextCounterKey] = counter;
    }

    /// <summary>
    /// Returns the new count so that the caller can tell when the last view on the buffer is gone.
    /// </summary>
    private static int DecTextBufferContextsCounter(IPropertyOwner textBuffer)
    {
      var counter = textBuffer.Properties.GetProperty<int>(ourTextBufferContextCounterKey) - 1;
      textBuffer.Properties[ourTextBufferContextCounterKey] = counter;
      return counter;
    }

    /// <summary>
    /// A fresh object is used as the key, so the count cannot collide with keys that other
    /// components put into the buffer's properties.
    /// </summary>
    private static readonly object ourTextBufferContextCounterKey = new object();

    /// <summary>
    /// Holds, for one view, the services its presentation code reads, and stores only what the
    /// constructor receives.
    /// </summary>
    private class TextViewContextImpl : IVsTextViewContext
    {
      public ITextControl TextControl { get; }
      public IGlobalHighlightingState GlobalHighlightingState { get; }
      public IEnumerable<IVsDocumentCoverageMarkerPresentationFactory> DocumentCoverageMarkerPresentationFactories { get; }
      public IEnumerable<IVsDocumentCoverageAdornmentPresentationFactory> DocumentCoverageAdornmentPresentationFactories { get; }
      public IMainWindow MainWindow { get; }
      public IMainWindowPopupWindowContext MainWindowPopupWindowContext { get; }
      public ISettingsStore SettingsStore { get; }
      public IThreading Threading { get; }

      public TextViewContextImpl(ITextControl textControl, IGlobalHighlightingState globalHighlightingState, 
        IEnumerable<IVsDocumentCoverageMarkerPresentationFactory> documentCoverageMarkerPresentationFactories, 
        IEnumerable<IVsDocumentCoverageAdornmentPresentationFactory> documentCoverageAdornmentPresentationFactories,
        IMainWindow mainWindow, IMainWindowPopupWindowContext mainWindowPopupWindowContext, ISettingsStore settingsStore, IThreading threading,
        IDocumentCoverageMarkupProvider documentCoverageMarkupProvider)
      {
        TextControl = textControl;
        GlobalHighlightingState = globalHighlightingState;
        DocumentCoverageMarkerPresentationFactories = documentCoverageMarkerPresentationFactories;
        DocumentCoverageAdornmentPresentationFactories = documentCoverageAdornmentPresentationFactories;
        MainWindow = mainWindow;
        MainWindowPopupWindowContext = mainWindowPopupWindowContext;
        SettingsStore = settingsStore;
        Threading = threading;
        DocumentCoverageMarkupProvider = documentCoverageMarkupProvider;
      }

      public IDocumentCoverageMarkupProvider DocumentCoverageMarkupProvider { get; }
    }

    /// <summary>
    /// One instance is shared by all views on a buffer. It holds the document of the control that
    /// created it.
    /// </summary>
    private class TextBufferContextImpl : IVsTextBufferContext
    {
      public IDocument Document { get; }
      public IDocumentCoverageMarkupProvider DocumentCoverageMarkupProvider { get; }
      public IThreading Threading { get; }

      public TextBufferContextImpl([NotNull] IDocument document, [NotNull] IDocumentCoverageMarkupProvider documentCoverageMarkupProvider, [NotNull] IThreading threading)
      {
        Document = document;
        DocumentCoverageMarkupProvider = documentCoverageMarkupProvider;
        Threading = threading;
      }
    }
  }

  public interface IVsTextBufferContext
  {
    IDocument Document { get; }
    IDocumentCoverageMarkupProvider DocumentCoverageMarkupProvider { get; }
    IThreading Threading { get; }
  }
}
