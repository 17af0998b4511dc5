using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.Refactorings
{
  /// <summary>
  /// A session of the pull members tool. No file of this part names its members, so it is bound with its
  /// owner and carries nothing of its own.
  /// </summary>
  public class PullToolSessionModel : RdBindableBase
  {
    public static PullToolSessionModel Read(SerializationCtx ctx, UnsafeReader reader) => new PullToolSessionModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, PullToolSessionModel value)
    {
    }
  }
}
