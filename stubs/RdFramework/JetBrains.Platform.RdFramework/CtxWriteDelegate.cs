// Stand-in for the protocol framework's writer of one value.
namespace JetBrains.Platform.RdFramework
{
  public delegate void CtxWriteDelegate<T>(SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeWriter writer, T value);
}
