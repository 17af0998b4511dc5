// Stand-in for the platform's provider of data that an exception report carries.
namespace JetBrains.Application.ExceptionReport
{
  public interface IExceptionReportDataProvider
  {
  }
}
