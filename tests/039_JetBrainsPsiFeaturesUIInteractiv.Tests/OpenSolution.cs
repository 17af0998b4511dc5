/*
 * Builds an open solution in process: a shell component container made from the part catalog of
 * the test directory, a solution container chained to it, and one project whose items are the
 * given file names in the folder. Editors records each file that an open request names and returns
 * no text control. Host answers the shell's UI services with the locks, settings and action
 * manager it is given. The constructor registers these instances and attaches the solution
 * container before ComposeAll runs. WaitFor pumps the dispatcher until a condition holds, and
 * Dispose ends the lifetime that both containers live in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.changes;
using JetBrains.Application.Components;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.ActionSystem.ActionBar;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.UI.Tooltips;
using JetBrains.DocumentManagers;
using JetBrains.DocumentManagers.impl;
using JetBrains.IDE;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Update;
using JetBrains.TextControl;
using JetBrains.Threading;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.Core.Tests
{
  /// <summary>The IDE's editors: the files opened, the last one last.</summary>
  public sealed class Editors : IEditorManager
  {
    /// <summary>
    /// Paths are kept in call order and duplicates are kept, so opening a file twice lists it
    /// twice.
    /// </summary>
    public List<FileSystemPath> Opened { get; } = new List<FileSystemPath>();

    public Task<ITextControl> OpenFileAsync(FileSystemPath fileName, OpenFileOptions options)
    {
      Opened.Add(fileName);
      // Opening gives no editor, so a caller that uses the result gets null.
      return Task.FromResult<ITextControl>(null);
    }

    /// <summary>
    /// Goes through the file's location, so a project file opened this way lands in Opened like a
    /// path.
    /// </summary>
    public Task<ITextControl> OpenProjectFileAsync(IProjectFile projectFile, OpenFileOptions options) => OpenFileAsync(projectFile.Location, options);
    public void CloseTextControl(ITextControl textControl, CloseTextControlSaveOptions mode) { }
    /// <summary>
    /// No file ever counts as open, so the next line has no control to return for any file.
    /// </summary>
    public bool IsOpenedInTextControl(IProjectFile file) => false;
    public ITextControl TryGetTextControl(IProjectFile file) => null;
  }

  /// <summary>The parts of the IDE's host that the shell's components take and that draw nothing here.</summary>
  public sealed class Host : IApplicationHost, IWindowsHookManager, ITooltipManager, IActionBarManager, IUIApplication,
    JetBrains.Application.UI.PopupLayout.IMainWindowPopupWindowContext
  {
    public Host(IShellLocks locks, ISettingsStore settings, IActionManager actionManager)
    {
      ShellLocks = locks;
      Settings = settings;
      ActionManager = actionManager;
    }

    public IActionManager ActionManager { get; }
    public IShellLocks ShellLocks { get; }
    /// <summary>
    /// Threading is the same object as ShellLocks, so both services share one set of locks.
    /// </summary>
    public IThreading Threading => ShellLocks;
    public ISettingsStore Settings { get; }
    public JetBrains.Application.UI.PopupLayout.PopupWindowContextSource Source => null;
  }

  /// <summary>The IDE with its project model.</summary>
  public sealed class ProjectModelTestZone : JetBrains.Application.BuildScript.Application.Zones.IRequire<IProjectModelZone>
  {
  }

  /// <summary>An open solution of one C++ project, whose shell and solution components the containers make as the IDE does,
  /// with its caches in a folder of their own.</summary>
  public sealed class OpenSolution : IDisposable
  {
    /// <summary>
    /// Both containers are made on this lifetime, so terminating it in Dispose ends them together.
    /// </summary>
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();

    public OpenSolution(FileSystemPath folder, SettingsStore settings, Editors editors, params string[] fileNames)
    {
      var locks = new ShellLocks();
      var changeManager = new ChangeManager();
      var documentManager = new DocumentManager(changeManager);
      // The catalog covers the assemblies in the test directory, limited to the zone that
      // ProjectModelTestZone requires.
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(ProjectModelTestZone));
      var parts = new ShellPartCatalogSet(catalog);
      var shell = new ComponentContainer(myLifetime.Lifetime, "Shell").RegisterCatalog<ShellComponentAttribute>(parts)
        .Register(parts).Register(settings).Register(new JetBrains.Application.BuildScript.Application.HostInfo("IDE", "Tests", 1, false));
      // The action manager comes from the shell container, and Single throws unless exactly one
      // component there is an IActionManager.
      shell.Register(new Host(locks, settings, shell.GetComponents<IActionManager>().Single()));
      // The solution file sits in the given folder, so each test's folder holds its own solution
      // and caches.
      Solution = new SolutionElement(folder.Combine("History.sln"), null, changeManager, locks, null);
      // Chaining to the shell lets solution components resolve shell ones. The same locks and
      // change manager go to both the solution and its document manager.
      Container = new ComponentContainer(myLifetime.Lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(parts)
        .ChainTo(shell).Register(Solution).Register(locks).Register(changeManager).Register(documentManager)
        .Register(new DocumentManagerOperations(documentManager)).Register(new JetBrains.DocumentModel.DocumentChangeManager()).Register(editors)
        .Register(new PersistentIndexManager(folder.Combine("Caches")));
      // A new Guid is used each time, so two OpenSolution objects never share a project id.
      var project = ProjectDescriptor.CreateByProjectFile(Guid.NewGuid(), null, null, new ProjectFileDescriptor(folder.Combine("Model.vcxproj"), null));
      // Each name is taken relative to the folder, and the names are added in the order given.
      foreach (var name in fileNames)
        project.Items.Add(new ProjectFileDescriptor(folder.Combine(name), null));
      Solution.Projects.Add(new ProjectImpl(project, Container));
      // The container is attached before composition, so Get, which asks the Solution, reaches
      // these components.
      SolutionModelEx.AttachComponentContainer(Solution, Container);
      Container.ComposeAll();
    }

    public SolutionElement Solution { get; }
    public ComponentContainer Container { get; }

    /// <summary>
    /// Resolves through the solution element, which the constructor attached to Container.
    /// </summary>
    public T Get<T>() where T : class => Solution.GetComponent<T>();

    /// <summary>Runs what is queued on the main thread until the condition holds (a minute at most).</summary>
    public bool WaitFor(Func<bool> condition)
    {
      // Runs while the condition is false, for one minute at most.
      JetDispatcher.Run(() => !condition(), TimeSpan.FromMinutes(1));
      // The condition is checked again, so false means it still did not hold when the wait ended.
      return condition();
    }

    /// <summary>Closes the solution: its caches are written.</summary>
    public void Dispose() => myLifetime.Terminate();
  }
}
