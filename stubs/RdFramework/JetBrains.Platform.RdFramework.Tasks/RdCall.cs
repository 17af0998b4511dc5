// Stand-in for the protocol framework's call: one side starts it with a request, the handler set on the other side
// answers with a task, and its value or fault goes back to the caller's task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Impl;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util.PersistentMap;

namespace JetBrains.Platform.RdFramework.Tasks
{
  public class RdCall<TReq, TRes> : RdReactiveBase, IRdCall<TReq, TRes>
  {
    private readonly CtxReadDelegate<TReq> myReadRequest;
    private readonly CtxWriteDelegate<TReq> myWriteRequest;
    private readonly CtxReadDelegate<TRes> myReadResponse;
    private readonly CtxWriteDelegate<TRes> myWriteResponse;
    private readonly Dictionary<long, RdTask<TRes>> myPending = new Dictionary<long, RdTask<TRes>>();
    private Func<Lifetime, TReq, RdTask<TRes>> myHandler;
    private long myLastCall;

    public RdCall(CtxReadDelegate<TReq> readRequest, CtxWriteDelegate<TReq> writeRequest, CtxReadDelegate<TRes> readResponse, CtxWriteDelegate<TRes> writeResponse)
    {
      myReadRequest = readRequest;
      myWriteRequest = writeRequest;
      myReadResponse = readResponse;
      myWriteResponse = writeResponse;
    }

    /// <summary>Requests and responses through the registry of the protocol's serializers.</summary>
    public RdCall() : this(Polymorphic<TReq>.Read, Polymorphic<TReq>.Write, Polymorphic<TRes>.Read, Polymorphic<TRes>.Write)
    {
    }

    /// <summary>A call inside a value: its id is what is written.</summary>
    public static RdCall<TReq, TRes> Read(SerializationCtx ctx, UnsafeReader reader) => new RdCall<TReq, TRes>().Static(reader.ReadInt64());

    public static void Write(SerializationCtx ctx, UnsafeWriter writer, RdCall<TReq, TRes> value) => writer.Write(value.RdId);

    /// <summary>Answers the requests from the other side; a handler that throws answers with a fault.</summary>
    public void Set(Func<Lifetime, TReq, RdTask<TRes>> handler) => myHandler = handler;

    public void Set(Func<TReq, TRes> handler) => Set((lifetime, request) =>
    {
      var task = new RdTask<TRes>();
      task.Set(handler(request));
      return task;
    });

    /// <summary>Sends the request to the other side; the task ends with its answer.</summary>
    public RdTask<TRes> Start(TReq request)
    {
      var task = new RdTask<TRes>();
      var call = Interlocked.Increment(ref myLastCall);
      lock (myPending)
        myPending[call] = task;
      Send((ctx, writer) =>
      {
        writer.Write(true);
        writer.Write(call);
        myWriteRequest(ctx, writer, request);
      });
      return task;
    }

    public override void OnWireReceived(UnsafeReader reader)
    {
      var isRequest = reader.ReadBoolean();
      var call = reader.ReadInt64();
      if (isRequest)
        Answer(call, myReadRequest(Ctx, reader));
      else
      {
        RdTask<TRes> task;
        lock (myPending)
        {
          if (!myPending.TryGetValue(call, out task))
            return;
          myPending.Remove(call);
        }
        if (reader.ReadBoolean())
          task.Set(myReadResponse(Ctx, reader));
        else
          task.SetFault(reader.ReadString());
      }
    }

    private void Answer(long call, TReq request)
    {
      RdTask<TRes> task;
      try
      {
        if (myHandler == null)
          throw new InvalidOperationException("No handler for " + Location);
        task = myHandler(BindLifetime, request);
      }
      catch (Exception exception)
      {
        task = new RdTask<TRes>();
        task.SetFault(exception.GetType().Name + ": " + exception.Message);
      }
      task.OnDone(done => Send((ctx, writer) =>
      {
        writer.Write(false);
        writer.Write(call);
        writer.Write(done.Fault == null);
        if (done.Fault == null)
          myWriteResponse(ctx, writer, done.Value);
        else
          writer.Write(done.Fault);
      }));
    }

    public override void Print(PrettyPrinter printer) => printer.Print("RdCall");
  }
}
