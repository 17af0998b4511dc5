/*
 * Resolves a project's type GUID. A non-empty GUID already on the project wins; otherwise each
 * registered provider is asked in enumeration order, and the first non-empty answer is returned.
 * Guid.Empty means no source recognised the project.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Internal
{
  [ShellComponent]
  internal class MSBuildProjectTypeService
  {
    private readonly IEnumerable<IMSBuildProjectTypeGuidProvider> myServices;

    public MSBuildProjectTypeService(IEnumerable<IMSBuildProjectTypeGuidProvider> services)
    {
      myServices = services;
    }

    public Guid GetProjectTypeGuid(MsBuildProject msBuildProject, ProjectInstance projectInstance)
    {
      if (msBuildProject.ProjectTypeGuid != Guid.Empty)
        return msBuildProject.ProjectTypeGuid;

      foreach (var service in myServices)
      {
        var guid = service.TryGetProjectTypeGuid(projectInstance);
        if (guid != Guid.Empty)
          return guid;
      }

      return Guid.Empty;
    }
  }
}
