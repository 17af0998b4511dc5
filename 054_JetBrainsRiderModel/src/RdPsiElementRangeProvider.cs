using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// The provider of code element ranges: a submodel of the solution model (member
  /// "psiElementRangeProvider"). No file of this part names its members, so it is bound with the solution and
  /// carries nothing of its own.
  /// </summary>
  public class RdPsiElementRangeProvider : RdBindableBase
  {
    public static RdPsiElementRangeProvider Read(SerializationCtx ctx, UnsafeReader reader) => new RdPsiElementRangeProvider();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdPsiElementRangeProvider value)
    {
    }
  }
}
