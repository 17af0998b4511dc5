// Stand-in for the protocol framework's call (the newer namespace): one side starts it with a request, the handler
// set on the other side answers, and the answer or the fault goes back to the caller's task. Calls still waiting when
// the binding ends fail.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Rd.Base;
using JetBrains.Serialization;

namespace JetBrains.Rd.Tasks
{
  public class RdCall<TReq, TRes> : RdReactiveBase
  {
    private readonly Dictionary<long, TaskCompletionSource<TRes>> myPending = new Dictionary<long, TaskCompletionSource<TRes>>();
    private Func<Lifetime, TReq, Task<TRes>> myHandler;
    private long myLastCall;

    public RdCall(CtxReadDelegate<TReq> readRequest, CtxWriteDelegate<TReq> writeRequest, CtxReadDelegate<TRes> readResponse, CtxWriteDelegate<TRes> writeResponse)
    {
      ReadRequest = readRequest;
      WriteRequest = writeRequest;
      ReadResponse = readResponse;
      WriteResponse = writeResponse;
    }

    public CtxReadDelegate<TReq> ReadRequest { get; }

    public CtxWriteDelegate<TReq> WriteRequest { get; }

    public CtxReadDelegate<TRes> ReadResponse { get; }

    public CtxWriteDelegate<TRes> WriteResponse { get; }

    /// <summary>Answers the requests from the other side, with the lifetime of the binding.</summary>
    public void SetHandler(Func<Lifetime, TReq, Task<TRes>> handler) => myHandler = handler;

    /// <summary>Sends the request to the other side; the task ends with its answer.</summary>
    public Task<TRes> Start(TReq request)
    {
      // This stub's Start takes only the request and returns a plain Task; the rd framework's
      // RdCall.Start also takes a lifetime and an optional response scheduler, and returns an
      // IRdTask.
      if (!IsBound)
        throw new InvalidOperationException("The call " + this + " is not bound");
      var task = new TaskCompletionSource<TRes>();
      var call = Interlocked.Increment(ref myLastCall);
      lock (myPending)
        myPending[call] = task;
      Send((ctx, writer) =>
      {
        writer.Write(true);
        writer.Write(call);
        WriteRequest(ctx, writer, request);
      });
      return task.Task;
    }

    protected override void Init(Lifetime lifetime)
    {
      base.Init(lifetime);
      lifetime.OnTermination(() =>
      {
        List<TaskCompletionSource<TRes>> pending;
        lock (myPending)
        {
          pending = new List<TaskCompletionSource<TRes>>(myPending.Values);
          myPending.Clear();
        }
        foreach (var task in pending)
          task.TrySetCanceled();
      });
    }

    protected override void OnWireReceived(UnsafeReader reader)
    {
      var isRequest = reader.ReadBoolean();
      var call = reader.ReadInt64();
      if (isRequest)
      {
        Answer(call, ReadRequest(Ctx, reader));
        return;
      }
      TaskCompletionSource<TRes> task;
      lock (myPending)
      {
        if (!myPending.TryGetValue(call, out task))
          return;
        myPending.Remove(call);
      }
      if (reader.ReadBoolean())
        task.SetResult(ReadResponse(Ctx, reader));
      else
        task.SetException(new InvalidOperationException(reader.ReadString()));
    }

    private void Answer(long call, TReq request)
    {
      Task<TRes> task;
      try
      {
        if (myHandler == null)
          throw new InvalidOperationException("No handler for " + this);
        task = myHandler(BindLifetime, request);
      }
      catch (Exception exception)
      {
        task = Task.FromException<TRes>(exception);
      }
      task.ContinueWith(done => Send((ctx, writer) =>
      {
        writer.Write(false);
        writer.Write(call);
        writer.Write(done.Status == TaskStatus.RanToCompletion);
        if (done.Status == TaskStatus.RanToCompletion)
          WriteResponse(ctx, writer, done.Result);
        else
        {
          var fault = done.Exception?.GetBaseException();
          writer.Write(fault == null ? "The call was cancelled" : fault.GetType().Name + ": " + fault.Message);
        }
      }), TaskContinuationOptions.ExecuteSynchronously);
    }
  }
}
