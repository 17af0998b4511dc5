// Stand-in for the platform's description of a reference of a project to another project of the solution, by GUID.
using System;
using JetBrains.Metadata.Reader.API;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update
{
  public class ProjectToProjectReferenceByGuidDescriptor : IProjectReferenceDescriptor
  {
    public ProjectToProjectReferenceByGuidDescriptor(TargetFrameworkId targetFrameworkId, string name, Guid projectGuid, FileSystemPath location)
    {
      TargetFrameworkId = targetFrameworkId;
      Name = name;
      ProjectGuid = projectGuid;
      Location = location;
    }

    public TargetFrameworkId TargetFrameworkId { get; }

    public string Name { get; }

    public Guid ProjectGuid { get; }

    public FileSystemPath Location { get; }
  }
}
