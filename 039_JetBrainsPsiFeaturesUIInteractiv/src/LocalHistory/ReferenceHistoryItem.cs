/*
 * A history entry recording that a named reference was added or removed, together with the time of
 * the change and the provider that created it.
 */
using System;
using JetBrains.Annotations;
using JetBrains.UI.RichText;
using JetBrains.Util.PersistentMap;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  public class ReferenceHistoryItem : LocalHistoryItemBase
  {
    public enum ReferenceChangeType
    {
      ADDED,
      REMOVED
    }

    public ReferenceHistoryItem(string itemId, ReferenceChangeType changeType, string referenceName, DateTime timeStamp, 
      ILocalHistoryProvider originatingProvider, [CanBeNull] string customDisplayName = null)
      : base(itemId, 1, timeStamp, originatingProvider, customDisplayName, true)
    {
      ChangeType = changeType;
      ReferenceName = referenceName;
    }

    /// <summary>
    /// RevertOrderComparer reverts lower values first, so these items come after items whose
    /// RevertOrder is below 4.
    /// </summary>
    public override double RevertOrder { get { return 4; } }
    public ReferenceChangeType ChangeType { get; private set; }
    public string ReferenceName { get; private set; }
  }
}
