/*
 * Contract for reading a project type GUID from an evaluated MSBuild project.
 */
using System;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild
{
  public interface IMSBuildProjectTypeGuidProvider
  {
    Guid TryGetProjectTypeGuid(ProjectInstance projectInstance);
  }
}
