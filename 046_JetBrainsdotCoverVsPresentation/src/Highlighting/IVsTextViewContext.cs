/*
 * Bundles the services that a coverage-aware text view uses: threading, settings, the main window
 * and its popup context, the global highlighting state, and the coverage markup provider. It also
 * holds the factories for line markers and text adornments. Every member is annotated NotNull, so
 * consumers can read these members directly instead of checking for null.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Settings;
using JetBrains.Application.StdApplicationUI;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.dotCover.Vs.Presentation.Highlighting.Presenters;
using JetBrains.dotCover.Vs.Presentation.Highlighting.TextAdornments;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting
{
  public interface IVsTextViewContext
  {
    [NotNull]
    IThreading Threading { get; }

    [NotNull]
    ISettingsStore SettingsStore { get; }

    [NotNull]
    IMainWindow MainWindow { get; }

    [NotNull]
    IMainWindowPopupWindowContext MainWindowPopupWindowContext { get; }

    [NotNull]
    IGlobalHighlightingState GlobalHighlightingState { get; }

    [NotNull]
    IDocumentCoverageMarkupProvider DocumentCoverageMarkupProvider { get; }

    /// <summary>
    /// Every item is non-null. Each factory's TryCreatePresentation may return false, so a consumer
    /// can try the factories in turn until one returns true.
    /// </summary>
    [NotNull, ItemNotNull]
    IEnumerable<IVsDocumentCoverageMarkerPresentationFactory> DocumentCoverageMarkerPresentationFactories { get; }

    [NotNull, ItemNotNull]
    IEnumerable<IVsDocumentCoverageAdornmentPresentationFactory> DocumentCoverageAdornmentPresentationFactories { get; }
  }
}
