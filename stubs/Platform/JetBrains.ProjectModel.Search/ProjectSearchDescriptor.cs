// Stand-in for the platform's descriptor that finds a project: its own kind of descriptor, with its reader and writer.
using System;
using JetBrains.Serialization;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Search
{
  /// <summary>Finds the project by its GUID.</summary>
  public sealed class ProjectSearchDescriptor : IProjectSearchDescriptor, IEquatable<ProjectSearchDescriptor>
  {
    public ProjectSearchDescriptor(Guid projectGuid)
    {
      ProjectGuid = projectGuid;
    }

    /// <summary>A descriptor that also tells the project's file, folder and kind (they are not written).</summary>
    public ProjectSearchDescriptor(Guid projectGuid, VirtualFileSystemPath projectFileLocation, VirtualFileSystemPath projectLocation, ProjectKind projectKind)
      : this(projectGuid)
    {
      ProjectFileLocation = projectFileLocation;
      ProjectLocation = projectLocation;
      ProjectKind = projectKind;
    }

    public Guid ProjectGuid { get; }

    public VirtualFileSystemPath ProjectFileLocation { get; } = VirtualFileSystemPath.Empty;

    public VirtualFileSystemPath ProjectLocation { get; } = VirtualFileSystemPath.Empty;

    public ProjectKind ProjectKind { get; }

    /// <summary>A descriptor as Write wrote it.</summary>
    public static ProjectSearchDescriptor Read(UnsafeReader reader) => new ProjectSearchDescriptor(reader.ReadGuid());

    /// <summary>The project's GUID.</summary>
    public static void Write(IProjectSearchDescriptor descriptor, UnsafeWriter writer) => writer.Write(descriptor.ProjectGuid);

    public bool Equals(ProjectSearchDescriptor other) => other != null && ProjectGuid == other.ProjectGuid;

    public override bool Equals(object obj) => Equals(obj as ProjectSearchDescriptor);

    public override int GetHashCode() => ProjectGuid.GetHashCode();

    public override string ToString() => "Project " + ProjectGuid;
  }
}
