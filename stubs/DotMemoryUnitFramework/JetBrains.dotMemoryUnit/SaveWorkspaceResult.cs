// Stand-in for the memory unit-testing framework's answer to a test's end: the workspace saved, or why none was.
using System;

namespace JetBrains.dotMemoryUnit
{
  [Serializable]
  public class SaveWorkspaceResult
  {
    public enum NotSavedReason
    {
      NoReason,
      Error,
      ConfiguredSaveModeIsNever,
      ConfiguredSaveModeIsSnapshotOnlyAndActualFailStateIsNot,
      WorkspacesNumberLimitIsReached,
      DiskSpaceLimitIsReached
    }

    public SaveWorkspaceResult(string workspaceFilePath, long workspaceSize)
    {
      WorkspaceFilePath = workspaceFilePath;
      WorkspaceSize = workspaceSize;
      Reason = NotSavedReason.NoReason;
    }

    /// <summary>No workspace was saved, for the reason; the limit is the one reached, when that is the reason.</summary>
    public SaveWorkspaceResult(NotSavedReason reason, long limit)
    {
      Reason = reason;
      Limit = limit;
    }

    public string WorkspaceFilePath { get; private set; }

    public long WorkspaceSize { get; private set; }

    public NotSavedReason Reason { get; private set; }

    public long Limit { get; private set; }

    public override string ToString() => WorkspaceFilePath != null ? $"{WorkspaceFilePath} ({WorkspaceSize} bytes)" : $"not saved: {Reason} {Limit}";
  }
}
