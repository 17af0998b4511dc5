using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.UI.OptionPages;
using JetBrains.UI;
using System.Threading.Tasks;
using JetBrains.IDE;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.Application.UI.DataContext;
using JetBrains.Application.DataContext;
using JetBrains.Collections.Viewable;
using JetBrains.Platform.VisualStudio.Backend.Shell.WindowManagement;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.WindowManagement;
using JetBrains.Platform.VisualStudio.Protocol.OopCommon;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.Shell.Actions;
using JetBrains.Rd.Reflection;
using JetBrains.Threading;
using JetBrains.Util;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class IdeTests
  {
    /// <summary>The shell's editor manager opens a file that no solution holds in the IDE's editor.</summary>
    [Test]
    public void TheShellOpensAFileInTheIdesEditor()
    {
      using (var ends = new ShellEnds())
      {
        var ide = new IdeShellActions();
        ends.Frontend.InitBind(ide, ends.Lifetime);
        var shell = BackendShell.Create(ends);
        var file = new VirtualFileSystemPath(Path.Combine(Path.GetTempPath(), "notes.txt"));

        var opened = shell.Get<ShellEditorManager>().OpenFileAsync(file);
        JetDispatcher.Run(() => !opened.IsCompleted, ShellEnds.Timeout);

        Assert.That(ide.Opened, Is.EqualTo(new[] {file}));
      }
    }

    /// <summary>The page of Visual Studio's features: a check box for each setting, checked as the settings have it, each
    /// with its explanation indented under it.</summary>
    [Test]
    public void TheFeaturesPageShowsTheSettingsOfVisualStudiosCommands()
    {
      using (var lifetime = new LifetimeDefinition())
      {
        var settings = new OptionsSettingsSmartContext();
        settings.SetValue((UserInterfaceSettings s) => s.OverrideVsRefactorings, false);
        settings.SetValue((UserInterfaceSettings s) => s.HideVsMenus, true);

        var lines = new VsIntegrationOptionsPage(lifetime.Lifetime, new OptionsPageContext(), settings).Lines;

        Assert.That(lines.Select(line => (line ?? "").StartsWith("[ ] ") ? "off" : (line ?? "").StartsWith("[x] ") ? "on" : (line ?? "").StartsWith("  ") ? "under" : "header"),
          Is.EqualTo(new[] {"header", "off", "under", "under", "on", "under"}));
      }
    }

    /// <summary>The popups of the actions are placed in the IDE's frame: the data rule offers a source of their context
    /// while the IDE has a frame's context, and none before.</summary>
    [Test]
    public void ThePopupsContextIsOfferedWhileTheIdeHasAFrame()
    {
      using (var ends = new ShellEnds())
      {
        var ide = new IdePopups();
        ends.Frontend.InitBind(ide, ends.Lifetime);
        var shell = BackendShell.Create(ends);
        var actionManager = new ActionManager();
        shell.Register(actionManager);
        shell.Get<VsPopupWindowContextDataRules>();
        PopupWindowContextSource Source() => actionManager.DataContexts.Empty.GetData(UIDataConstants.PopupWindowContextSource);
        Assert.That(Source(), Is.Null);

        ide.VsPopupWindowContextAvailable.Value = true;
        ShellEnds.WaitFor(() => Source() != null, "no source of the popups' context");
      }
    }

    /// <summary>The IDE's frame that popups are placed in: it tells whether it has one.</summary>
    private sealed class IdePopups : RdExtReflectionBindableBase, IVsPopupWindowContextInterop
    {
      public IViewableProperty<bool> VsPopupWindowContextAvailable { get; }

      public VsFramePopupWindowContextModel GetVsPopupWindowContextModel(Lifetime lifetime) => null;
    }

    /// <summary>The IDE's actions of the shell: it notes each file it opens.</summary>
    private sealed class IdeShellActions : RdExtReflectionBindableBase, IBackendToVisualStudioShellActionsInterop
    {
      public readonly List<VirtualFileSystemPath> Opened = new List<VirtualFileSystemPath>();

      public Task ExecuteVsCloseAllAction() => Task.CompletedTask;

      public Task ExecuteVsFileOpen(VirtualFileSystemPath path)
      {
        Opened.Add(path);
        return Task.CompletedTask;
      }

      public Task ExecuteClipboardPaste() => Task.CompletedTask;
    }
  }
}
