// Stand-in for the platform's project of the project model: what the last descriptor of it gave (properties, files
// and folders, the project it nests in) and its references.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.Components;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Impl
{
  public class ProjectImpl : IProject
  {
    private readonly IComponentContainer mySolutionContainer;

    public ProjectImpl(IProjectDescriptor descriptor, IComponentContainer solutionContainer)
    {
      mySolutionContainer = solutionContainer;
      Update(descriptor);
    }

    public string Name { get; private set; }

    public Guid Guid { get; private set; }

    public FileSystemPath Location { get; private set; }

    public IProjectProperties ProjectProperties { get; private set; }

    public IProjectFile ProjectFile { get; private set; }

    public FileSystemPath ProjectFileLocation => Location;

    /// <summary>Null for a project at the top of the solution.</summary>
    public IProject ParentProject { get; private set; }

    public IList<IProjectItemDescriptor> Items { get; private set; }

    public IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>> References { get; internal set; } =
      new List<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>();

    public T GetComponent<T>() where T : class => mySolutionContainer.GetComponents<T>().Single();

    internal void Update(IProjectDescriptor descriptor)
    {
      Name = descriptor.Name;
      Guid = descriptor.ProjectGuid;
      Location = descriptor.ProjectFile?.Location ?? descriptor.Location;
      ProjectProperties = descriptor.ProjectProperties;
      ProjectFile = descriptor.ProjectFile == null ? null : new ProjectFileImpl(descriptor.ProjectFile.Location);
      ParentProject = descriptor.ParentProjectPointer?.Project;
      Items = descriptor.Items.ToList();
    }
  }
}
