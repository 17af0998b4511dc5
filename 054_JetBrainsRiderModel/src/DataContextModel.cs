using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The data context that an intention popup session is opened in. No file of this part names its members,
  /// so it is bound with its owner and carries nothing of its own.
  /// </summary>
  public class DataContextModel : RdBindableBase
  {
    public static DataContextModel Read(SerializationCtx ctx, UnsafeReader reader) => new DataContextModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, DataContextModel value)
    {
    }
  }
}
