/*
 * Resolves a project's type GUID from the GUID stored on the MSBuild project, or else from
 * pluggable providers that inspect the project instance.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using Microsoft.Build.Execution;

namespace JetBrains.ProjectModel.MsBuild.Internal
{
  [ShellComponent]
  internal class MsBuildProjectTypeService
  {
    private readonly IEnumerable<IMsBuildProjectTypeGuidProvider> myServices;

    public MsBuildProjectTypeService(IEnumerable<IMsBuildProjectTypeGuidProvider> services)
    {
      myServices = services;
    }

    public Guid GetProjectTypeGuid([NotNull] IMsBuildProject msBuildProject, [NotNull] ProjectInstance projectInstance)
    {
      // An explicit non-empty GUID wins, and no provider is consulted.
      if (msBuildProject.ProjectTypeGuid != Guid.Empty)
        return msBuildProject.ProjectTypeGuid;

      // Providers are tried in the injected sequence's order, and the first non-empty answer wins.
      foreach (IMsBuildProjectTypeGuidProvider service in myServices)
      {
        var guid = service.TryGetProjectTypeGuid(projectInstance);
        if (guid != Guid.Empty)
          return guid;
      }

      // Guid.Empty signals an unknown type to the caller.
      return Guid.Empty;
    }
  }
}
