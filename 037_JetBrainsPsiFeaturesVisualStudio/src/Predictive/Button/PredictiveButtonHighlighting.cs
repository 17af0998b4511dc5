/*
 * Draws the predictive debugger button as a highlighter over the given range in the document's
 * markup model. The highlighter is removed when the lifetime of that draw ends.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Threading;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.Daemon;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;
using JetBrains.Util.DataStructures;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.Button
{
  [ShellComponent]
  internal class PredictiveButtonHighlighting : PredictiveButtonBase, IPredictiveDebuggerRunner
  {
    private readonly Lifetime myLifetime;
    [NotNull] private readonly IDocumentMarkupManager myDocumentMarkupManager;
    [NotNull] private readonly IShellLocks myLocks;

    public PredictiveButtonHighlighting(Lifetime lifetime,
      [NotNull] IDocumentMarkupManager documentMarkupManager,
      [NotNull] IShellLocks locks) :
      base(lifetime)
    {
      myLifetime = lifetime;
      myDocumentMarkupManager = documentMarkupManager;
      myLocks = locks;
    }

    protected override void DrawImpl(Lifetime lifetime, DocumentRange range)
    {
      var markup = myDocumentMarkupManager.GetMarkupModel(range.Document);
      // The highlighter carries this component as user data, sits one layer above SOLUTION, and is
      // kept off the error stripe.
      var highlighter =
        markup.AddHighlighterRegistered(null, range.TextRange, AreaType.CARET_LINE, HighlighterLayer.SOLUTION + 1,
          "MelbeTra Run predictive debugger", ErrorStripeAttributes.DoNotShow, null, null, new UserDataWrapper(this));

      // Removal does not run inside the termination callback. It is queued as a read-lock action
      // bound to the component lifetime, myLifetime, not to the draw lifetime that is ending.
      lifetime.OnTermination(() =>
          myLocks.QueueReadLock(myLifetime, nameof(Draw) + "::" + nameof(lifetime.OnTermination),
            () => { markup.RemoveHighlighter(highlighter); }));
    }
  }
}
