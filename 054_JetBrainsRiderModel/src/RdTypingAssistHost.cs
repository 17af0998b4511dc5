using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The host of typing assists: a submodel of the solution model (member "typingAssistHost"). No file of
  /// this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class RdTypingAssistHost : RdBindableBase
  {
    public static RdTypingAssistHost Read(SerializationCtx ctx, UnsafeReader reader) => new RdTypingAssistHost();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdTypingAssistHost value)
    {
    }
  }
}
