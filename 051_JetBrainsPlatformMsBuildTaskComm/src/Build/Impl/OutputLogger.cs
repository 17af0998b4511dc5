/*
 * Forwards MSBuild's console-formatted build output to an RD output sink by wrapping an MSBuild
 * ConsoleLogger and supplying its write, set-color and reset-color callbacks. The color callbacks
 * keep the current color in myColor. Each written message is fired on the sink with that stored
 * color, so a message's color depends on the console logger setting the color before it writes.
 * Initialize and Shutdown pass straight through to the wrapped logger.
 */
using System.Diagnostics;
using System.Threading;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Framework;
using Microsoft.Build.Logging;
using ILogger = Microsoft.Build.Framework.ILogger;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build.Impl
{
  /// <summary>
  /// Custom logger that sends messages to RD protocol sink
  /// 
  /// Based on ConsoleLogger implementation.
  /// - Custom colors support
  /// </summary>
  public class OutputLogger : ILogger
  {
    private readonly ISource<RdOutputMessage> myOutputSink;
    private readonly ConsoleLogger myConsoleLogger;
    private JetBrains.Util.ILogger myILogger;
    private RdConsoleColor myColor;

    public OutputLogger(ISource<RdOutputMessage> outputSink, LoggerVerbosity outputLoggerVerbosity)
    {
      myILogger = Logger.GetLogger("OutputLogger");
      var processId = Process.GetCurrentProcess().Id;
      myILogger.Trace("OutputLogger ctor. Process = {0}. Thread = {1}", processId, Thread.CurrentThread.ManagedThreadId);
      myOutputSink = outputSink;

      myConsoleLogger = new ConsoleLogger(
        outputLoggerVerbosity,
        message =>
        {
          myILogger.Trace(message);
          // The message takes whatever color the last set or reset callback left in myColor.
          myOutputSink.Fire(new RdOutputMessage(message, myColor));
        }, 
        color =>
        {
          if (myILogger.IsTraceEnabled())
            myILogger.Trace("color: " + color);
          // Shifts the console color's integer value up by one, e.g. value 0 becomes
          // RdConsoleColor value 1, so each color maps one position later in RdConsoleColor.
          myColor = (RdConsoleColor)(1 + (int)color);
        },
        () =>
        {
          myILogger.Trace("reset color");
          // After a reset, later messages carry None until a color is set again.
          myColor = RdConsoleColor.None;
        });
    }

    public void Initialize(IEventSource eventSource)
    {
      myILogger.Info("OutputLogger Initialize. Process = {0}. Thread = {1}", Process.GetCurrentProcess().Id, Thread.CurrentThread.ManagedThreadId);
      eventSource.AnyEventRaised += (o, args) => { };
      myConsoleLogger.Initialize(eventSource);
    }

    public void Shutdown()
    {
      myILogger.Trace("Shutdown");
      myConsoleLogger.Shutdown();
    }

    public LoggerVerbosity Verbosity { get; set; }
    public string Parameters { get; set; }
  }
}
