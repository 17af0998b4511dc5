// Stand-in for the protocol framework's serializer registry: reads and writes values whose class is known only at run time.
namespace JetBrains.Platform.RdFramework
{
  public interface ISerializers
  {
    void Register<T>(CtxReadDelegate<T> read, CtxWriteDelegate<T> write);

    void RegisterEnum<T>() where T : struct;

    /// <summary>A value written by Write: null, or the name of its registered class and its fields.</summary>
    T Read<T>(SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeReader reader);

    void Write<T>(SerializationCtx ctx, JetBrains.Util.PersistentMap.UnsafeWriter writer, T value);
  }
}
