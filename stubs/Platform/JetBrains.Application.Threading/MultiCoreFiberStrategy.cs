// Stand-in for the platform's strategies of the multi-core fibers pool: which cores take work.
namespace JetBrains.Application.Threading
{
  public enum MultiCoreFiberStrategy
  {
    All,
    AllExceptFirst,
    NoAsyncPipeline
  }
}
