/*
 * Shell component that the error stripe asks for extra indicators. It creates one
 * DocumentCoverageErrorStripeIndicator per text control and passes on the shell-wide presentation
 * factories, action manager, settings store and locks.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.DataFlow;
using JetBrains.TextControl;
using JetBrains.TextControl.ErrorStripe;

namespace JetBrains.dotCover.Vs.Presentation.DocumentSummary
{
  [ShellComponent]
  internal class DocumentCoverageErrorStripeIndicatorProvider : IErrorStripeAdditionalIndicatorProvider
  {
    private readonly IEnumerable<IDocumentCoverageErrorStripeIndicatorPresentationFactory>
      myPresentationFactories;

    private readonly IActionManager myActionManager;
    private readonly ISettingsStore mySettingsStore;
    private readonly IShellLocks myShellLocks;

    public DocumentCoverageErrorStripeIndicatorProvider(
      IEnumerable<IDocumentCoverageErrorStripeIndicatorPresentationFactory> presentationFactories,
      IActionManager actionManager,
      ISettingsStore settingsStore,
      IShellLocks shellLocks)
    {
      myPresentationFactories = presentationFactories;
      myActionManager = actionManager;
      mySettingsStore = settingsStore;
      myShellLocks = shellLocks;
    }

    /// <summary>
    /// Always returns a new indicator, never null. For documents outside a solution or without
    /// coverage markup, the indicator stays hidden instead of being omitted. It lives as long as
    /// the given lifetime.
    /// </summary>
    public IErrorStripeAdditionalIndicator TryGetAdditionalIndicator(Lifetime lifetime, ITextControl textControl)
    {
      return new DocumentCoverageErrorStripeIndicator(
        lifetime,
        textControl,
        myPresentationFactories,
        myActionManager,
        mySettingsStore,
        myShellLocks);
    }
  }
}
