/*
 * Drives the runner's client controller against an in-memory host that records every packet sent
 * to it and the standard-error output of tasks. It checks that a run whose profiler server fails
 * still goes on: the controller logs the failure, warns before the task, reports after it, and
 * leaves the task's own result alone.
 */
using System.Collections.Generic;
using JetBrains.MelbeTra.TaskRunnerFramework;
using NUnit.Framework;

namespace JetBrains.MelbeTra.UnitTestRunner.dotMemoryUnit.ClientController.Tests
{
  [TestFixture]
  public class ClientControllerTests
  {
    /// <summary>The runner's host: answers the run description request with its tasks, and keeps what the test process
    /// sends and reports.</summary>
    private sealed class Host : IRemoteTaskServer, IRemoteChannel
    {
      /// <summary>
      /// Every packet the controller sends, in order; the test reads it by index.
      /// </summary>
      public readonly List<string> Sent = new List<string>();
      /// <summary>
      /// Only standard-error output is kept, since that is where the warnings under test go.
      /// </summary>
      public readonly List<string> Errors = new List<string>();

      public IRemoteChannel RemoteChannel => this;

      public MessageListener MessageListener { get; } = new MessageListener();

      public void SendPacket(string packet)
      {
        Sent.Add(packet);
        // The description request is answered inside SendPacket, before it returns, so the
        // controller holds the description when BeforeRunStarted ends; any other packet is only
        // recorded.
        if (packet == "<dmu-run-description/>")
          MessageListener.Receive(this, "<dmu-run-description>" +
                                        "<task-description taskId='t1' name='Fixture.Test' parentTaskId='f' assemblyId='a'>" +
                                        "<attribute type='DotMemoryUnitAttribute' value='CollectAllocations=true'/></task-description>" +
                                        "</dmu-run-description>");
      }

      public void TaskOutput(RemoteTask remoteTask, string text, TaskOutputType outputType)
      {
        if (outputType == TaskOutputType.STDERR)
          Errors.Add(text);
      }

      public void TaskException(RemoteTask remoteTask, TaskException[] exceptions)
      {
      }
    }

    [Test]
    public void AfterTheServerFailedTheRunGoesOnWithWarnings()
    {
      var host = new Host();
      var task = new RemoteTask("t1", true);
      var controller = new DotMemoryUnitTaskRunnerClientController(host);

      // The description is asked for and taken; the server's failure goes to the run's log.
      controller.BeforeRunStarted();
      // An extra packet before the log entry would shift the index checked below.
      Assert.That(host.Sent, Has.Count.EqualTo(2));
      Assert.That(host.Sent[1], Does.StartWith("<log error=\"false\">").And.Contains("ServerException"));

      controller.BeforeTaskStarted(task);
      Assert.That(host.Errors, Is.EqualTo(new[] {"[dotMemory Unit]: Warning: dotMemory Unit disabled due to internal error Global" + System.Environment.NewLine}));

      // A failure after the task is only reported: the runner's result and message stand.
      var message = "passed";
      var result = TaskResult.Success;
      // The message and the result go by reference, so the assertions below show whether the
      // controller changed them.
      controller.AfterTaskFinished(task, ref message, ref result);
      Assert.That(result, Is.EqualTo(TaskResult.Success));
      Assert.That(message, Is.EqualTo("passed"));
      Assert.That(host.Errors[1], Does.StartWith("[dotMemory Unit]: No memory profiler server"));
    }
  }
}
