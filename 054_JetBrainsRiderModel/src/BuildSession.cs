using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A build session of the solution builder. No file of this part names its members, so it is bound with its
  /// owner and carries nothing of its own.
  /// </summary>
  public class BuildSession : RdBindableBase
  {
    public static BuildSession Read(SerializationCtx ctx, UnsafeReader reader) => new BuildSession();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, BuildSession value)
    {
    }
  }
}
