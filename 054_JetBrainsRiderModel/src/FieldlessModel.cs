using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A bindable model of the protocol whose members no file of this part names: it is bound with its owner, carries
  /// nothing of its own, and is read and written as nothing.
  /// </summary>
  public abstract class FieldlessModel<T> : RdBindableBase where T : FieldlessModel<T>, new()
  {
    public static T Read(SerializationCtx ctx, UnsafeReader reader) => new T();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, T value)
    {
    }
  }
}
