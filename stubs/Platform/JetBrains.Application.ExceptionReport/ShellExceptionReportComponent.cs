// Stand-in for the IDE's component that keeps the exceptions its exception report window shows (the IDE's window, not
// rebuilt): no window reports any here, so it keeps none.
using System;
using System.Collections.Generic;

namespace JetBrains.Application.ExceptionReport
{
  [ShellComponent]
  public class ShellExceptionReportComponent
  {
    public IList<ReportedException> Exceptions { get; } = new List<ReportedException>();

    public int ExceptionCount => Exceptions.Count;

    public sealed class ReportedException
    {
      public ReportedException(Exception exception)
      {
        Exception = exception;
      }

      /// <summary>Null when the report holds no exception object.</summary>
      public Exception Exception { get; }
    }
  }
}
