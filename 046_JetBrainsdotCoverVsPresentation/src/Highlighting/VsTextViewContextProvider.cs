/*
 * Creates a solution-level provider that hands a single IVsTextViewContext to its base class. The
 * context is built once in the constructor from the injected threading, settings, main window,
 * popup context, global highlighting state and coverage markup provider. It also receives the
 * marker and adornment presentation factory collections. Only the lifetime and the text control
 * manager go to the base constructor; everything else is reachable through Context.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.Application.UI.Utils;
using JetBrains.Application.UI.WindowManagement;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.Highlighting.TextAdornments;
using JetBrains.dotCover.Vs.Presentation.VisualStudioComponents;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using Microsoft.VisualStudio.TextManager.Interop;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting
{
  /// <summary>
  /// Registered as a solution component, so the component container creates it and supplies every
  /// constructor argument.
  /// </summary>
  [SolutionComponent]
  internal class VsTextViewContextProvider : VsTextViewContextProviderBase<IVsTextViewContext>
  {
    public VsTextViewContextProvider(Lifetime                                                             lifetime,
                                     ITextControlManager                                                  textControlManager,
                                     IThreading                                                           threading,
                                     ISettingsStore                                                       settingsStore,
                                     IMainWindow                                                          mainWindow,
                                     IMainWindowPopupWindowContext                                        mainWindowPopupWindowContext,
                                     IGlobalHighlightingState                                             globalHighlightingState,
                                     IDocumentCoverageMarkupProvider                                      documentCoverageMarkupProvider,
                                     IEnumerable<IVsDocumentCoverageMarkerPresentationFactory>            documentCoverageMarkerPresentationFactories,
                                     IEnumerable<IVsDocumentCoverageAdornmentPresentationFactory>         documentCoverageAdornmentPresentationFactories)
      : base(lifetime, textControlManager)
    {
      // Built once, so every read of Context for the life of this provider returns the same
      // context instance.
      Context = new ContextImpl(threading,
        settingsStore,
        mainWindow,
        mainWindowPopupWindowContext,
        globalHighlightingState,
        documentCoverageMarkupProvider,
        documentCoverageMarkerPresentationFactories,
        documentCoverageAdornmentPresentationFactories);
    }

    /// <summary>
    /// This getter-only auto-property can be assigned only in the constructor, so Context never
    /// changes after construction.
    /// </summary>
    protected override IVsTextViewContext Context { get; }

    #region Nested Types

    /// <summary>
    /// Holds the services passed to the provider as read-only properties. Each value is assigned
    /// once in the constructor and exposed unchanged through the IVsTextViewContext members.
    /// </summary>
    private class ContextImpl : IVsTextViewContext
    {
      public ContextImpl(IThreading                                            threading,
                         ISettingsStore                                        settingsStore,
                         IMainWindow                                           mainWindow,
                         IMainWindowPopupWindowContext                         mainWindowPopupWindowContext,
                         IGlobalHighlightingState                              globalHighlightingState,
                         IDocumentCoverageMarkupProvider                       documentCoverageMarkupProvider,
                         IEnumerable<IVsDocumentCoverageMarkerPresentationFactory>  documentCoverageMarkerPresentationFactories,
                         IEnumerable<IVsDocumentCoverageAdornmentPresentationFactory> documentCoverageAdornmentPresentationFactories)
      {
        Threading = threading;
        SettingsStore = settingsStore;
        MainWindow = mainWindow;
        MainWindowPopupWindowContext = mainWindowPopupWindowContext;
        GlobalHighlightingState = globalHighlightingState;
        DocumentCoverageMarkupProvider = documentCoverageMarkupProvider;
        DocumentCoverageMarkerPresentationFactories = documentCoverageMarkerPresentationFactories;
        DocumentCoverageAdornmentPresentationFactories = documentCoverageAdornmentPresentationFactories;
      }

      /// <summary>
      /// The getter is marked UsedImplicitly so that code analysis does not report it as unused
      /// even though no reader appears here.
      /// </summary>
      public IThreading                                            Threading                                    { [UsedImplicitly] get; }
      public ISettingsStore                                        SettingsStore                                { get; }
      public IMainWindow                                           MainWindow                                   { get; }
      public IMainWindowPopupWindowContext                         MainWindowPopupWindowContext                 { get; }
      public IGlobalHighlightingState                              GlobalHighlightingState                      { get; }
      public IDocumentCoverageMarkupProvider                       DocumentCoverageMarkupProvider               { get; }
      /// <summary>
      /// The factory collections are kept as the IEnumerable references passed in, so each consumer
      /// enumerates the injected sequence itself.
      /// </summary>
      public IEnumerable<IVsDocumentCoverageMarkerPresentationFactory>  DocumentCoverageMarkerPresentationFactories      { get; }
      public IEnumerable<IVsDocumentCoverageAdornmentPresentationFactory> DocumentCoverageAdornmentPresentationFactories { get; }
    }

    #endregion
  }
}
