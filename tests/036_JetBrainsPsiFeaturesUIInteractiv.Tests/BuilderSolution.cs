/*
 * Sets up an IDE for the tests: a shell container and a solution container, filled from a
 * component catalog of a few product assemblies, plus a data context in which actions run. The
 * host's parts are registered into the shell by hand. Tests call AddProject to put projects into
 * the solution and Get to fetch components. Disposing ends the shared lifetime and deletes the
 * folder the catalog was read from. Components are made when first asked for, so tests fetch the
 * ones that must exist before they act.
 */
using System.Collections.Generic;
using System.IO;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Actions.ActionManager;
using JetBrains.Application.UI.Progress;
using JetBrains.Application.UI.ToolWindowManagement;
using JetBrains.Application.platforms;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Files;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.Tests
{
  /// <summary>The IDE with its project model, internal tools and WPF UI.</summary>
  public interface IBuilderTestZone : IInternalVisibilityZone, IWpfUIEnvZone, JetBrains.ProjectModel.IProjectModelZone
  {
  }

  /// <summary>The shell's components and an open solution's, which the containers make as the IDE does (each when it is
  /// first asked for: WPF's views can't be made under Mono), and the data context that the IDE runs the actions in.</summary>
  public sealed class BuilderSolution : System.IDisposable
  {
    /// <summary>
    /// One lifetime owns both containers and every data rule registered here or by the tests;
    /// terminating it in Dispose ends them all.
    /// </summary>
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();
    private readonly string myFolder;

    public BuilderSolution(params object[] hostParts)
    {
      Settings = new SettingsStore();
      // The catalog of the product: the part, the solution builder and the platform; the host's parts are put in by hand.
      var folder = myFolder = Path.Combine(Path.GetTempPath(), "036-ide-" + Path.GetRandomFileName());
      Directory.CreateDirectory(folder);
      // Each type picks one assembly to copy, so the catalog sees only the components of these
      // four assemblies.
      foreach (var type in new[] {typeof(Actions.SwitchBuilder), typeof(ProjectModel.Features.SolutionBuilders.SolutionBuilder), typeof(ToolWindowManager), typeof(ActionManager)})
        File.Copy(type.Assembly.Location, Path.Combine(folder, Path.GetFileName(type.Assembly.Location)));
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(folder), null, typeof(IBuilderTestZone));
      var catalogSet = new ShellPartCatalogSet(catalog);
      // The host's parts are registered on the shell after its catalog and its fixed settings,
      // locks and change manager.
      Shell = new ComponentContainer(myLifetime.Lifetime, "Shell").RegisterCatalog<ShellComponentAttribute>(catalogSet)
        .Register(Settings).Register(new JetBrains.Application.Threading.ShellLocks()).Register(ChangeManager);
      foreach (var part in hostParts)
        Shell.Register(part);
      // The .sln file is never written; its path fixes the solution directory where project and
      // source files are placed.
      Solution = new SolutionElement(FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "builder.sln")), null, null, null, null);
      // ChainTo(Shell) lets solution components resolve shell components, and attaching the
      // container to the SolutionElement lets Get resolve through it.
      Container = new ComponentContainer(myLifetime.Lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(catalogSet)
        .Register(Solution)
        .Register(new ViewableProjectsCollection(Solution)).Register(new JetBrains.DocumentManagers.DocumentManager(ChangeManager))
        .Register(new JetBrains.DocumentModel.DocumentChangeManager()).ChainTo(Shell);
      SolutionModelEx.AttachComponentContainer(Solution, Container);
      JetBrains.MelbeTra.Resources.Shell.Shell.Start(Shell);
      DataContexts = new DataContexts();
      // These two rules give every context from DataContexts the solution and its container, which
      // the actions read.
      DataContexts.RegisterDataRule(myLifetime.Lifetime, "Solution", ProjectModelDataConstants.SOLUTION, _ => (ISolution) Solution);
      DataContexts.RegisterDataRule(myLifetime.Lifetime, "Components", DataContextComponentsEx.ComponentContainer, _ => (IComponentContainer) Container);
    }

    public SettingsStore Settings { get; }
    public JetBrains.Application.changes.ChangeManager ChangeManager { get; } = new JetBrains.Application.changes.ChangeManager();
    public ComponentContainer Shell { get; }
    public SolutionElement Solution { get; }
    public ComponentContainer Container { get; }
    public DataContexts DataContexts { get; }
    public IDataContext Context => DataContexts.Empty;
    public Lifetime Lifetime => myLifetime.Lifetime;

    public T Get<T>() where T : class => Solution.GetComponent<T>();

    /// <summary>A project of the solution, whose file is in the solution's folder, with the files of the folder named.</summary>
    public IProject AddProject(string name, ProjectLanguage? language = null, params string[] files)
    {
      // Each project gets a new Guid and a .csproj path in the solution's folder; the project file
      // itself is never created.
      var descriptor = ProjectDescriptor.CreateByProjectFile(System.Guid.NewGuid(), new Properties(language), null,
        new ProjectFileDescriptor(Solution.Location.Directory.Combine(name + ".csproj"), null));
      // File names are resolved against the solution's directory, so a test writes the file there
      // before adding it.
      foreach (var file in files)
        descriptor.Items.Add(new ProjectFileDescriptor(Solution.Location.Directory.Combine(file), new ProjectFileProperties()));
      var project = new ProjectImpl(descriptor, Container);
      Solution.Projects.Add(project);
      return project;
    }

    public void Dispose()
    {
      // The lifetime ends first, then the folder of copied assemblies is deleted with its
      // contents.
      myLifetime.Terminate();
      Directory.Delete(myFolder, true);
    }

    /// <summary>The properties of a project in its language.</summary>
    private sealed class Properties : UnknownProjectProperties
    {
      private readonly ProjectLanguage? myLanguage;

      public Properties(ProjectLanguage? language)
        : base(new List<System.Guid>(), PlatformID.CreateFromName(".NETFramework", new System.Version(4, 8)), null)
      {
        myLanguage = language;
      }

      /// <summary>
      /// With no language given, the base class's default language is used.
      /// </summary>
      public override ProjectLanguage DefaultLanguage => myLanguage ?? base.DefaultLanguage;
    }
  }
}
