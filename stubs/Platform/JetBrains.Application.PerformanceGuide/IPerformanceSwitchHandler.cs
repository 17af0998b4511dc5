// Stand-in for the platform's performance guide's switch: a setting of the host or the product that slows work, which
// the guide shows by its id and name and can switch to the value it recommends.
namespace JetBrains.Application.PerformanceGuide
{
  public interface IPerformanceSwitchHandler
  {
    string Id { get; }

    string Name { get; }
  }
}
