// Stand-in for the platform's description of a project: its GUID, properties, file or folder, the project it nests in,
// and its files and folders.
using System;
using System.Collections.Generic;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  public class ProjectDescriptor : IProjectDescriptor
  {
    private ProjectDescriptor(Guid projectGuid, IProjectProperties projectProperties, ProjectPointer parent, string name,
      FileSystemPath location, ProjectFileDescriptor projectFile)
    {
      ProjectGuid = projectGuid;
      ProjectProperties = projectProperties;
      ParentProjectPointer = parent;
      Name = name;
      Location = location;
      ProjectFile = projectFile;
    }

    /// <summary>A project of a project file, named after the file, in the file's folder.</summary>
    public static ProjectDescriptor CreateByProjectFile(Guid projectGuid, IProjectProperties projectProperties, ProjectPointer parent,
      ProjectFileDescriptor projectFile) =>
      new ProjectDescriptor(projectGuid, projectProperties, parent, projectFile.Location.NameWithoutExtension, projectFile.Location.Directory, projectFile);

    /// <summary>A project of a folder (a web site), named after the folder.</summary>
    public static ProjectDescriptor CreateByProjectLocation(Guid projectGuid, IProjectProperties projectProperties, ProjectPointer parent,
      FileSystemPath location, ProjectFileDescriptor projectFile) =>
      new ProjectDescriptor(projectGuid, projectProperties, parent, location.Name, location, projectFile);

    /// <summary>A project with neither file nor folder (a solution folder).</summary>
    public static ProjectDescriptor CreateByProjectName(Guid projectGuid, IProjectProperties projectProperties, ProjectPointer parent,
      string name) =>
      new ProjectDescriptor(projectGuid, projectProperties, parent, name, FileSystemPath.Empty, null);

    /// <summary>A copy of the description without its files and folders.</summary>
    public static ProjectDescriptor CreateWithoutItemsByProjectDescriptor(IProjectDescriptor descriptor) =>
      new ProjectDescriptor(descriptor.ProjectGuid, descriptor.ProjectProperties, descriptor.ParentProjectPointer, descriptor.Name,
        descriptor.Location, descriptor.ProjectFile);

    public Guid ProjectGuid { get; }

    public IProjectProperties ProjectProperties { get; }

    public ProjectFileDescriptor ProjectFile { get; }

    public ProjectPointer ParentProjectPointer { get; private set; }

    public string Name { get; }

    /// <summary>The project's folder; empty for a solution folder.</summary>
    public FileSystemPath Location { get; }

    public IList<IProjectItemDescriptor> Items { get; } = new List<IProjectItemDescriptor>();

    public void SetParentProjectPointer(ProjectPointer pointer) => ParentProjectPointer = pointer;
  }
}
