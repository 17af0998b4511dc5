using System;
using System.IO;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers;
using JetBrains.DocumentModel;
using JetBrains.DocumentModel.DataContext;
using JetBrains.dotCover.Ide.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.SnapshotCore;
using JetBrains.dotCover.Workspace.Local;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.Shell.Zones;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Update;
using JetBrains.TextControl;
using JetBrains.TextControl.DataContext;
using JetBrains.TextControl.TextControlsManagement;
using JetBrains.TextControl.WinFormsImpl;
using JetBrains.Threading;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.dotCover.Vs.Presentation.Tests
{
  /// <summary>Visual Studio 2010 and later with the coverage tool's UI (its interactive views too) and unit testing.</summary>
  public interface IVsCoverageTestZone : IDotCoverVisualStudioUIZone, ISinceVs10EnvZone, JetBrains.ProjectModel.IProjectModelZone,
    JetBrains.dotCover.Vs.Core.IDotCoverVisualStudioCoreZone, JetBrains.dotCover.Ide.Core.IDotCoverUnitTestingZone,
    JetBrains.dotCover.Interactive.Presentation.IDotCoverInteractiveUIZone,
    JetBrains.Application.BuildScript.Application.Zones.IRequire<JetBrains.dotCover.ConsoleTools.Product.IDotCoverConsoleToolsPackageAccessZone>
  {
  }

  /// <summary>
  /// Visual Studio with the coverage tool, as the tests start it: the shell's and an open solution's components, which
  /// the containers make from the assemblies beside the tests as the IDE does (each when it is first asked for: WPF's
  /// views can't be made under Mono), a project with a source file, and the data context of the editor that the IDE runs
  /// the actions in. Windows of results are the host's: the window that shows a workspace is the one of <see cref="Windows"/>.
  /// </summary>
  public sealed class VsCoverageIde : IDisposable
  {
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();

    public VsCoverageIde(string sourceText)
    {
      Windows = new ResultsWindows(Lifetime);
      var folder = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "046-ide-" + Path.GetRandomFileName()));
      Directory.CreateDirectory(folder.FullPath);
      Lifetime.OnTermination(() => Directory.Delete(folder.FullPath, true));
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(IVsCoverageTestZone));
      var catalogSet = new ShellPartCatalogSet(catalog);
      Shell = new ComponentContainer(Lifetime, "Shell").RegisterCatalog<ShellComponentAttribute>(catalogSet)
        .Register(Settings).Register(new JetBrains.Application.Threading.ShellLocks()).Register(Windows).Register(catalogSet);

      Solution = new SolutionElement(folder.Combine("App.sln"), null, null, null, null);
      SolutionContainer = new ComponentContainer(Lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(catalogSet)
        .Register(Solution).Register(new DocumentManager(new JetBrains.Application.changes.ChangeManager())).ChainTo(Shell);
      SolutionModelEx.AttachComponentContainer(Solution, SolutionContainer);
      Shell.Register(new OpenSolution(Solution));
      // The sources of the active workspace start with the shell, as the IDE starts its components.
      Shell.GetComponents<IPrioritizedActiveWorkspaceTracker>();

      SourceFile = folder.Combine("Calculator.cs");
      File.WriteAllText(SourceFile.FullPath, sourceText);
      var descriptor = ProjectDescriptor.CreateByProjectFile(Guid.NewGuid(), null, null, new ProjectFileDescriptor(folder.Combine("App.csproj"), null));
      descriptor.Items.Add(new ProjectFileDescriptor(SourceFile, new JetBrains.ProjectModel.Properties.ProjectFileProperties()));
      var project = new ProjectImpl(descriptor, SolutionContainer);
      Solution.Projects.Add(project);
      Document = Get<DocumentManager>().GetOrCreateDocument(project.Files.Single());
      TextControl = new TextControlImpl(Get<RunningTextControls>(), null, Document);

      DataContexts.RegisterDataRule(Lifetime, "Solution", ProjectModelDataConstants.SOLUTION, _ => (ISolution) Solution);
      DataContexts.RegisterDataRule(Lifetime, "Components", DataContextComponentsEx.ComponentContainer, _ => (IComponentContainer) SolutionContainer);
      DataContexts.RegisterDataRule(Lifetime, "Editor", TextControlDataConstants.TEXT_CONTROL, _ => (ITextControl) TextControl);
      DataContexts.RegisterDataRule(Lifetime, "Editor's caret", DocumentModelDataConstants.EDITOR_CONTEXT,
        _ => new DocumentEditorContext(new DocumentOffset(Document, TextControl.Caret.Offset())));
    }

    public Lifetime Lifetime => myLifetime.Lifetime;
    public SettingsStore Settings { get; } = new SettingsStore();
    public ResultsWindows Windows { get; }
    public ComponentContainer Shell { get; }
    public SolutionElement Solution { get; }
    public ComponentContainer SolutionContainer { get; }
    public FileSystemPath SourceFile { get; }
    public IDocument Document { get; }
    public TextControlImpl TextControl { get; }
    public DataContexts DataContexts => Get<ActionManager>().DataContexts;
    public IDataContext Context => DataContexts.Empty;

    /// <summary>The one component of the type, in the solution or the shell.</summary>
    public T Get<T>() where T : class => SolutionContainer.GetComponents<T>().First();

    /// <summary>Opens a snapshot of the members in a workspace of this process and shows it in the window of results, as
    /// the IDE does when a coverage run ends; returns once the snapshot is the active one.</summary>
    public IWorkspace ShowSnapshot(params CoveredMember[] members)
    {
      var file = WriteSnapshot(members);
      Get<LocalWorkspaceFactory>().CreateWorkspace(new object[0], out var workspaceLifetime, out var workspace);
      Lifetime.OnTermination(workspaceLifetime.Terminate);
      workspace.GetComponent<IWorkspaceSnapshotManager>().OpenSnapshotAsync(file, false, new ProgressId(1));
      Windows.ActiveWorkspaceId.Value = workspace.GetComponent<WorkspaceId>();
      var tracker = Get<IActiveWorkspaceTracker>();
      RunUntil(() => tracker.ActiveWorkspace.Value == workspace && workspace.SnapshotContainer.Value != null);
      return workspace;
    }

    /// <summary>A snapshot file of the members beside the solution.</summary>
    public string WriteSnapshot(params CoveredMember[] members)
    {
      var file = SourceFile.Directory.Combine("run" + Path.GetRandomFileName() + ".dcvr").FullPath;
      new CoverageSnapshot(members).Write(file);
      return file;
    }

    /// <summary>Runs the main thread's queue until the condition holds (at most 10 s).</summary>
    public static void RunUntil(Func<bool> condition)
    {
      JetDispatcher.Run(() => !condition(), TimeSpan.FromSeconds(10));
      Assert.That(condition(), Is.True, "the IDE did not get there in time");
    }

    public void Dispose() => myLifetime.Terminate();

    /// <summary>The IDE's tracker of the open solution.</summary>
    private sealed class OpenSolution : JetBrains.dotCover.Ide.Core.SolutionInfrastructure.Model.Interface.ISolutionStateTracker
    {
      public OpenSolution(ISolution solution) => Solution = solution;

      public ISolution Solution { get; }
    }

    /// <summary>The host's window of coverage results: which workspace is shown in its active tab.</summary>
    public sealed class ResultsWindows : IWorkspaceToolWindowManager
    {
      public IProperty<WorkspaceId> ActiveWorkspaceId { get; } = new Property<WorkspaceId>("ResultsWindows.ActiveWorkspaceId");

      private readonly Lifetime myLifetime;

      public ResultsWindows(Lifetime lifetime) => myLifetime = lifetime;

      /// <summary>The presentation of the workspace shown last (its view, WPF's, is not made here).</summary>
      public IWorkspacePresentation Shown { get; private set; }

      public void ShowWorkspaceToolWindow(WorkspaceId workspaceId, Func<Lifetime, IWorkspacePresentation> createContent)
      {
        Shown = createContent(myLifetime);
        ActiveWorkspaceId.Value = workspaceId;
      }
    }
  }
}
