using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The host of quick documentation: a submodel of the solution model (member "quickDocHost"). No file of
  /// this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class QuickDocHostModel : RdBindableBase
  {
    public static QuickDocHostModel Read(SerializationCtx ctx, UnsafeReader reader) => new QuickDocHostModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, QuickDocHostModel value)
    {
    }
  }
}
