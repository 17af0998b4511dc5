// Stand-in for the platform's tracking of performance measurements: it keeps the reports that measurements add (no
// measurement runs here) until they are popped.
using System.Collections.Generic;

namespace JetBrains.Application.PerformanceTracking
{
  [ShellComponent]
  public class PerformanceTracking : IPerformanceTracking
  {
    private readonly List<Report> myReports = new List<Report>();

    public List<Report> PopResults()
    {
      lock (myReports)
      {
        var reports = new List<Report>(myReports);
        myReports.Clear();
        return reports;
      }
    }
  }
}
