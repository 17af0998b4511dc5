using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.IDE;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Feature.Services.BrowserCommon;
using JetBrains.Platform.VisualStudio.Backend.IDE;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Common.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.IDE;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.OopCommon;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Interfaces;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Settings;
using JetBrains.Rd.Reflection;
using JetBrains.TextControl;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.DevEnv;
using JetBrains.Util.Logging;
using NUnit.Framework;

namespace VisualStudioBackend.Tests
{
  [TestFixture]
  public class EditorManagerTests
  {
    /// <summary>
    /// A project's file that an editor shows already is opened in that editor again, its caret where the options put it,
    /// without asking the IDE to open another.
    /// </summary>
    [Test]
    public void AFileThatAnEditorShowsIsOpenedThereWithoutTheIde()
    {
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var (editors, file, textControls, ide) = Open(lifetime.Lifetime, ends);
        var shown = textControls.CreateTextControl<ITextControl>(new CreateParams(lifetime.Lifetime, file.GetDocument(), null));

        var opened = editors.OpenProjectFileAsync(file, OpenFileOptions.DefaultActivate.WithCaretPosition(6));
        JetDispatcher.Run(() => !opened.IsCompleted, ShellEnds.Timeout);

        Assert.That(opened.Result, Is.SameAs(shown));
        Assert.That(shown.Caret.Offset(), Is.EqualTo(6));
        Assert.That(ide.Opened, Is.Empty);
      }
    }

    /// <summary>
    /// A project's file that no editor shows is opened by the IDE, and the text control that the IDE's new editor brings
    /// while the open waits for it is what the open gives.
    /// </summary>
    [Test]
    public void AFileThatNoEditorShowsIsOpenedByTheIdeWithTheTextControlItBrings()
    {
      using (var lifetime = new LifetimeDefinition())
      using (var ends = new ShellEnds())
      {
        var (editors, file, textControls, ide) = Open(lifetime.Lifetime, ends);
        ITextControl shown = null;
        var dispatcher = JetDispatcher.CurrentDispatcher;
        // The IDE's editor comes up once the editor manager waits for it, which its log tells.
        LogManager.Instance.AddOmnipresentLogger(lifetime.Lifetime, new WhenLogged("WaitForTextControlForFilesOrErrorAsync", () => dispatcher.BeginInvoke("Show",
          () => shown = textControls.CreateTextControl<ITextControl>(new CreateParams(lifetime.Lifetime, file.GetDocument(), null)))), LoggingLevel.VERBOSE);

        var opened = editors.OpenProjectFileAsync(file, OpenFileOptions.DefaultActivate);
        JetDispatcher.Run(() => !opened.IsCompleted, ShellEnds.Timeout);

        Assert.That(ide.Opened, Is.EqualTo(new[] {file.Location.ToVirtualFileSystemPath()}));
        Assert.That(opened.Result, Is.Not.Null.And.SameAs(shown));
      }
    }

    /// <summary>The editor manager as the backend's solution container makes it, over a solution of one project with a
    /// file, with the IDE's editors on the frontend.</summary>
    private static (IEditorManager, IProjectFile, TextControlManager, IdeEditors) Open(Lifetime lifetime, ShellEnds ends)
    {
      var solutionFile = BackendSolution.WriteFiles(("App.sln", BackendSolution.SolutionText(("App", @"App\App.csproj", Guid.NewGuid()))),
        ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"), ("App/A.cs", "class A {}"));
      var backend = BackendSolution.Open(lifetime, ends, solutionFile);
      var ide = new IdeEditors();
      ends.Frontend.InitBind(ide, ends.Lifetime);
      ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop>(lifetime).ProjectSynchronizationSettings.Value =
        new ProjectSyncSettings {IsBackendCapableOfSync = true, UseVisualStudioByDefault = false};
      JetDispatcher.Run(() => backend.Solution.Projects.Count < 1, ShellEnds.Timeout);
      var components = backend.SolutionComponents;
      var textControls = new TextControlManager(new RunningTextControls());
      components.Register(textControls).Register(new ProjectContext()).Register(new Host()).Register(new VsDocumentModelSynchronization(ends.Lifetime, new JetBrains.Application.Threading.ShellLocks()));
      PublishComponent.InjectProxyToContainer<IVsEditorManagerBackToFrontInterop>(ends.Lifetime, ends.Backend, components);
      PublishComponent.InjectProxyToContainer<IProjectModelSynchronizerBackToFrontInterop>(ends.Lifetime, ends.Backend, components);
      var file = (IProjectFile) backend.Solution.Projects.Single().GetSubItems().Single(item => item.Name == "A.cs");
      return (components.Get<VsEditorManagerBackend>(), file, textControls, ide);
    }

    /// <summary>Runs the action when a record starting with the text is logged.</summary>
    private sealed class WhenLogged : ILogEventListener
    {
      private readonly string myStart;
      private readonly Action myAction;

      public WhenLogged(string start, Action action)
      {
        myStart = start;
        myAction = action;
      }

      public void OnLogEvent(LogEvent logEvent)
      {
        if (logEvent.Message.StartsWith(myStart, StringComparison.Ordinal))
          myAction();
      }
    }

    /// <summary>The host's frames and its Visual Studio.</summary>
    private sealed class Host : IFrameFocusHelper, IVsEnvironmentInformation
    {
      public Version VsVersion2 { get; } = new Version(17, 0);
    }

    /// <summary>The IDE's editors: each open asked of it is noted.</summary>
    private sealed class IdeEditors : RdExtReflectionBindableBase, IVsEditorManagerBackToFrontInterop
    {
      public readonly List<VirtualFileSystemPath> Opened = new List<VirtualFileSystemPath>();

      public Task CloseTextControlAsync(RunningTextControlId textControl, CloseTextControlSaveOptions mode) => Task.CompletedTask;

      public Task<IProjectFileSearchDescriptor> OpenEditorAsync(IProjectFileSearchDescriptor filedescDesired, VirtualFileSystemPath filepathDesired,
        OpenFileOptions openFileOptions)
      {
        Opened.Add(filepathDesired);
        return Task.FromResult(filedescDesired);
      }

      public Task<bool> AttachToVsTextBufferOrSetTransitionalDocumentOperationsHandlerAsync(RunningTextControlId tcid,
        IProjectFileSearchDescriptor projectFileSearchDescriptor) => Task.FromResult(true);
    }
  }
}
