using System.Linq;
using Microsoft.Build.Framework;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build.Impl
{
  /// <summary>
  /// Forwards from a build node to the session's central logger only the events that it passes on, for one
  /// message importance. MSBuild makes it from its type name, so each importance has a type of its own.
  /// </summary>
  public abstract class ForwardingLoggerWithImportance : IForwardingLogger
  {
    private readonly MessageImportance? myImportance;

    protected ForwardingLoggerWithImportance(MessageImportance? importance)
    {
      myImportance = importance;
    }

    public void Initialize(IEventSource eventSource, int nodeCount) => Initialize(eventSource);

    public void Initialize(IEventSource eventSource)
    {
      eventSource.AnyEventRaised += (sender, args) =>
      {
        if (OutOfProcLogger.GetInfos(args, myImportance).Any())
          BuildEventRedirector.ForwardEvent(args);
      };
    }

    public void Shutdown()
    {
    }

    public IEventRedirector BuildEventRedirector { get; set; }
    public int NodeId { get; set; }
    public LoggerVerbosity Verbosity { get; set; }
    public string Parameters { get; set; }
  }

  public class ForwardingLoggeWithoutMessages : ForwardingLoggerWithImportance
  {
    public ForwardingLoggeWithoutMessages() : base(null)
    {
    }
  }

  public class ForwardingLoggerWithHighImportance : ForwardingLoggerWithImportance
  {
    public ForwardingLoggerWithHighImportance() : base(MessageImportance.High)
    {
    }
  }

  public class ForwardingLoggerWithNormalImportance : ForwardingLoggerWithImportance
  {
    public ForwardingLoggerWithNormalImportance() : base(MessageImportance.Normal)
    {
    }
  }

  public class ForwardingLoggerWithLowImportance : ForwardingLoggerWithImportance
  {
    public ForwardingLoggerWithLowImportance() : base(MessageImportance.Low)
    {
    }
  }
}
