using System;
using JetBrains.Util.PersistentMap;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers
{
  /// <summary>
  /// Handles marshalling and unmarshalling of history items for a specific type <typeparamref name="TItem"/>.
  /// </summary>
  /// <typeparam name="TItem">the type of history item this marshaller works with</typeparam>
  public abstract class LocalHistoryMarshallerBase<TItem, TProvider> : ILocalHistoryMarshaller
    where TItem : class, ILocalHistoryItem
    where TProvider : class, ILocalHistoryProvider
  {
    protected readonly TProvider myProvider;

    protected LocalHistoryMarshallerBase(TProvider provider)
    {
      myProvider = provider;
    }

    /// <summary>
    /// Marshals an item; needs to be deserializable with Unmarshal()
    /// </summary>
    /// <param name="item">item to marshal</param>
    /// <param name="writer">writer in which the item is marshalled</param>
    protected abstract void Marshal(TItem item, UnsafeWriter writer, ILocalHistoryManager localHistoryManager);

    /// <summary>
    /// Unmarshals an item; needs to be serializable with Marshal()
    /// </summary>
    /// <param name="reader">reader from which to unmarshal the item</param>
    /// <param name="itemId">unique id of item</param>
    /// <returns>unmarshalled item</returns>
    protected abstract TItem Unmarshal(UnsafeReader reader, string itemId, ILocalHistoryManager localHistoryManager,
      bool reverted, bool isValid, string customDisplayName);

    void ILocalHistoryMarshaller.Marshal(ILocalHistoryItem item, UnsafeWriter writer, ILocalHistoryManager localHistoryManager)
    {
      var typedItem = item as TItem;
      if (typedItem == null)
      {
        throw new InvalidOperationException("Wrong item type");
      }

      // The two flags are written before the subclass data and must be read back in the same order
      // in Unmarshal below; changing this layout breaks items already stored.
      bool isReverted = item is IRevertedHistoryItem;
      writer.Write(isReverted);

      bool isValid = item.IsValid();
      writer.Write(isValid);

      Marshal(typedItem, writer, localHistoryManager);
    }

    ILocalHistoryItem ILocalHistoryMarshaller.Unmarshal(UnsafeReader reader, string itemId, ILocalHistoryManager localHistoryManager, string customDisplayName)
    {
      // Reads the two flags written first by Marshal, leaving the reader positioned at the
      // subclass payload.
      bool isReverted = reader.ReadBool();
      bool isValid = reader.ReadBool();
      return Unmarshal(reader, itemId, localHistoryManager, isReverted, isValid, customDisplayName);
    }
  }
}
