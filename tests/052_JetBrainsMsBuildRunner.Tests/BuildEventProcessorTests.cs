using System.IO;
using System.Linq;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder;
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
    private static BuildMessageEventArgs Message(string text, Microsoft.Build.Framework.MessageImportance importance, string sender, int targetId) =>
      new BuildMessageEventArgs(text, null, sender, importance) {BuildEventContext = new BuildEventContext(1, targetId, 1, 1)};

    [Test]
    public void MessagesBelowTheImportanceAreDroppedAndCopiesPairWithTheirTarget()
    {
      var processor = new DummyBuildEventProcessor();
      var low = Message("detail", Microsoft.Build.Framework.MessageImportance.Low, "Exec", 2);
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
      var infos = new BuildEventArgs[] {target, copy, copy, strayCopy}.SelectMany(e => processor.TryGetFilteredArgsInfo(e, MessageImportance.High));

      var result = (BuilderEventProcessingResult) processor.Process(infos.ToList(), project);

      var copied = result.CopyTaskResults.Results.Single();
      Assert.That(copied.TargetName, Is.EqualTo("CopyFiles"));
      Assert.That(copied.CopyTasksResult.DestinationFolder, Is.EqualTo(Path.Combine(dir, "b.txt")));
      // Shown to the user only from the importance asked for.
      Assert.That(result.BugInfoTransmittingDatas.Datas, Is.Empty);
      Directory.Delete(dir, true);
    }
  }
}
