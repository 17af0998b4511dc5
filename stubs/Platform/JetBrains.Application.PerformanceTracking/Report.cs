// Stand-in for the platform's report of a performance measurement, which a test run hands back with its result.
using System;

namespace JetBrains.Application.PerformanceTracking
{
  [Serializable]
  public class Report
  {
  }
}
