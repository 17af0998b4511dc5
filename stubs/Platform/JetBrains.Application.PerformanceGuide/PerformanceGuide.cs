// Stand-in for the platform's performance guide: a switch for each switch handler that the container holds.
using System.Collections.Generic;
using System.Linq;

namespace JetBrains.Application.PerformanceGuide
{
  [ShellComponent]
  public class PerformanceGuide : IPerformanceGuide
  {
    public PerformanceGuide(IEnumerable<IPerformanceSwitchHandler> handlers) =>
      Switches = handlers.Select(handler => (IPerformanceSwitch) new Switch(handler)).ToList();

    public IEnumerable<IPerformanceSwitch> Switches { get; }

    private sealed class Switch : IPerformanceSwitch
    {
      public Switch(IPerformanceSwitchHandler handler) => Handler = handler;

      public IPerformanceSwitchHandler Handler { get; }
    }
  }
}
