using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The stages of the solution's life: a submodel of the solution model (member "solutionLifecycle"). No
  /// file of this part names its members, so it is bound with the solution and carries nothing of its own.
  /// </summary>
  public class SolutionLifecycle : RdBindableBase
  {
    public static SolutionLifecycle Read(SerializationCtx ctx, UnsafeReader reader) => new SolutionLifecycle();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, SolutionLifecycle value)
    {
    }
  }
}
