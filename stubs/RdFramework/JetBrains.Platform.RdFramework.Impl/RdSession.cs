// Stand-in for the protocol framework's session: the open sessions by key, each one's model bound on both sides
// until it is closed (removed).
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Platform.RdFramework.Impl
{
  public class RdSession<TKey, TValue> : RdMap<TKey, TValue>, IRdSession<TKey, TValue>
  {
    /// <summary>A session inside a value: its id is what is written.</summary>
    public new static RdSession<TKey, TValue> Read(SerializationCtx ctx, UnsafeReader reader) => new RdSession<TKey, TValue>().Static(reader.ReadInt64());

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdSession<TKey, TValue> value) => writer.Write(value.RdId);
  }
}
