/*
 * Decides whether a workspace may be saved, using settings inherited through a chain of parent
 * states, and counts saves against workspace-number and disk-space limits. Each setting is
 * resolved by walking from a state toward the root until a state has that setting set. Counters
 * live on whichever state supplied the limit, so children that inherit a limit share its count. A
 * state that has become a parent never saves: SaveIfNeeded returns null for it.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.dotMemoryUnit.Interface;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotMemoryUnit.Server {

  public class SaveWorkspaceState {
    private readonly SaveWorkspaceState myParent;
    private readonly ILogger myLogger = Logger.GetLogger<SaveWorkspaceState>();
    private int mySavedWorkspacesNumber;
    private long myUsedDiskSpace;
    /// <summary>
    /// Set once a child state is created with this state as its parent, and never cleared.
    /// </summary>
    private bool myIParent;

    private SaveWorkspaceState(DotMemoryUnitAttribute settings) {
      Settings = settings;
    }

    /// <summary>
    /// Registering the child marks the parent, which from then on declines to save in SaveIfNeeded.
    /// </summary>
    public SaveWorkspaceState([NotNull] SaveWorkspaceState parent, [CanBeNull] DotMemoryUnitAttribute settings) {
      if(parent == null) throw new ArgumentNullException("parent");
      myParent = parent;
      Settings = settings;
      parent.YouAreParent();
    }

    [CanBeNull]
    public SaveWorkspaceResult SaveIfNeeded(SavingStrategy failState, Func<string, KeyValuePair<FileSystemPath, long>?> saveRoutine) {
      myLogger.Verbose("SaveIfNeeded: I'm parent={0}", myIParent);
      if (myIParent)
      {
        return null;
      }

      Limit<int> workspaceNumberLimit = GetWorkspaceNumberLimit();
      Limit<long> diskSpaceLimit = GetDiskSpaceLimit();
      SaveWorkspaceResult rejectReason;
      bool shouldSave = ShouldSave(failState, workspaceNumberLimit, diskSpaceLimit, out rejectReason);
      if (!shouldSave) {
        return rejectReason;
      }

      var filenameSizeValue = saveRoutine(GetWorkspaceDirectoryPath());

      SaveWorkspaceResult result;
      if (!filenameSizeValue.HasValue)
      {
        result = new SaveWorkspaceResult(SaveWorkspaceResult.NotSavedReason.Error, 0);
      }
      else
      {
        var fileNameSize = filenameSizeValue.Value;
        // Limits are checked before saving and counted after, so one save can exceed the disk
        // limit. Example: limit 100, used 90, save of 30 leaves 120, and the next call is
        // rejected.
        diskSpaceLimit.IncreaseCurrentValue(fileNameSize.Value);
        workspaceNumberLimit.IncreaseCurrentValue(1);
        result = new SaveWorkspaceResult(fileNameSize.Key.FullPath, fileNameSize.Value);
      }
    
      return result;
    }

    /// <summary>
    /// Checks run in this order: a Never strategy, then an OnCheckFail strategy with a different
    /// failState, then the workspace count, then disk space. Only the first match is reported, and
    /// limitValue is filled only for the two limit reasons.
    /// </summary>
    private bool ShouldSave(SavingStrategy failState, Limit<int> workspaceNumberLimit, Limit<long> diskSpaceLimit, out SaveWorkspaceResult rejectReason) {
      myLogger.Verbose("ShouldSaveWorkspace: \nSavingStrategy={0}\nWorkspaceLimit={1}\nDiskSpaceLimit={2}", failState, workspaceNumberLimit, diskSpaceLimit);
      if (failState == SavingStrategy.Default) {
        rejectReason = null;
        return false;
      }

      SaveWorkspaceResult.NotSavedReason notSavedReason = SaveWorkspaceResult.NotSavedReason.NoReason;
      bool shouldSave = true;
      long limitValue = 0;
      SavingStrategy savingStrategy = GetSavingStrategy();
      if (savingStrategy == SavingStrategy.Never) {
        shouldSave = false;
        notSavedReason = SaveWorkspaceResult.NotSavedReason.ConfiguredSaveModeIsNever;
      }  else if (savingStrategy == SavingStrategy.OnCheckFail && failState != SavingStrategy.OnCheckFail) {
        shouldSave = false;
        notSavedReason = SaveWorkspaceResult.NotSavedReason.ConfiguredSaveModeIsSnapshotOnlyAndActualFailStateIsNot;
      } else if (workspaceNumberLimit.IsReached) {
        shouldSave = false;
        notSavedReason = SaveWorkspaceResult.NotSavedReason.WorkspacesNumberLimitIsReached;
        limitValue = workspaceNumberLimit.Value;
      }  else if (diskSpaceLimit.IsReached) {
        shouldSave = false;
        notSavedReason = SaveWorkspaceResult.NotSavedReason.DiskSpaceLimitIsReached;
        limitValue = diskSpaceLimit.Value;
      }
      rejectReason = shouldSave ? null : new SaveWorkspaceResult(notSavedReason, limitValue);
      return shouldSave;
    }

    /// <summary>
    /// Holds the reached flag as computed when it was built, so counting through
    /// IncreaseCurrentValue does not change IsReached on the same instance.
    /// </summary>
    private struct Limit<T> {
      private readonly Action<T> myIncreaseCurrentValue;

      public Limit(bool isReached, T limit, Action<T> increaseCurrentValue) {
        IsReached = isReached;
        Value = limit;
        myIncreaseCurrentValue = increaseCurrentValue;
      }

      public bool IsReached { get; }

      public T Value { get; }

      public void IncreaseCurrentValue(T value) {
        myIncreaseCurrentValue(value);
      }

      public override string ToString() {
        return string.Format("Limit={0}; IsReached={1}", Value, IsReached);
      }
    }

    private DotMemoryUnitAttribute Settings { get; }

    private SavingStrategy GetSavingStrategy() {
      SaveWorkspaceState first = FirstMeaningfullSettings(this, p => p.Settings.SavingStrategy, SavingStrategy.Default);
      return first.Settings.SavingStrategy;
    }

    private Limit<int> GetWorkspaceNumberLimit() {
      SaveWorkspaceState settings = FirstMeaningfullSettings(this, p => p.Settings.WorkspaceNumberLimit, -1);
      // Reached when the count is greater than or equal to the limit. Example: limit 2 becomes
      // reached after two saves. The increment delegate ignores its argument and adds 1 to the
      // owning state's counter.
      return new Limit<int>(settings.mySavedWorkspacesNumber >= settings.Settings.WorkspaceNumberLimit, settings.Settings.WorkspaceNumberLimit, _ => settings.mySavedWorkspacesNumber++);
    }

    private Limit<long> GetDiskSpaceLimit() {
      SaveWorkspaceState settings = FirstMeaningfullSettings(this, p => p.Settings.DiskSpaceLimit, -1);
      // The delegate adds the saved size to the disk usage of the state that defines the limit.
      return new Limit<long>(settings.myUsedDiskSpace >= settings.Settings.DiskSpaceLimit, settings.Settings.DiskSpaceLimit, (long value) => settings.myUsedDiskSpace += value);
    }

    public string GetWorkspaceDirectoryPath() {
      // Here the probe returns whether Directory is null or empty, with true as the not-set value,
      // so the first state with a non-empty directory wins. If no state has one, null is returned.
      SaveWorkspaceState first = FirstMeaningfullSettings(this, p => p.Settings.Directory.IsNullOrEmpty(), true);
      return first?.Settings?.Directory;
    }

    [CanBeNull]
    private static SaveWorkspaceState FirstMeaningfullSettings<T>(SaveWorkspaceState state, Func<SaveWorkspaceState, T> getValue, T notset) {
      while (state != null) {
        if (state.Settings != null && !getValue(state).Equals(notset))
          break;
        state = state.myParent;
      }
      return state;
    }

    private void YouAreParent() {
      myIParent = true;
    }

    public override string ToString()
    {
      var sb = new System.Text.StringBuilder();
      sb.AppendLine("I'm parent: " + myIParent);
      sb.AppendLine("SavedWorkspaces #: " + mySavedWorkspacesNumber);
      sb.AppendLine("UsedDiskSpace: " + myUsedDiskSpace);
      sb.AppendLine("Settings: " + Settings);
      // The parent is formatted with its own ToString, so the text covers the whole chain up to
      // the root.
      sb.AppendLine("Parent: " + myParent);
      return sb.ToString();
    }

    public static readonly SaveWorkspaceState Default = new SaveWorkspaceState(DotMemoryUnitAttribute.Default);
  }
}
