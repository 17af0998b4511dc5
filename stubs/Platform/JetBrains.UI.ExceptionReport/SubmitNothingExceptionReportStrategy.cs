// Stand-in for the platform's strategy of exception reports that submits none of them.
using System;
using JetBrains.Application.ExceptionReport;

namespace JetBrains.UI.ExceptionReport
{
  public class SubmitNothingExceptionReportStrategy : IExceptionReportStrategy
  {
    public void Report(Exception exception)
    {
    }
  }
}
