using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// A breakpoint of a debugger session. No file of this part names its members, so it is bound with its
  /// owner and carries nothing of its own.
  /// </summary>
  public class BreakpointModel : RdBindableBase
  {
    public static BreakpointModel Read(SerializationCtx ctx, UnsafeReader reader) => new BreakpointModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, BreakpointModel value)
    {
    }
  }
}
