// Stand-in for the protocol framework's reader of one value (the newer namespace).
namespace JetBrains.Rd
{
  public delegate T CtxReadDelegate<out T>(SerializationCtx ctx, JetBrains.Serialization.UnsafeReader reader);
}
