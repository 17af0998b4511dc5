// Stand-in for the IDE's service that sends exception reports to the product's maker (a remote service, not rebuilt).
namespace JetBrains.Application.ExceptionReport
{
  public interface IExceptionReportService
  {
  }
}
