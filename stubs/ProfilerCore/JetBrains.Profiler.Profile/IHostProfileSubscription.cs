// Stand-in for the profiler's subscription to a running profile's host, which a product's viewers get before
// profiling starts; the parts only hand it on.
namespace JetBrains.Profiler.Profile
{
  public interface IHostProfileSubscription
  {
  }
}
