// Stand-in for the platform's switch of the performance guide: the handler that reads and sets its setting.
namespace JetBrains.Application.PerformanceGuide
{
  public interface IPerformanceSwitch
  {
    IPerformanceSwitchHandler Handler { get; }
  }
}
