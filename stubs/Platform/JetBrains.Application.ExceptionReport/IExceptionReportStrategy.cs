// Stand-in for the platform's choice of what becomes of an exception that is reported.
using System;

namespace JetBrains.Application.ExceptionReport
{
  public interface IExceptionReportStrategy
  {
    void Report(Exception exception);
  }
}
