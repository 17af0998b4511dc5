/*
 * Walks the coverage client controller through one run of three nested tasks. After each call it
 * checks which group the profiler collects into, and that a save happens only when the run
 * finishes.
 */
using JetBrains.MelbeTra.TaskRunnerFramework;
using JetBrains.Profiler.Api;
using NUnit.Framework;

namespace JetBrains.dotCover.UnitTesting.ClientController.New.Tests
{
  [TestFixture]
  public class ClientControllerTests
  {
    [Test]
    public void DataGoesToEachTaskThenBackToTheEnclosingMeaningfulTaskAndIsSavedAtTheRunsEnd()
    {
      // The test process calls the controller around the run and each task, as the runner's host has it do.
      ITaskRunnerClientController controller = new CoverageTaskRunnerClientControllerNew(null);
      // The second argument marks a task as meaningful. The assembly is not, so when the test
      // finishes, collection falls back to Auxiliary rather than to the assembly.
      var assembly = new RemoteTask("assembly", false);
      var test = new RemoteTask("test", true);
      var testCase = new RemoteTask("case", true);
      var message = "";
      var result = TaskResult.Success;
      // Taken before the run, so the checks below compare against it instead of assuming the count
      // starts at zero.
      var saves = MeasureProfiler.SaveCount;

      controller.BeforeRunStarted();
      Assert.That(MeasureProfiler.CollectingGroup, Is.EqualTo("Auxiliary"));
      controller.BeforeTaskStarted(assembly);
      Assert.That(MeasureProfiler.CollectingGroup, Is.EqualTo("assembly"));
      controller.BeforeTaskStarted(test);
      controller.BeforeTaskStarted(testCase);
      Assert.That(MeasureProfiler.CollectingGroup, Is.EqualTo("case"));
      controller.AfterTaskFinished(testCase, ref message, ref result);
      Assert.That(MeasureProfiler.CollectingGroup, Is.EqualTo("test"));
      controller.AfterTaskFinished(test, ref message, ref result);
      Assert.That(MeasureProfiler.CollectingGroup, Is.EqualTo("Auxiliary"), "the assembly is no meaningful task");
      controller.AfterTaskFinished(assembly, ref message, ref result);
      Assert.That(MeasureProfiler.SaveCount, Is.EqualTo(saves));
      controller.AfterRunFinished();
      Assert.That(MeasureProfiler.SaveCount, Is.EqualTo(saves + 1));
      Assert.That(MeasureProfiler.CollectingGroup, Is.EqualTo("Auxiliary"));
    }
  }
}
