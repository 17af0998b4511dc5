/*
 * Stores bracket items for persistence: Marshal writes the name and then the timestamp, and
 * Unmarshal must read them back in that same order. The item id, reverted flag, validity and
 * custom display name come in as parameters, so they are stored and restored outside these two
 * methods.
 */
using JetBrains.Util.PersistentMap;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Brackets
{
  public class LocalHistoryBracketMarshaller : LocalHistoryMarshallerBase<LocalHistoryBracketItem,
    LocalHistoryBracketProvider>
  {
    public LocalHistoryBracketMarshaller(LocalHistoryBracketProvider provider)
      : base(provider)
    {
    }

    protected override void Marshal(LocalHistoryBracketItem item, UnsafeWriter writer,
      ILocalHistoryManager localHistoryManager)
    {
      writer.Write(item.Name);
      LocalHistoryUtil.MarshalDateTime(writer, item.TimeStamp);
    }

    protected override LocalHistoryBracketItem Unmarshal(UnsafeReader reader, string itemId,
      ILocalHistoryManager localHistoryManager, bool reverted, bool isValid, string customDisplayName)
    {
      var name = reader.ReadString();
      var timeStamp = LocalHistoryUtil.UnmarshalDateTime(reader);
      // The file count is not stored, so reloaded items report 0 affected files. The reverted flag
      // picks the reverted subclass, which takes no isValid argument.
      return reverted
        ? new RevertedLocalHistoryBracketItem(itemId, name, 0, timeStamp, myProvider, customDisplayName)
        : new LocalHistoryBracketItem(itemId, name, 0, timeStamp, myProvider, customDisplayName, isValid);
    }
  }
}
