using JetBrains.Platform.RdFramework;
using JetBrains.Platform.RdFramework.Impl;

namespace JetBrains.Rider.Model
{
  /// <summary>
  /// Where a project model item is (such as RdNameLocation); each kind travels as its own class through the
  /// registry.
  /// </summary>
  public abstract class RdProjectModelItemLocation
  {
    public static CtxReadDelegate<RdProjectModelItemLocation> Read = Polymorphic<RdProjectModelItemLocation>.Read;

    public static CtxWriteDelegate<RdProjectModelItemLocation> Write = Polymorphic<RdProjectModelItemLocation>.Write;
  }
}
