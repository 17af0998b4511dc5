/*
 * Tests the out-of-process options page, which is built with a proxy of the IDE's internal shell
 * actions bound across the protocol. The page's first check box edits the protocol emulation
 * setting. A note that mentions a restart shows while that value differs from the one the page
 * opened with. OK with a changed value asks for a restart. The page's message box is answered by a
 * handler pushed for the test's lifetime, and the restart is seen on the shutdown requests object
 * passed to the page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.Environment;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Collections.Viewable;
using JetBrains.IDE.UI.Options;
using JetBrains.Interop.WinApi;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.Shell.Options;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions.Internal;
using JetBrains.Rd.Reflection;
using JetBrains.Threading;
using JetBrains.Util.MessageBoxHandlers;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class OptionsPageTests
  {
    /// <summary>
    /// On the out-of-process page, the protocol emulation's check box, changed, is stored in the settings and shows that it
    /// applies after a restart (hidden again when changed back); changed again and confirmed with OK, the user agrees to
    /// restart and a restart is requested.
    /// </summary>
    [Test]
    public void AChangedEmulationSettingAsksForARestartOnOk()
    {
      using (var ends = new ShellEnds())
      {
        // Binds the IDE's internal shell actions, whose proxy the page is given below.
        ends.Frontend.InitBind(new IdeShellActions(), ends.Lifetime);
        var settings = new OptionsSettingsSmartContext();
        var shutdown = new ApplicationShutdownRequests();
        var page = new OutOfProcessOptionsPage(ends.Lifetime, new OptionsPageContext(), settings,
          ends.Backend.ActivateBindProxy<IBackendToVisualStudioInternalShellActionsInterop>(ends.Lifetime), new UiApplication(), shutdown);
        // The emulation check box is taken as the first check box on the page. The restart note is
        // picked out by its text.
        var emulation = page.Controls.OfType<BeSimpleOptionsPage.BeCheckbox>().First();
        var note = page.Controls.OfType<BeSimpleOptionsPage.BeCommentText>().First(comment => comment.Text.Contains("restart"));
        Assert.That(note.IsVisible, Is.False);

        // Each change goes straight into the settings context, before OK is pressed.
        emulation.Property.Value = true;
        Assert.That(settings.GetValue((OutOfProcessProtocolEmulationSettingsKey key) => key.IsInEmulationMode), Is.True);
        Assert.That(note.IsVisible, Is.True);
        emulation.Property.Value = false;
        Assert.That(note.IsVisible, Is.False);
        // The value is set back to true so that OK sees a changed value.
        emulation.Property.Value = true;

        // Every message box in this lifetime answers OK, so the page's question about restarting
        // is agreed to without a window.
        MessageBoxHandlersStack.Add(ends.Lifetime, (owner, text, caption, flags) => DialogBoxCommandId.IdOk);
        Assert.That(page.OnOk(), Is.True);
        // The restart request may come later. The dispatcher is pumped until the event is set or
        // the timeout passes, and WaitOne(0) only polls.
        JetDispatcher.Run(() => !shutdown.Requested.WaitOne(0), ShellEnds.Timeout);
        Assert.That(shutdown.Requested.WaitOne(0), Is.True, "no restart was asked for");
      }
    }

    /// <summary>The IDE's UI application.</summary>
    private sealed class UiApplication : IUIApplication
    {
      /// <summary>
      /// ShellLocks is the only member this class implements, and one ShellLocks is made for each
      /// instance.
      /// </summary>
      public IShellLocks ShellLocks { get; } = new ShellLocks();
    }

    /// <summary>The IDE's internal actions of its shell: it runs in one process.</summary>
    private sealed class IdeShellActions : RdExtReflectionBindableBase, IBackendToVisualStudioInternalShellActionsInterop
    {
      /// <summary>
      /// This property has no initializer. Every other member returns a completed task and does
      /// nothing.
      /// </summary>
      public IViewableProperty<bool> IsOutOfProcess { get; }
      public Task ToggleOutOfProcessAsync() => Task.CompletedTask;
      public Task ShowDTEPropertiesTesterWindow() => Task.CompletedTask;
      public Task DumpActionManagerSettings() => Task.CompletedTask;
      public Task DumpActiveShortcuts() => Task.CompletedTask;
      public Task DumpAllVsCommands() => Task.CompletedTask;
      public Task DumpVsAndMelbeTraShortcuts() => Task.CompletedTask;
      public Task DumpCommandBars() => Task.CompletedTask;
      public Task DumpCommandBindings() => Task.CompletedTask;
      public Task DumpConflictingActions() => Task.CompletedTask;
      public Task DumpOverriddenVsCommands() => Task.CompletedTask;
      public Task DumpProfileSettingsTree() => Task.CompletedTask;
      public Task DumpProjectFileTypes() => Task.CompletedTask;
      public Task DumpVsWindowFrames() => Task.CompletedTask;
      public Task DumpRevisionDatabase() => Task.CompletedTask;
      public Task UpdateMultiIdeActionMapWithVsShortcuts() => Task.CompletedTask;
      public Task DumpVskFile() => Task.CompletedTask;
      public Task DumpVsSettings() => Task.CompletedTask;
      public Task DumpVsTextViewClassificationTags() => Task.CompletedTask;
      public Task DumpVsTextViewOptions() => Task.CompletedTask;
      public Task OpenVsOptions() => Task.CompletedTask;
      public Task DumpVsSharedSettings() => Task.CompletedTask;
    }
  }
}
