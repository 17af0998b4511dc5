// Stand-in for the protocol framework's writer of one value (the newer namespace).
namespace JetBrains.Rd
{
  public delegate void CtxWriteDelegate<in T>(SerializationCtx ctx, JetBrains.Serialization.UnsafeWriter writer, T value);
}
