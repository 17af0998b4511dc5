using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The host of the breakpoint helpers: a submodel of the solution model (member "breakpointHelperHost"). No
  /// file of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class BreakpointHelperHost : RdBindableBase
  {
    public static BreakpointHelperHost Read(SerializationCtx ctx, UnsafeReader reader) => new BreakpointHelperHost();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, BreakpointHelperHost value)
    {
    }
  }
}
