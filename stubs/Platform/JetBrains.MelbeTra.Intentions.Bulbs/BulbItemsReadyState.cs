// Stand-in for the language engine's state of the bulb's items once they are ready (an engine, not rebuilt): the text
// control they are for, and the items.
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Intentions.Bulbs
{
  public class BulbItemsReadyState
  {
    public BulbItemsReadyState(ITextControl textControl, IntentionsBulbItems intentionsBulbItems)
    {
      TextControl = textControl;
      IntentionsBulbItems = intentionsBulbItems;
    }

    public ITextControl TextControl { get; }

    public IntentionsBulbItems IntentionsBulbItems { get; }
  }
}
