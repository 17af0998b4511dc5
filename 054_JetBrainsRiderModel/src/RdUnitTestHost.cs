using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The host of unit tests: a submodel of the solution model (member "unitTestHost"). No file of this part
  /// names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class RdUnitTestHost : RdBindableBase
  {
    public static RdUnitTestHost Read(SerializationCtx ctx, UnsafeReader reader) => new RdUnitTestHost();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdUnitTestHost value)
    {
    }
  }
}
