// Stand-in for the protocol framework's endpoint: the side of a call that answers it, with the handler set on it.
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Platform.RdFramework.Tasks
{
  public class RdEndpoint<TReq, TRes> : RdCall<TReq, TRes>
  {
    public RdEndpoint()
    {
    }

    public RdEndpoint(CtxReadDelegate<TReq> readRequest, CtxWriteDelegate<TReq> writeRequest, CtxReadDelegate<TRes> readResponse, CtxWriteDelegate<TRes> writeResponse)
      : base(readRequest, writeRequest, readResponse, writeResponse)
    {
    }

    /// <summary>An endpoint inside a value: its id is what is written.</summary>
    public new static RdEndpoint<TReq, TRes> Read(SerializationCtx ctx, UnsafeReader reader) => Read(ctx, reader, Polymorphic<TReq>.Read, Polymorphic<TReq>.Write, Polymorphic<TRes>.Read, Polymorphic<TRes>.Write);

    public static RdEndpoint<TReq, TRes> Read(SerializationCtx ctx, UnsafeReader reader, CtxReadDelegate<TReq> readRequest, CtxWriteDelegate<TReq> writeRequest, CtxReadDelegate<TRes> readResponse, CtxWriteDelegate<TRes> writeResponse) =>
      new RdEndpoint<TReq, TRes>(readRequest, writeRequest, readResponse, writeResponse).Static(reader.ReadInt64());

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdEndpoint<TReq, TRes> value) => writer.Write(value.RdId);
  }
}
