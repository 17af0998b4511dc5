using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Progress;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Core.ActivityTracking;
using JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Infrastructure.Model;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.Lifetimes;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace JetBrains.dotCover.Interactive.Presentation.Tests
{
  [TestFixture]
  public class SnapshotTests : SnapshotPresentationFixture
  {
    [Test]
    public void SavedSnapshotOpensBackWithItsViewMode()
    {
      // "110" gives Add three statements, the first two covered.
      var original = WriteSnapshot("Original", Member("Calculator", "Add", "110"));
      myDialogs.Open = original;
      // With no path, the routine asks the dialogs, which answer with Open.
      myOpenRoutine.OpenSnapshot();
      RunUntilSnapshotShown();

      var presenter = LastShown.GetComponent<IWorkspacePresenter>();
      // The presentable name is the file's name without its folder or extension.
      Assert.That(presenter.PresentableName, Is.EqualTo("Original"));
      // A non-default view mode, checked again after the saved file is reopened.
      presenter.ViewMode.Value = new SnapshotViewMode("HotSpots");

      // Saved as another file: the snapshot, and the settings of its presentation beside it.
      myDialogs.SaveAs = Path.Combine(myFolder, "Saved.dcvr");
      LastShown.GetComponent<ISaveFeaturePresenter>().SaveSnapshot();
      // The proposed name is the opened snapshot's presentable name.
      Assert.That(myDialogs.SuggestedName, Is.EqualTo("Original"));
      // The saved file keeps the statements written at the start: true, true, false.
      Assert.That(CoverageSnapshot.Read(myDialogs.SaveAs).Members.Single().Statements, Is.EqualTo(new[] {true, true, false}));

      // Opened again, the snapshot already shown is brought forward; the saved one opens in a window of its own.
      myOpenRoutine.OpenSnapshot();
      // Open still names the original file, which is already shown, so no window is added.
      Assert.That(myToolWindows.Shown, Has.Count.EqualTo(1));
      myDialogs.Open = myDialogs.SaveAs;
      myOpenRoutine.OpenSnapshot();
      // The window is listed as soon as OpenSnapshot returns. Its components arrive only when the
      // dispatcher runs, which is why the test waits next.
      Assert.That(myToolWindows.Shown, Has.Count.EqualTo(2));
      RunUntilSnapshotShown();
      var reopened = LastShown.GetComponent<IWorkspacePresenter>();
      Assert.That(reopened.PresentableName, Is.EqualTo("Saved"));
      // The view mode came back with the file, equal by value to the one set before saving.
      Assert.That(reopened.ViewMode.Value, Is.EqualTo(new SnapshotViewMode("HotSpots")));

      // Once its window is closed, the snapshot opens in a new one.
      myToolWindows.Shown.Last().Key.Terminate();
      myOpenRoutine.OpenSnapshot();
      // Open still names the saved file; with its window's lifetime ended, a third entry appears.
      Assert.That(myToolWindows.Shown, Has.Count.EqualTo(3));
    }

    [Test]
    public void TemporarySnapshotClosesWithoutQuestionOnceSavedOrWhenTheUserSaidNever()
    {
      // The question's dialog is WPF's, which doesn't run here: asking fails the test.
      ISaveFeaturePresenter Open(bool temporary)
      {
        // The count in the file name keeps each file distinct; the second argument marks the
        // snapshot as temporary.
        myOpenRoutine.OpenSnapshot(WriteSnapshot("Run" + myToolWindows.Shown.Count, Member("Calculator", "Add", "10")), temporary);
        RunUntilSnapshotShown();
        var save = LastShown.GetComponent<ISaveFeaturePresenter>();
        // Replaces the question with a failure, so any attempt to ask ends the test.
        save.ShowSnapshotSavingConfirmationDialog = dialog => Assert.Fail("Asked to save " + dialog.Message);
        return save;
      }

      Open(false);
      // A snapshot opened from a file closes without a question.
      Assert.That(LastShown.GetComponent<IWorkspacePresenter>().ConfirmClosing(), Is.True);

      var temporary = Open(true);
      // A temporary snapshot is named "Untitled-" plus a counter, not after its file "Run1".
      Assert.That(LastShown.GetComponent<IWorkspacePresenter>().PresentableName, Is.EqualTo("Untitled-0"));
      myDialogs.SaveAs = Path.Combine(myFolder, "Kept.dcvr");
      // Saving to the preset file keeps the snapshot, so closing asks nothing.
      temporary.SaveSnapshot();
      Assert.That(LastShown.GetComponent<IWorkspacePresenter>().ConfirmClosing(), Is.True);

      // Turns the save question off application-wide in the shell's settings store.
      myShell.GetComponent<ISettingsStore>().BindToContextTransient(ContextRange.ApplicationWide)
        .SetValue((GeneralSettingsKey key) => key.AskUserForSnapshotSave, false);
      Open(true);
      // The counter went on from 0 to 1 across temporary snapshots.
      Assert.That(LastShown.GetComponent<IWorkspacePresenter>().PresentableName, Is.EqualTo("Untitled-1"));
      Assert.That(LastShown.GetComponent<IWorkspacePresenter>().ConfirmClosing(), Is.True);
    }

    [Test]
    public void SnapshotThatIsNoSnapshotIsNotOpened()
    {
      var fileName = Path.Combine(myFolder, "NotASnapshot.dcvr");
      File.WriteAllText(fileName, "text");
      // Text is not a snapshot. The list is checked without pumping the dispatcher, so no window
      // was added during the call itself.
      myOpenRoutine.OpenSnapshot(fileName);
      Assert.That(myToolWindows.Shown, Is.Empty);

      // A path with no file shows nothing either.
      myOpenRoutine.OpenSnapshot(Path.Combine(myFolder, "Missing.dcvr"));
      Assert.That(myToolWindows.Shown, Is.Empty);
    }

    [Test]
    public void MergedSnapshotsAreOpenedAndTheMergeIsTracked()
    {
      // Add is "100" in the first file and "001" in the second; Sub and Parse each appear in one
      // file only.
      var first = WriteSnapshot("First", Member("Calculator", "Add", "100"), Member("Calculator", "Sub", "00"));
      var second = WriteSnapshot("Second", Member("Calculator", "Add", "001"), Member("Parser", "Parse", "1"));
      myDialogs.MergeSources = new[] {first, second};
      myDialogs.MergeTarget = Path.Combine(myFolder, "Merged.dcvr");

      // Run from the action system, which tells the interceptors of the shell's container first.
      var tracker = new ActivityTracker();
      var assembly = typeof(IOpenSnapshotRoutine).Assembly;
      // The merge routine is created by type name and gets the fixture's dialogs and open routine,
      // so its result is opened and shown through ToolWindows.
      myShell.Register(Activator.CreateInstance(assembly.GetType("JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.MergeSnapshotsRoutine"),
        myLifetime.Lifetime, Logger.GetLogger("MergeSnapshotsRoutine"), myDialogs, new LocalWorkspaceFactory(myLifetime.Lifetime, myShell, new JetBrains.dotCover.Core.Workspaces.Model.WorkspacesRegistry(myLifetime.Lifetime)),
        new UITaskExecutor(), myOpenRoutine, myShell.GetComponent<IThreading>()));
      myShell.Register(Activator.CreateInstance(assembly.GetType("JetBrains.dotCover.Interactive.Presentation.ActivityTracking.Actions.ActivityTrackingActionInterceptor"), tracker));
      var contexts = new DataContexts();
      // This rule answers the ComponentContainer data constant with the shell.
      contexts.RegisterDataRule(myLifetime.Lifetime, "Shell", DataContextComponentsEx.ComponentContainer, context => myShell);
      var action = (InterceptableDotCoverAction) Activator.CreateInstance(assembly.GetType("JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Actions.MergeSnapshotsAction"));
      // Executed with the empty context of these data contexts and a continuation that does
      // nothing.
      action.Execute(contexts.Empty, () => { });

      RunUntilSnapshotShown();
      // The interceptor recorded the action's id exactly once.
      Assert.That(tracker.Actions, Is.EqualTo(new[] {"MergeSnapshots"}));
      // The suggested target name is the first source's name followed by "Merged".
      Assert.That(myDialogs.SuggestedName, Is.EqualTo("FirstMerged"));
      Assert.That(LastShown.GetComponent<IWorkspacePresenter>().PresentableName, Is.EqualTo("Merged"));
      var merged = CoverageSnapshot.Read(myDialogs.MergeTarget).Members.ToDictionary(m => m.Member, m => new string(m.Statements.Select(s => s ? '1' : '0').ToArray()));
      // A statement is covered when either source covers it. Add's "100" and "001" give "101",
      // while Sub and Parse keep their only values.
      Assert.That(merged, Is.EqualTo(new Dictionary<string, string> {{"Add", "101"}, {"Sub", "00"}, {"Parse", "1"}}));
    }
  }
}
