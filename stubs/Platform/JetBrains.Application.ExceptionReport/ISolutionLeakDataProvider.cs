// Stand-in for the platform's provider of data that a report of a leaked solution carries: named values.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.Application.ExceptionReport
{
  public interface ISolutionLeakDataProvider
  {
    IEnumerable<Pair<string, object>> GetData();
  }
}
