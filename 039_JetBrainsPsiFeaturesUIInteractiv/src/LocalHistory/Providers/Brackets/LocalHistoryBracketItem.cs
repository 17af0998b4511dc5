/*
 * A history entry that carries only a name, which is also its display text, plus the common item
 * data passed to the base class.
 */
using System;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Brackets
{
  public class LocalHistoryBracketItem : LocalHistoryItemBase
  {
    /// <summary>
    /// isValid defaults to false here, while the textual item factories default it to true.
    /// </summary>
    public LocalHistoryBracketItem(string itemId, string name, int numFilesAffected, DateTime timeStamp,
      ILocalHistoryProvider originatingProvider, string customDisplayName = null, bool isValid = false)
      : base(itemId, numFilesAffected, timeStamp, originatingProvider, customDisplayName, isValid)
    {
      Name = name;
    }

    public string Name { get; private set; }

    public override double RevertOrder
    {
      // Every bracket item, reverted ones included, reports the same value of 0.1.
      get { return 0.1; }
    }

    protected override RichText GetDisplayName()
    {
      return new RichText(Name);
    }
  }
}
