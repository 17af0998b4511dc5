extern alias MsBuildRunner;

using System;
using JetBrains.Annotations;
using MsBuildRunner::JetBrains.MsBuildRunner.Runner.SolutionBuilder;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Util;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build.Impl
{
  /// <summary>
  /// Reads the copy that a Copy task message tells of, with the build runner's parser of the same messages.
  /// </summary>
  public class CopyTaskParser
  {
    private readonly ILogger myLogger;
    private readonly DummyBuildEventProcessor myParser = new DummyBuildEventProcessor();

    public CopyTaskParser(ILogger logger)
    {
      myLogger = logger;
    }

    /// <summary>
    /// Null for a message that tells of no copy, and for one whose files are not there.
    /// </summary>
    [CanBeNull]
    public RdCopyTaskResult TryParseFromCopyTaskMessage(string targetName, string message, FileSystemPath projectFile)
    {
      try
      {
        var copy = myParser.ParseFromCopyTaskMessage(message, projectFile);
        return copy == null ? null : new RdCopyTaskResult(targetName, copy.SourceFiles, copy.DestinationFolder, copy.SourceFileTimestamp, copy.DestinationFileTimestamp);
      }
      catch (ArgumentException e)
      {
        myLogger.Error(e);
        return null;
      }
    }
  }
}
