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
        var solutionFile = BackendSolution.WriteFiles(("App.sln", BackendSolution.SolutionText(("App", @"App\App.csproj", Guid.NewGuid()))),
          ("App/App.csproj", "<Project Sdk=\"Microsoft.NET.Sdk\"></Project>"), ("App/A.cs", "class A {}"));
        var backend = BackendSolution.Open(lifetime.Lifetime, ends, solutionFile);
        var ide = new IdeEditors();
        ends.Frontend.InitBind(ide, ends.Lifetime);
        ends.Frontend.ActivateBindProxy<IProjectModelSynchronizerFromDiskSettingsFrontToBackInterop>(lifetime.Lifetime).ProjectSynchronizationSettings.Value =
          new ProjectSyncSettings {IsBackendCapableOfSync = true, UseVisualStudioByDefault = false};
        JetDispatcher.Run(() => backend.Solution.Projects.Count < 1, ShellEnds.Timeout);
        var components = backend.SolutionComponents;
        var textControls = new TextControlManager(new RunningTextControls());
        components.Register(textControls).Register(new ProjectContext()).Register(new Host()).Register(new VsDocumentModelSynchronization(ends.Lifetime, new JetBrains.Application.Threading.ShellLocks()));
        PublishComponent.InjectProxyToContainer<IVsEditorManagerBackToFrontInterop>(ends.Lifetime, ends.Backend, components);
        PublishComponent.InjectProxyToContainer<IProjectModelSynchronizerBackToFrontInterop>(ends.Lifetime, ends.Backend, components);
        IEditorManager editors = components.Get<VsEditorManagerBackend>();
        var file = (IProjectFile) backend.Solution.Projects.Single().GetSubItems().Single(item => item.Name == "A.cs");
        var shown = textControls.CreateTextControl<ITextControl>(new CreateParams(lifetime.Lifetime, file.GetDocument(), null));

        var opened = editors.OpenProjectFileAsync(file, OpenFileOptions.DefaultActivate.WithCaretPosition(6));
        JetDispatcher.Run(() => !opened.IsCompleted, ShellEnds.Timeout);

        Assert.That(opened.Result, Is.SameAs(shown));
        Assert.That(shown.Caret.Offset(), Is.EqualTo(6));
        Assert.That(ide.Opened, Is.Empty);
      }
    }

    /// <summary>The host's frames and its Visual Studio.</summary>
    private sealed class Host : IFrameFocusHelper, IVsEnvironmentInformation
    {
      public Version VsVersion2 { get; } = new Version(17, 0);
    }

    /// <summary>The IDE's editors: each open asked of it is noted.</summary>
    private sealed class IdeEditors : RdExtReflectionBindableBase, IVsEditorManagerBackToFrontInterop, IProjectModelSynchronizerBackToFrontInterop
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

      public bool TryFindHierarchyItemByProjectItem(IProjectModelElementSearchDescriptor projectModelElementSearchDescriptor, bool forceBackgroundLoad) => true;

      public bool IsSharedItem(IProjectModelElementSearchDescriptor projectModelElementSearchDescriptor, bool forceBackgroundLoad = false) => false;
    }
  }
}
