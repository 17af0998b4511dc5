/*
 * Runs inside the MSBuild process as a node logger and relays build events to a message sink
 * identified by a base id and this node's id. Initialize decodes the JSON parameters taken from
 * the logger switch, defines a lifetime, picks an event processor for the runner type and opens
 * the sink on that lifetime. Shutdown terminates the lifetime, so Initialize must have run first.
 * Build and project start and finish events are sent whole. Every event is also given to the
 * processor, which returns zero or more filtered entries to send.
 */
using System;
using Microsoft.Build.Framework;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents;
using JetBrains.Util.Logging;
using JetBrains.Util;
using Newtonsoft.Json;
using JetBrains.DataFlow;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public class OutOfProcLogger : INodeLogger
  {
    private LifetimeDefinition myMyLifetimeDefinition;
    private readonly JetBrains.Util.ILogger myLogger;
    private NodeLoggerMessageSink myNodeLoggerMessageSink;
    private IBuildEventProcessor myBuildEventProcessor;

    public OutOfProcLogger()
    {
      myLogger = Logger.GetLogger(GetType());
      myLogger.Verbose("ctor");
    }

    public void Initialize(IEventSource eventSource)
    {
      // The single-node overload delegates with a node count of 1, which the two-argument overload
      // then ignores.
      Initialize(eventSource, 1);
    }

    public void Shutdown()
    {
      myMyLifetimeDefinition.Terminate();
    }

    public LoggerVerbosity Verbosity { get; set; }
    public string Parameters { get; set; }

    public void Initialize(IEventSource eventSource, int nodeCount)
    {
      myLogger.Verbose("NodeId: " + NodeId);
      myLogger.Verbose("Parameters: " + Parameters);

      var replace = Parameters.Replace("\\u022", "\"").Replace("\\u020", " ");
      // A result of null, for example from the JSON text null, is logged and raised as an
      // ArgumentException. Malformed JSON throws from Json.NET itself.
      var loggerParams = JsonConvert.DeserializeObject(replace, typeof(OutOfProcLoggerParams)) as OutOfProcLoggerParams;
      if (loggerParams == null)
      {
        string message = string.Format("Can't deserialize params: {0}", Parameters);
        myLogger.Error(message);
        throw new ArgumentException(message);
      }

      myLogger.Verbose("loggerParams: " + loggerParams);

      myMyLifetimeDefinition = JetBrains.DataFlow.Lifetimes.Define(EternalLifetime.Instance, "ExternalMsBuildLogger");
      myMyLifetimeDefinition.Lifetime.AddAction(() => { });
      myBuildEventProcessor = MessageProcessorsFactory.Instance.GetBuildEventProcessor(loggerParams.MsBuilderRunnerType);
      // NodeId is read at this point, so it has to be set before Initialize is called.
      myNodeLoggerMessageSink = new NodeLoggerMessageSink(myMyLifetimeDefinition.Lifetime, loggerParams.BaseId, NodeId);

      // AnyEventRaised also fires for these four event kinds. Each of them is therefore sent once
      // unfiltered here and may be sent again through the processor's filter.
      eventSource.BuildStarted += (o, e) => ForwardApplicableEventWithArgs(e);
      eventSource.BuildFinished += (o, e) => ForwardApplicableEventWithArgs(e);
      eventSource.ProjectStarted += (o, e) => ForwardApplicableEventWithArgs(e);
      eventSource.ProjectFinished += (o, e) => ForwardApplicableEventWithArgs(e);
      // The importance comes from the parsed parameters and is captured once, for the processor's
      // filter on every event.
      eventSource.AnyEventRaised += (o, e) => ForwardEvent(e, loggerParams.ApplicableImportance);
      myLogger.Verbose("init finished");
    }

    public int NodeId { get; set; }

    private void ForwardEvent(BuildEventArgs buildEvent, MessageImportance applicableImportance)
    {
      myLogger.Verbose(NodeId + " Message: " + buildEvent.Message);
      // Filtering and splitting are left to the processor for the configured runner type. An empty
      // result sends nothing.
      var argsInfos = myBuildEventProcessor.TryGetFilteredArgsInfo(buildEvent, applicableImportance);
      foreach (var argsInfo in argsInfos)
        ForwardApplicableEvent(argsInfo);
    }

    private void ForwardApplicableEventWithArgs(BuildEventArgs buildEvent)
    {
      myLogger.Verbose(NodeId + " Message: " + buildEvent.Message);
      var argsInfo = new BuildEventArgsInfoWithMsBuildEvent
                       {
                         BuildEventArgs = buildEvent
                       };
      ForwardApplicableEvent(argsInfo);
    }

    private void ForwardApplicableEvent(IBuildEventArgsInfo argsInfo)
    {
      myLogger.Verbose(NodeId + " " + argsInfo);
      myNodeLoggerMessageSink.Send(argsInfo);
    }
  }
}
