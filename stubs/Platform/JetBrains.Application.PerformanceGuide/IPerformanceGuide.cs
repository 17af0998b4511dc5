// Stand-in for the platform's performance guide: the switches of settings that slow the work down.
using System.Collections.Generic;

namespace JetBrains.Application.PerformanceGuide
{
  public interface IPerformanceGuide
  {
    IEnumerable<IPerformanceSwitch> Switches { get; }
  }
}
