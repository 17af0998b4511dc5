// Stand-in for the platform's description of a reference of a project to an extension SDK (by its manifest).
using System;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel.References.Impl;
using JetBrains.Util;

namespace JetBrains.ProjectModel.Update.SdkReferences
{
  public class ProjectToSdkReferenceDescriptor : IProjectReferenceDescriptor
  {
    public ProjectToSdkReferenceDescriptor(TargetFrameworkId targetFrameworkId, string name, FileSystemPath location,
      Func<IProject, SdkReferenceFactory> getFactory)
    {
      TargetFrameworkId = targetFrameworkId;
      Name = name;
      Location = location;
      GetFactory = getFactory;
    }

    public TargetFrameworkId TargetFrameworkId { get; }

    public string Name { get; }

    public FileSystemPath Location { get; }

    /// <summary>The factory that resolves the SDK's assemblies for the project that takes the reference.</summary>
    public Func<IProject, SdkReferenceFactory> GetFactory { get; }
  }
}
