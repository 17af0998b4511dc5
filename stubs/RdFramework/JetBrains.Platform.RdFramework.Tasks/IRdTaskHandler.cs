// Stand-in for the protocol framework's task handler: a call whose answer is a task, with or without a status type.
namespace JetBrains.Platform.RdFramework.Tasks
{
  public interface IRdTaskHandler<TReq, TRes> : IRdCall<TReq, TRes>
  {
  }

  public interface IRdTaskHandler<TReq, TStatus, TRes> : IRdTaskHandler<TReq, TRes>
  {
  }
}
