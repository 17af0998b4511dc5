/*
 * Persists a combined item by passing its master and each child to the history manager's own
 * Marshal and Unmarshal, with a child count written before the children. It then writes the
 * optional revertibility flag, the external flag and the timestamp. Unmarshal reads these fields
 * in exactly the order they were written, so any change to one method must be matched in the
 * other.
 */
using System.Collections.Generic;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.PersistentMap;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Combined
{
  public class CombinedLocalHistoryMarshaller : LocalHistoryMarshallerBase<CombinedLocalHistoryItem,
    CombinedLocalHistoryProvider>
  {
    public CombinedLocalHistoryMarshaller(CombinedLocalHistoryProvider provider)
      : base(provider)
    {
    }

    protected override void Marshal(CombinedLocalHistoryItem item, UnsafeWriter writer,
      ILocalHistoryManager localHistoryManager)
    {
      localHistoryManager.Marshal(writer, item.MasterItem);
      writer.Write(item.ChildItems.Length);
      foreach (var childItem in item.ChildItems)
      {
        localHistoryManager.Marshal(writer, childItem);
      }

      // A nullable bool is stored as a presence flag, followed by the value only when one is
      // present. For example, null writes false, and true writes true followed by true.
      var hasValue = item.CanBeReverted.HasValue;
      writer.Write(hasValue);
      if(hasValue)
      writer.Write(item.CanBeReverted.Value);

      writer.Write(item.IsExternal);
      LocalHistoryUtil.MarshalDateTime(writer, item.TimeStamp);
    }

    protected override CombinedLocalHistoryItem Unmarshal(UnsafeReader reader, string itemId,
      ILocalHistoryManager localHistoryManager,
      bool reverted, bool isValid, string customDisplayName)
    {
      var masterItem = localHistoryManager.Unmarshal(reader);
      var count = reader.ReadInt32();
      var childItems = new List<ILocalHistoryItem>();
      // A child that fails to load is logged and skipped rather than ending the read, so a
      // reloaded item can have fewer children than the stored count.
      for (var index = 0; index < count; index++)
      {
        var child = localHistoryManager.Unmarshal(reader);
        if (child == null)
        {
          Logger.LogMessage("Failed to unmarshal one of textual items");
          continue;
        }

        childItems.Add(child);
      }

      var hasValue = reader.ReadBool();
      bool? value = null;
      if(hasValue)
        value = reader.ReadBool();
      var isExternal = reader.ReadBool();

      var timeStamp = LocalHistoryUtil.UnmarshalDateTime(reader);

      // The reverted flag selects the reverted subclass. Both constructors receive the decoded
      // revertibility flag, the external flag and isValid.
      return reverted ? new RevertedCombinedLocalHistoryItem(masterItem, childItems.ToArray(), timeStamp, myProvider,
        customDisplayName, value, isExternal, isValid) : new CombinedLocalHistoryItem(masterItem,
        childItems.ToArray(),
        timeStamp, myProvider, customDisplayName, value, isExternal, isValid);
    }
  }
}
