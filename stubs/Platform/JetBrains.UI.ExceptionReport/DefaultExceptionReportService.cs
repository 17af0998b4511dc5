// Stand-in for the IDE's default service that sends exception reports to the product's maker (a remote service, not
// rebuilt): it sends nothing.
using JetBrains.Application.ExceptionReport;

namespace JetBrains.UI.ExceptionReport
{
  public class DefaultExceptionReportService : IExceptionReportService
  {
  }
}
