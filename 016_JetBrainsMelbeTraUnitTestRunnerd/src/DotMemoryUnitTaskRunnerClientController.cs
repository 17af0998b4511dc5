/*
 * Connects a task runner's lifecycle callbacks to a proxy built by TaskRunnerClientProxy.Create.
 * Before the run it registers a packet handler and sends a run-description request. It then blocks
 * until the reply has been parsed into task descriptions and an id-to-name map, and passes the
 * descriptions to the proxy. Per-task callbacks forward task ids to the proxy, and after each task
 * the proxy's object array can change the result, replace the message and emit output. Failures go
 * through one shared Logger, which remembers a ServerException so that later FinishTaskOnError
 * calls skip their action and only print a warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;
using System.Xml;
using JetBrains.Annotations;
using JetBrains.Platform.Interop.dotMemoryUnit;
using JetBrains.MelbeTra.TaskRunnerFramework;

namespace JetBrains.MelbeTra.UnitTestRunner.dotMemoryUnit.ClientController
{
  public class DotMemoryUnitTaskRunnerClientController : ITaskRunnerClientController
  {
    private readonly IRemoteTaskServer myRemoteTaskServer;
    private readonly Logger myLogger;
    private readonly TaskRunnerClientProxy myProxy;
    /// <summary>
    /// Filled only by BeforeRunStarted from the handler's map, and read by GetTaskName by task id.
    /// </summary>
    private Dictionary<string, string> myTaskName;

    public DotMemoryUnitTaskRunnerClientController([NotNull] IRemoteTaskServer remoteTaskServer)
    {
      if (remoteTaskServer == null) throw new ArgumentNullException("remoteTaskServer");

      myRemoteTaskServer = remoteTaskServer;
      myLogger = new Logger(myRemoteTaskServer);
      myProxy = TaskRunnerClientProxy.Create();
    }

    public void BeforeRunStarted()
    {
      FinishTaskOnError(null, () =>
        {
          var handler = new RunDescriptionPacketHandler();
          // The handler is registered before the request is sent so that it is in place to receive
          // the reply. WaitOne has no timeout, so this blocks until Accept sets the event.
          myRemoteTaskServer.RemoteChannel.MessageListener.RegisterPacketHandler(handler);
          myRemoteTaskServer.RemoteChannel.SendPacket("<dmu-run-description/>");
          handler.IsReady.WaitOne();
          myTaskName = handler.TaskName;

          myProxy.BeforeRunStarted(handler.TaskDescriptions);
        });
    }

    public void AfterRunFinished()
    {
      ReportOnError(null, delegate { myProxy.AfterRunFinished(); });
    }

    public void BeforeTaskStarted([CanBeNull] RemoteTask remoteTask)
    {
      FinishTaskOnError(remoteTask, delegate { myProxy.BeforeTaskStarted(remoteTask.Id); });
    }

    public void AfterTaskFinished([CanBeNull] RemoteTask remoteTask, ref string originalMessage, ref TaskResult originalTaskResult)
    {
      // The ref parameters are copied into locals because a lambda cannot capture ref parameters.
      // If the delegate throws, result still holds the original pair, so the caller gets back its
      // own result and message unchanged.
      KeyValuePair<TaskResult, string> result = new KeyValuePair<TaskResult, string>(originalTaskResult, originalMessage);

      var capturedTaskResult = originalTaskResult;
      ReportOnError(remoteTask, delegate { result = AfterTaskFinished(remoteTask, capturedTaskResult); });

      originalTaskResult = result.Key;
      originalMessage = result.Value;
    }

    [NotNull]
    private KeyValuePair<TaskResult, string> AfterTaskFinished([CanBeNull] RemoteTask remoteTask, TaskResult taskResult)
    {
      // IsFailed tells the proxy whether the test had already failed before the proxy's own
      // checks.
      var array = myProxy.AfterTaskFinished(remoteTask.Id, IsFailed(taskResult));
      string title;
      // Example: an array of {2, "T", pair(1, "x")} turns the result into Exception, sets the
      // title to "T" and writes "x" to STDOUT.
      var outputs = ParseAfterTaskFinishedResult(array, ref taskResult, out title);
      foreach (var output in outputs)
        Output(remoteTask, output);

      return new KeyValuePair<TaskResult, string>(taskResult, title);
    }

    /// <summary>
    /// Key 1 goes to STDOUT, key 2 to STDERR, and key 3 is raised as a TaskException with the value
    /// as its message. Any other key throws, and ReportOnError catches it, so the caller's result
    /// and message stay as they were.
    /// </summary>
    private void Output([CanBeNull] RemoteTask remoteTask, KeyValuePair<int, string> output)
    {
      switch (output.Key)
      {
        case 1:
          myRemoteTaskServer.TaskOutput(remoteTask, output.Value, TaskOutputType.STDOUT);
          break;
        case 2:
          myRemoteTaskServer.TaskOutput(remoteTask, output.Value, TaskOutputType.STDERR);
          break;
        case 3:
          myRemoteTaskServer.TaskException(remoteTask, new[] {new TaskException(null, output.Value, string.Empty)});
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Expected layout: index 0 holds an int result code, index 1 the title string, and every later
    /// element a boxed KeyValuePair&lt;int, string&gt;. ToArray forces the Cast here, so a wrongly
    /// typed element throws inside this call rather than later during enumeration.
    /// </summary>
    [NotNull]
    private static IEnumerable<KeyValuePair<int, string>> ParseAfterTaskFinishedResult([NotNull] object[] array, ref TaskResult taskResult, [CanBeNull] out string title)
    {
      ToTaskResult((int)array[0], ref taskResult);

      title = (string)array[1];

      return array.Skip(2).Cast<KeyValuePair<int, string>>().ToArray();
    }

    /// <summary>
    /// Code 0 keeps the incoming result, 1 sets Error and 2 sets Exception, so the proxy can only
    /// mark a task as failed and never clears a failure.
    /// </summary>
    private static void ToTaskResult(int intResult, ref TaskResult taskResult)
    {
      switch (intResult)
      {
        case 0:
          // keep original value
          break;

        case 1:
          taskResult = TaskResult.Error;
          break;

        case 2:
          taskResult = TaskResult.Exception;
          break;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    private static bool IsFailed(TaskResult result)
    {
      return result == TaskResult.Error || result == TaskResult.Exception;
    }

    /// <summary>
    /// Run-level calls pass a null task and get the "Global" label, which ServerFailed stores as
    /// the failing task name.
    /// </summary>
    [NotNull]
    private string GetTaskName([CanBeNull] RemoteTask remoteTask)
    {
      return remoteTask != null ? myTaskName[remoteTask.Id] : "Global";
    }

    /// <summary>
    /// After any ServerException the logger flag stays set, so every later call returns early with
    /// only a warning. TargetInvocationException is unwrapped because its inner exception carries
    /// the real error.
    /// </summary>
    private void FinishTaskOnError([CanBeNull] RemoteTask remoteTask, [NotNull] Action action)
    {
      if (myLogger.ReportServerFailure(remoteTask))
        return;

      try
      {
        action.Invoke();
      }
      catch (ServerException e)
      {
        myLogger.ServerFailed(remoteTask, GetTaskName(remoteTask), e);
      }
      catch (TargetInvocationException e)
      {
        myLogger.FinishTask(remoteTask, e.InnerException ?? e);
      }
      catch (Exception e)
      {
        myLogger.FinishTask(remoteTask, e);
      }
    }

    /// <summary>
    /// Unlike FinishTaskOnError, this neither checks nor sets the server-failed flag, so the
    /// after-callbacks still reach the proxy after a server failure.
    /// </summary>
    private void ReportOnError([CanBeNull] RemoteTask remoteTask, [NotNull] Action action)
    {
      try
      {
        action.Invoke();
      }
      catch (TargetInvocationException e)
      {
        myLogger.ReportException(remoteTask, e.InnerException ?? e);
      }
      catch (Exception e)
      {
        myLogger.ReportException(remoteTask, e);
      }
    }

    public void Dispose()
    {
    }
  }

  /// <summary>
  /// Holds the server-failure state shared by all calls made through one controller.
  /// </summary>
  internal class Logger
  {
    private readonly IRemoteTaskServer myRemoteTaskServer;
    private bool myIsServerFailed;
    private string myServerIsFailedOnTaskName;

    public Logger([NotNull] IRemoteTaskServer remoteTaskServer)
    {
      myRemoteTaskServer = remoteTaskServer;
    }

    public void ServerFailed([CanBeNull] RemoteTask remoteTask, [CanBeNull] string taskName, [NotNull] ServerException message)
    {
      myIsServerFailed = true;
      myServerIsFailedOnTaskName = taskName;

      FinishTask(remoteTask, message);
    }

    /// <summary>
    /// A null task is logged at run level through TaskExecutor.Log. Otherwise a title line is
    /// written, then every exception in the inner chain goes to STDERR, each followed by a newline.
    /// </summary>
    public void FinishTask([CanBeNull] RemoteTask remoteTask, [NotNull] Exception exception)
    {
      if (remoteTask == null)
      {
        TaskExecutor.Log(myRemoteTaskServer.RemoteChannel, exception.ToString(), false);
        return;
      }

      PrintDotMemoryUnitTitle(remoteTask, exception.Message);
      
      while (exception != null)
      {
        myRemoteTaskServer.TaskOutput(remoteTask, exception + Environment.NewLine, TaskOutputType.STDERR);
        exception = exception.InnerException;
      }
    }

    /// <summary>
    /// Same as FinishTask except that no newline is appended after each exception.
    /// </summary>
    public void ReportException([CanBeNull] RemoteTask remoteTask, [NotNull] Exception exception)
    {
      if (remoteTask == null)
      {
        TaskExecutor.Log(myRemoteTaskServer.RemoteChannel, exception.ToString(), false);
        return;
      }

      PrintDotMemoryUnitTitle(remoteTask, exception.Message);

      while (exception != null)
      {
        myRemoteTaskServer.TaskOutput(remoteTask, exception.ToString(), TaskOutputType.STDERR);
        exception = exception.InnerException;
      }
    }

    private void PrintDotMemoryUnitTitle(RemoteTask remoteTask, string message)
    {
      myRemoteTaskServer.TaskOutput(remoteTask, string.Concat("[dotMemory Unit]: ", message, Environment.NewLine), TaskOutputType.STDERR);
    }

    /// <summary>
    /// Uses the task name recorded by ServerFailed, falling back to a short fixed text when that
    /// name is null. It returns the flag so callers can skip their work.
    /// </summary>
    public bool ReportServerFailure(RemoteTask remoteTask)
    {
      if (myIsServerFailed)
      {
        var message =
          myServerIsFailedOnTaskName == null
            ? "dmuIsFailed"
            : string.Format("Warning: dotMemory Unit disabled due to internal error {0}", myServerIsFailedOnTaskName);

        if (remoteTask == null)
        {
          TaskExecutor.Log(myRemoteTaskServer.RemoteChannel, message, false);
        }
        else
        {
          PrintDotMemoryUnitTitle(remoteTask, message);
        }
      }

      return myIsServerFailed;
    }
  }

  /// <summary>
  /// Parses the reply packet named by PacketName and signals IsReady once every element has been
  /// tried.
  /// </summary>
  internal class RunDescriptionPacketHandler : ITaskRunnerPacketHandler
  {
    private readonly ManualResetEvent myIsReady = new ManualResetEvent(false);
    public readonly Dictionary<string, TaskDescription> TaskDescriptions = new Dictionary<string, TaskDescription>();
    public readonly Dictionary<string, string> TaskName = new Dictionary<string, string>();

    public string PacketName
    {
      get { return "dmu-run-description"; }
    }

    public WaitHandle IsReady
    {
      get { return myIsReady; }
    }

    public void Accept(RemoteTask remoteTask, [NotNull] IDictionary<string, string> attributes, [NotNull] XmlReader reader,
                       IRemoteChannel remoteChannel)
    {
      // The packet body is reparsed under a synthetic Container root so that each task element
      // becomes one child node.
      var content = reader.ReadInnerXml();

      var doc = new XmlDocument();
      var root = doc.CreateElement("Container");
      root.InnerXml = content;

      foreach (XmlElement element in root.ChildNodes)
      {
        try
        {
          var assemblyId = element.GetAttribute(PacketConstants.AssemblyIdAttribute);
          string dotMemoryUnitAttribute = null;
          // Only the first child whose type matches is used, and its value attribute is read; when
          // there is no match the value stays null.
          var dotMemoryUnitElement = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(o => o.GetAttribute(PacketConstants.DmUnitAttributeTypeAttribute) == PacketConstants.TypeName_DotMemoryUnitAttribute);
          if (dotMemoryUnitElement != null)
            dotMemoryUnitAttribute = dotMemoryUnitElement.GetAttribute(PacketConstants.DmUnitAttributeValueAttribute);

          string assertTrafficAttribute = null;
          var assertTrafficElement = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(o => o.GetAttribute(PacketConstants.DmUnitAttributeTypeAttribute) == PacketConstants.TypeName_AssertTrafficAttribute);
          if (assertTrafficElement != null)
            assertTrafficAttribute = assertTrafficElement.GetAttribute(PacketConstants.DmUnitAttributeValueAttribute);

          string assemblyLevelDotMemoryUnitAttribute = null;
          // Assembly-level entries differ only by the prefix, for example
          // "dmuaAssemblyLevelDotMemoryUnitAttribute".
          var assemblyLevelElement = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(o => o.GetAttribute(PacketConstants.DmUnitAttributeTypeAttribute) == PacketConstants.AssemblyLevelPrefix + PacketConstants.TypeName_DotMemoryUnitAttribute);
          if (assemblyLevelElement != null)
            assemblyLevelDotMemoryUnitAttribute = assemblyLevelElement.GetAttribute(PacketConstants.DmUnitAttributeValueAttribute);

          var newTaskDescription =
            new TaskDescription(
              element.GetAttribute(PacketConstants.TaskIdAttribute),
              element.GetAttribute(PacketConstants.NameAttribute),
              element.GetAttribute(PacketConstants.ParentTaskIdAttribute),
              dotMemoryUnitAttribute,
              assertTrafficAttribute,
              assemblyId,
              assemblyLevelDotMemoryUnitAttribute);

          // A duplicate id makes the first Add throw, so neither map changes. The empty catch
          // drops just that element and the loop moves on to the next.
          TaskDescriptions.Add(newTaskDescription.Id, newTaskDescription);
          TaskName.Add(newTaskDescription.Id, newTaskDescription.Name);
        }
        catch (Exception)
        {
        }
      }

      // This is reached after the loop, which releases the WaitOne in BeforeRunStarted.
      myIsReady.Set();
    }
  }
}
