// Stand-in for the platform's reporting of exceptions: once attached to the logger, each error logged while the
// exception manager's lifetime lasts is reported through the strategy.
using System;
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.ExceptionReport
{
  public class ExceptionReporting : ILogEventListener
  {
    private readonly ExceptionManager myExceptionManager;
    private readonly IExceptionReportStrategy myReportStrategy;

    /// <summary>The service, executor, data providers, focus lifetime and task host are the IDE's, for sending reports.</summary>
    public ExceptionReporting(IExceptionReportService reportService, ITaskExecutor taskExecutor, IList<IExceptionReportDataProvider> dataProviders,
      ExceptionManager exceptionManager, Lifetime? ________________focusLifetime, ITaskHost taskHost, IExceptionReportStrategy reportStrategy)
    {
      myExceptionManager = exceptionManager;
      myReportStrategy = reportStrategy;
    }

    public void AttachToLogger() => LogManager.Instance.AddOmnipresentLogger(myExceptionManager.Lifetime, this, LoggingLevel.ERROR);

    void ILogEventListener.OnLogEvent(LogEvent logEvent)
    {
      if (LoggingLevelEx.IsSeriousError(logEvent.Level))
        myReportStrategy.Report(logEvent.OriginalException ?? new LoggerException(logEvent.Message, null));
    }
  }
}
