// Stand-in for the platform's pool of fibers over the processor's cores: the strategy by which it spreads the work
// (which the pool reads when it schedules; no work is spread here).
namespace JetBrains.Application.Threading
{
  public static class MultiCoreFibersPool
  {
    public static MultiCoreFiberStrategy Strategy { get; set; } = MultiCoreFiberStrategy.All;
  }
}
