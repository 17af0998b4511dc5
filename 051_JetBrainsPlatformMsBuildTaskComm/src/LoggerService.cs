/*
 * Sets up file logging and maps RD logging levels onto MSBuild verbosity and the platform
 * LoggingLevel. Initialize stores the log path and registers the main file listener through
 * ChangeVerbosity, which ties that listener to a lifetime and replaces it by terminating the
 * lifetime. Additional listeners are kept per id, each with its own lifetime. The nested
 * redirecting logger copies MSBuild event messages into the platform log.
 */
using System;
using System.Collections.Generic;
using JetBrains.DataFlow;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Framework;
using PatternLayout = JetBrains.Util.Logging.PatternLayout;
using ILogger = Microsoft.Build.Framework.ILogger;

namespace JetBrains.Platform.MsBuild.TaskCommon
{
  using Lifetimes = JetBrains.DataFlow.Lifetimes;

  public static class LoggerService
  {
    /// <summary>
    /// One shared instance, which MSBuild can attach to an event source to copy build event
    /// messages into the MsBuild log category.
    /// </summary>
    public static readonly ILogger RedirectingLogger = new InternalRedirectingLogger();
    /// <summary>
    /// Starts at LoggerVerbosity's default, Quiet, so the first INFO call from Initialize (Normal)
    /// gets past the equality check.
    /// </summary>
    private static LoggerVerbosity ourVerbosity;
    private static LifetimeDefinition ourMainLoggerLifetime;
    private static FileSystemPath ourLoggerPath;
    private static readonly Dictionary<int, LifetimeDefinition> ourAdditionalLoggerLifetimes =
      new Dictionary<int, LifetimeDefinition>();

    public static void Initialize(string loggerPath)
    {
      LogManager.Instance.SetConfig(new LogConfigModel());
      ourLoggerPath = FileSystemPath.TryParse(loggerPath);
      ChangeVerbosity(RdLoggingLevel.INFO);
    }

    public static void ChangeVerbosity(RdLoggingLevel loggingLevel)
    {
      var verbosity = GetLoggerVerbosity(loggingLevel);
      // Levels that share a verbosity, e.g. ERROR then WARN (both Minimal), return here, so the
      // file listener keeps the level it was registered with.
      if (ourVerbosity == verbosity)
        return;
      ourVerbosity = verbosity;

      // Terminating the old lifetime removes the previous main file listener before a new one is
      // added.
      if (ourMainLoggerLifetime != null)
        ourMainLoggerLifetime.Terminate();
      // This is defined even when no path is set, so the next change has a lifetime to terminate.
      ourMainLoggerLifetime = Lifetimes.Define((string) null, (JetBrains.Util.ILogger) null);

      if (ourLoggerPath.IsNullOrEmpty())
        return;
      FileLogEventListener logger = new FileLogEventListener(ourLoggerPath)
      {
        Layout = new PatternLayout("%d{HH:mm:ss.fff} |%l| %-16c{1}| %M%n")
      };
      LogManager.Instance.AddOmnipresentLogger(ourMainLoggerLifetime.Lifetime, logger, GetLoggingLevel(loggingLevel), new IFilter[0]);
    }

    public static void AddAdditionalLogger(int id, RdAdditionalLogger loggerInfo)
    {
      var loggerPath = FileSystemPath.TryParse(loggerInfo.Path);
      if (loggerPath.IsNullOrEmpty())
        return;
      var definition = Lifetimes.Define((string) null, (JetBrains.Util.ILogger) null);
      // Dictionary.Add throws ArgumentException for an id that is already present, so an id must
      // be removed before it is reused.
      ourAdditionalLoggerLifetimes.Add(id, definition);

      FileLogEventListener logger = new FileLogEventListener(loggerPath)
      {
        Layout = new PatternLayout("%-16c{1}| %M%n")
      };
      LogManager.Instance.AddOmnipresentLogger(definition.Lifetime, logger, GetLoggingLevel(loggerInfo.LoggingLevel), new IFilter[0]);
    }

    public static void RemoveAdditionalLogger(int id)
    {
      // Unknown ids are ignored. Removal comes before termination, so the id is free again once
      // its listener is gone.
      var loggerLifetime = ourAdditionalLoggerLifetimes.GetValueSafe(id);
      if (loggerLifetime != null)
      {
        ourAdditionalLoggerLifetimes.Remove(id);
        loggerLifetime.Terminate();
      }
    }

    private static LoggerVerbosity GetLoggerVerbosity(RdLoggingLevel loggingLevel)
    {
      LoggerVerbosity verbosity;
      switch (loggingLevel)
      {
        case RdLoggingLevel.OFF:
          verbosity = LoggerVerbosity.Quiet;
          break;
        case RdLoggingLevel.FATAL:
        case RdLoggingLevel.ERROR:
        case RdLoggingLevel.WARN:
          verbosity = LoggerVerbosity.Minimal;
          break;
        case RdLoggingLevel.INFO:
          verbosity = LoggerVerbosity.Normal;
          break;
        case RdLoggingLevel.VERBOSE:
        case RdLoggingLevel.TRACE:
          verbosity = LoggerVerbosity.Diagnostic;
          break;
        default:
          throw new ArgumentOutOfRangeException("loggingLevel", loggingLevel, null);
      }
      return verbosity;
    }

    private static LoggingLevel GetLoggingLevel(RdLoggingLevel loggingLevel)
    {
      // Converts by enum name, ignoring case, e.g. RdLoggingLevel.WARN becomes the LoggingLevel
      // member named WARN. Enum.Parse throws ArgumentException for a name that LoggingLevel lacks.
      return (LoggingLevel) Enum.Parse(typeof (LoggingLevel), loggingLevel.ToString(), true);
    }
    

    private class InternalRedirectingLogger : ILogger
    {
      private readonly JetBrains.Util.ILogger myLogger;

      public InternalRedirectingLogger()
      {
        myLogger = Logger.GetLogger("MsBuild");
      }

      public void Initialize(IEventSource eventSource)
      {
        eventSource.AnyEventRaised += EventSourceOnAnyEventRaised;
      }

      private void EventSourceOnAnyEventRaised(object sender, BuildEventArgs buildEventArgs)
      {
        // Only errors are logged at ERROR. Warnings and all other events go in at VERBOSE.
        LoggingLevel level = buildEventArgs is BuildErrorEventArgs ? LoggingLevel.ERROR : LoggingLevel.VERBOSE;
        myLogger.LogMessage(level, buildEventArgs.Message);
      }

      public void Shutdown()
      {
      }

      public LoggerVerbosity Verbosity
      {
        get { return ourVerbosity; }
        // Reports the shared ourVerbosity and can't be set through this logger.
        set { throw new NotSupportedException(); }
      }
      public string Parameters { get; set; }
    }
  }
}
