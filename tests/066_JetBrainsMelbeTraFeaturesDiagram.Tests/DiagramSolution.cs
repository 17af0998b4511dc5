using System;
using System.Collections.Generic;
using System.IO;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Extensibility;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.Common;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Features.Diagramming.Tests
{
  /// <summary>The IDE's shell and an open solution of the stand-ins' project model, with the components of the
  /// diagrams' assemblies beside the tests, made as the IDE makes them when first asked for.</summary>
  public sealed class DiagramSolution : IDisposable
  {
    private readonly LifetimeDefinition myLifetime = new LifetimeDefinition();

    public DiagramSolution()
    {
      var catalog = ComponentCatalog.Create(FileSystemPath.Parse(TestContext.CurrentContext.TestDirectory), null, typeof(IDiagramsTestZone));
      var catalogSet = new ShellPartCatalogSet(catalog);
      Shell = new ComponentContainer(myLifetime.Lifetime, "Shell").RegisterCatalog<ShellComponentAttribute>(catalogSet)
        .Register(new ShellFeaturePartsContainer(catalogSet)).Register(new JetBrains.Application.Threading.ShellLocks());
      Folder = FileSystemPath.Parse(Path.Combine(Path.GetTempPath(), "066-" + Path.GetRandomFileName()));
      Directory.CreateDirectory(Folder.FullPath);
      Solution = new SolutionElement(Folder.Combine("Shop.sln"), null, null, null, null);
      Container = new ComponentContainer(myLifetime.Lifetime, "Solution").RegisterCatalog<SolutionComponentAttribute>(catalogSet)
        .Register(Solution).ChainTo(Shell);
      SolutionModelEx.AttachComponentContainer(Solution, Container);
      JetBrains.MelbeTra.Resources.Shell.Shell.Start(Shell);
    }

    public ComponentContainer Shell { get; }
    public ComponentContainer Container { get; }
    public SolutionElement Solution { get; }
    public FileSystemPath Folder { get; }

    /// <summary>A solution folder at the top of the solution.</summary>
    public IProject AddSolutionFolder(string name) =>
      Add(new ProjectImpl(ProjectDescriptor.CreateByProjectName(Guid.NewGuid(), new SolutionFolderProjectProperties(new List<Guid>()), null, name), Container));

    /// <summary>A C# project of a file in its own folder of the solution's folder (or in the folder given), in the solution
    /// folder given.</summary>
    public IProject AddProject(string name, IProject solutionFolder, string directory = null) =>
      Add(new ProjectInSolutionFolder(ProjectDescriptor.CreateByProjectFile(Guid.NewGuid(), new JetBrains.ProjectModel.Properties.CSharp.CSharpProjectProperties(
          new List<Guid>(), null, null), new ProjectPointer(solutionFolder),
        new ProjectFileDescriptor(Folder.Combine(directory ?? name).Combine(name + ".csproj"), null)), Container));

    /// <summary>The project refers to the other one.</summary>
    public void AddReference(IProject project, IProject referenced) =>
      ((ProjectImpl) project).References.Add(Pair.Of<IProjectReferenceDescriptor, IProjectReferenceProperties>(
        new ProjectToProjectReferenceByGuidDescriptor(null, referenced.Name, referenced.Guid, referenced.Location), null));

    private IProject Add(ProjectImpl project)
    {
      Solution.Projects.Add(project);
      return project;
    }

    public void Dispose()
    {
      myLifetime.Terminate();
      Directory.Delete(Folder.FullPath, true);
    }

    /// <summary>A project whose parent folder is the solution folder that holds it, as the IDE's project model gives it.</summary>
    private sealed class ProjectInSolutionFolder : ProjectImpl, IProjectItem
    {
      public ProjectInSolutionFolder(IProjectDescriptor descriptor, IComponentContainer solutionContainer) : base(descriptor, solutionContainer)
      {
      }

      IProjectFolder IProjectItem.ParentFolder => ParentProject;
    }
  }
}
