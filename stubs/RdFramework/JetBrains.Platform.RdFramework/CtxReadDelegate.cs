// Stand-in for the protocol framework's reader of one value.
namespace JetBrains.Platform.RdFramework
{
  public delegate T CtxReadDelegate<T>(SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeReader reader);
}
