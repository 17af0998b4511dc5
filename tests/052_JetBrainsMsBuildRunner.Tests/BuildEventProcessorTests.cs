/*
 * The first test passes MSBuild events through DummyBuildEventProcessor's filter and then its
 * Process step. It checks importance filtering and that Copy messages are paired with the target
 * whose id they carry. The second test runs BuildEventStorage2's loop on a background thread and
 * feeds it project start and finish events that are linked by parent ids. It then waits until the
 * listened project, named in other letter case, is signalled with the events of its whole tree.
 * Setting ShouldExit ends that loop.
 */
using System.IO;
using System.Linq;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder;
using JetBrains.MsBuildRunner.Runner.Common;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents;
using JetBrains.Util;
using Microsoft.Build.Framework;
using NUnit.Framework;
using MessageImportance = JetBrains.MsBuildRunner.Runner.Common.MessageImportance;

namespace JetBrains.MsBuildRunner.Tests
{
  // The rules by which the logger keeps events for a solution builder request and the controller
  // pairs copies with their targets.
  [TestFixture]
  public class BuildEventProcessorTests
  {
    /// <summary>
    /// The target id is the second field of the context, and it is what ties a message to a
    /// TargetStartedEventArgs with the same id.
    /// </summary>
    private static BuildMessageEventArgs Message(string text, Microsoft.Build.Framework.MessageImportance importance, string sender, int targetId) =>
      new BuildMessageEventArgs(text, null, sender, importance) {BuildEventContext = new BuildEventContext(1, targetId, 1, 1)};

    [Test]
    public void MessagesBelowTheImportanceAreDroppedAndCopiesPairWithTheirTarget()
    {
      var processor = new DummyBuildEventProcessor();
      var low = Message("detail", Microsoft.Build.Framework.MessageImportance.Low, "Exec", 2);
      // A Low message is dropped when Normal is the minimum and kept as an info for the user when
      // Low is the minimum.
      Assert.That(processor.TryGetFilteredArgsInfo(low, MessageImportance.Normal), Is.Empty);
      Assert.That(processor.TryGetFilteredArgsInfo(low, MessageImportance.Low).Single(), Is.TypeOf<BuildEventArgsInfoForUser>());

      var dir = Path.Combine(Path.GetTempPath(), "copy-" + Path.GetRandomFileName());
      Directory.CreateDirectory(dir);
      File.WriteAllText(Path.Combine(dir, "a.txt"), "a");
      File.WriteAllText(Path.Combine(dir, "b.txt"), "a");
      var project = FileSystemPath.Parse(Path.Combine(dir, "p.proj"));
      var copy = Message("Copying file from \"a.txt\" to \"b.txt\".", Microsoft.Build.Framework.MessageImportance.Normal, "Copy", 7);
      var strayCopy = Message("Copying file from \"a.txt\" to \"b.txt\".", Microsoft.Build.Framework.MessageImportance.Normal, "Copy", 8);
      var target = new TargetStartedEventArgs("", null, "CopyFiles", project.FullPath, project.FullPath) {BuildEventContext = new BuildEventContext(1, 7, 1, 1)};
      // The copy message is given twice under target 7 and once under target 8, for which no
      // target start exists; the single result below shows that the duplicate collapses and the
      // stray copy is not paired.
      var infos = new BuildEventArgs[] {target, copy, copy, strayCopy}.SelectMany(e => processor.TryGetFilteredArgsInfo(e, MessageImportance.High));

      var result = (BuilderEventProcessingResult) processor.Process(infos.ToList(), project);

      var copied = result.CopyTaskResults.Results.Single();
      Assert.That(copied.TargetName, Is.EqualTo("CopyFiles"));
      // The relative "b.txt" resolves against the project's folder, giving the full path under the
      // test folder.
      Assert.That(copied.CopyTasksResult.DestinationFolder, Is.EqualTo(Path.Combine(dir, "b.txt")));
      // Shown to the user only from the importance asked for.
      Assert.That(result.BugInfoTransmittingDatas.Datas, Is.Empty);
      Directory.Delete(dir, true);
    }

    /// <summary>
    /// The id and parentId fill the same field of the event's own and parent contexts: lib (2)
    /// names app (1) as its parent, and the grandchild (3) names lib (2).
    /// </summary>
    private static BuildEventArgsInfoWithMsBuildEvent Started(string file, int id, int parentId) =>
      new BuildEventArgsInfoWithMsBuildEvent {BuildEventArgs = new ProjectStartedEventArgs(id, "", null, file, "Build", null, null,
        new BuildEventContext(1, 1, parentId, 1, 1, 1)) {BuildEventContext = new BuildEventContext(1, 1, id, 1, 1, 1)}};

    [Test]
    public void AListenedProjectCollectsTheEventsOfItsNestedBuildsWhenItFinishes()
    {
      var storage = new BuildEventStorage2();
      // The build reports the project path in other letter case than the listener was given.
      var listened = new ProjectWithEvents("/Sln/App/App.csproj");
      storage.AddProjectForListening(listened);
      // A background thread does not keep the test process alive if the loop never sees
      // ShouldExit.
      var thread = new System.Threading.Thread(storage.ProceedArgs) {IsBackground = true};
      thread.Start();

      // The grandchild's start comes before its parent's.
      var grandchild = Started("/sln/lib/lib.csproj", 3, 2);
      storage.AddEvent(Started("/sln/app/app.csproj", 1, 0));
      storage.AddEvent(grandchild);
      storage.AddEvent(Started("/sln/lib/lib.csproj", 2, 1));
      storage.AddEvent(new BuildEventArgsInfoWithMsBuildEvent
        {BuildEventArgs = new ProjectFinishedEventArgs("", null, "/sln/app/app.csproj", true) {BuildEventContext = new BuildEventContext(1, 1, 1, 1, 1, 1)}});

      Assert.That(listened.WaitHandle.WaitOne(System.TimeSpan.FromSeconds(10)), Is.True);
      // Four events: the three project starts of the tree and the finish of app, including the
      // grandchild that started before its parent.
      Assert.That(listened.Args.Count, Is.EqualTo(4));
      Assert.That(listened.Args, Has.Member(grandchild));
      storage.ShouldExit = true;
    }
  }
}
