// Stand-in for the protocol framework's task handler: a call started on one side and answered by the handler set
// on the other; the status type is not sent.
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Platform.RdFramework.Tasks.Impl
{
  public class RdTaskHandler<TReq, TStatus, TRes> : RdCall<TReq, TRes>, IRdTaskHandler<TReq, TStatus, TRes>
  {
    /// <summary>A task handler inside a value: its id is what is written.</summary>
    public new static RdTaskHandler<TReq, TStatus, TRes> Read(SerializationCtx ctx, UnsafeReader reader) => new RdTaskHandler<TReq, TStatus, TRes>().Static(reader.ReadInt64());

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdTaskHandler<TReq, TStatus, TRes> value) => writer.Write(value.RdId);
  }
}
