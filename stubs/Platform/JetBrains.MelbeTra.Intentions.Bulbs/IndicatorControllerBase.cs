// Stand-in for the language engine's controller of a way of indicating the bulb (an engine, not rebuilt): the
// controller of the highest priority that is enabled for the text control shows the indicator once the bulb's items are
// ready, for a lifetime that ends with the next items, and runs it on the bulb's shortcut.
using JetBrains.Application.DataContext;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Intentions.Bulbs
{
  public abstract class IndicatorControllerBase
  {
    private readonly SequentialLifetimes myIndicatorLifetimes;

    protected IndicatorControllerBase(Lifetime lifetime, IShellLocks locks, BulbItems bulbItems, IActionManager actionManager,
      IGotoActionAltEnterHandler gotoActionHandler)
    {
      myIndicatorLifetimes = new SequentialLifetimes(lifetime);
    }

    public abstract double Priority { get; }

    /// <summary>Whether this controller indicates the bulb in the text control.</summary>
    public bool IsEnabled(ITextControl textControl) => CheckEnabled(textControl);

    /// <summary>The bulb's items are ready: shows the indicator, for as long as these items stand.</summary>
    public void OnItemsReady(BulbItemsReadyState readyState) =>
      myIndicatorLifetimes.Next(lifetime =>
      {
        var definition = Lifetime.Define(lifetime);
        ShowIndicator(definition, readyState);
      });

    /// <summary>The bulb's shortcut: runs the indicator; false when it had nothing to run.</summary>
    public bool Execute(IDataContext context, BulbItemsReadyState readyState) => ExecuteIndicator(context, readyState);

    protected abstract bool CheckEnabled(ITextControl textControl);

    protected abstract void ShowIndicator(LifetimeDefinition lifetimeDef, BulbItemsReadyState readyState);

    protected abstract bool ExecuteIndicator(IDataContext context, BulbItemsReadyState readyState);

    protected bool HasItemsToIndicate(IntentionsBulbItems items) => items != null && items.Items.Count > 0;
  }
}
