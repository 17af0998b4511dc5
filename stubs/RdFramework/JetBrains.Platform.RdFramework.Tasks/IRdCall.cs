// Stand-in for the protocol framework's call: started on one side, answered by the handler set on the other.
using System;

namespace JetBrains.Platform.RdFramework.Tasks
{
  public interface IRdCall<TReq, TRes>
  {
    RdTask<TRes> Start(TReq request);

    void Set(Func<TReq, TRes> handler);
  }
}
