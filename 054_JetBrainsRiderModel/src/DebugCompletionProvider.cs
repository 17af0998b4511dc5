using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Completion in the debugger: a submodel of the solution model (member "debugCompletionProvider"). No file
  /// of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class DebugCompletionProvider : RdBindableBase
  {
    public static DebugCompletionProvider Read(SerializationCtx ctx, UnsafeReader reader) => new DebugCompletionProvider();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, DebugCompletionProvider value)
    {
    }
  }
}
