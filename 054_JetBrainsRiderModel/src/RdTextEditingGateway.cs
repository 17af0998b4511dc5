using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The gateway of text edits: a submodel of the solution model (member "textEditingGateway"). No file of
  /// this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class RdTextEditingGateway : RdBindableBase
  {
    public static RdTextEditingGateway Read(SerializationCtx ctx, UnsafeReader reader) => new RdTextEditingGateway();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdTextEditingGateway value)
    {
    }
  }
}
