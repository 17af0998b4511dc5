// Stand-in for the platform's tracking of performance measurements made while tests run: the reports made since last
// asked.
using System.Collections.Generic;

namespace JetBrains.Application.PerformanceTracking
{
  public interface IPerformanceTracking
  {
    /// <summary>The reports made since the last call, which are taken away.</summary>
    List<Report> PopResults();
  }
}
