using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Rider.Model.Popups
{
  /// <summary>
  /// A popup menu. No file of this part names its members, so it is bound with its owner and carries nothing
  /// of its own.
  /// </summary>
  public class RdPopupMenuModel : RdBindableBase
  {
    public static RdPopupMenuModel Read(SerializationCtx ctx, UnsafeReader reader) => new RdPopupMenuModel();

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdPopupMenuModel value)
    {
    }
  }
}
