// Stand-in for the platform's arguments of loading a solution from disk: the projects of the solution file (read with
// the stand-ins' parser of solution files) and the host that reads their project files, the consumer of the
// diagnostics of loading (the solution's component), and the container of the projects host's components, made with
// the arguments (it holds the solution's mark).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.Features.Diagnostics;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.ProjectModel.ProjectsHost
{
  public class SolutionLoaderArgs
  {
    private SolutionLoaderArgs(Lifetime lifetime, ISolution solution, ShellPartCatalogSet catalogSet)
    {
      Lifetime = lifetime;
      LoadDiagnosticConsumer = solution.TryGetComponent<IDiagnosticCollector>();
      var location = (solution as SolutionElement)?.Location;
      if (location != null && !location.IsEmpty)
      {
        var file = SolutionFileParser.SolutionFileParser.ParseFile(location);
        SolutionError = file.ErrorMessage;
        ProjectMarks = file.Projects.Select(project => (IProjectMark) new ProjectMark(project)).ToList();
      }
      else
        ProjectMarks = new List<IProjectMark>();
      var container = new ComponentContainer(lifetime, "ProjectsHost");
      container.Register(new SolutionMark(location == null ? VirtualFileSystemPath.Empty : new VirtualFileSystemPath(location.FullPath), ProjectMarks));
      if (catalogSet != null)
        container.RegisterCatalog<ProjectsHostComponentAttribute>(catalogSet);
      if (SolutionModelEx.TryGetComponentContainer(solution) is IComponentContainer solutionContainer)
        container.ChainTo(solutionContainer);
      ProjectsHostContainer = container.Compose();
    }

    public static SolutionLoaderArgs Create(Lifetime lifetime, ISolution solution, ShellPartCatalogSet catalogSet) =>
      new SolutionLoaderArgs(lifetime, solution, catalogSet);

    public static Task<SolutionLoaderArgs> CreateAsync(Lifetime lifetime, ISolution solution, ShellPartCatalogSet catalogSet) =>
      Task.FromResult(Create(lifetime, solution, catalogSet));

    public Lifetime Lifetime { get; }

    /// <summary>Null when the solution has no such component.</summary>
    public IDiagnosticCollector LoadDiagnosticConsumer { get; }

    public IComponentContainer ProjectsHostContainer { get; }

    /// <summary>The projects of the solution file, in its order.</summary>
    public IList<IProjectMark> ProjectMarks { get; }

    /// <summary>The wildcard items of the solution's projects.</summary>
    public WildcardContainer WildcardContainer => new WildcardContainer(ProjectMarks);

    /// <summary>Null when the solution file was read without errors.</summary>
    public string SolutionError { get; }

    internal ProjectFileHost ProjectFileHost { get; } = new ProjectFileHost();

    /// <summary>The host of the project and its mark; both null for a project that the solution file doesn't list.</summary>
    public (IProjectHost, IProjectMark) GetProjectHostAndMark(IProjectSearchDescriptor projectSearchDescriptor, ISolutionConfigurationAndPlatform configuration)
    {
      var mark = ProjectMarks.FirstOrDefault(candidate => candidate.Guid == projectSearchDescriptor.ProjectGuid && !candidate.IsSolutionFolder);
      return mark == null ? (null, null) : (ProjectFileHost, mark);
    }

    /// <summary>The descriptions of the projects changed, but those of unloaded projects; the logger is for reading only.</summary>
    public IEnumerable<Pair<IProjectDescriptor, IProjectReferencesDescriptor>> BuildProjectDescriptors(Lifetime lifetime, IList<ProjectHostChange> changes,
      JetHashSet<Guid> unloadedProjectGuids, ILogger logger) =>
      changes.Where(change => !unloadedProjectGuids.Contains(change.ProjectMark.Guid))
        .Select(change => Pair.Of(change.Descriptor, change.References)).ToList();

    private sealed class ProjectMark : IProjectMark
    {
      public ProjectMark(SolutionFileParser.SlnFileProject project)
      {
        Guid = project.ProjectGuid;
        Name = project.ProjectName;
        IsSolutionFolder = project.ProjectTypeGuid == SolutionFolderTypeGuid;
        Location = IsSolutionFolder ? VirtualFileSystemPath.Empty : new VirtualFileSystemPath(project.GetLocation().FullPath);
      }

      private static readonly Guid SolutionFolderTypeGuid = new Guid("2150E333-8FDC-42A3-9474-1A3956D46DE8");

      public Guid Guid { get; }

      public string Name { get; }

      public VirtualFileSystemPath Location { get; }

      public bool IsSolutionFolder { get; }

      public override string ToString() => Name;
    }
  }
}
