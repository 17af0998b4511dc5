using System;
using JetBrains.Util;

namespace JetBrains.ProjectModel.MsBuild.Diagnostics
{
  /// <summary>
  /// Error reported when a project refers to a project that is not loaded and whose output
  /// assembly could not be found either.
  /// </summary>
  public class ProjectDependencyLoadFailed : IMsBuildLoaderError
  {
    public ProjectDependencyLoadFailed(MsBuildProject project, MsBuildProject dependency, Guid dependencyGuid,
      FileSystemPath outputAssemblyPath)
    {
      Project = project;
      Dependency = dependency;
      DependencyGuid = dependencyGuid;
      OutputAssemblyPath = outputAssemblyPath;
    }

    public MsBuildProject Project { get; private set; }
    public MsBuildProject Dependency { get; private set; }
    public Guid DependencyGuid { get; private set; }
    public FileSystemPath OutputAssemblyPath { get; private set; }

    public string PresentableText
    {
      get
      {
        return string.Format("Project '{0}' refers to project '{1}', which is not loaded and whose output assembly was not found",
          Project.ProjectName, Dependency.ProjectName);
      }
    }

    public void Accept(IMsBuildLoaderErrorVisitor visitor)
    {
      visitor.VisitProjectDependencyLoadFailed(this);
    }
  }
}
